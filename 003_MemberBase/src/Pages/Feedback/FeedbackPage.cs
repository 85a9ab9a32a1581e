/*
 * Lets the user write feedback, optionally attach a photo or video, and send it, optionally
 * addressed to a trainer. SetupControls builds the editor and the attachment row, SetupLayout
 * stacks them, and SetupToolbar adds the Send button. SelectAttachment records the chosen file and
 * its type, and UpdateUi turns AttachmentType into the button and description text. SendFeedback
 * builds a Request from the text, the trainer and the attachment, shows an error or success popup,
 * and clears the text.
 */
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Pages;
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Feedbacks.Create;
using Member.Base.Api.Models.Serialize.Feedback;
using Member.Base.Api.Models.Serialize.Trainer;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using App.Platform.Extensions;
using App.Platform.Services;
using App.Platform.Localization;

namespace Member.Base.Pages.Feedback
{
    [Provides(typeof(FeedbackPage))]
    public class FeedbackPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public ToolbarItem ToolbarSendButton { get; set; }

        public Editor TextArea { get; set; }
        public Label AttachmentDescription { get; set; }
        public Button AttachButton { get; set; }
        public Button SendButton { get; set; }

        /// <summary>
        /// SelectAttachment keeps this in step with Attachment. It drives UpdateUi and the content
        /// type that is sent.
        /// </summary>
        public Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum AttachmentType { get; set; }

        public FileResult Attachment { get; set; }

        /// <summary>
        /// When non-null, this sets a personal title and addresses the feedback to this user's Id;
        /// when null, the feedback is sent with no recipient.
        /// </summary>
        public Show Trainer { get; set; }

        protected override void SetupControls()
        {
            Title = this.Localization.FeedbackPage.Title;

            TextArea = new Editor()
            {
                Placeholder = this.Localization.FeedbackPage.TextAreaPlaceholder,
                HeightRequest = 340,
                TextColor = Color.Black
            };

            AttachmentDescription = new Label()
            {
                StyleClass = new[]
                {
                    "StackLayoutStackLayoutLabel"
                },
            };

            AttachButton = new Button()
            {
                StyleClass = new[]
                {
                    "StackLayoutStackLayoutButton"
                },
                Command = new Command(SelectAttachment)
            };

            // Must run after AttachButton and AttachmentDescription exist, since UpdateUi writes
            // to both, so the labels show the current attachment state from the start.
            UpdateUi();
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // Runs after base.OnIntentSet, so the personal title replaces the generic one set in
            // SetupControls.
            if(Trainer != null)
            {
                Title = string.Format(this.Localization.FeedbackPage.PersonalTitle, Trainer.FirstName);
            }
        }

        protected override void SetupLayout()
        {
            var mainLayout = new StackLayout()
            {
                StyleClass = new[] {
                    nameof(StackLayout)
                },
                Children = {
                    TextArea,
                    new StackLayout()
                    {
                        StyleClass = new[] {
                            "StackLayoutStackLayout"
                        },

                        Children = {
                            AttachmentDescription, AttachButton
                        }
                    }
                }
            };

            Content = mainLayout;
            
        }

        protected override void SetupToolbar()
        {

            SendButton = new Button()
            {
                StyleClass = new[] { "ToolbarTextButton" },
                Command = new Command(SendFeedback),
                Text = this.Localization.FeedbackPage.SendButtonText
            };

            ToolbarElements.Add(SendButton);
        }

