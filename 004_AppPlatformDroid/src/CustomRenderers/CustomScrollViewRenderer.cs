/*
 * Lets a CustomScrollView turn scrolling off by gating both touch overrides on _isScrollEnabled,
 * which UpdateScrollable copies from the element's Scrollable property when an element is attached
 * and whenever that property changes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Views;
using App.Platform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Droid.CustomRenderers
{
    public class CustomScrollViewRenderer : ScrollViewRenderer
    {
        private CustomScrollView _element;
        /// <summary>
        /// Starts true, so scrolling works until a CustomScrollView says otherwise.
        /// </summary>
        private bool _isScrollEnabled = true;

        public CustomScrollViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                _element = e.OldElement as CustomScrollView;
                // Unsubscribing the old element stops it from driving this renderer after it is
                // replaced.
                _element.PropertyChanged -= OnElementPropertyChanged;
            }

            if (e.NewElement != null)
            {
                _element = e.NewElement as CustomScrollView;
                _element.PropertyChanged += OnElementPropertyChanged;

                UpdateScrollable();
            }
        }

        private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CustomScrollView.ScrollableProperty.PropertyName)
            {
                UpdateScrollable();
            }
        }

        private void UpdateScrollable()
        {
            if (!(Element is CustomScrollView view))
            {
                return;
            }

            _isScrollEnabled = view.Scrollable;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // When disabled, this short-circuits so the base never intercepts and touches reach
            // child views.
            return _isScrollEnabled && base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent motionEvent)
        {
            if (_isScrollEnabled)
            {
                base.OnTouchEvent(motionEvent);
            }

            // Returning false when disabled leaves the event unconsumed; when enabled the event
            // counts as handled whatever the base returned.
            return _isScrollEnabled;
        }
    }
}
