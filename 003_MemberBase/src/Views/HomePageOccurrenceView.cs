/*
 * Shows the signed-in member's next scheduled occurrence on the home page by switching among four
 * stacked panels: the occurrence card, a "no booking" prompt, a loading spinner and a failure
 * message. SetupView must run first, because it builds every label and panel. LoadNextOccurrence
 * then fetches one occurrence from the next 180 days and decides which panel is visible. Swiping
 * the card reveals an ActionView whose chosen action goes to PerformAction, which sends it to the
 * server and reloads. Tapping the failure panel retries the load, and tapping the no-booking panel
 * picks a calendar service category before running the booking navigation.
 */
using System;
using System.Linq;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using App.Platform;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Models.Occurrences;
using Member.Base.Pages.Schedule;
using Xamarin.Forms;
using LoggingServiceProvider = App.Platform.Providers.LoggingServiceProvider;
using System.Threading.Tasks;
using App.Platform.Providers;
using Member.Base.Utils;
using App.Platform.Views;
using Member.Base.Views.Schedule;
using Index = Member.Base.Api.Models.Serialize.Occurrence.Index;
using Request = Member.Base.Api.Models.Occurrences.Index.Request;

namespace Member.Base.Views
{
    [Provides(typeof(HomePageOccurrenceView))]
    public class HomePageOccurrenceView : StackLayout
    {
        /// <summary>
        /// Set by LoadNextOccurrence and null while loading or when nothing was found; the card tap
        /// and the swipe-actions callback both check it before use.
        /// </summary>
        public Index NextOccurrence { get; set; }
        /// <summary>
        /// SetupView assigns navigation to the club schedule page; the no-booking tap invokes it
        /// only after setting the current service category.
        /// </summary>
        public Action ClickHereToMakeBookingAction { get; set; }

        // Schedule Sections
        protected SwipeToView NextOccurrenceLayout { get; set; }
        /// <summary>
        /// Shared action buttons for NextOccurrence that the swipe card reveals; SetupView wires
        /// its ActionRequested event to PerformAction.
        /// </summary>
        protected ActionView<Index> ActionView { get; set; }
        protected StackLayout NoNextOccurrenceLayout { get; set; }
        protected StackLayout LoadingOccurrenceLayout { get; set; }
        protected StackLayout FailedToLoadLayout { get; set; }

        // Schedule Properties
        protected Label DateLabel { get; set; }
        protected Label ServiceLabel { get; set; }
        protected Label LocationLabel { get; set; }
        protected Label TitleLabel { get; set; }
        /// <summary>
        /// Visible only when the loaded occurrence is on the wait list.
        /// </summary>
        protected Label WaitListPositionLabel { get; set; }
        protected StackLayout NextOccurrenceContent { get; set; }

        protected Localization Localization { get; }

        /// <summary>
        /// Only Localization is resolved here; no child views exist until SetupView runs, so
        /// LoadNextOccurrence must not be called before it.
        /// </summary>
        public HomePageOccurrenceView()
        {
            Localization = Resolver.Resolve<Localization>();
        }

