/*
 * Shows one trainer's profile and books the time slot chosen earlier with that trainer. The caller
 * sets ModelId and TimeSlot before the page loads. LoadPageAsync fetches the trainer into Model,
 * and OnPageLoaded fills the labels and binds the images to it. The book button sends a
 * single-occurrence appointment request built from TimeSlot. Each kind of failure gets its own
 * popup, and credit errors go to an overridable handler that can lead to buying a service package.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Api;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Popups;
using App.Platform.Utils;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Appointments.Create;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Services;
using Member.Base.Utils;
using Xamarin.Forms;
using Error = Brasalia.Core.Api.Models.Serialize.Error.Index;
using Index = Member.Base.Api.Models.Serialize.TimeSlot.Index;

namespace Member.Base.Pages.Trainers
{
    [Provides(typeof(BookingTrainerPage))]
    public class BookingTrainerPage :
        AsyncContentPageWithIntent<EmptyIntent, Request>
    {
        /// <summary>
        /// Subclasses can return false to hide the whole bottom button layout in SetupLayout.
        /// </summary>
        protected virtual bool IsBookButtonEnabled => true;

        /// <summary>
        /// Id of the trainer fetched in LoadPageAsync; the caller must set it before loading.
        /// </summary>
        public long ModelId { get; set; }
        public Show Model { get; set; }
        /// <summary>
        /// Slot being booked; its Since, TrainerActivity.Id, trainer initials and service title are
        /// all read without null checks.
        /// </summary>
        public Index TimeSlot { get; set; }

        public PickImageControl CoverImage { get; set; }
        public PickImageControl ProfileImage { get; set; }
        
        public LoadingStackLayout ButtonsLayout { get; set; }
        public Button BookButton { get; set; }
        
        public Label NameLabel { get; set; }
        public Label BiographyTitleLabel { get; set; }
        public Label BiographyLabel { get; set; }
        public Label QualificationsTitleLabel { get; set; }
        public Label QualificationsLabel { get; set; }
        
        protected override void SetupControls()
        {
            base.SetupControls();
            
            CoverImage = new PickImageControl
            {
                StyleClass = new[] { "CoverPickImageControl" },
                Placeholder = BasePreferences.CurrentClubSettings.TrainerDefaultCoverWallUrl,
                Enabled = false
            };
            // The binding resolves only once OnPageLoaded sets BindingContext to the loaded Model.
            CoverImage.SetBinding(PickImageControl.AttachmentProperty, nameof(Model.CoverPhoto));
            ProfileImage = new PickImageControl
            {
                StyleClass= new [] { "ProfilePickImageControl" },
                Placeholder = "trainer_profile_image_placeholder",
                Enabled = false
            };
            ProfileImage.SetBinding(PickImageControl.AttachmentProperty, nameof(Model.Image));

            NameLabel = new Label { StyleClass = new[] { "RelativeLayoutLabelName" } };

            BiographyTitleLabel = new Label
            {
                Text = Localization.TrainerPage.BiographyTitle
            };
            BiographyLabel = new Label();
            
            QualificationsTitleLabel = new Label
            {
                Text = Localization.TrainerPage.QualificationsTitle
            };
            QualificationsLabel = new Label();
            
            BookButton = new Button
            {
                StyleClass = new[] { "BottomLayoutButton" },
                Command = new AsyncCommand(()=> ButtonsLayout.WaitFor(this.BookTimeslot()))
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            BookButton.Text = Localization.TrainerPage.BookButton.ToUpper();
            
            var mainLayout = new Grid();
            mainLayout.SetStyleClass("PageLayout");
            
            var infoLayout = GetInfoSection();
            // Index 1 places the separator between the name label and the biography title.
            infoLayout.Children.Insert(1, new ContentView { StyleClass = new[] { "Separator" } });

            // Surrounding newlines add blank space above and below each section title.
            BiographyTitleLabel.Text = $"\n{BiographyTitleLabel.Text}\n";
            QualificationsTitleLabel.Text = $"\n{QualificationsTitleLabel.Text}\n";
            
            mainLayout.Children.Add(CoverImage);
            mainLayout.Children.Add(ProfileImage, 0, 1);
            mainLayout.Children.Add(new ScrollView { Content = infoLayout }, 0, 2);
            mainLayout.Children.Add(ButtonsLayout = new LoadingStackLayout 
            { 
                StyleClass = new[] { "StackBottomLayout" },
                Children = { BookButton }
            }, 0, 3);
            
            // Hiding the layout hides the book button, since the button is its only child.
            if (!IsBookButtonEnabled) ButtonsLayout.IsVisible = false;
            
            Content = mainLayout;
        }

        StackLayout GetInfoSection() 
        {
            var stackLayout = new StackLayout
            { 
                StyleClass = new[] { "RelativeLayoutScrollViewStackLayout" },
                Children =
                {
                    NameLabel,
                    BiographyTitleLabel,
                    BiographyLabel,
                    QualificationsTitleLabel,
                    QualificationsLabel
                }
            };
            
            return stackLayout;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // Replaces the plain button text from SetupLayout with a localized format filled with
            // the trainer's initials; TimeSlot.TrainerActivity.Trainer must already be set here.
            BookButton.Text = string.Format(Localization.BookTimeslotPage.BookButton, TimeSlot.TrainerActivity.Trainer.Initials);
        }

        protected override async Task LoadPageAsync()
        {
            var response = await new TrainersController().ShowAsync(ModelId);
            // On failure Model keeps its previous value, and OnPageLoaded then leaves the labels
            // unfilled if that value is null.
            if (response.IsSuccessStatusCode) Model = response.Data.Trainer;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            
            // Without a loaded trainer the labels keep their default text and the images keep
            // their placeholders.
            if (Model == null) return;

            NameLabel.Text = BaseConfig.ToUpperIfConfigured(Model.Name);
            NameLabel.StyleClass = new[] { "RelativeLayoutLabelName", "ProgressiveBold" };
            // An empty or null Bio hides both the section title and the body.
            BiographyTitleLabel.IsVisible = !string.IsNullOrEmpty(Model.Bio);
            BiographyLabel.IsVisible = !string.IsNullOrEmpty(Model.Bio);
            BiographyLabel.Text = HtmlUtility.ExpandHtmlEntities(Model.Bio);
            QualificationsTitleLabel.IsVisible = !string.IsNullOrEmpty(Model.Qualifications);
            QualificationsLabel.IsVisible = !string.IsNullOrEmpty(Model.Qualifications);
            QualificationsLabel.Text = HtmlUtility.ExpandHtmlEntities(Model.Qualifications);
            // Setting the context makes the CoverPhoto and Image bindings from SetupControls take
            // effect.
            ProfileImage.BindingContext = Model;
            CoverImage.BindingContext = Model;
        }

        protected override Request PrepareRequest()
        {
            // Books one non-recurring appointment for the linked client, starting at the slot's
            // Since time. The trainer activity is the one chosen on the list page.
            return new Request
            {
                Appointment = new Request.AppointmentHash
                {
                    ClientIds = RequestHelper.NullOrArray(RuntimeSettings.LinkedClient.Id),
                    TrainerActivityId = TimeSlot.TrainerActivity.Id,
                    ReccurrenceAttributes = new Request.AppointmentHash.ReccurrenceAttributesHash()
                    {
                        Template = Request.AppointmentHash.ReccurrenceAttributesHash.TemplateEnum.Single,
                        StartsAt = TimeSlot.Since
                    }
                }
            };
        }

        protected async Task BookTimeslot()
        {
            // Success shows a confirmation, asks RateMeService for a booking review and then
            // replaces the detail page with the user's schedule.
            var result = await new AppointmentsController().CreateAsync(PrepareRequest());
            if (result.IsSuccessStatusCode) 
            {
                await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.SuccessfullBookingAlert);
                await Resolver.Resolve<RateMeService>().RequestReview(RateMeService.RateEvent.Booking);
                NavigationService.SetDetailPage<MySchedulePage>();
            }
            else 
            {
                // Only the first error reported for the appointment is used; if there is none, the
                // generic failure popup below is shown.
                Error error = result.Data.Appointment?.Errors?.FirstOrDefault();
                if (error != null) 
                {
                    string overridenText = string.Empty;
                    // Localized texts are grouped by the error's On field and then keyed by error
                    // type. If no group exists, localization stays null and the ?. lookups are
                    // skipped.
                    Localization.BookTimeslotPage.Errors.TryGetValue(error.On, out var localization);

                    if (error.IsCreditsRestricted())
                    {
                        // For credit errors the text is always looked up under NotEnoughCredits
                        // rather than the reported type, and may stay empty if no entry exists.
                        localization?.TryGetValue(Error.TypeEnum.NotEnoughCredits, out overridenText);
                        await NotEnoughCreditsHandler(overridenText);
                    }
                    else
                    {
                        // If the group has no entry for this type, overridenText stays empty and
                        // the next line falls back to the generic failure text.
                        localization?.TryGetValue(error.Type, out overridenText);
                        if (string.IsNullOrEmpty(overridenText)) overridenText = Localization.BookTimeslotPage.FailedBookingAlert.Text;
                    
                        await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.FailedBookingAlert.Title,
                            GlobalConfig.ToUpperPopUpIfConfigured(overridenText), 
                            Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                    }
                }
                else 
                {
                    await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.FailedBookingAlert.Title, 
                        GlobalConfig.ToUpperPopUpIfConfigured(Localization.BookTimeslotPage.FailedBookingAlert.Text), 
                        Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can change what happens when a booking fails for lack of credits.
        /// </summary>
        protected virtual async Task NotEnoughCreditsHandler(string errorText)
        {
            var result = await DialogService.PushConfirmationPopup(Localization.BookTimeslotPage.FailedBookingAlert.Title,
                GlobalConfig.ToUpperPopUpIfConfigured(errorText),
                Localization.BookTimeslotPage.BuyButton,
                Localization.BookTimeslotPage.FailedBookingAlert.ConfirmButton);

            // PopupResult.Right opens the trainer's service packages with the search prefilled by
            // the slot's service title. Any other result returns to the trainers list.
            if (result == PopupResult.Right)
            {
                await NavigationService.NavigateToAsync<TrainerServicePackagesPage>(page =>
                {
                    page.Trainer = Model;
                    page.SearchBar.Text = TimeSlot.TrainerActivity.Service.ServiceTitle;
                }, true);
            }
            else
            {
                NavigationService.SetDetailPage<TrainersPage>();
            }
        }
    }
}
