/*
 * Skia canvas view that turns raw touch events into tap, long-press and swipe notifications, and
 * re-publishes every event with positions scaled to view units. Each touch first runs
 * OnTouchEffectAction to update gesture state, then raises TouchAction with the parent element as
 * sender. A press records the start point and schedules delayed long-press and swipe checks
 * through Throttle. Movement beyond the tap radius cancels the long press and enables the swipe,
 * and a release near the start raises Clicked unless a long press already fired.
 */
using System;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class TouchView : SKCanvasView
    {
        public event Action<object, TouchActionEventArgs> TouchAction;
        public event Action<object, LongPressEventArgs> LongPress;
        public Action Clicked;
        public Action Swiped;

        /// <summary>
        /// Tap radius in view units; the 600 ms delay and the 30-unit leftward distance set the
        /// long-press and swipe thresholds.
        /// </summary>
        private const double TapDistance = 15;
        private const uint LongPressDelay = 600;
        private const float SwipeDistance = 30f;

        private bool _isTap;

        private bool _wasStarted;
        private bool _isLongPressEnabled;
        private bool _isSwipeEnabled;
        private long _touchId;
        private Point _startPoint;
        private Point _lastPoint;
        private System.Threading.CancellationTokenSource _longPressCts;
        private System.Threading.CancellationTokenSource _swipeCts;
        private bool _isLongPressable;

        float _k;
        private CustomScrollView _scroll;

        public bool IsLongPressInvoked { get; private set; }
        public bool IsSwipeInvoked { get; private set; }
        public bool LockParentScroll { get; set; }
        public bool IsLongPressable
        {
            get
            {
                return _isLongPressable;
            }
            set
            {
                _isLongPressable = value;
                if (_longPressCts == null)
                {
                    _longPressCts = new System.Threading.CancellationTokenSource();
                }
            }
        }

        public TouchView()
        {
            EnableTouchEvents = true;
            Touch += SkViewOnTouch;
        }

        private void SkViewOnTouch(object sender, SKTouchEventArgs e)
        {
            // Marks the event handled so that SkiaSharp keeps delivering the later events of the
            // same touch to this view.
            e.Handled = true;
            OnTouchEffectAction(e);
            var args = new TouchActionEventArgs(e)
            {
                IsTap = _isTap,
                IsLongPressInvoked = IsLongPressInvoked,
                StartPoint = _startPoint,
                Location = new Point(e.Location.X * _k, e.Location.Y * _k),
                Offset = new Point(e.Location.X * _k - _startPoint.X, e.Location.Y * _k - _startPoint.Y)
            };
            // The sender is Parent, not this view, and IsTap reflects the distance check just
            // made.
            TouchAction?.Invoke(Parent, args);
        }

        private void OnTouchEffectAction(SKTouchEventArgs args)
        {
            // _k converts canvas pixels to view units; for example, a 360-unit-wide view over a
            // 1080-pixel canvas gives 1/3, so pixel x 300 maps to 100.
            _k = (float)(Width / CanvasSize.Width);
            var current = new Point(args.Location.X * _k, args.Location.Y * _k);

            // Both points are already in view units, so the tap radius stays constant whatever
            // the canvas density.
            _isTap = (_startPoint.Distance(current) < TapDistance) ? true : false;

            // Set touch set on Pressed event
            switch (args.ActionType)
            {
                case SKTouchAction.Entered:
                    break;
                case SKTouchAction.Pressed:
                    // A second press while a touch is in progress is ignored, and _touchId keeps
                    // the first touch's id.
                    if (_wasStarted) break;
                    _wasStarted = true;
                    _touchId = args.Id;
                    _startPoint = new Point(args.Location.X * _k, args.Location.Y * _k);
                    _lastPoint = Point.Zero;
                    _isLongPressEnabled = true;
                    IsLongPressInvoked = false;
                    IsSwipeInvoked = false;
                    _isSwipeEnabled = false;
                    if (IsLongPressable)
                    {
                        _longPressCts = new System.Threading.CancellationTokenSource();
                        // Throttle swaps a fresh token source into the field and cancels the
                        // previous one, so a later Moved cancels the token the delay actually
                        // waits on.
                        Throttle(LongPressDelay, ref _longPressCts, LongPressHandler);
                    }
                    _swipeCts = new System.Threading.CancellationTokenSource();
                    // The swipe check runs once, 250 ms after the press, and judges whatever
                    // movement happened by then.
                    Throttle(250, ref _swipeCts, SwipeHandler);
                    break;

                case SKTouchAction.Moved:
                    if (_wasStarted)
                    {
                        if (_touchId != args.Id) break;
                        // Moves still inside the tap radius return early, which leaves the long
                        // press armed and _lastPoint unchanged.
                        if (_isTap) return;
                        _longPressCts?.Cancel();
                        _isLongPressEnabled = false;
                        _isSwipeEnabled = true;
                    }
                    break;
                case SKTouchAction.Cancelled:
                case SKTouchAction.Released:
                    if (_wasStarted)
                    {
                        _wasStarted = false;
                        _isLongPressEnabled = false;
                        // After a long press, the release raises no click and leaves _lastPoint as
                        // it was.
                        if (IsLongPressInvoked) return;
                        if (_isTap)
                        {
                            TapHandler();
                        }
                    }
                    break;
            }
            _lastPoint = current;
        }

        private void TapHandler()
        {
            if (IsLongPressInvoked) return;
            Clicked?.Invoke();
        }

        private void LongPressHandler()
        {
            // Both flags are checked again when the timer fires, because a move or release may
            // have happened during the 600 ms wait.
            if (!IsLongPressable) return;
            if (!_isLongPressEnabled) return;
            IsLongPressInvoked = true;
            LongPress?.Invoke(this, new LongPressEventArgs(SKTouchAction.Pressed, _startPoint));
        }

        private void SwipeHandler()
        {
            if (!_isSwipeEnabled) return;
            // A swipe means leftward travel of at least 30; a start X of 100 and a last X of 60
            // give 40, which passes, while rightward motion gives a negative difference and fails.
            if (_startPoint.X - _lastPoint.X < SwipeDistance) return;
            IsSwipeInvoked = true;
            Swiped?.Invoke();
        }

        CustomScrollView GetScroll(Element view)
        {
            if (_scroll != null) return _scroll;
            if (view is null) return null;
            _scroll = view as CustomScrollView ?? GetScroll(view.Parent);
            return _scroll;
        }

        public static void Throttle(double delay, ref System.Threading.CancellationTokenSource cts, Action callback)
        {
            // Exchange stores a new source in the caller's field and cancels the one it replaces,
            // so each call supersedes any pending delay on that field.
            System.Threading.Interlocked.Exchange(ref cts, new System.Threading.CancellationTokenSource()).Cancel();
            System.Threading.Tasks.Task
                .Delay(TimeSpan.FromMilliseconds(delay), cts.Token)
                .ContinueWith(a => callback?.Invoke(),
                    System.Threading.CancellationToken.None,
                    System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion,
                    System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
