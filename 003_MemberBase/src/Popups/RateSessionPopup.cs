/*
 * Asks the user to rate a past session on two five-star scales, one for the service and one for
 * the trainer, with an optional comment, and posts the rating for the session's occurrence.
 * OnIntentSet copies the occurrence id into one shared rate request and fills the labels. The star
 * handlers write their ratings into that same request, and OnSubmit adds the comment and sends it.
 * LoadPopupAsync runs MarkSessionAsShowed, which needs the intent already set; for prompted
 * sessions it sends a prompt request. The popup closes with Finish only after a successful rating,
 * while the close and No thanks buttons close without that result.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Effects;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Utils;
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Occurrences.Rate;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Member.Base.Popups
{
    /// <summary>
    /// Data handed to RateSessionPopup through OnIntentSet; SessionDate is formatted with
    /// ToClubTimeString for the subtitle.
    /// </summary>
    public class RateSessionIntent
    {
        public long OccurrenceId { get; set; }
        public string TrainerName { get; set; }
        public string ServiceName { get; set; }
        public DateTime SessionDate { get; set; }
        /// <summary>
        /// When true, loading the popup sends a prompt request for OccurrenceId.
        /// </summary>
        public bool IsPrompt { get; set; }
    }

    [Provides(typeof(RateSessionPopup))]
    public class RateSessionPopup : BasePopup
    {
        /// <summary>
        /// Resolved on first use and cached in the backing field, so the constructor can read
        /// localized strings straight away.
        /// </summary>
        protected Localization Localization => _localization ?? (_localization = Resolver.Resolve<Localization>());

        private RateSessionIntent _intent;
        private Localization _localization;
        /// <summary>
        /// Filled in stages: the occurrence id when the intent is set, the ratings on star taps,
        /// and the comment on submit.
        /// </summary>
        private Request _rateRequest;
        private Button[] _serviceStars, _trainerStars;
        private Editor _commentEditor;
        private Label _subTitle, _serviceLabel, _trainerLabel;

        public RateSessionPopup()
            : base(false)
        {
            // Must exist before OnIntentSet and the star handlers run, since both write into it.
            _rateRequest = new Request();

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star }
            };

            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Star }
            };

            // Every base child is removed here; OverlayView and Content are re-added below inside
            // a scroll view.
            Children.Clear();

            var closeButton = new Button();
            closeButton.SetStyleClass("CloseButton");
            closeButton.Command = new Command(Close);
            var titleLabel = new Label();
            titleLabel.SetStyleClass("TitleLabel");
            titleLabel.Text = Localization.RateSessionPopup.RateYourSession;
            _subTitle = new Label();
            _subTitle.SetStyleClass("SubTitleLabel");
            _serviceLabel = new Label();
            _serviceLabel.SetStyleClass("ServiceLabel");

            // Each row has exactly five buttons. CreateStarsLayout fills these arrays, and the
            // handlers find the tapped button by its position in them.
            _serviceStars = new Button[5];
            _trainerStars = new Button[5];

            var serviceStarsLayout = CreateStarsLayout(_serviceStars, ServiceStarsHandler);
            var trainerStarsLayout = CreateStarsLayout(_trainerStars, TrainerStarsHandler);
            _trainerLabel = new Label();
            _trainerLabel.SetStyleClass("ServiceLabel");

            _commentEditor = new Editor { Placeholder = Localization.RateSessionPopup.WriteAnOptionalComment };
            var acceptLoadingLayout = new LoadingStackLayout() { HeightRequest = 40, };
            var acceptButton = new Button();
            acceptButton.SetStyleClass("AcceptButton");
            acceptButton.CornerRadius = 20;
            acceptButton.Text = Localization.RateSessionPopup.LeaveFeedback;
            // The submit task is passed to the loading layout's WaitFor and wrapped in an async
            // command.
            acceptButton.Command = new AsyncCommand(() => acceptLoadingLayout.WaitFor(OnSubmit()));
            acceptLoadingLayout.Children.Add(acceptButton);
            var cancelButton = new Button();
            cancelButton.SetStyleClass("CancelButton");
            cancelButton.Command = new Command(Close);
            cancelButton.Text = Localization.RateSessionPopup.NoThanks;
            ContentLayout.Add(closeButton);
            ContentLayout.Add(titleLabel);
            ContentLayout.Add(_subTitle);
            ContentLayout.Add(_serviceLabel);
            ContentLayout.Add(serviceStarsLayout);
            ContentLayout.Add(_trainerLabel);
            ContentLayout.Add(trainerStarsLayout);
            ContentLayout.Add(_commentEditor);
            ContentLayout.Add(acceptLoadingLayout);
            ContentLayout.Add(cancelButton);
            Content.VerticalOptions = LayoutOptions.Center;
            Content.HorizontalOptions = LayoutOptions.Center;
            Content.Margin = 30;
            Content.Effects.Add(new BorderEffect { BorderRadius = 5 });
            // OverlayView and Content share cell 0,0, so the content card sits on top of the
            // overlay.
            var detailContent = new Grid()
            {
                Children =
                {
                    { OverlayView, 0, 0 },
                        
                    { Content, 0, 0 }
                }
            };
            Children.Add(new ScrollView
            {
                Content = detailContent
            });
        }

        protected override void OnIntentSet(object parameter)
        {
            if (parameter is RateSessionIntent intent)
            {
                _intent = intent;
                _rateRequest.OccurrenceId = intent.OccurrenceId;
                // The pattern's arguments are, in order, the service name, the trainer name and
                // the session date in club time.
                _subTitle.Text = string.Format(Localization.RateSessionPopup.SubTitlePattern, intent.ServiceName,
                    intent.TrainerName, intent.SessionDate.ToClubTimeString(Localization.TimeFormats.RateSessionDate));
                _serviceLabel.Text = string.Format(Localization.RateSessionPopup.HowWasPattern, intent.ServiceName);
                _trainerLabel.Text = string.Format(Localization.RateSessionPopup.HowWasPattern, intent.TrainerName);
            }
        }

        protected override Task LoadPopupAsync()
        {
            // Relies on OnIntentSet having already run, because MarkSessionAsShowed reads the
            // intent.
            return MarkSessionAsShowed();
        }

        private async Task OnSubmit()
        {
            // The comment is read at submit time and may be empty, since it is optional.
            _rateRequest.Comment = _commentEditor.Text;

            // Both scales must be rated before anything is sent. If either is still zero, the tap
            // does nothing and the popup stays open.
            if (_rateRequest.TrainerRating > 0 &&
                _rateRequest.ServiceRating > 0)
            {
                // A failed request also leaves the popup open with the chosen ratings intact, so
                // the user can submit again.
                if ((await new OccurrencesController().RateAsync(_rateRequest)).IsSuccessStatusCode)
                    await Close(PopupResult.Finish);
            }
        }

        private Task MarkSessionAsShowed()
        {
            if (_intent.IsPrompt)
            {
                var request = new Api.Models.Occurrences.Prompt.Request()
                {
                    Id = _rateRequest.OccurrenceId,
                };
                // This call is not awaited, so the method returns a completed task at once,
                // whatever the prompt request's outcome.
                new OccurrencesController().PromptAsync(request);
            }

            return Task.FromResult(false);
        }

        private StackLayout CreateStarsLayout(Button[] starsButtons, EventHandler callback)
        {
            var starsLayout = new StackLayout();
            starsLayout.SetStyleClass("StarsLayout");

            // The loop count matches the five-element arrays allocated in the constructor.
            for (var i = 0; i < 5; i++)
            {
                starsButtons[i] = new Button();
                starsButtons[i].SetStyleClass("StarButton");
                starsButtons[i].Clicked += callback;
                starsLayout.Children.Add(starsButtons[i]);
            }

            return starsLayout;
        }

        private void ServiceStarsHandler(object sender, EventArgs e)
        {
            // The tapped star's position runs from 0 to 4, and the rating is one higher, so the
            // third star gives index 2 and rating 3.
            var index = Array.IndexOf(_serviceStars, sender);
            _rateRequest.ServiceRating = (ushort) (index + 1);

            for (var i = 0; i < _serviceStars.Length; i++)
            {
                // Stars up to and including the tapped one get the filled class and the rest
                // revert. For example, index 2 fills stars 0 to 2 and clears 3 and 4. A later tap
                // on a lower star replaces a higher rating.
                _serviceStars[i].SetStyleClass(index >= i ? "FillStarButton" : "StarButton");
            }
        }

        private void TrainerStarsHandler(object sender, EventArgs e)
        {
            var index = Array.IndexOf(_trainerStars, sender);
            // Same mapping as the service row: the trainer rating is the tapped star's position
            // plus one, and the loop below redraws the row.
            _rateRequest.TrainerRating = (ushort) (index + 1);

            for (var i = 0; i < _trainerStars.Length; i++)
            {
                _trainerStars[i].SetStyleClass(index >= i ? "FillStarButton" : "StarButton");
            }
        }
    }
}
