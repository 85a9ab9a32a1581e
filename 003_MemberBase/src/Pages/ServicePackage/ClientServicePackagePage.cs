/*
 * Shows one client service package by id and lets the member pause it or resume it. LoadPageAsync
 * fetches the package into Model, and OnPageLoaded copies it into the controls that SetupControls
 * built and SetupLayout arranged. Pausing runs in two steps: PAUSE proposes a one-week period,
 * which the member can change on a separate page, then CONFIRM PAUSE sends it to the server.
 * PauseDurationLayout and PauseButtonLayout are swapped for other views as the state changes.
 * SetupLayout rebuilds the whole Content afterwards, because the grid still holds the old views.
 * After a successful pause or resume, the model is reloaded and every setup step runs again from
 * scratch.
 */
using App.Platform.Api.Controllers.Stats;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Utils;
using static Brasalia.Core.Api.Models.Stats.Create.Request;
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using App.Platform.Pages;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Member.Base.Api.Controllers.Services;

namespace Member.Base.Pages.ServicePackage
{
    /// <summary>
    /// Page bound to an empty intent; the caller sets ModelId before loading, and may also set
    /// Model.
    /// </summary>
    [Provides(typeof(ClientServicePackagePage))]
    public class ClientServicePackagePage : AsyncContentPageWithIntent<EmptyIntent>
    {
        /// <summary>
        /// Frame holding the text for a pause that already exists; PauseDurationLayout points to it
        /// in the paused state.
        /// </summary>
        private Frame _pausedLayout;
        /// <summary>
        /// Holds the remaining allowance and a tappable date range for a pause that is not yet
        /// confirmed; PauseDurationLayout points to it while choosing.
        /// </summary>
        private StackLayout _nonPausedLayout;
        private Label _pauseLimitLabel;
        private Label _pausedLabel;
        private Label _datesRangeLabel;

        /// <summary>
        /// Id passed to the show request in LoadPageAsync; it has to be set before the page loads.
        /// </summary>
        public long ModelId { get; set; }
        /// <summary>
        /// Package loaded from the server; the pause steps write PauseStartOn and PauseEndOn on it
        /// directly, before anything is sent.
        /// </summary>
        public Show Model { get; set; }

        public Label TitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        public Label ExpirationLabel { get; set; }
        public StackLayout ExpirationLayout { get; set; }
        public Label PriceValueLabel { get; set; }
        protected Image ServiceImage { get; set; }
        /// <summary>
        /// Points to either _pausedLayout or _nonPausedLayout; changing it only has an effect once
        /// SetupLayout rebuilds Content.
        /// </summary>
        private View PauseDurationLayout { get; set; }
        /// <summary>
        /// Replaced with a new instance by SetupPauseButton, so handlers must read the property,
        /// not keep an old reference.
        /// </summary>
        protected LoadingStackLayout PauseButtonLayout { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            TitleLabel = new Label();
            DescriptionLabel = new Label { StyleClass = new[] { "ScrollerLabel" } };
            ExpirationLabel = new Label();
            PriceValueLabel = new Label();
            ExpirationLayout = new StackLayout
            {
                Children = { ExpirationLabel, }
            };

            ServiceImage = new Image
            {
                Aspect = Aspect.AspectFill
            };
            // Shows the club default cover until the package loads; OnPageLoaded swaps in the
            // package logo, with this cover as fallback.
            ServiceImage.SourceFromCache(BasePreferences.CurrentClubSettings?.TrainerDefaultCoverWallUrl);

            // Starts hidden; OnPageLoaded shows it only for packages that allow pauses.
            PauseButtonLayout = new LoadingStackLayout
            {
                StyleClass = new[] { "ProgressiveBottomLayoutPause" },
                IsVisible = false,
                Children =
                {
                    new Button
                    {
                        StyleClass = new[] { "BottomLayoutButton" },
                        Text = "PAUSE",
                        Command = new Command(StartPauseServicePackage),
                    },
                },
            };

            _pauseLimitLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };

            _datesRangeLabel = new Label { VerticalOptions = LayoutOptions.Center };

            _pausedLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start
                , FontAttributes = FontAttributes.Italic
            };

