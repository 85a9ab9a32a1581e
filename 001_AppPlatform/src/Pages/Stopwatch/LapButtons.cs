/*
 * Horizontal row of stopwatch buttons whose visibility follows the session state. At first only
 * the large start button shows; SetState then switches between Start with Reset and Split with
 * Stop. A tap plays a click sound and calls the matching Action, but does nothing, sound included,
 * while that Action is null. Visibility changes only through SetState.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Media.Audio;
using static App.Platform.Utils.Session;
using Xamarin.Forms;

namespace App.Platform.Pages.Stopwatch
{
  /// <summary>
  /// Layout which contains buttons to control the stopwatch
  /// </summary>
  public class LapButtons : StackLayout
  {
    #region Public Fields

    public Button HugeStartButton { get; set; }
    public Button StartButton { get; set; }
    public Button ResetButton { get; set; }
    public Button StopButton { get; set; }
    public Button SplitButton { get; set; }

    /// <summary>
    /// Button action: Start
    /// </summary>
    public Action StartAction { get; set; }

    /// <summary>
    /// Button action: Stop
    /// </summary>
    public Action StopAction { get; set; }

    /// <summary>
    /// Button action: Reset
    /// </summary>
    public Action ResetAction { get; set; }

    /// <summary>
    /// Button action: Split
    /// </summary>
    public Action SplitAction { get; set; }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public LapButtons()
    {
      Orientation = StackOrientation.Horizontal;

      var localization = Resolver.Resolve<ILocalization>();

      // Both start buttons share OnStartClick; the large one is the only button visible before
      // SetState is first called.
      HugeStartButton = new Button
      {
        StyleClass = new string[] { "ButtonDLLVioletButton", "LapsHugeStartButton" },
        Text = localization.StopwatchPage.Start,
        Command = new Command(OnStartClick),
        IsVisible = true
      };

      StartButton = new Button
        {
        StyleClass = new string[] { "ButtonDLLGrayButton", "LapButtonsButton" },
        Text = localization.StopwatchPage.Start,
        Command = new Command(OnStartClick),
        IsVisible = false
      };
      
      ResetButton = new Button
      {
        StyleClass = new string[] { "ButtonDLLGrayButton", "LapButtonsButton" },
        Text = localization.StopwatchPage.Reset,
        Command = new Command(OnResetClick),
        IsVisible = false
      };
      
      StopButton = new Button
      {
        StyleClass = new string[] { "ButtonDLLGrayButton", "LapButtonsButton" },
        Text = localization.StopwatchPage.Stop,
        Command = new Command(OnStopClick),
        IsVisible = false
      };
      
      SplitButton = new Button
      {
        StyleClass = new string[] { "ButtonDLLGrayButton", "LapButtonsButton" },
        Text = localization.StopwatchPage.Split,
        Command = new Command(OnSplitClick),
        IsVisible = false
      };

      // Add order sets the left-to-right order, and hidden buttons take no space in the
      // StackLayout.
      Children.Add(HugeStartButton);
      Children.Add(StartButton);
      Children.Add(ResetButton);
      Children.Add(StopButton);
      Children.Add(SplitButton);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Sets current state of the buttons layout
    /// </summary>
    /// <param name="state">State of the stopwatch session</param>
    /// <param name="splitEnabled">Is split button available</param>
    public void SetState(StopwatchSessionState state, bool splitEnabled)
    {
      // Enabled is set apart from visibility, so Split can show while disabled in the Running
      // state.
      SplitButton.IsEnabled = splitEnabled;

      // Stopped and Paused show the same buttons; no case shows HugeStartButton again, and any
      // other state leaves visibility unchanged.
      switch(state)
      {
        case StopwatchSessionState.Stopped:
          HugeStartButton.IsVisible = false;
          StartButton.IsVisible = true;
          ResetButton.IsVisible = true;
          SplitButton.IsVisible = false;
          StopButton.IsVisible = false;
          break;
        case StopwatchSessionState.Paused:
          HugeStartButton.IsVisible = false;
          StartButton.IsVisible = true;
          ResetButton.IsVisible = true;
          SplitButton.IsVisible = false;
          StopButton.IsVisible = false;
          break;
        case StopwatchSessionState.Running:
          HugeStartButton.IsVisible = false;
          StartButton.IsVisible = false;
          ResetButton.IsVisible = false;
          SplitButton.IsVisible = true;
          StopButton.IsVisible = true;
          break;
      }
    }
    #endregion

    #region Private Methods

    private void OnStartClick()
    {
      // A null action means no sound and no effect.
      if(StartAction != null)
      {
        // The sound is started without being awaited, so the action runs at once.
        Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("ButtonClick.wav");

        StartAction();
      }
    }

    private void OnSplitClick()
    {
      if (SplitAction != null)
      {
        Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("ButtonClick.wav");

        SplitAction();
      }
    }

    private void OnStopClick()
    {
      if (StopAction != null)
      {
        Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("ButtonClick.wav");

        StopAction();
      }
    }

    private void OnResetClick()
    {
      if (ResetAction != null)
      {
        Resolver.Resolve<ISoundPlayer>().PlayResourceAsync("ButtonClick.wav");

        ResetAction();
      }
    }
    #endregion

  }
}
