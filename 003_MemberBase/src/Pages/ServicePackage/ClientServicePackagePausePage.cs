/*
 * Lets a member choose when a service package pause starts and how many weeks it lasts, then
 * writes the chosen period back into the Show intent and closes the page. SetupControls creates
 * the two pickers, OnIntentSet fills and preselects them from the intent, and the tap handler
 * built in SetupLayout turns the picker indexes back into dates. The start index maps straight
 * into PossiblePauseDates, and a length index i means i + 1 weeks.
 */
using System;
using System.Linq;
using App.Platform.Controls;
using App.Platform.Pages;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Xamarin.Forms;
using App.Platform.Ioc;
using PauseAllowanceType = Member.Base.Api.Models.Serialize.ServicePackage.PauseAllowanceType;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(ClientServicePackagePausePage))]
    public class ClientServicePackagePausePage : AsyncContentPageWithIntent<Show>
    {
        public EmbeddedPicker StartDatePicker { get; set; }

        public EmbeddedPicker LengthInWeeksPicker { get; set; }

        //every time when this event is fired period's prop should be recalculated
        public System.Action OnPeriodChosen { get; set; }

        protected override void SetupControls() 
        {
            base.SetupControls();

            StartDatePicker = new EmbeddedPicker()
            {
                FontSize = 24
            };

            LengthInWeeksPicker = new EmbeddedPicker()
            {
                FontSize = 24
            };
        }

        protected override void OnIntentSet() 
        {
            base.OnIntentSet();

            // Each possible date is shown in the long date pattern, so picker position n matches
            // PossiblePauseDates[n], which the tap handler relies on.
            StartDatePicker.ItemsSource = Intent.PossiblePauseDates.Select(x => x.ToString("D"));

            // An existing pause is preselected only when both ends are known; a start that is not
            // in the list gives index -1, which leaves no selection.
            if (Intent.PauseStartOn != null && Intent.PauseEndOn != null)
            {
                StartDatePicker.SelectedIndex = Intent.PossiblePauseDates.IndexOf(Intent.PauseStartOn.Value);
            }

            // Stays 0 when there is no limit and the type is not Endless, and then the length
            // picker gets no items.
            var pauseWeeksLimit = 0;

            // If limit exists 
            if (Intent.ServicePackage.PauseAllowanceLimit.HasValue)
            {
                // Calculate remaining weeks
                long? remainingPause = Intent.ServicePackage.PauseAllowanceLimit - Intent.PauseAllowanceUsed;
                // Remaining weeks are clamped at zero, e.g. a limit of 6 with 2 used gives 4,
                // while 2 used against a limit of 1 gives 0.
                pauseWeeksLimit = Math.Max((int)remainingPause.Value, 0);
            }
            // If endless
            else if (Intent.ServicePackage.PauseAllowanceType == PauseAllowanceType.Endless)
            {
                // An endless allowance is capped at 1000 selectable weeks so the picker list stays
                // finite.
                pauseWeeksLimit = 1000;
            }

            if (pauseWeeksLimit > 0)
            {
                // Items run from 1 up to the limit, so index i stands for i + 1 weeks.
                LengthInWeeksPicker.ItemsSource = Enumerable.Range(1, pauseWeeksLimit)
                .ToList();
            }

            if (Intent.PauseStartOn != null && Intent.PauseEndOn != null)
            {
                // Recovers the week index from the stored span: a 21-day pause is 3 weeks, index
                // 2; the division is by whole weeks, so leftover days are dropped.
                LengthInWeeksPicker.SelectedIndex = (Math.Abs((Intent.PauseEndOn.Value -
                    Intent.PauseStartOn.Value).Days) / 7) - 1;
            }
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The bottom bar's -15 margin cancels the page padding so it spans the full width, and
            // the button is input-transparent so taps reach the bar's gesture recognizer instead
            // of the button.
            Content = new StackLayout
            {
                Padding = 15,
                Children =
                {
                    new Label{Text = "Starts:"},
                    StartDatePicker,
                    new Label{Text = "Length (weeks):"},
                    LengthInWeeksPicker,
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        BackgroundColor = Color.FromHex("9D9D9D"),
                        HorizontalOptions = LayoutOptions.Fill,
                        HeightRequest = 80,
                        Margin = -15,
                        Children =
                        {
                            new Button
                            {
                                Text = "UPDATE", 
                                FontSize=15,
                                FontAttributes = FontAttributes.Bold,
                                BackgroundColor = Color.Transparent,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                TextColor = Color.White,
                                InputTransparent = true,
                            }
                        },
                        GestureRecognizers =
                        {
                            new TapGestureRecognizer
                            {
                                Command = new Command(() => 
                                {
                                    // Without a start date nothing is saved and the page stays
                                    // open.
                                    if (StartDatePicker.SelectedIndex < 0)
                                        return;

                                    var start = Intent.PossiblePauseDates[StartDatePicker.SelectedIndex];
                                    Intent.PauseStartOn = start;
                                    // The end is the start plus the chosen length in weeks, e.g.
                                    // index 2 gives start plus 21 days.
                                    Intent.PauseEndOn = start.AddDays((LengthInWeeksPicker.SelectedIndex + 1) * 7);
                                    // Must be assigned before the tap, as it is invoked without a
                                    // null check; it runs after both dates are written so
                                    // listeners see the new period.
                                    OnPeriodChosen();
                                    
                                    Navigation.PopAsync(true);
                                })
                            }
                        }
                    }
                }
            };
        }
    }
}
