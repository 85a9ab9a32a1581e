/*
 * Lets a member choose a start time inside an offered timeslot and then book it. When the intent
 * (a timeslot with its trainer activity) is set, the page fills its labels and limits the embedded
 * time picker to the slot's start and end in club time. The picker is bound to Time, whose setter
 * recomputes the end-time label from the service duration. Pressing book first checks the minute
 * interval. If the activity has a trainer, the page creates a single appointment for the linked
 * client through the appointments controller; if not, it forwards the chosen span to the trainers
 * page. A failed booking is mapped to a localized message, and credit restrictions lead to a
 * choice between buying a package and going to the trainers page.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Controls;
using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.TimeSlot;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Services;
using System.Threading.Tasks;
using System.Linq;
using Brasalia.Core.Api.Models.Serialize.Error;
using Member.Base.Pages.Trainers;
using Xamarin.Essentials;
using Member.Base.Utils;
using Member.Base.Api.Models.Serialize.Service;
using App.Platform.Api;
using App.Platform.Commands;
using Member.Base.Pages.ServicePackage;
using Member.Base.Api.Models.Serialize.Trainer;
using App.Platform.Popups;
using Member.Base.Api.Models.Appointments.Create;
using App.Platform;
using TimeSlot = Member.Base.Api.Models.Serialize.TimeSlot;
using Service = Member.Base.Api.Models.Serialize.Service.Index;
using Error = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Member.Base.Pages.Schedule
{
    [Provides(typeof(BookTimeslotPage))]
    public class BookTimeslotPage : AsyncContentPageWithIntent<TimeSlot.Index, Request>
    {
        public Label DayLabel { get; set; }
        public Label FromTillLabel { get; set; }
        public Label StartLabel { get; set; }
        public Label EndLabel { get; set; }
        public Label EndTimeLabel { get; set; }
        public LoadingStackLayout ButtonsLayout { get; set; }
        public Button BookButton { get; set; }
        public Button CancelButton { get; set; }
        public EmbeddedTimePicker EmbeddedFrom { get; set; }
        /// <summary>
        /// Defaults to 5. SetupControls overwrites it from the club settings before the picker is
        /// built, and both the picker step and the check in BookButtonCommand use it.
        /// </summary>
        protected int MinuteInterval { get; set; } = 5;

        TimeSpan _time = new TimeSpan(0, 0, 0);
        /// <summary>
        /// The picker's TimeProperty is bound here with the page as binding context. The setter
        /// reads Intent, so it assumes the intent is already set.
        /// </summary>
        public TimeSpan Time
        {
            get { return _time; }
            set
            {
                _time = value;
                // End = chosen start + service duration. For example, 9:30 plus 1 hour 15 minutes
                // shows "10:45". Hours are not padded and wrap past midnight, so 23:30 plus 1 hour
                // shows "0:30".
                var concatEndTime = value.Add(new TimeSpan((int)Intent.TrainerActivity.Service.DurationInHours,
                    (int)Intent.TrainerActivity.Service.DurationInMinutes, 0));
                EndTimeLabel.Text = concatEndTime.Hours.ToString() + ":" + concatEndTime.Minutes.ToString("00");
            }
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            DayLabel = new Label { StyleClass = new[] { "StackLayoutStackLayoutDayHeaderLabel" } };
            FromTillLabel = new Label { StyleClass = new[] { "StackLayoutStackLayoutLabelFromTill" } };
            StartLabel = new Label { StyleClass = new[] { "StackLayoutStackLayoutStackLayoutStartLabelStart" } };
            EndLabel = new Label { StyleClass = new[] { "StackLayoutStackLayoutStackLayoutEndLabelEnd" } };
            EndTimeLabel = new Label { StyleClass = new[] { "StackLayoutStackLayoutStackLayoutEndLabelEndTime" } };

            if(BasePreferences.CurrentClubSettings != null)
            {
                // This must run before the picker is created below so that the picker gets the
                // club's step rather than the default.
                MinuteInterval = (int)BasePreferences.CurrentClubSettings.BookingMinutesInterval;
            }

            EmbeddedFrom = new EmbeddedTimePicker { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, MinuteInterval = MinuteInterval};
            EmbeddedFrom.SetBinding(EmbeddedTimePicker.TimeProperty, "Time");
            // With the page as binding context, the "Time" path refers to this page's Time
            // property.
            EmbeddedFrom.BindingContext = this;

            BookButton = new Button { StyleClass = new[] { "BottomLayoutButton" }, Command = new Command(BookButtonCommand) };
            CancelButton = new Button
            {
                StyleClass = new[] { "BottomLayoutButton" },
                Text = Localization.BookTimeslotPage.CancelButton,
                Command = new AsyncCommand(CancelCommand),
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            ButtonsLayout = new LoadingStackLayout { Children =
                {
                    new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = 2},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                        },
                        Children =
                        {
                            {CancelButton},
                            {new BoxView {StyleClass = new[] {"BottomBarSeparator"}}, 1, 0},
                            {BookButton, 2, 0}
                        }
                    }
                }
            };

            ButtonsLayout.StyleClass = new[] { "StackBottomLayout" };
            // Each button gets half the screen width in device-independent units, minus 3 to leave
            // room for the 2-unit separator column. For example, 1080 px at density 2.625 gives
            // 411.4 / 2 - 3 ≈ 202.7.
            BookButton.WidthRequest = CancelButton.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 2 - 3;

            Content = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        StyleClass = new[] { "StackLayoutStackLayoutDayHeader" },
                        Children =
                        {
                            DayLabel,
                        }
                    },

                    new StackLayout
                    {
                        StyleClass = new[] { "StackLayoutStackLayout" },
                        Children =
                        {
                            FromTillLabel,
                            new StackLayout
                            {
                                Children =
                                {
                                    StartLabel,
                                },

                            },
                            EmbeddedFrom,
                            new StackLayout
                            {
                                StyleClass = new[] { "StackLayoutStackLayoutStackLayoutEnd" },
                                Children =
                                {
                                    EndLabel,
                                    EndTimeLabel
                                }
                            },
                            ButtonsLayout
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Skips all setup when no intent is given. Otherwise the picker starts at the slot start
        /// and may range only between the slot's start and end times of day in club time.
        /// </summary>
        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            if (Intent == null)
            {
                return;
            }
            var trainer = Intent.TrainerActivity.Trainer;
            BookButton.Text = trainer != null ? string.Format(Localization.BookTimeslotPage.BookButton, trainer.Initials) : Localization.BookTimeslotPage.BookButtonFindTrainers;
            EmbeddedFrom.Time = Intent.Since.ToClubTime().TimeOfDay;
            EmbeddedFrom.MinimumTime = Intent.Since.ToClubTime().TimeOfDay;
            EmbeddedFrom.MaximumTime = Intent.Till.ToClubTime().TimeOfDay;
            DayLabel.Text = Intent.Since.ToClubTime().Date.ToStringCulture(Localization.TimeFormats.ScheduleHeaderFormat);
            FromTillLabel.Text = Intent.Since.ToClubTimeString(Localization.TimeFormats.TimeslotItemShortTime);
            // A slot whose start equals its end shows a single time; otherwise the text becomes
            // "start - end".
            if (Intent.Since != Intent.Till)
            {
                FromTillLabel.Text += $" - {Intent.Till.ToClubTimeString(Localization.TimeFormats.TimeslotItemShortTime)}";
            }
            StartLabel.Text = Localization.BookTimeslotPage.Starts;
            EndLabel.Text = Localization.BookTimeslotPage.Ends;
            // Remove fromtill and add date & time if device is android
            var p = Device.RuntimePlatform;
            // This must come after FromTillLabel.Text is built, because that text is copied into
            // the day header while the separate label is hidden.
            if (p == "Android")
            {
                FromTillLabel.IsVisible = false;
                DayLabel.Text += $"   {FromTillLabel.Text}";
            }
            // Add title to page
            Title = Intent.TrainerActivity.Service.ServiceTitle;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each time the page shows, the picker resets to the slot start, for example when the
            // user comes back from the trainers page. This assumes Intent is set.
            EmbeddedFrom.Time = Intent.Since.ToClubTime().TimeOfDay;
        }

        /// <summary>
        /// Builds a single-occurrence appointment for the linked client. The start is the slot's
        /// club-time date plus the picker's time, converted to UTC: a slot day with the picker at
        /// 14:30 gives 14:30 club time on that day, then converted to UTC.
        /// </summary>
        protected override Request PrepareRequest()
        {
            return new Request()
            {
                Appointment = new Request.AppointmentHash
                {
                    ClientIds = ((long?)RuntimeSettings.LinkedClient.Id).NullOrArray(),
                    TrainerActivityId = Intent.TrainerActivity.Id,
                    ReccurrenceAttributes = new Request.AppointmentHash.ReccurrenceAttributesHash
                    {
                        Template = Request.AppointmentHash.ReccurrenceAttributesHash.TemplateEnum.Single,
                        StartsAt = Intent.Since.ToClubTime().Date.Add(EmbeddedFrom.Time).ToUtc()
                    }
                }
            };
        }

        /// <summary>
        /// The picker value is checked against the club interval before anything is sent. For
        /// example, with an interval of 15, a time of 10:20 gives 20 % 15 = 5, so an error popup
        /// shows and booking stops.
        /// </summary>
        protected async void BookButtonCommand()
        {
            // Check if minutes are correctly rounded to the minuteInterval from the club
            if (EmbeddedFrom.Time.Minutes % MinuteInterval != 0)
            {
                await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.Error, string.Format(Localization.BookTimeslotPage.ErrorMessagePattern, MinuteInterval), Localization.BookTimeslotPage.Ok);
                return;
            }

            if (Intent.TrainerActivity.Trainer != null)
            {
                // Booking runs through ButtonsLayout.WaitFor; only activities with a known trainer
                // are booked directly.
                await ButtonsLayout.WaitFor(BookTimeslot());
            }
            else
            {
                // If trainer is null, the selected trainer is 'unknown' -> send to booking trainers page where one can see what trainers are availalbe for this activity
                Service service = Intent.TrainerActivity.Service;
                // The start is computed the same way as in PrepareRequest, and the end adds the
                // service duration, so the trainers page gets the exact span the member picked.
                var startTimeNt = Intent.Since.ToClubTime().Date.Add(EmbeddedFrom.Time).ToUtc();
                var endTimeNt = startTimeNt.Add(new TimeSpan((int)service.DurationInHours, (int)service.DurationInMinutes, 0));
                await NavigationService.NavigateToAsync<BookingTrainersPage>(page =>
                    {
                        page.TimeSlot = new TimeSlot.Index
                        {
                            Since = startTimeNt,
                            Till = endTimeNt,
                            TrainerActivity = Intent.TrainerActivity,
                        };
                    },
                    true);
            }
        }

        /// <summary>
        /// On success, the page confirms, requests a review for the booking event and switches the
        /// detail page to MySchedulePage. On failure, only the first appointment error is used. Its
        /// localized text is looked up first by the field it is on and then by its type; a missing
        /// error falls back to the generic failure text.
        /// </summary>
        protected virtual async Task BookTimeslot()
        {
            var request = PrepareRequest();

            var response = await new AppointmentsController().CreateAsync(request);
            if (response.IsSuccessStatusCode)
            {
                await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.SuccessfullBookingAlert);
                await Resolver.Resolve<RateMeService>().RequestReview(RateMeService.RateEvent.Booking);
                NavigationService.SetDetailPage<MySchedulePage>();
                return;
            }

            var error = response.Data.Appointment?.Errors?.FirstOrDefault();
            if (error is null)
            {
                await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.FailedBookingAlert.Title,
                    GlobalConfig.ToUpperPopUpIfConfigured(Localization.BookTimeslotPage.FailedBookingAlert.Text),
                    Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                return;
            }

            string errorText = string.Empty;
            // errorLocs stays null when the error's field has no entry, and the null-conditional
            // lookups below then skip the second lookup.
            Localization.BookTimeslotPage.Errors.TryGetValue(error.On, out var errorLocs);

            //redirect not enough credits to proper page
            if (OccurrencesControllerHelpers.IsCreditsRestricted(error))
            {
                // A credit restriction always uses the LackOfTimeToBuyServicePack text for that
                // field, whatever the error's own type.
                errorLocs?.TryGetValue(Error.TypeEnum.LackOfTimeToBuyServicePack, out errorText);
                await NotEnoughCreditsHandler(errorText);
                return;
            }

            errorLocs?.TryGetValue(error.Type, out errorText);
            // Only a null text is replaced, which is what a failed TryGetValue leaves behind.
            errorText ??= Localization.BookTimeslotPage.FailedBookingAlert.Text;
            await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.FailedBookingAlert.Title,
                GlobalConfig.ToUpperPopUpIfConfigured(errorText),
                Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
        }

        /// <summary>
        /// Goes back to the navigation root, which is the schedule page.
        /// </summary>
        private Task CancelCommand()
        {
            // return to schedule page
            return NavigationService.PopToRootAsync(false);
        }

        /// <summary>
        /// Is used for migrating to another page when the user has not enough credits on his account.
        /// </summary>
        /// <param name="errorText"></param>
        /// <returns></returns>
        protected virtual async Task NotEnoughCreditsHandler(string errorText)
        {
            // A Cancel result opens the trainer's service packages, filtered by this service's
            // title; any other result switches the detail page to the trainers list. Trainer.Id is
            // read here; in this class, this method is reached only through BookTimeslot, which
            // BookButtonCommand calls only when a trainer is present.
            if (await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.FailedBookingAlert.Title,
                    GlobalConfig.ToUpperPopUpIfConfigured(errorText),
                    Localization.BookTimeslotPage.BuyButton,
                    Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton) == PopupResult.Cancel)
            {
                await NavigationService.NavigateToAsync<TrainerServicePackagesPage>(page =>
                    {
                        page.TrainerId = Intent.TrainerActivity.Trainer.Id;
                        page.SearchBar.Text = Intent.TrainerActivity.Service.ServiceTitle;
                    },
                    true);
            }
            else
            {
                NavigationService.SetDetailPage<TrainersPage>();
            }
        }
    }
}
