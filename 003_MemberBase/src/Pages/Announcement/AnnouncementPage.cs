/*
 * Shows one announcement with its title, subtitle and description, and either a looping video or
 * an image that opens full screen when tapped. LoadPageAsync fetches the full announcement for the
 * intent's Id into Model, and OnPageLoaded fills the controls from Model. ToggleStarred calls
 * OnPageLoaded again after a successful star change, so the star style and all content are
 * refreshed together. Two static flags, read in SetupToolbar, decide for every page built
 * afterwards whether the star button and the read-filter button are added.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Pages;
using Brasalia.Core.Api.Models.Serialize.Announcement;
using Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using Member.Base.Api.Models.Announcements.Show;
using App.Platform.Ioc;
using App.Platform;
using Member.Base.Api.Controllers.Media;
using Brasalia.Core.Extensions;
using App.Platform.Commands;
using App.Platform.Pages.Common;
using App.Platform.Extensions;
using App.Platform.Utils;
using App.Platform.Views;
using App.Platform.Controls;
using Member.Base.Api.Controllers.Tags;

namespace Member.Base.Pages.Announcement
{
	[Provides(typeof(AnnouncementPage))]
	public class AnnouncementPage: AsyncContentPageWithIntent<Brasalia.Core.Api.Models.Serialize.Announcement.Index>
	{
		#region Public Properties

		/// <summary>
		/// These are static, so a change applies to every AnnouncementPage whose SetupToolbar runs
		/// after it.
		/// </summary>
		public static bool ShouldShowStarButtonInToolbar = false;
		public static bool ShouldShowReadFilterInToolbar = false;

		public Label TitleLabel { get; set; }
		public Label SubtitleLabel { get; set; }
		public Label DescriptionLabel { get; set; }

		public LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; }

		public SmartVideoView VideoView { get; set; }
		public StackLayout BottomLayout { get; set; }
		public ScrollView BottomScrollView { get; set; }
		public BoxView Separator { get; set; }
		public Image AnnouncementImage { get; set; }

		#endregion

		#region Protected

		protected Grid PageLayout { get; set; }
		/// <summary>
		/// Holds the detailed Show model, not the Index passed as intent.
		/// </summary>
		protected Brasalia.Core.Api.Models.Serialize.Announcement.Show Model { get; set; }
		#endregion

		protected override void SetupControls()
		{
			base.SetupControls();

			AnnouncementImage = new Image {};
			AnnouncementImage.SetStyleClass("AnnouncementImage");
			AnnouncementImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = new AsyncCommand(OnShowPreviewImage)});

			// Looping is on from creation, so a video replays until the page goes away.
			VideoView = new SmartVideoView {
				IsLoopEnabled = true
			};

			Separator = new BoxView();
			Separator.SetStyleClass("HorizontalLine");

			TitleLabel = new Label();
			TitleLabel.SetStyleClass("StackLayoutLabelTitleLabel");

			SubtitleLabel = new Label();
			SubtitleLabel.SetStyleClass("StackLayoutLabelSubtitleLabel");

			DescriptionLabel = new Label();
			DescriptionLabel.SetStyleClass("StackLayoutLabelDescriptionLabel");

			BottomLayout = new StackLayout();
			BottomLayout.SetStyleClass("StackLayoutStackLayoutText");

			BottomLayout.Children.Add(new StackLayout {
				Children = { TitleLabel, SubtitleLabel }
			});

			BottomLayout.Children.Add(new StackLayout {
				Children = { DescriptionLabel }
			});

			BottomScrollView = new ScrollView {
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			BottomScrollView.Content = BottomLayout;
		}

		protected override void SetupLayout()
		{
			PageLayout = new Grid();

			PageLayout.SetStyleClass("PageLayout");

			// The video view and the image share the cell at row 0, column 0. The image is added
			// later, so it is drawn above the video.
			PageLayout.Children.Add(VideoView);
			PageLayout.Children.Add(AnnouncementImage);

			// Below the media: the separator goes in row 1 and the scrollable text in row 2.
			PageLayout.Children.Add(Separator, 0, 1);
			PageLayout.Children.Add(BottomScrollView, 0, 2);

			Content = PageLayout;
		}

		protected override async Task LoadPageAsync()
		{
			var controller = new AnnouncementsController();
			// On failure Model stays null and OnPageLoaded leaves the controls unfilled.
			var response = await controller.ShowAsync(Intent.Id);

			if(response.IsSuccessStatusCode)
			{
				this.Model = response.Data.Announcement;
			}
		}

		protected override void OnPageLoaded()
		{			
			base.OnPageLoaded();

			if (Model == null)
			{
				return;
			}

			// ToolbarStarButton is non-null only when SetupToolbar created it, which happens when
			// ShouldShowStarButtonInToolbar is true.
			if (ToolbarStarButton != null)
			{
				// Starred true gives the filled star style; false gives the outline style.
				ToolbarStarButton.StyleClass = new [] { Model.Starred ? "ToolbarStarFilledButton" : "ToolbarStarButton" };
			}

			TitleLabel.Text = Model.Name;
			SubtitleLabel.Text = Model.SubTitle;
			DescriptionLabel.Text = Model.Description;

			// Only the Video kind fills the video view. Any other kind is shown as an image at
			// medium resolution.
			if (Model.Kind == KindEnum.Video)
			{
				VideoView.ThumbnailUrl = Model.ThumbnailUrl;
				VideoView.Url = Model.GetContentUrl();
			}
			else
			{
				AnnouncementImage.IsVisible = true;
				AnnouncementImage.SourceFromCache(Model.GetContentUrl(), null, ImageResolution.Medium);
			}
		}

		protected override void SetupToolbar()
		{
			base.SetupToolbar();

			if (ShouldShowStarButtonInToolbar)
			{
				ToolbarStarButtonLoadingStackLayout = new LoadingStackLayout();

				// The button goes inside a LoadingStackLayout, and its command passes the
				// ToggleStarred task to that layout's WaitFor.
				ToolbarStarButton = new Button {
					Command = new AsyncCommand(()=>{
						return ToolbarStarButtonLoadingStackLayout.WaitFor(ToggleStarred());
					})
				};

				ToolbarStarButtonLoadingStackLayout.Children.Add(ToolbarStarButton);

				// Each Insert at 0 puts its element first. With both flags true, the read button
				// ends up before the star button.
				ToolbarElements.Insert(0, ToolbarStarButtonLoadingStackLayout);
			}

			if (ShouldShowReadFilterInToolbar)
			{
				var readButton = new Button();
				readButton.SetStyleClass("ReadFilterReadButton");
				ToolbarElements.Insert(0, readButton);
			}
		}

		#region Private methods

		async Task ToggleStarred()
		{
			var starsController = new StarsController();

			// Sends the opposite of the current state. For example, Starred false asks the server
			// to star the announcement.
			var response = await starsController.StarAnnouncement(
				Model.Id,
                !Model.Starred);

			if (response.IsSuccessStatusCode)
			{
				// Model is changed only after a successful response. On failure both Model and the
				// star style stay as they were.
				Model.Starred = !Model.Starred;
				// Reusing OnPageLoaded also resets the labels and the media sources from Model,
				// not just the star style.
				OnPageLoaded();
			}
		}

		Task OnShowPreviewImage()
		{
			// The image opens in a modal full-screen page, and the announcement's content URL is
			// passed as its intent.
			return NavigationService.PushModalAsync<object, FullScreenImagePage>(Model.GetContentUrl(), true);
		}

		#endregion
	}
}
