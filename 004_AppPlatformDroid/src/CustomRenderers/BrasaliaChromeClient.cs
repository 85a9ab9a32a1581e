/*
 * Lets web content go full screen by placing the view it hands over into a black container laid
 * over the activity's decor view, and removes it again on request. OnShowCustomView and
 * OnHideCustomView work as a pair. The first switches orientation, hides the system UI, routes the
 * container's touches to the control panel, and stores the view, callback and container. The
 * second uses those stored values to undo each step.
 */
using System;
using App.Platform.Controls;
using App.Platform.Droid.Utils;
using App.Platform.Ioc;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using App.Platform.Utils;
using Application = Xamarin.Forms.Application;


namespace App.Platform.Droid.CustomRenderers
{ 
    public class BrasaliaChromeClient : WebChromeClient
    {
        public System.Action CustomViewShown { get; set; }
        public System.Action CustomViewHidden { get; set; }
        /// <summary>
        /// -1 is MatchParent, so the container and the view fill the screen in both directions.
        /// </summary>
        readonly FrameLayout.LayoutParams COVER_SCREEN_PARAMS = new FrameLayout.LayoutParams(-1, -1);

        private Activity _activity;
        private FrameLayout _mDecorView;
        private View _mCustomView;
        private InterceptFrame _mFullscreenContainer;
        
        private ICustomViewCallback _mCustomViewCallback;
        
        private AndroidControlPanel _controlPanelLayout;

        public BrasaliaChromeClient(
            AndroidControlPanel controlPanelLayout)
        {
            // The activity is captured once when the client is built and is used for every later
            // show and hide.
            _activity = global::Xamarin.Essentials.Platform.CurrentActivity;
            _controlPanelLayout = controlPanelLayout;
        }

        public override void OnShowCustomView(View view, ICustomViewCallback callback)
        {
            // Raised before the duplicate check, so it fires even when the request is refused
            // below.
            CustomViewShown?.Invoke();
            if (_mCustomView != null)
            {
                // A second request while a view is already up is dismissed at once through its own
                // callback, leaving the current view in place.
                callback.OnCustomViewHidden();
                return;
            }

            _activity.RequestedOrientation = Resolver.Resolve<Application>().InterfaceOrientationsForFullscreenVideoPlayback
                .ToNative();
            _mDecorView = _activity.Window.DecorView as FrameLayout;

            _mFullscreenContainer = new InterceptFrame(_activity);
            _mFullscreenContainer.MotionAction += _controlPanelLayout.HandleTouches;
            _mFullscreenContainer.SetBackgroundColor(Color.Black);
            _mFullscreenContainer.AddView(view, COVER_SCREEN_PARAMS);
            // Starts the three-second hide timer, so the control panel disappears if nothing is
            // touched.
            _controlPanelLayout.StartAnimation();

            _mDecorView.AddView(_mFullscreenContainer, COVER_SCREEN_PARAMS);

            _mCustomView = view;
            _mCustomViewCallback = callback;
            
            OrientationUtils.HideSystemUI();
        }

        public override void OnHideCustomView()
        {
            if (_mCustomView == null)
                return;

            _activity.RequestedOrientation = Resolver.Resolve<Application>().SupportedIntefaceOrientations
                .ToNative();
            _mFullscreenContainer.RemoveAllViews();
            _mDecorView.RemoveView(_mFullscreenContainer);
            // Tells the web view the custom view is gone so it can restore its inline content.
            _mCustomViewCallback.OnCustomViewHidden();
            _mFullscreenContainer.MotionAction -= _controlPanelLayout.HandleTouches;
            _mFullscreenContainer = null;
            _mCustomView = null;
            
            // Uses the decor view stored on show to bring the system bars back.
            OrientationUtils.ShowSystemUI(_mDecorView);
            CustomViewHidden?.Invoke();
        }
    }
}