        /// <summary>
        /// Builds every child view and adds the four panels to Children. The optional title is
        /// inserted above the other card labels. Nothing is cleared first, so each call appends
        /// another full set of panels.
        /// </summary>
        public virtual void SetupView(string title = null)
        {
            // Schedule Properties
            DateLabel = new Label
            {
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelDate" }
            };

            ServiceLabel = new Label
            {
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelService" }
            };

            LocationLabel = new Label
            {
                StyleClass = new[] { "HomePageOccurrenceViewOccurrenceLabel" }
            };

            WaitListPositionLabel = new Label
            {
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelWaitListPosition" }
            };

            ActionView = new ActionView<Index>(false, true);

            ClickHereToMakeBookingAction = () =>
            {
                Resolver.Resolve<INavigationService>().SetDetailPage<ClubSchedulePage>();
            };

            ActionView.ActionRequested += PerformAction;

            // Gives the swipe-revealed action area a fixed 90 by 90 size.
            ActionView.HeightRequest = ActionView.WidthRequest = 90;

            NextOccurrenceContent = new StackLayout()
            {
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewStackLayout" },
                Children =
                {
                    WaitListPositionLabel,
                    DateLabel,
                    ServiceLabel,
                    LocationLabel
                }
            };

            // Add Title if set.

            if (!string.IsNullOrEmpty(title))
            {
                TitleLabel = new Label
                {
                    StyleClass = new[] { "HomePageOccurrenceViewSwipeToViewLabelTitle" },
                    Text = title
                };

                // Index 0 places the title above the wait-list, date, service and location labels.
                NextOccurrenceContent.Children.Insert(0, TitleLabel);
            }


            // Schedule for Home Page

            NextOccurrenceLayout = new SwipeToView(NextOccurrenceContent)
            {
                IsVisible = false,
                StyleClass = new[] { "HomePageOccurrenceViewSwipeToView" },
                ActionViewTapped = () =>
                {
                    // Tapping the card opens the occurrence page only when an occurrence is
                    // loaded, passing its id and activity category.
                    if (NextOccurrence != null)
                    {
                        Resolver.Resolve<INavigationService>().NavigateToAsync<OccurrencePage>(page =>
                        {
                            page.ModelId = NextOccurrence.Id;
                            page.ActivityCategoryId = NextOccurrence.ActivityCategoryId;
                        });
                    }
                },
                GetActionsView = () =>
                {
                    // With nothing loaded, the swipe reveals an empty ContentView; otherwise the
                    // shared ActionView is refreshed for the current occurrence before being
                    // returned.
                    if (NextOccurrence == null)
                    {
                        return new ContentView();
                    }

                    ActionView.UpdateView(NextOccurrence);

                    return ActionView;
                }
            };

            NoNextOccurrenceLayout = new StackLayout
            {
                IsVisible = false,
                StyleClass = new[] { "HomePageOccurrenceViewOccurrence" },
                Children =
                {
                    new Label
                    {
                        StyleClass = new[] { "HomePageOccurrenceViewOccurrenceLabelHeader" },
                        Text = Localization.OccurrencePage.NoFutureBooking
                    },
                    new Label
                    {
                        StyleClass = new[] { "HomePageOccurrenceViewOccurrenceLabel" },
                        Text = Localization.OccurrencePage.ClickToBook
                    }
                }
            };

            // Sets the booking manager's current service category to the first category of the
            // Calendar app section. A missing settings object, section or category list gives
            // null, which is still assigned.
            var clickToMakeBookingGesture = new TapGestureRecognizer
            {
                Command = new Command((obj) =>
                {
                    var appSettings = Resolver.Resolve<IBasePreferences>().AppSettings;
                    var calendarSection = appSettings?.Sections?.FirstOrDefault(x => x.Section == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Section.Calendar);

                    var serviceCategory = calendarSection?.ServiceCategories?.FirstOrDefault();

                    Resolver.Resolve<IBookingManager>().CurrentServiceCategory = serviceCategory;

                    ClickHereToMakeBookingAction?.Invoke();
                })
            };

            NoNextOccurrenceLayout.GestureRecognizers.Add(clickToMakeBookingGesture);

            // Both this panel and FailedToLoadLayout start visible, so both show until
            // LoadNextOccurrence hides the failure panel.
            LoadingOccurrenceLayout = new StackLayout
            {
                IsVisible = true,
                StyleClass = new[] { "HomePageOccurrenceViewOccurrence" },
                Children =
                {
                    new ActivityIndicator
                    {
                        IsRunning = true,
                        Color = Color.White
                    }
                }
            };

            FailedToLoadLayout = new StackLayout
            {
                IsVisible = true,
                StyleClass = new[] { "HomePageOccurrenceViewOccurrence" },
                Children =
                {
                    new Label
                    {
                        StyleClass = new[] { "HomePageOccurrenceViewOccurrenceLabel" },
                        Text = Localization.OccurrencePage.FailedToLoad
                    }
                }
            };

            // Tapping the failure message reruns LoadNextOccurrence as a retry.
            FailedToLoadLayout.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new AsyncCommand(LoadNextOccurrence)
            });

