/*
 * Plays video for the VideoView control with an Android VideoView inside a RelativeLayout, and
 * acts as the control's playback interface. OnElementChanged builds the layout once and hands this
 * renderer to the element as Playback; from then on the element can call the play, pause, resume
 * and stop methods. Each play request clears mediaPlayer, can move the video into a full-screen
 * container over the decor view, and starts loading. OnPrepared then stores the MediaPlayer and
 * applies the saved volume, mute and loop settings. While full screen is on, a back press on
 * MainActivity returns the video to its layout.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Platform.Controls;
using App.Platform.Droid.Utils;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;

namespace App.Platform.Droid.CustomRenderers
{
    public class VideoViewRenderer : ViewRenderer<Controls.VideoView, ViewGroup>, MediaPlayer.IOnPreparedListener, Controls.VideoView.IPlayback
    {
        /// <summary>
        /// Saved loop setting, applied to the MediaPlayer when it is prepared, or at once if a
        /// player exists.
        /// </summary>
        protected bool looping;
        /// <summary>
        /// Null between a play request and OnPrepared; Volume, Loop, CurrentTime and Duration check
        /// for this.
        /// </summary>
        protected MediaPlayer mediaPlayer;
        protected ViewGroup layout;

        protected Android.Widget.VideoView VideoView;
        
        private Activity _activity;
        private FrameLayout _mDecorView;
        private FrameLayout _mFullscreenContainer;

        /// <summary>
        /// The events start with empty handlers so they can be raised without a null check.
        /// </summary>
        public event Action Loading = () => { };
        public event Action Playing = () => { };
        public event Action Error = () => { };


        public void OnPrepared(MediaPlayer mp)
        {
            mediaPlayer = mp;

            // Applies the volume saved while no player existed; Muted then overrides it with
            // silence.
            mediaPlayer.SetVolume(currentVolume, currentVolume);

            mp.Error += (sender, e) => Error(); 

            mp.Looping = looping;
            // Muted is read only here, so changing it during playback takes effect on the next
            // prepare.
            if (Muted)
            {
                mediaPlayer.SetVolume(0, 0);
            }

            // Fires once the media is prepared, after Loading fired at the request.
            Playing();
        }

        public void Play(string url)
        {
            Loading();
            // Clears the previous player, so the properties report 0 and the setters only save
            // values until the new media is prepared.
            mediaPlayer = null;

            if (Element.PlayFullscreen) // play fullscreen
            {
                GoFullscreen();
            }
            // Set before the source so the listener is in place when preparation ends.
            VideoView.SetOnPreparedListener(this);

            VideoView.Error += (sender, args) => Error();
            
            VideoView.SetVideoURI(Uri.Parse(url));
            VideoView.Start();
        }

        public void PlayResource(string resourceName, Assembly assembly)
        {
            Loading();
            mediaPlayer = null;
            
            // The resource is first written to a cached file. On success, playback starts on the
            // main thread through PlayFile, which raises Loading again. A failed or cancelled task
            // starts nothing.
            ResourceHelper.CachedFile(resourceName).ContinueWith(result =>
            {
                if (result.Status == TaskStatus.RanToCompletion)
                {
                    Device.BeginInvokeOnMainThread(() => { PlayFile(result.Result); });
                }
            });
        }
        public void PlayFile(string path)
        {
            Loading();
            mediaPlayer = null;

            if (Element.PlayFullscreen) // play fullscreen
            {
                GoFullscreen();
            }
            VideoView.SetOnPreparedListener(this);

            VideoView.Error += (sender, args) => Error();
                
            VideoView.SetVideoPath(path);
            VideoView.Start();
        }
        public void Pause()
        {
            VideoView.Pause();
        }

        public void Resume()
        {
            // Start continues from the paused position.
            VideoView.Start();
        }

        public void Stop()
        {
            VideoView.StopPlayback();
        }

        protected float currentVolume = 1.0f;

        public float Volume
        {
            get => currentVolume;
            set
            {
                currentVolume = value;
                // Applied at once only when a player is prepared; otherwise OnPrepared applies it.
                mediaPlayer?.SetVolume(currentVolume, currentVolume);
            }
        }

        public bool Loop
        {
            get => looping;
            set
            {
                looping = value;
                if (mediaPlayer != null) mediaPlayer.Looping = value;
            }
        }

        public bool Muted { get; set; }

        /// <summary>
        /// These return 0 until OnPrepared has run, because mediaPlayer is null before then.
        /// </summary>
        public double CurrentTime => mediaPlayer?.CurrentPosition ?? 0;
        public double Duration => mediaPlayer?.Duration ?? 0;

        #region Life cycle

        /// <summary>
        /// -1 is MatchParent for both width and height.
        /// </summary>
        readonly FrameLayout.LayoutParams COVER_SCREEN_PARAMS = new FrameLayout.LayoutParams(-1, -1);

        public VideoViewRenderer(Context context) : base(context)
        {
            _activity = global::Xamarin.Essentials.Platform.CurrentActivity;
        }

        private void GoFullscreen()
        {
            if (_activity is MainActivity activity)
            {
                // A back press while full screen returns the video to its layout and removes this
                // callback. The callback returns DisableFullscreen's result, which is always true.
                activity.BackButtonCallback = () =>
                {
                    var result = DisableFullscreen();
                    activity.BackButtonCallback = null;
                    return result;
                };
            }
            // Any exception in these steps is swallowed, leaving the steps done so far in place.
            try
            {
                _activity.RequestedOrientation = Resolver.Resolve<Xamarin.Forms.Application>().InterfaceOrientationsForFullscreenVideoPlayback
                    .ToNative();
                _mDecorView = _activity.Window.DecorView as FrameLayout;

                // A container left from an earlier full-screen call is taken down first, so only
                // one sits over the decor view.
                if (_mFullscreenContainer != null)
                {
                    _mFullscreenContainer.RemoveAllViews();
                    _mDecorView.RemoveView(_mFullscreenContainer);
                }
                // Clickable, so touches on the black area are handled by the container and are not
                // passed to views beneath it.
                _mFullscreenContainer = new FrameLayout(_activity) {Clickable = true};
                _mFullscreenContainer.SetBackgroundColor(Android.Graphics.Color.Black);

                // A view can have only one parent, so it is detached before being added to the
                // container.
                VideoView.RemoveFromParent();
                var centeredLayoutParams = new FrameLayout.LayoutParams(-1, -1)
                {
                    Gravity = GravityFlags.Center
                };
                _mFullscreenContainer.AddView(VideoView, centeredLayoutParams);

                _mDecorView.AddView(_mFullscreenContainer, COVER_SCREEN_PARAMS);

                OrientationUtils.HideSystemUI();
            }
            catch (Exception)
            {
            }
        }

        private bool DisableFullscreen()
        {
            // Being already out of full screen still counts as handled.
            if (_mFullscreenContainer == null) return true;

            try
            {
                _activity.RequestedOrientation = Resolver.Resolve<Xamarin.Forms.Application>().SupportedIntefaceOrientations
                    .ToNative();
                _mFullscreenContainer.RemoveAllViews();
                // The video goes back into the original layout with plain match-parent parameters.
                layout.AddView(VideoView, new Android.Widget.RelativeLayout.LayoutParams(-1, -1));
                _mDecorView.RemoveView(_mFullscreenContainer);
                _mFullscreenContainer = null;

                OrientationUtils.ShowSystemUI(_mDecorView);
            }
            catch (Exception)
            {
            }

            return true;
        }

        #endregion

        protected override void OnElementChanged(ElementChangedEventArgs<Controls.VideoView> e)
        {
            base.OnElementChanged(e);

            // The native layout is built once per renderer and reused for any later element.
            if (Control == null)
            {
                layout = new Android.Widget.RelativeLayout(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(-1, -1)
                };
                VideoView = new Android.Widget.VideoView(this.Context);
                var layoutParams = new Android.Widget.RelativeLayout.LayoutParams(-1, -1);
                // Anchoring to all four edges together with match-parent size makes the video fill
                // the layout.
                layoutParams.AddRule(LayoutRules.AlignParentLeft);
                layoutParams.AddRule(LayoutRules.AlignParentRight);
                layoutParams.AddRule(LayoutRules.AlignParentTop);
                layoutParams.AddRule(LayoutRules.AlignParentBottom);

                layout.AddView(VideoView, layoutParams);

                SetNativeControl(layout);
            }

            if (e.NewElement != null)
            {
                if (e.NewElement.ShowControls)
                {
                    var mediaController = new MediaController(this.Context);
                    // The minimum height is in pixels, not density units.
                    mediaController.SetMinimumHeight(200);
                    mediaController.SetMediaPlayer(VideoView);
                    VideoView.SetMediaController(mediaController);
                }
                // Hands this renderer to the element before signalling that the player is ready,
                // so the element can start playback from that notification.
                e.NewElement.Playback = this;
                e.NewElement.NotifyPlayerReady();
            }
        }
    }
}