        protected virtual async void SendFeedback()
        {
            // The button stays disabled while the request runs, so repeated taps do not send
            // duplicates. It is enabled again after any response.
            SendButton.IsEnabled = false;

            var controller = new FeedbackController();

            var model = new Request()
            {
                Feedback = new Form()
                {
                    Text = TextArea.Text,
                    SendToUserId = Trainer?.Id
                }
            };

            // The file is sent by its local path, with the content type taken from
            // AttachmentType's string form.
            if(Attachment != null)
            {
                model.Feedback.Filename = new Attachment()
                {
                    Path = Attachment.FullPath,
                    ContentType = AttachmentType.ToEnumString()
                };
            }

            var response = await controller.CreateAsync(model, GenerateCts());

            SendButton.IsEnabled = true;

            // The null-conditional chain turns a missing Data, Feedback or Errors into a false
            // test, so any of those cases goes to the success branch.
            if (response.Data?.Feedback?.Errors?.Length > 0)
            {
                // Only the first error is shown, even when several come back.
                var error = response.Data.Feedback.Errors[0];

                var errorMessage = Localization.SettingsEditBillingAddressPage.UnknownError;

                try
                {
                    // The message is looked up by the error's On and then its Type. If that lookup
                    // throws, the catch keeps the generic unknown-error text.
                    errorMessage = Localization.SettingsChangePasswordPage.Errors[error.On][error.Type];
                }
                catch
                {
                    // NOTHING
                }

                await DialogService.PushConfirmationPopup(
                    Localization.SettingsEditBillingAddressPage.Error,
                    GlobalConfig.ToUpperPopUpIfConfigured(errorMessage),
                    Localization.SettingsEditBillingAddressPage.Ok);
            }
            else
            {
                await DialogService.PushConfirmationPopup(
                   Localization.SettingsEditBillingAddressPage.Success,
                   GlobalConfig.ToUpperPopUpIfConfigured(Localization.FeedbackPage.SuccessMessage),
                   Localization.SettingsEditBillingAddressPage.Ok);
            }

            // The text is cleared after both success and error. Attachment and AttachmentType are
            // left as they were.
            TextArea.Text = "";
        }

        private async void SelectAttachment()
        {
            try
            {
                var mediaService = Resolver.Resolve<IMediaManager>();

                // Passing null as the destructive button hides Remove when there is no attachment.
                // Cancel or dismissal matches no branch below, so nothing changes except that
                // UpdateUi runs again.
                var action = await DisplayActionSheet(
                    null, Localization.ImagePickerMenu.Cancel,
                    Attachment == null ? null : Localization.ImagePickerMenu.Remove,
                    Localization.ImagePickerMenu.TakeImage,
                    Localization.ImagePickerMenu.PickImage, Localization.ImagePickerMenu.PickVideo
                );

                // The action is matched against the localized button labels, so each label must
                // differ from the others.
                if (action == Localization.ImagePickerMenu.PickImage)
                {
                    Attachment = await mediaService.PickPhotoAsync();
                    AttachmentType = Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.Image;
                }
                else if (action == Localization.ImagePickerMenu.TakeImage)
                {
                    Attachment = await mediaService.TakePhotoAsync();
                    AttachmentType = Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.Image;
                }
                else if (action == Localization.ImagePickerMenu.PickVideo)
                {
                    Attachment = await mediaService.PickVideoAsync();
                    AttachmentType = Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.Video;
                }
                else if (action == Localization.ImagePickerMenu.Remove)
                {
                    Attachment = null;
                    AttachmentType = Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.None;
                }

                UpdateUi();
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {

            }
            catch (System.Exception)
            {
            }
        }



        protected virtual void UpdateUi()
        {
            // A value outside these three cases leaves both texts unchanged.
            switch(AttachmentType)
            {
                case Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.None:
                    AttachButton.Text = Localization.FeedbackPage.NoneAttachButtonText;
                    AttachmentDescription.Text = Localization.FeedbackPage.NoneAttachmentDescriptionText;
                    break;
                case Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.Image:
                    AttachButton.Text = Localization.FeedbackPage.ImageAttachButtonText;
                    AttachmentDescription.Text = Localization.FeedbackPage.ImageAttachmentDescriptionText;
                    break;
                case Brasalia.Core.Api.Fields.Attachment.AttachmentTypeEnum.Video:
                    AttachButton.Text = Localization.FeedbackPage.VideoAttachButtonText;
                    AttachmentDescription.Text = Localization.FeedbackPage.VideoAttachmentDescriptionText;
                    break;
            }
        }

    }
}
