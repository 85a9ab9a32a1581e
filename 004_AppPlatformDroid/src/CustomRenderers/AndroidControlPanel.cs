/*
 * Shows a playback bar with elapsed time, total time and a seek bar, and hides it on a timer or on
 * a tap. Update writes player state into the views unless the user is dragging. When a drag ends,
 * the chosen position goes out through SetCurrentPercent and the three-second hide timer restarts.
 * HandleTouches toggles visibility on each finger lift. _isHide and _timer are shared by these
 * paths and by the timer callback, which runs off the UI thread.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Platform.Controls;
using Java.Lang;
using Timer = System.Threading.Timer;

namespace App.Platform.Droid.CustomRenderers
{
    public class AndroidControlPanel : LinearLayout, SeekBar.IOnSeekBarChangeListener
    {
        public AndroidControlPanel(Context context) : base(context) {
            Init(context);
        }
        
        /// <summary>
        /// Receives the seek position as the seek bar's progress divided by 100, e.g. progress 45
        /// gives 0.45.
        /// </summary>
        public System.Action<float> SetCurrentPercent;

        private TextView _leftText;
        private TextView _rightText;
        private SeekBar _progressBar;
        /// <summary>
        /// True while a finger is on the seek bar, so Update does not pull the thumb away from
        /// where the user is dragging it.
        /// </summary>
        private bool _disable;
        
        private bool _isHide;
        private Timer _timer;

        private void Init(Context context) {
            // Inflated with attachToRoot false and then added explicitly, so the layout becomes a
            // child of this LinearLayout.
            View layout = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.control_panel_layout, this, false);
            AddView(layout);
            _leftText = FindViewById<TextView>(Resource.Id.left_text);
            _rightText = FindViewById<TextView>(Resource.Id.right_text);
            _progressBar = FindViewById<SeekBar>(Resource.Id.progress_bar);
            _progressBar.SetOnSeekBarChangeListener(this);
        }

        public void Update(float seconds, float duration, float percent)
        {
            if (_disable)
                return;
            // The mm\:ss format drops hours: 3725 seconds is 1:02:05 and shows as "02:05".
            _leftText.Text = TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
            _rightText.Text = TimeSpan.FromSeconds(duration).ToString(@"mm\:ss");
            // percent is scaled by 100 and truncated, so 0.456 becomes 45.
            _progressBar.Progress = (int) (percent * 100);
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
            _disable = true;
            // Cancels any pending auto-hide so the bar stays visible during the drag.
            _timer?.Dispose();
            _timer = null;
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            _disable = false;
            SetCurrentPercent?.Invoke((float) seekBar.Progress / 100);
            StartAnimation();
        }
        
        public void HandleTouches(MotionEvent motionEvent)
        {
            // Only a finger lift toggles the bar, so one tap gives one toggle.
            if (motionEvent.Action != MotionEventActions.Up)
                return;

            if (_isHide)
            {
                _isHide = false;
                Visibility = ViewStates.Visible;
                StartAnimation();
            }
            else
            {
                _timer?.Dispose();
                _timer = null;
                _isHide = true;
                Visibility = ViewStates.Invisible;
            }
            
        }

        public void StartAnimation()
        {
            // One-shot timer that fires once after 3000 ms, since Timeout.Infinite means no
            // repeat. The callback runs on a thread-pool thread, so only the visibility change is
            // posted to the main thread.
            _timer = new Timer(
                s =>
                {
                    _isHide = true;
                    _timer?.Dispose();
                    _timer = null;
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { Visibility = ViewStates.Invisible; });
                    
                }, null, 3000, Timeout.Infinite);
        }
    }
}
