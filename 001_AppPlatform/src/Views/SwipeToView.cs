/*
 * Wraps a content view in an absolute layout so that a swipe slides the content left and reveals
 * an actions panel behind it. Each swipe asks GetActionsView for a panel, places it at the
 * content's right edge and animates both views by the panel's WidthRequest. A tap while the panel
 * is visible slides the content back instead of passing the tap on. Removing the panel from the
 * layout also slides the content back, through the ChildRemoved handler.
 */
using System;
using System.Linq;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Forms;

namespace App.Platform.Views
{
    public class SwipeToView : GestureView
    {
        private readonly View _contents;
        private View _actions;
        private readonly AbsoluteLayout _layout;

        /// <summary>
        /// Called on every swipe; it must return a view, because a null result ends in the logged
        /// exception.
        /// </summary>
        public Func<View> GetActionsView;
        
        public SwipeToView(View contents)
        {
            _layout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            
            _contents = contents;
            
            // Proportional size of 1 by 1 makes the content fill the layout, while its position
            // stays absolute at the origin.
            _layout.Children.Add(contents, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.SizeProportional);
            
            Content = _layout;
            
            // Any removal of the current panel, whether from a new swipe or from
            // DismissActionView, reaches this handler and slides the content back.
            _layout.ChildRemoved += HandleChildRemoved;
        }

        protected void HandleChildRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element != _actions)
            {
                return;
            }
            
            // The content's offset shows how far it was slid; for example, an offset of -80 gives
            // 80, and the content animates from -80 back to 0.
            var actionsWidth = Math.Abs(_contents.TranslationX);
            
            _contents.Animate("Swipe Out", t => 
                    _contents.TranslationX = (t - 1) * actionsWidth);
            
            _actions.Animate("Opacity Out", t => _actions.Opacity = 1 - t, finished: (_, __) => { });
        }

        public override void TriggerSwiped()
        {
            try
            {
                base.TriggerSwiped();
                
                if (_actions != null)
                {
                    _layout.Children.Remove(_actions);
                }

                _actions = GetActionsView();
                
                // For example, content 300 wide, WidthRequest 80 and left padding 10 give a panel
                // at x 290 that is 90 wide, so the padded area still measures 80.
                var padding = _actions is Layout<View> layout  ? (int)layout.Padding.Left : 0;

                (_actions.Parent as AbsoluteLayout)?.Children.Remove(_actions);
                
                // The panel's WidthRequest is used as its width and as the slide distance.
                var actionsWidth = _actions.WidthRequest;
                
                // Only height is proportional, so the panel spans the full height while x and
                // width stay in absolute units.
                _layout.Children.Add(_actions, new Rectangle(
                    _contents.Width - padding
                    , 0
                    , actionsWidth + padding
                    , 1), AbsoluteLayoutFlags.HeightProportional);
                
                // Puts the panel behind the content so it is uncovered as the content slides left.
                _layout.LowerChild(_actions);
                
                _actions.Animate("Swipe In", t => _actions.TranslationX = -(t * actionsWidth));
                _actions.Animate("Opacity In", t => _actions.Opacity = t);
                _contents.Animate("Swipe In", t => _contents.TranslationX = -(t * actionsWidth));
                // Assigning a copy of the class list makes the StyleClass setter run again with
                // the same classes.
                _actions.StyleClass = _actions.StyleClass?.ToArray();
            }
            catch (Exception e)
            {
                // Failures, including a missing panel, are logged rather than thrown to the
                // gesture caller.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
            }
        }

        public void DismissActionView()
        {
            if (_actions != null)
            {
                _layout.Children.Remove(_actions);
            }
        }
        
        public override void TriggerTapped()
        {
            // Opacity above zero means the panel is shown or still fading in, so the tap closes it
            // and skips the base tap; the panel stays in the layout.
            if (_actions != null
                && _actions.Opacity > 0)
            {
                var actionsWidth = Math.Abs(_contents.TranslationX);
                
                _contents.Animate("Swipe Out"
                    , t => _contents.TranslationX = (t - 1) * actionsWidth);
                _actions.Animate("Opacity Out", t => _actions.Opacity = 1 - t);
                _actions.Animate("Swipe Out", t => _actions.TranslationX = (t - 1) * actionsWidth);
            }
            else
            {
                base.TriggerTapped();
            }
        }
        
        /// <summary>
        /// Each assignment subscribes another handler to Tapped, and earlier handlers stay
        /// attached.
        /// </summary>
        public Action ActionViewTapped { set => Tapped += (sender, e) => value(); }
    }
}