            // Children order sets the vertical order. When LoadNextOccurrence completes without an
            // exception, exactly one of these four panels is left visible.
            Children.Add(NextOccurrenceLayout);
            Children.Add(NoNextOccurrenceLayout);
            Children.Add(LoadingOccurrenceLayout);
            Children.Add(FailedToLoadLayout);
        }

        /// <summary>
        /// Runs when an action is chosen in ActionView. A late cancel first needs confirmation; the
        /// action is then sent and the card is reloaded so it shows the new booking state. Nothing
        /// awaits this handler, so exceptions are caught and logged here.
        /// </summary>
        private async void PerformAction(Index occurrence, Member.Base.Api.Models.Serialize.Occurrence.Action action)
        {
            try
            {
                var dialogService = Resolver.Resolve<IDialogService>();

                // Locked while the request is in flight; the early-return, success and exception
                // paths unlock it.
                ActionView.Locked = true;

                // Closes the swiped-open actions before any popup or request starts.
                NextOccurrenceLayout.DismissActionView();

                if (action == Member.Base.Api.Models.Serialize.Occurrence.Action.LateCancel)
                {
                    var confirmationResult = await dialogService.PushConfirmationPopup(Localization.OccurrencePage.Warning, Localization.SchedulePage.LateCancelWarning, Localization.OccurrencePage.Ok, Localization.OccurrencePage.Cancel);

                    // If the warning is declined, the action buttons are unlocked and redrawn for
                    // the same occurrence, and the server is never called.
                    if (confirmationResult != PopupResult.Ok)
                    {
                        ActionView.Locked = false;
                        ActionView.UpdateView(occurrence);
                        return;
                    }
                }

                var result = await new OccurrencesController().PerformActionAsync(occurrence, action, null);

                // An error alert appears only when the request failed and the response still
                // carries an occurrence. A failure without one shows nothing, and the card simply
                // reloads.
                if (!result.IsSuccessStatusCode && result.Data.Occurrence != null)
                {
                    await OccurrencesControllerHelpers.DisplayAlertForErrorsInOccurenceResult(result.Data);
                }

                ActionView.Locked = false;

                await LoadNextOccurrence();
            }
            catch (Exception ex)
            {
                ActionView.Locked = false;

                // An exception thrown during the reload leaves the spinner up; this swaps it for
                // the retryable failure panel. Errors raised before the reload leave the panels as
                // they were.
                if (LoadingOccurrenceLayout.IsVisible)
                {
                    LoadingOccurrenceLayout.IsVisible = false;
                    FailedToLoadLayout.IsVisible = true;
                }

                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        /// <summary>
        /// Resets to the loading state and clears NextOccurrence. It then requests at most one
        /// schedule-visible occurrence for the current user, between now and 180 days ahead. A null
        /// occurrence list counts as a failure, and an empty list counts as no booking. Exceptions
        /// from the request are not caught here.
        /// </summary>
        public virtual async Task LoadNextOccurrence()
        {
            NoNextOccurrenceLayout.IsVisible = false;
            NextOccurrenceLayout.IsVisible = false;
            FailedToLoadLayout.IsVisible = false;
            LoadingOccurrenceLayout.IsVisible = true;

            NextOccurrence = null;

            // This is null when no user is signed in, and the request is still sent with a null
            // client id.
            var clientId = Resolver.Resolve<IBasePreferences>().CurrentUser?.Id;

            var response = await new OccurrencesController().IndexAsync(new Request
            {
                Limit = new Request.LimitHash
                {
                    Count = 1,
                    Start = 0
                },
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    ClientId = clientId,
                    Since = DateTime.UtcNow,
                    Till = DateTime.UtcNow.AddDays(180),
                    VisibleOnSchedule = true
                },
                ClientId = clientId
            });

            if (response.Data.Occurrences != null)
            {
                NextOccurrence = response.Data.Occurrences.FirstOrDefault();

                if (NextOccurrence != null)
                {
                    DateLabel.Text = NextOccurrence.OccursAt.ToClubTimeString(Localization.TimeFormats.HomeOccurrenceView);
                    ServiceLabel.Text = NextOccurrence.ServiceTitle;
                    // The location is shown once when it equals the sublocation. Otherwise the
                    // sublocation goes in brackets; for example, Main Club and Pool give "Main
                    // Club (Pool)".
                    LocationLabel.Text = NextOccurrence.LocationName == NextOccurrence.SubLocationName ? NextOccurrence.LocationName : $"{NextOccurrence.LocationName} ({NextOccurrence.SubLocationName})";

                    NextOccurrenceLayout.IsVisible = true;

                    // A waiting occurrence hides the title to make room for the position text, for
                    // example "3 on Wait List".
                    if (NextOccurrence.IsWaiting)
                    {
                        WaitListPositionLabel.IsVisible = true;
                        if (TitleLabel != null)
                        {
                            TitleLabel.IsVisible = false;
                        }
                        WaitListPositionLabel.Text = $"{NextOccurrence.PositionOnWaitingList} on Wait List";
                    }
                    else
                    {
                        WaitListPositionLabel.IsVisible = false;
                    }
                }
                else
                {
                    NoNextOccurrenceLayout.IsVisible = true;
                }
            }
            else
            {
                FailedToLoadLayout.IsVisible = true;
            }

            // The spinner is hidden last, after the chosen panel has been made visible.
            LoadingOccurrenceLayout.IsVisible = false;
        }
    }
}
