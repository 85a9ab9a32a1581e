/*
 * Renders an embedded-video web view that cannot be scrolled by dragging and that shows
 * full-screen video through BrasaliaChromeClient with an AndroidControlPanel. When a new element
 * arrives, it creates the panel, hooks the panel's seek callback to the element's
 * SetCurrentPercent, and installs the chrome client and the touch listener. An old element is
 * unhooked first.
 */
using System;
using App.Platform.Controls;
using App.Platform.Droid.Utils;
using App.Platform.Ioc;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using App.Platform.Utils;
using Application = Android.App.Application;
using Rect = Android.Graphics.Rect;
using WV = Android.Webkit;
using XView = Xamarin.Forms.View;
using XWebView = Xamarin.Forms.WebView;
using XFAView = Xamarin.Forms.Platform.Android.AppCompat.FormsAppCompatActivity;
using XVideoView = App.Platform.Controls.VideoView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Droid.CustomRenderers
{
    public class NonScrollingWebViewRenderer : WebViewRenderer, Android.Views.View.IOnTouchListener
    {
        private EmbeddedVideoWebView _embeddedVideo;
        private AndroidControlPanel _controlBarLayout;

        protected override void OnElementChanged(ElementChangedEventArgs<XWebView> e)
        {
            base.OnElementChanged(e);
            // Unhooking before hooking keeps a reused renderer from driving the previous element.
            if (e.OldElement != null)
            {
                _controlBarLayout.SetCurrentPercent -= SetCurrentTimeHandler;
                Control.SetWebChromeClient(null);
            }

            if (e.NewElement != null)
            {
                _controlBarLayout = new AndroidControlPanel(Context);
                _controlBarLayout.SetCurrentPercent += SetCurrentTimeHandler;
                // The element must be an EmbeddedVideoWebView; any other WebView fails this cast.
                _embeddedVideo = (EmbeddedVideoWebView) e.NewElement;
                Control.SetWebChromeClient(new BrasaliaChromeClient(_controlBarLayout));
                Control.SetOnTouchListener(this);
            }
        }

        private void StatusChangedHandler(VideoNetworksStatus status)
        {
            _controlBarLayout.Update(_embeddedVideo.Seconds, _embeddedVideo.Duration, _embeddedVideo.Percent);
        }

        

        private void SetCurrentTimeHandler(float percent)
        {
            // percent is the panel's seek bar progress divided by 100.
            _embeddedVideo.SetCurrentPercent(percent);
        }

        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            // Returning true consumes move events, so the web view never sees drags and does not
            // scroll. Taps and other actions still reach it.
            return e.Action == MotionEventActions.Move;
        }
        public NonScrollingWebViewRenderer(Context context) : base(context)
        {
        }
    }
}
