/*
 * Shows one trainer's profile and, optionally, a bottom bar of actions. LoadPageAsync fetches the
 * trainer by ModelId. When the bottom layout is enabled, it then fetches the trainer's service
 * packages for the current location and category. OnPageLoaded fills the labels, binds both images
 * to Model and builds the bottom bar from HideBuyButton and HideBookButton. The controls from
 * SetupControls are read by SetupLayout and SetupToolbar, and each button opens another page with
 * Model passed as its Trainer.
 */
using System.Collections.Generic;
using System.Linq;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Api.Models.ServicePackages.Index;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Services;
using Xamarin.Forms;
using App.Platform.Api;
using App.Platform.Commands;
using Member.Base.Pages.ServicePackage;

namespace Member.Base.Pages.Trainers
{
	[Provides(typeof(TrainerPage))]
	public class TrainerPage : AsyncContentPageWithIntent<EmptyIntent>
	{
		/// <summary>
		/// The id sent to ShowAsync, so it must be set before the page loads.
		/// </summary>
		public long ModelId { get; set; }

		public Member.Base.Api.Models.Serialize.Trainer.Index ModelIndex { get; set; }
		public Member.Base.Api.Models.Serialize.Trainer.Show Model { get; set; }

		/// <summary>
		/// When false, no packages are fetched and no bottom bar is added.
		/// </summary>
		protected virtual bool IsBottomLayoutEnabled => true;
		protected List<Member.Base.Api.Models.Serialize.ServicePackage.Index> ServicePackages { get; set; }
		/// <summary>
		/// Nothing in this class assigns HideBookButton, so it keeps its default of false unless
		/// set from outside.
		/// </summary>
		protected bool HideBuyButton { get; set; }
		protected bool HideBookButton { get; set; }

		protected Grid PageLayout { get; set; }

		public PickImageControl CoverImage { get; set; }
		public PickImageControl ProfileImage { get; set; }
		public Button BookButton { get; set; }
		public Label NameLabel { get; set; }
		public Label BiographyTitleLabel { get; set; }
		public HtmlLabel BiographyLabel { get; set; }
		public Label QualificationsTitleLabel { get; set; }
		public HtmlLabel QualificationsLabel { get; set; }
		public Button ServicePackagesButton { get; set; }
		public Button ToolbarLayoutMessage { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();

			ToolbarLayoutMessage = new Button
			{
				StyleClass = new[] { "ToolbarLayoutMessage" },
				Command = new AsyncCommand(async () => await NavigationService.NavigateToAsync<FeedbackPage>(page => page.Trainer = Model, true))
			};

			CoverImage = new PickImageControl
			{
				Placeholder = BasePreferences.CurrentClubSettings.TrainerDefaultCoverWallUrl,
				Enabled = false
			};
			CoverImage.SetStyleClass("CoverPickImageControl");
			// nameof yields "CoverPhoto". The binding takes effect once OnPageLoaded sets
			// BindingContext to Model.
			CoverImage.SetBinding(PickImageControl.AttachmentProperty, nameof(Model.CoverPhoto));

			ProfileImage = new PickImageControl
			{
				StyleClass = new[] { "ProfilePickImageControl" },
				Placeholder = "trainer_profile_image_placeholder",
				Enabled = false
			};
			ProfileImage.SetStyleClass("ProfilePickImageControl");
			ProfileImage.SetBinding(PickImageControl.AttachmentProperty, nameof(Model.Image));

			BookButton = new Button
			{
				StyleClass = new[] { "BottomLayoutButton" },
				Text = Localization.TrainerPage.BookButton,
				Command = new AsyncCommand(async () =>
					await NavigationService.NavigateToAsync<TrainerActivitiesPage>(page => page.Trainer = Model, true))
			};

			NameLabel = new Label();
			NameLabel.SetStyleClass("RelativeLayoutLabelName");

			BiographyTitleLabel = new Label
			{
				Text = Localization.TrainerPage.BiographyTitle
			};
			BiographyTitleLabel.SetStyleClass("TitleLabel");

			BiographyLabel = new HtmlLabel();
			BiographyLabel.SetStyleClass("BiographyLabel");

			QualificationsTitleLabel = new Label
			{
				Text = Localization.TrainerPage.QualificationsTitle
			};
			QualificationsTitleLabel.SetStyleClass("TitleLabel");

			QualificationsLabel = new HtmlLabel();
			QualificationsLabel.SetStyleClass("BiographyLabel");

			ServicePackagesButton = new Button
			{
				StyleClass = new[] { "BottomLayoutButton" },
				Text = Localization.TrainerPage.ServicePackagesButton,
				Command = new AsyncCommand(async () =>
					await NavigationService.NavigateToAsync<TrainerServicePackagesPage>(page => page.Trainer = Model, true))
			};
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();

			PageLayout = new Grid();
			PageLayout.SetStyleClass("PageLayout");

			var infoSection = GetInfoSection();
			// Index 1 puts the separator right after NameLabel, which GetInfoSection adds first.
			infoSection.Children.Insert(1, new ContentView
			{
				StyleClass = new[] { "Separator" }
			});
			// Pads each title with blank lines for spacing, so "Bio" becomes "\nBio\n". Every
			// further call would add another pair.
			BiographyTitleLabel.Text = "\n" + BiographyTitleLabel.Text + "\n";
			QualificationsTitleLabel.Text = "\n" + QualificationsTitleLabel.Text + "\n";

			// Created empty here, it is filled and placed in grid row 3 only in OnPageLoaded.
			bottomLayout = new Grid();
			bottomLayout.SetStyleClass("BottomPageLayout");

			PageLayout.Children.Add(CoverImage);
			// The grid rows are cover at 0, profile at 1, scrolling info at 2 and the bottom bar
			// at 3.
			PageLayout.Children.Add(ProfileImage, 0, 1);
			PageLayout.Children.Add(new ScrollView
			{
				Content = infoSection
			}, 0, 2);

			Content = PageLayout;
		}

