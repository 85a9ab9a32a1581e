/*
 * Runs an action repeatedly on the main thread at a fixed millisecond interval. It uses the
 * Xamarin.Forms device timer and starts at construction. Stop sets a flag on the current handle,
 * and the platform timer then ends itself at its next tick.
 */
using System;

using Xamarin.Forms;

namespace App.Platform.Utils
{
  public class RepeatingTimer
  {
    private RepeatingTimerHandle _handle;
    private Action _callback;
    private double _interval;

    public RepeatingTimer(double interval, Action action)
    {
      _interval = interval;
      _callback = action;
      Start();
    }

    public void Start()
    {
      // Each call makes a new handle. A previous handle keeps firing unless Stop was called on it
      // first.
      _handle = new RepeatingTimerHandle(_interval, _callback);
    }

    public void Stop()
    {
      _handle.ShouldStop = true;
    }

    internal class RepeatingTimerHandle
    {
      public bool ShouldStop { get; set; }

      public RepeatingTimerHandle(double interval, Action action)
      {
        // Returning false ends the device timer, so after ShouldStop is set there is at most one
        // more tick, and that tick skips the action.
        Device.StartTimer(TimeSpan.FromMilliseconds(interval), () =>
        {
          if (!ShouldStop)
          {
            Device.BeginInvokeOnMainThread(() =>
            {
              action.Invoke();
            });
          }

          return !ShouldStop;
        });
      }
    }
  }
}
