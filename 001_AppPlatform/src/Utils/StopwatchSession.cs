/*
 * A stopwatch with laps, built on Session. DateNow is refreshed on each 50 ms tick, and both the
 * total and lap times are measured against that snapshot, minus any stopped time. Prepare runs a
 * once-a-second countdown that calls Start itself when it reaches zero. Stop records when ticking
 * paused, and the next Start adds that gap to both pause totals.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace App.Platform.Utils
{
  public class StopwatchSession : Session
  {
    #region Events

    public Action<StopwatchSession, bool> ChangedWithSplit;

    #endregion

    public bool IsReseted => !StartTime.HasValue;

    /// <summary>
    /// Measured at the last tick, not the current moment. For example, started at 0s, stopped for
    /// 3s, and with DateNow at 10s, the result is 7s.
    /// </summary>
    public TimeSpan TotalTime => StartTime.HasValue ? DateNow - StartTime.Value - PauseTotalTime : TimeSpan.Zero;

    /// <summary>
    /// Counts from the last split and subtracts only the stopped time within the current lap.
    /// </summary>
    public TimeSpan LapTime => StartTime.HasValue ? DateNow - LapStartTime.Value - LapPauseTotalTime : TimeSpan.Zero;

    public List<Lap> Laps { get; }

    protected DateTime? StartTime { get; set; }

    protected DateTime? LapStartTime { get; set; }

    protected TimeSpan LapPauseTotalTime { get; set; }

    protected DateTime? PauseClickTime { get; set; }

    protected TimeSpan PauseTotalTime { get; set; }

    protected DateTime DateNow { get; set; }

    public class Lap
    {
      public TimeSpan Time { get; set; }

      public int Number { get; set; }
    }

    /// <summary>
    /// In milliseconds, so time readings refresh about twenty times a second while running.
    /// </summary>
    private const int TICK_DELAY = 50;


    public StopwatchSession()
    {
      State = StopwatchSessionState.Stopped;

      Laps = new List<Lap>();
    }

    protected override void OnSecondTick()
    {
      DateNow = DateTime.UtcNow;

      FireChangedEventWithSplit();
    }

    /// <summary>
    /// Requires Start to have set LapStartTime. Laps are numbered from 1, and the lap clock
    /// restarts at DateNow.
    /// </summary>
    public void Split()
    {
      Laps.Add(new Lap()
      {
        Time = DateNow - LapStartTime.Value - LapPauseTotalTime,
        Number = Laps.Count + 1
      });

      LapStartTime = DateNow;
      LapPauseTotalTime = TimeSpan.Zero;

      FireChangedEventWithSplit(true);
    }

    /// <summary>
    /// Clears times and laps but leaves the timer and State untouched, so a running session keeps
    /// ticking with zero totals.
    /// </summary>
    public void Reset()
    {
      Laps.Clear();

      StartTime = null;
      LapStartTime = null;

      PauseClickTime = null;
      LapPauseTotalTime = TimeSpan.Zero;
      PauseTotalTime = TimeSpan.Zero;

      DateNow = DateTime.UtcNow;

      FireChangedEventWithSplit(true);
    }

    /// <summary>
    /// Restarts the countdown at 5 only when it has already finished, so a stopped countdown
    /// resumes from its current value.
    /// </summary>
    public void Prepare()
    {
      // At the start of the preparation stage,
      // 5 seconds is set 
      if (PrepareStateFinished)
      {
        // Set to 5 seconds regardless of what the user has set
        PrepareTime = 5;
      }

      // Run 
      OnSecondTick();

      if (WaitHandle != null)
      {
        WaitHandle.Stop();
        WaitHandle = null;
      }

      WaitHandle = new RepeatingTimer(PREPARE_TICK_DELAY, new Action(() =>
      {
        // Counts down one step per 1000 ms tick. From 5 it reaches 0 after five ticks, and the
        // handler then fires OnPrepareDone and calls Start.
        PrepareTime -= PrepareStateFinished ? 0 : 1;

        OnSecondTick();

        // Independently terminate the 'Prepare' stage
        if (PrepareStateFinished && WaitHandle != null)
        {
          WaitHandle.Stop();
          WaitHandle = null;

          OnPrepareDone?.Invoke();

          Start();
        }
      }));

      State = StopwatchSessionState.Running;

      FireStateChangedEvent();
      FireChangedEventWithSplit();
    }

    public override void Start()
    {
      var time = DateTime.UtcNow;

      // The time between the last Stop and now is added to both the total and the lap pause, so
      // neither clock counts the stopped interval.
      if (PauseClickTime.HasValue)
      {
        var pauseTime = time - PauseClickTime.Value;

        PauseTotalTime = PauseTotalTime + pauseTime;
        LapPauseTotalTime = LapPauseTotalTime + pauseTime;
      }

      // Only the first Start after a Reset sets the start times, so later Starts continue the same
      // session.
      if (!StartTime.HasValue)
      {
        DateNow = time;
        StartTime = time;
        LapStartTime = time;
      }

      if (WaitHandle != null)
      {
        // The overridden Stop sets PauseClickTime, and the line below clears it again, so a
        // restart while running adds no pause.
        Stop();
      }

      PauseClickTime = null;

      WaitHandle = new RepeatingTimer(TICK_DELAY, () =>
      {
        // Forces PrepareTime to 0 on every tick, so PrepareStateFinished stays true while timing.
        PrepareTime = 0;
        OnSecondTick();
      });

      State = StopwatchSessionState.Running;

      FireStateChangedEvent();
      FireChangedEventWithSplit();
    }

    public override void Stop()
    {
      if (WaitHandle != null)
      {
        WaitHandle.Stop();
        WaitHandle = null;
      }

      // A Stop during the countdown records no pause moment, so that time is never subtracted from
      // the totals.
      if (PrepareStateFinished)
      {
        var time = DateTime.UtcNow;
        PauseClickTime = time;
      }

      State = StopwatchSessionState.Stopped;

      FireStateChangedEvent();
      FireChangedEventWithSplit();
    }

    /// <summary>
    /// Pause and Resume do nothing here; Stop followed by Start serves as pause and resume.
    /// </summary>
    public override void Resume() { }

    public override void Pause() { }

    private void FireChangedEventWithSplit(bool withSplit = false)
    {
      ChangedWithSplit?.Invoke(this, withSplit);
    }
  }
}
