/*
 * Abstract base for a timed session whose subclass receives a tick from a RepeatingTimer every
 * 1000 ms. The timer handle doubles as the running marker: Start and Resume create it, while Stop
 * and Pause stop and null it. Each state change raises StateChanged and then Changed.
 */
using System;

namespace App.Platform.Utils
{
  public abstract class Session
  {
    public enum StopwatchSessionState
    {
      Stopped,
      Paused,
      Running
    }

    #region Events

    public Action<Session> StateChanged;
    public Action<Session> Changed;
    public Action OnDoneAction;
    public Action OnPrepareDone;

    #endregion

    public StopwatchSessionState State { get; protected set; }

    /// <summary>
    /// Non-null only while ticking, and Resume relies on that to refuse a second timer.
    /// </summary>
    protected RepeatingTimer WaitHandle;

    protected const int PREPARE_TICK_DELAY = 1000;

    public int PrepareTime { get; protected set; }

    /// <summary>
    /// True once PrepareTime reaches zero or below, including the default of 0.
    /// </summary>
    public bool PrepareStateFinished => PrepareTime <= 0;

    protected abstract void OnSecondTick();

    public virtual void Start()
    {
      // Restarting calls the virtual Stop first, so listeners see a Stopped notification before
      // Running.
      if (WaitHandle != null)
      {
        Stop();
      }

      WaitHandle = new RepeatingTimer(PREPARE_TICK_DELAY, OnSecondTick);

      State = StopwatchSessionState.Running;

      FireStateChangedEvent();
      FireChangedEvent();
    }

    public virtual void Stop()
    {
      if (WaitHandle != null)
      {
        WaitHandle.Stop();
        WaitHandle = null;
      }

      State = StopwatchSessionState.Stopped;

      FireStateChangedEvent();
      FireChangedEvent();
    }

    public virtual void Pause()
    {
      if (WaitHandle != null)
      {
        WaitHandle.Stop();
        WaitHandle = null;
      }

      State = StopwatchSessionState.Paused;
      FireStateChangedEvent();
      FireChangedEvent();
    }

    public virtual void Resume()
    {
      // A call while already ticking is ignored, so two timers never run at once.
      if (WaitHandle != null)
      {
        return;
      }

      WaitHandle = new RepeatingTimer(PREPARE_TICK_DELAY, OnSecondTick);

      State = StopwatchSessionState.Running;
      FireStateChangedEvent();
      FireChangedEvent();
    }

    protected void FireStateChangedEvent()
    {
      StateChanged?.Invoke(this);
    }

    private void FireChangedEvent()
    {
      Changed?.Invoke(this);
    }
  }
}