            _pausedLayout = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = 0f,
                IsVisible = false,
                BorderColor = Color.Transparent,
                Padding = new Thickness(0, 2),
                Margin = -1,
                Content = _pausedLabel
            };

            _nonPausedLayout = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    _pauseLimitLabel,
                    new Frame
                    {
                        HasShadow = false,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        CornerRadius = 0f,
                        BorderColor = Color.Gray,
                        Padding = new Thickness(0, 2),
                        Margin = -1,
                        Content = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                _datesRangeLabel,
                                new Label{ VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand, Text = "Change"},
                                new Image{ StyleClass = new[] { "ImageViewCellArrowImage" } },
                            }
                        },
                        GestureRecognizers =
                        {
                            new TapGestureRecognizer
                            {
                                // Tapping the date range opens the page for choosing the pause
                                // period.
                                Command = new Command(ChangePausePeriod),
                            }
                        }
                    }
                }
            };

            // Paused layout is the default until a pause is started.
            PauseDurationLayout = _pausedLayout;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            // Also applies the bottom-layout style to a button layout built here in SetupControls,
            // so it matches the ones SetupPauseButton builds.
            PauseButtonLayout.StyleClass = new[] { "StackBottomLayout", "ProgressiveBottomLayoutPause" };
            // Rebuilt from scratch on every call, so it picks up the views currently held in
            // PauseDurationLayout and PauseButtonLayout; e.g. a main page 360 wide gives an image
            // row of 360 / 16 * 9 = 202.5.
            Content = new Grid
            {
                // make it 16:9
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = Application.Current.MainPage.Width / 16 * 9 },
                    new RowDefinition { Height = GridLength.Star },
                },
                Children =
                {
                    // at row 0
                    ServiceImage,
                    // at row 1
                    new StackLayout
                    {
                        StyleClass = new[] { "StackLayoutLabelsLayout" },
                        Children =
                        {
                            TitleLabel,
                            ExpirationLayout,
                            PriceValueLabel,
                            new ContentView
                            {
                                StyleClass = new[] { "Separator" },
                            },
                            new ScrollView
                            {
                                Content = DescriptionLabel,
                            },
                            PauseDurationLayout,
                            PauseButtonLayout
                        }
                    },
                },
            };
            // Children[1] is the labels stack; the image keeps the default row 0.
            Grid.SetRow(((Grid)Content).Children[1], 1);
        }

        protected async override Task LoadPageAsync()
        {
            // Replaces Model entirely, so any local, unsent pause dates are dropped on reload.
            Model = (await new ClientServicePackagesController().ShowAsync(ModelId))
                    .Data.ClientServicePackage;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            if (Model != null)
            {
                TitleLabel.Text = Model.ServicePackage.Name;
                DescriptionLabel.Text = Model.ServicePackage.Description;

                // Non-expirable packages hide the whole expiration row.
                if (Model.ServicePackage.Expirable)
                {
                    ExpirationLayout.IsVisible = true;

                    var granularity = "";
                    // Any period type other than the three below leaves the suffix empty, so only
                    // the number is shown.
                    switch (Model.ServicePackage.ExpiresPeriodType)
                    {
                        case Api.Models.Serialize.ServicePackage.ExpiresPeriodTypeEnum.Month:
                            granularity = Localization.ClientServicePackagePage.ExpirationMonthsSuffix;
                            break;

                        case Api.Models.Serialize.ServicePackage.ExpiresPeriodTypeEnum.Week:
                            granularity = Localization.ClientServicePackagePage.ExpirationWeeksSuffix;
                            break;

                        case Api.Models.Serialize.ServicePackage.ExpiresPeriodTypeEnum.Day:
                            granularity = Localization.ClientServicePackagePage.ExpirationDaysSuffix;
                            break;
                    }

                    // E.g. ExpiresIn 3 with Month gives the title, a colon, then "3" and the
                    // months suffix.
                    ExpirationLabel.Text = $"{Localization.ClientServicePackagePage.ExpirationLabelTitle}: {Model.ServicePackage.ExpiresIn} {granularity}";
                }
                else
                {
                    ExpirationLayout.IsVisible = false;
                }

                // Uppercasing comes after the title text is set, so it applies to the package
                // name.
                TitleLabel.Text = BaseConfig.ToUpperIfConfigured(TitleLabel.Text);
                TitleLabel.StyleClass = new[] { "ProgressiveBold" };
                ServiceImage.SourceFromCache(Model.ServicePackage.LogoUrl, BasePreferences.CurrentClubSettings?.TrainerDefaultCoverWallUrl);
                // Pause button shows only when the package's pause allowance is enabled; a null
                // ServicePackage counts as not enabled.
                PauseButtonLayout.IsVisible = Model.ServicePackage?.PauseAllowanceEnabled ?? false;
                // A stored pause start means a pause already exists, so the page switches to the
                // paused text and a RESUME button.
                if (Model.PauseStartOn.HasValue)
                {
                    SetupPauseDurationLayout(true);
                    SetupPauseButton(true);
                    // Needed so the grid picks up the paused layout and the new button.
                    SetupLayout();
                }
            }
        }

        /// <summary>
        /// Fills the layout for either an existing pause (alreadyPaused) or one being chosen, and
        /// makes it current in PauseDurationLayout.
        /// </summary>
        private void SetupPauseDurationLayout(bool alreadyPaused = false)
        {
            if (alreadyPaused)
            {
                string pausedText = string.Empty;
                if (Model.PauseStartOn.HasValue)
                {
                    if (Model.PauseEndOn.HasValue)
                    {
                        pausedText =
                              @"This package will be pause from "
                            + $"{Model.PauseStartOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}"
                            + $" until {Model.PauseEndOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}";

                        // A pause in effect replaces the scheduled-pause message with its end date
                        // only.
                        if (Model.Paused)
                        {
                            pausedText = $"Package is currently paused until {Model.PauseEndOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}";
                        }
                    }
                }
                // Stays empty when either date is missing, although the frame may still be shown
                // below.
                _pausedLabel.Text = pausedText;
                PauseDurationLayout = _pausedLayout;
            }
            else
            {
                if (Model.ServicePackage.PauseAllowanceLimit.HasValue)
                {
                    // Remaining weeks are the limit minus weeks already used, floored at zero;
                    // e.g. limit 4 and used 1 gives 3, and used 6 gives 0.
                    _pauseLimitLabel.Text = $@"You may pause this package for a maximum of {Math.Max((int)(Model.ServicePackage.PauseAllowanceLimit - Model.PauseAllowanceUsed).Value, 0)} weeks";
                }

                // Both dates must be present before the range is shown.
                if (Model.PauseStartOn.HasValue)
                {
                    if (Model.PauseEndOn.HasValue)
                    {
                        _datesRangeLabel.Text =
                              "From "
                            + $"{Model.PauseStartOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}"
                            + $" until {Model.PauseEndOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}";
                    }
                }

                PauseDurationLayout = _nonPausedLayout;
            }

            // Shown only while the package is paused or has a pause start, whichever layout is
            // current.
            PauseDurationLayout.IsVisible = Model.Paused || Model.PauseStartOn.HasValue;
        }

        private async void StartPauseServicePackage()
        {
            // Pausing needs at least one date offered by the server; otherwise only an error popup
            // appears.
            if (Model.PossiblePauseDates.Count > 0)
            {
                // Proposes the first offered date and a one-week period, which the member can then
                // change through ChangePausePeriod.
                Model.PauseStartOn = Model.PossiblePauseDates.First();
                Model.PauseEndOn = Model.PauseStartOn.Value.AddDays(7);
                SetupPauseDurationLayout();
                SetupPauseButton();
                // Rebuilds Content so the date-range layout and the CONFIRM PAUSE button replace
                // the earlier views.
                SetupLayout();
            }
            else
            {
                await DialogService.PushConfirmationPopup("Error", "There are no dates for using the pause", "OK");
            }
        }

        /// <summary>
        /// Builds a new button layout whose single button either resumes an existing pause or
        /// confirms the locally chosen one.
        /// </summary>
        private void SetupPauseButton(bool alreadyPaused = false)
        {
            // New instance; it only appears on screen after SetupLayout runs.
            PauseButtonLayout = new LoadingStackLayout
            {
                StyleClass = new[] { "StackBottomLayout", "ProgressiveBottomLayoutPause" },
                IsVisible = true,
                Children =
                {
                    new Button
                    {
                        StyleClass = new[] { "BottomLayoutButton" },
                        Text = alreadyPaused ? "RESUME" : "CONFIRM PAUSE",
                        Command = new AsyncCommand(async () =>
                        {
                            // Spinner wraps the server call; both callees catch their own
                            // exceptions, so IsLoading is reset on failure too.
                            PauseButtonLayout.IsLoading = true;
                            if (alreadyPaused)
                                await UnPauseClientPackage();
                            else
                                await PauseClientPackage();
                            PauseButtonLayout.IsLoading = false;
                        })
                    }
                }
            };
        }

        /// <summary>
        /// Sends the locally chosen pause to the server; a response without a success status does
        /// nothing and shows no message.
        /// </summary>
        private async Task PauseClientPackage()
        {
            try
            {
                // Duration is whole weeks: the absolute day span cast to int, then divided by 7;
                // e.g. 14 days gives 2, and 10 days gives 1.
                if (
                    (
                        await new ClientServicePackagesController()
                        .PauseInstallmentsAsync(
                            Model.Id,
                            new Api.Models.ClientServicePackages.PauseInstallments.Request
                            {
                                Pause = new Api.Models.ClientServicePackages.PauseInstallments.Request.PauseHash
                                {
                                    Since = Model.PauseStartOn.Value,
                                    Duration = ((int)Math.Abs((Model.PauseEndOn.Value - Model.PauseStartOn.Value).TotalDays) / 7)
                                }
                            })
                    )
                    .IsSuccessStatusCode
                )
                {
                    // Records the pause in stats before the page refreshes.
                    StatsController.TrackPackageEvent(TickHash.FeatureNameEnum.Packages, TickHash.OperationNameEnum.Pause, Model.Id);
                    // Reloads so the popup and the rebuilt page show the dates the server stored.
                    await LoadPageAsync();
                    await DialogService.PushConfirmationPopup("Paused", $"Package successfully paused  from {Model?.PauseStartOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}" +
                        $" until {Model?.PauseEndOn.Value.ToStringCulture(Localization.TimeFormats.ClientServicePackagePauseOn)}", "Ok");
                    // Hides the old controls until the rebuild on the main thread replaces them.
                    PauseButtonLayout.IsVisible = false;
                    PauseDurationLayout.IsVisible = false;
                    // Runs all setup steps again on the UI thread, as on first load; OnPageLoaded
                    // then picks the paused or unpaused state from the reloaded Model.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetupControls();
                        SetupLayout();
                        OnPageLoaded();
                    });
                }
            }
            catch (Exception)
            {
                await DialogService.PushConfirmationPopup("Error", "It appears you cannot pause this package", "Ok");
            }
        }

        /// <summary>
        /// Ends an existing pause on the server, then refreshes the page in the same way as after
        /// pausing; a response without a success status does nothing.
        /// </summary>
        private async Task UnPauseClientPackage()
        {
            try
            {
                if (
                    (
                        await new ClientServicePackagesController()
                        .UnpauseInstallmentsAsync(Model.Id)
                    )
                    .IsSuccessStatusCode
                )
                {
                    StatsController.TrackPackageEvent(TickHash.FeatureNameEnum.Packages, TickHash.OperationNameEnum.Resume, Model.Id);
                    await LoadPageAsync();
                    await DialogService.PushConfirmationPopup("Resumed", $"Package successfully resumed", "Ok");
                    PauseButtonLayout.IsVisible = false;
                    PauseDurationLayout.IsVisible = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetupControls();
                        SetupLayout();
                        OnPageLoaded();
                    });
                }
            }
            catch (Exception)
            {
                await DialogService.PushConfirmationPopup("Error", "It appears you cannot resume this package", "Ok");
            }
        }

        private async void ChangePausePeriod()
        {
            // Short fade from 0.4 to full opacity as feedback for the tap.
            PauseDurationLayout.Animate("PauseDurationLayoutTap",
            d => { PauseDurationLayout.Opacity = d; }, 0.4, 1.0);
            // Opens the pause page with this page's Model and registers OnPeriodChosen as its
            // callback.
            await NavigationService.NavigateToAsync<Show, ClientServicePackagePausePage>(
                           page =>
                           {
                               page.OnPeriodChosen = OnPeriodChosen;
                           },
                           Model
                       );
        }

        /// <summary>
        /// Redraws the date range and the confirm button from Model's current pause dates after a
        /// period is chosen.
        /// </summary>
        private void OnPeriodChosen()
        {
            SetupPauseDurationLayout();
            SetupPauseButton();
            SetupLayout();
        }
    }
}