		private Grid bottomLayout;

		protected override void SetupToolbar()
		{
			base.SetupToolbar();
			ToolbarElements.Add(ToolbarLayoutMessage);
		}

		private StackLayout GetInfoSection()
		{
			var infoSection = new StackLayout();
			infoSection.SetStyleClass("RelativeLayoutScrollViewStackLayout");
			infoSection.Children.Add(NameLabel);
			infoSection.Children.Add(BiographyTitleLabel);
			infoSection.Children.Add(BiographyLabel);
			infoSection.Children.Add(QualificationsTitleLabel);
			infoSection.Children.Add(QualificationsLabel);

			return infoSection;
		}

		protected override async Task LoadPageAsync()
		{
			var response = await new TrainersController().ShowAsync(ModelId);
			if (response.IsSuccessStatusCode)
			{
				// On a failed status Model stays null, and the steps that read it return early.
				Model = response.Data.Trainer;
			}
			// A successful response whose Trainer is null also stops here, before any package
			// request.
			if (Model == null)
				return;

			if (IsBottomLayoutEnabled)
			{
				// Unlike the filter page, the category id is sent as a plain value, not wrapped in
				// an array.
				var request = new Member.Base.Api.Models.ServicePackages.Index.Request
				{
					UnifiedFilters = new Member.Base.Api.Models.ServicePackages.Index.Request.UnifiedFiltersHash
					{
						ServiceCategoryId = RuntimeSettings.CurrentServiceCategory?.Id,
						LocationId = RequestHelper.NullOrValue(RuntimeSettings.Location.Id),
						TrainerId = Model.Id
					}
				};

				var serviceResponse = await new ServicePackagesController().IndexAsync(request);
				ServicePackages = serviceResponse.Data?.ServicePackages;
				// With a null list, !null is null and ?? gives false, so the buy button shows. An
				// empty list gives true, and a non-empty list gives false.
				HideBuyButton = !ServicePackages?.Any() ?? false;
			}
		}

		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();
			if (Model == null)
				return;

			if (IsBottomLayoutEnabled)
			{
				// Both buttons shown gives a three-column bar, and exactly one shown gives a
				// single column. When both are hidden, no bar is added.
				if (!HideBuyButton || !HideBookButton)
				{
					// Removes any buttons from an earlier run so they don't pile up.
					bottomLayout.Children.Clear();
					if (!HideBuyButton && !HideBookButton)
					{
						// The two star columns split the width equally around a separator column 2
						// units wide.
						bottomLayout.ColumnDefinitions = new ColumnDefinitionCollection
						{
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
							new ColumnDefinition { Width = 2 },
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
						};
						bottomLayout.Children.Add(ServicePackagesButton);
						bottomLayout.Children.Add(new BoxView
						{
							StyleClass = new[] { "BottomBarSeparator" }
						}, 1, 0);
						bottomLayout.Children.Add(BookButton, 2, 0);
					}
					else if (HideBuyButton != HideBookButton)
					{
						// Inside the outer check at least one button is shown, so reaching here
						// means exactly one is hidden.
						bottomLayout.ColumnDefinitions = new ColumnDefinitionCollection
						{
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
						};
						// A hidden buy button leaves the book button, and otherwise the packages
						// button is shown.
						bottomLayout.Children.Add(HideBuyButton ? BookButton : ServicePackagesButton, 0, 0);
					}
					PageLayout.Children.Add(bottomLayout, 0, 3);
				}
			}
			NameLabel.Text = BaseConfig.ToUpperIfConfigured(Model.Name);
			NameLabel.StyleClass = new[] { "RelativeLayoutLabelName", "ProgressiveBold" };

			BiographyTitleLabel.IsVisible = !string.IsNullOrEmpty(Model.Bio);
			BiographyLabel.IsVisible = !string.IsNullOrEmpty(Model.Bio);
			// Newlines become <br/> so line breaks still show once the text is rendered as HTML.
			// An empty or null bio hides both the title and the text.
			if (!string.IsNullOrEmpty(Model.Bio))
				BiographyLabel.Text = Model.Bio.Replace("\n", "<br/>");

			QualificationsTitleLabel.IsVisible = !string.IsNullOrEmpty(Model.Qualifications);
			QualificationsLabel.IsVisible = !string.IsNullOrEmpty(Model.Qualifications);
			if (!string.IsNullOrEmpty(Model.Qualifications))
				QualificationsLabel.Text = Model.Qualifications.Replace("\n", "<br/>");

			// Setting the context turns on the Image and CoverPhoto bindings made in
			// SetupControls.
			ProfileImage.BindingContext = Model;
			CoverImage.BindingContext = Model;
		}
	}
}
