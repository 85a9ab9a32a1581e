/*
 * Builds the member home page: cover and profile pictures, a welcome greeting, the next-session
 * view, a ban or strike notice and up to two bottom shortcut buttons. SetupControls creates the
 * controls, and SetupLayout places them in a grid, then configures the bottom buttons from app
 * settings and shows ban info from the cached profile. LoadPageAsync fetches the profile, caches
 * it in BasePreferences and refreshes the ban notice. OnPageLoaded then binds both image pickers
 * to that model. Choosing a new picture calls Save, which sends the whole profile and rebinds the
 * pickers to the returned user.
 */
namespace Member.Base.Pages.Home
{
	using Brasalia.Core.Api;
	using Brasalia.Core.Api.Models;
	using Brasalia.Core.Api.Models.MobileApplications.Settings;
	using Brasalia.Core.Api.Models.Profile.Show;
	using Brasalia.Core.Api.Models.Profile.Update;
	using Brasalia.Core.Api.Models.Serialize.Club;
	using Brasalia.Core.Api.Models.Serialize.MobileApplicationButton;
	using Brasalia.Core.Api.Models.Serialize.MobileApplicationSection;
	using Brasalia.Core.Api.Models.Serialize.Profile;
	using App.Platform;
	using App.Platform.Api.Controllers.Clubs;
	using App.Platform.Api.Controllers.Users;
	using App.Platform.Commands;
	using App.Platform.Controls;
	using App.Platform.Ioc;
	using App.Platform.Pages;
	using App.Platform.Pages.Stopwatch;
	using App.Platform.Utils;
	using Member.Base.Pages.Announcement;
	using Member.Base.Pages.Scan;
	using Member.Base.Pages.Schedule;
	using Member.Base.Pages.ServicePackage;
	using Member.Base.Pages.Services;
	using Member.Base.Pages.Trainers;
	using Member.Base.Pages.Workouts;
	using Member.Base.Views;
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Index = Brasalia.Core.Api.Models.Serialize.MobileApplicationButton.Index;
	using Button = Xamarin.Forms.Button;

	/// <summary>
	/// Home page for user
	/// </summary>
	[Provides(typeof(HomePage))]
	public class HomePage : AsyncContentPageWithIntent<EmptyIntent>
	{
		/// <summary>
		/// Static, so the value is shared by every HomePage. It is read only when SetupControls
		/// builds the cover picker, so a later change does not affect a page that is already built.
		/// </summary>
		public static bool IsCoverPhotoEditable { get; set; } = true;
		/// <summary>
		/// When true, the greeting shows only the first word of the user's name.
		/// </summary>
		public static bool IsWelcomeNameOnly { get; set; }
		public PickImageControl CoverImage { get; set; }
		public PickImageControl ProfileImage { get; set; }
		public StackLayout BanInfoLayout { get; set; }
		public Label WelcomeLabel { get; set; }
		public Label BanInfoTitleLabel { get; set; }
		public Label BanInfoMessageLabel { get; set; }
		public Button LeftButton { get; set; }
		public Button RightButton { get; set; }
		public BoxView BottomSeparator { get; set; }
		public Grid BottomLayout { get; set; }
		/// <summary>
		/// The profile being shown and edited. It stays null until LoadPageAsync succeeds, and Save
		/// replaces it with the server's copy.
		/// </summary>
		public Form Model { get; set; }
		protected HomePageOccurrenceView OccurrenceView { get; set; }

		// ReSharper disable once MethodTooLong
		protected override void SetupControls()
		{
			Title = Localization.HomePage.Title; 
			
			base.SetupControls();

			// ImageChanged is Save for both pickers, so every picture change posts the full
			// profile, not just the image.
			CoverImage = new PickImageControl
			{
				Placeholder = BasePreferences.CurrentClubSettings?.ClientDefaultCoverWallUrl,
				ImageChanged = Save,

				IsEnabled = IsCoverPhotoEditable
			};

			// The "CoverPhoto" path resolves against Model only after OnPageLoaded or Save sets
			// the BindingContext.
			CoverImage.SetBinding(PickImageControl.AttachmentProperty, "CoverPhoto");
			CoverImage.SetStyleClass("CoverPickImageControl");

			ProfileImage = new PickImageControl
			{
				AutomationId = "ProfileImageId",
				Placeholder = "member_profile_image_placeholder",
				ImageChanged = Save
			};

			ProfileImage.SetBinding(PickImageControl.AttachmentProperty, "Image");
			ProfileImage.SetStyleClass("ProfilePickImageControl");

			var welcome = Localization.HomePage.Welcome;

			var userName = BasePreferences.CurrentUser?.Name;

			if (IsWelcomeNameOnly && !string.IsNullOrWhiteSpace(userName))
			{
				// Example: "Ana Maria Silva" becomes "Ana". RemoveEmptyEntries lets "  Ana Silva"
				// still give "Ana", and the whitespace check above guarantees at least one entry.
				userName = userName.Split(new []{' '}, StringSplitOptions.RemoveEmptyEntries)[0];
			}

			welcome = BaseConfig.ToUpperIfConfigured(welcome);
			userName = BaseConfig.ToUpperIfConfigured(userName);

			// The greeting and the name sit on separate lines. With no current user, the second
			// line is empty.
			WelcomeLabel = new Label
			{
				StyleClass = new[] { "LabelWelcome" },
				Text = $"{welcome}\n{userName}",

			};

			// The view comes from the container. Its data is loaded later by LoadNextOccurrence in
			// LoadPageAsync.
			OccurrenceView = Resolver.Resolve<HomePageOccurrenceView>();
			OccurrenceView.StyleClass = new [] { "HomePageOccurrenceView" };
			OccurrenceView.SetupView(Localization.HomePage.YourNextSession);

			BanInfoTitleLabel = new Label
			{
				StyleClass = new[]
				{
					"BanLayoutLabel",
					"BanLayoutLabelBanTitleLabel"
				}
			};

			BanInfoMessageLabel = new Label
			{
				StyleClass = new[]
				{
					"BanLayoutLabel",
					"BanLayoutLabelBanMessageLabel"
				},
				Text = Localization.HomePage.BanWarningMessage
			};

			// Both star columns take equal shares of the width, and the Auto middle column is only
			// as wide as the separator, so the two buttons stay the same size.
			BottomLayout = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			BottomLayout.SetStyleClass("GridBottomLayout");

			// This command and RightButton's are defaults. SetupBottomButtons later replaces them
			// from app settings or hides the button.
			LeftButton = new Button
			{
				Text = Localization.HomePage.BookClass,
				StyleClass = new[] { "BottomLayoutButton" },
				Command = new AsyncCommand(() => NavigationService.NavigateToAsync<ClubSchedulePage>(true))
			};

			RightButton = new Button
			{
				Text = Localization.HomePage.BookPT,
				StyleClass = new[] { "BottomLayoutButton" },
				Command = new AsyncCommand(() => NavigationService.NavigateToAsync<TrainersPage>(true))
			};

			BottomSeparator = new BoxView { StyleClass = new[] { "BottomBarSeparator" } };

			BottomLayout.Children.Add(LeftButton, 0, 0);
			BottomLayout.Children.Add(BottomSeparator, 1, 0);
			BottomLayout.Children.Add(RightButton, 2, 0);
		}

		protected override void SetupToolbar()
		{
			base.SetupToolbar();

			// Comparing with true also covers missing club settings, so no scan button is added
			// when the settings are null.
			if (BasePreferences.CurrentClubSettings?.AccessControlEnabled == true)
			{
				var scanButton = new ImageButton();
				scanButton.SetStyleClass("ToolbarLayoutScanElement");
				scanButton.Command = new AsyncCommand(() => NavigationService.NavigateToAsync<GenerateQrCodePage>(true));
				ToolbarElements.Add(scanButton);
			}
		}

		protected override void SetupLayout()
		{
			base.SetupLayout();

			// Rows 0 to 3 hold the cover, profile image, greeting and content area. The bottom
			// buttons sit outside the ScrollView, so they stay in place while the session and ban
			// sections scroll.
			Content = new Grid
			{
				StyleClass = new []{ "PageLayout" },

				Children =
				{
					{ CoverImage },
					{ ProfileImage, 0, 1 },
					{ WelcomeLabel, 0, 2 },
					{ new StackLayout
						{
							StyleClass = new [] { "RelativeLayoutStackLayout" },
							Children = 
							{
								{ new ScrollView
								{
									Content = new StackLayout
									{
										StyleClass = new [] { "RelativeLayoutStackLayoutStackLayout" },
										Children =
										{
											{ new ContentView { StyleClass = new[] { "Separator" } } },
											{ OccurrenceView },
											{ new ContentView { StyleClass = new[] { "Separator" } } },
											{ SetupBanLayout() }
										}
									}
								}},
								BottomLayout
							}
						}, 0, 3 }
				}
			};

			// This must run after the layout is built, because it may clear BottomLayout's
			// children and columns.
			SetupBottomButtons();
			// Shows the ban state from the cached profile before the server's copy arrives in
			// LoadPageAsync.
			UpdateBanInfo(BasePreferences.CurrentUserProfile);
		}

		protected override async Task LoadPageAsync()
		{
			// On failure, Model and the ban notice keep their previous state, but the next
			// occurrence is still loaded.
			var result = await new ProfileController().ShowAsync();

			if (result.IsSuccessStatusCode)
			{
				Model = result.Data.User;
				BasePreferences.CurrentUserProfile = Model;

				UpdateBanInfo(Model);
			}

			OccurrenceView?.LoadNextOccurrence();
		}

		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();

			// Rebinding makes both pickers show the images from the freshly loaded profile.
			ProfileImage.BindingContext = Model;
			CoverImage.BindingContext = Model;
		}

		protected override void OnFirstAppearing()
		{
			base.OnFirstAppearing();

			Resolver.Resolve<global::App.Platform.Application>().CheckForNewVersion();
		}

		private async void Save()
		{
			var request = new Request
			{
				User = Model
			};

			var response = await new ProfileController().UpdateAsync(request);

			// If the update returns no data or no user, Model and the bindings stay as the local
			// edit.
			if (response.Data?.User == null)
			{
				return;
			}

			// A picture the user removed locally stays removed even if the response still carries
			// one.
			if (Model.CoverPhoto == null)
			{
				response.Data.User.CoverPhoto = null;
			}

			if (Model.Image == null)
			{
				response.Data.User.Image = null;
			}

			Model = response.Data.User;

			ProfileImage.BindingContext = Model;
			CoverImage.BindingContext = Model;
		}

		/// <summary>
		/// Virtual, so it can be overridden. An override must still set BanInfoLayout and use
		/// BanInfoTitleLabel and BanInfoMessageLabel, because UpdateBanInfo writes to them.
		/// </summary>
		protected virtual View SetupBanLayout()
		{
			return BanInfoLayout = new StackLayout
			{
				StyleClass = new[]
				{
					"BanLayout"
				},

				IsVisible = false,

				Children =
				{
					BanInfoTitleLabel,
					BanInfoMessageLabel
				}
			};
		}

		/// <summary>
		/// Maps a configured button to a page and passes the callback on to navigation. Unlisted
		/// sections open ServicesPage, while an Area whose AreaSection is not listed navigates
		/// nowhere.
		/// </summary>
		protected virtual async Task GetCommandForSection(
			Index buttonSettings, 
			Action<App.Platform.Pages.ContentPage> callback)
		{
			switch (buttonSettings.Section)
			{
				case Section.Services:
					await NavigationService.NavigateToAsync<ServicesPage>(callback, true);
					break;
				case Section.ServicePackages:
					await NavigationService.NavigateToAsync<ServicePackagesPage>(callback, true);
					break;
				case Section.Enrollment:
					await NavigationService.NavigateToAsync<ClubSchedulePage>(callback, true);
					break;
				case Section.Trainer:
					await NavigationService.NavigateToAsync<TrainersPage>(callback, true);
					break;
				case Section.Area:
					switch (buttonSettings.AreaSection)
					{
						case AreaSection.Stopwatch:
							await NavigationService.NavigateToAsync<StopwatchPage>(callback, true);
							break;
						case AreaSection.TrainingPrograms:
							// Passes null as the middle argument to this two-type overload.
							await NavigationService.NavigateToAsync<Lookup, WorkoutCategoriesPage>(
								callback,
								null,
								true);
							break;
						case AreaSection.Announcement:
							await NavigationService.NavigateToAsync<Lookup, AnnouncementCategoriesPage>(
								callback,
								null,
								true
							);
							break;
					}
					break;
				default:
					await NavigationService.NavigateToAsync<ServicesPage>(callback, true);
					break;
			}
		}

		// ReSharper disable once MethodTooLong
		protected void SetupBottomButtons()
		{
			// For each side, the entry with the lowest Position wins. Example: Left entries at
			// positions 3 and 1 give the one at 1.
			var firstButton = BasePreferences.AppSettings?.Buttons
				?.OrderBy(x => x.Position)
				?.FirstOrDefault(x => x.Button == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Button.Left);

			var secondButton = BasePreferences.AppSettings?.Buttons
				?.OrderBy(x => x.Position)
				?.FirstOrDefault(x => x.Button == Brasalia.Core.Api.Models.Serialize.MobileApplicationSection.Button.Right);

			if (firstButton != null && secondButton != null)
			{
				// Two entries that match on name, title, section and service category count as the
				// same shortcut, so only the left one is shown.
				if(firstButton.Name == secondButton.Name
				  && firstButton.Title == secondButton.Title
				  && firstButton.Section == secondButton.Section
				  && firstButton.ServiceCategory?.Id == secondButton.ServiceCategory?.Id)
				{
					secondButton = null;
				}
			}

			SetBottomButtonSettings(LeftButton, firstButton);
			SetBottomButtonSettings(RightButton, secondButton);

			// && binds tighter than ||, so the bar hides when the tabs bar is enabled or when both
			// buttons are hidden.
			if (GlobalConfig.EnableTabsBar
				|| !LeftButton.IsVisible
				&& !RightButton.IsVisible)
			{
				BottomLayout.IsVisible = false;
				return;
			}

			// XOR is true when exactly one button is visible. The grid is then rebuilt with a
			// single star column, so that button fills the full width without the separator.
			if (LeftButton.IsVisible ^ RightButton.IsVisible)
			{
				BottomSeparator.IsVisible = false;

				var visibleButton = LeftButton.IsVisible
					? LeftButton
					: RightButton;

				BottomLayout.Children.Clear();
				
				BottomLayout.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }};
				BottomLayout.Children.Add(visibleButton, 0, 0);
			}
		}

		private void SetBottomButtonSettings(Button button, Index buttonSettings)
		{
			// A null or blank title hides the button, leaving its default text and command in
			// place.
			if (!string.IsNullOrWhiteSpace(buttonSettings?.Title))
			{
				button.Text = buttonSettings.Title;
				// The navigation callback stores this button's service category in
				// RuntimeSettings, for example so ServicesPage can read it.
				button.Command = new AsyncCommand(() => GetCommandForSection(buttonSettings, page =>
				{
					RuntimeSettings.CurrentServiceCategory = buttonSettings.ServiceCategory;
				}));
			}
			else
			{
				button.IsVisible = false;
			}
		}

		/// <summary>
		/// Shows the ban layout for a ban or strikes and hides it otherwise. The layout starts
		/// hidden in SetupBanLayout.
		/// </summary>
		private void UpdateBanInfo(global::Brasalia.Core.Api.Models.Serialize.Profile.Form profile)
		{
			// A null profile leaves the notice as it is, which is hidden right after setup.
			if (profile == null)
			{
				return;
			}

			if (profile.IsBookingBanned)
			{
				var strikeOutTill = string.Empty;

				if (profile.StrikeOutTill.HasValue)
				{
					// Without a strike-out date, the title ends with an empty second line.
					strikeOutTill = profile.StrikeOutTill.Value.ToClubTimeString(
						Localization.TimeFormats.HomeStrikeOutTill);
				}
				BanInfoTitleLabel.Text = $"{Localization.HomePage.BanTextPattern}\n{strikeOutTill}"
					.ToUpper();

				BanInfoMessageLabel.IsVisible = false;
				// A ban shows only the upper-cased title, with the general warning message hidden.
				BanInfoLayout.IsVisible = true;
			}
			else if (profile.StrikeCount > 0)
			{
				// Example: with StrikeCount 2, the count fills the pattern's placeholder, and the
				// warning message is shown below it.
				BanInfoTitleLabel.Text	= string.Format(
					Localization.HomePage.BanWarningTitlePattern,
					profile.StrikeCount);

				BanInfoMessageLabel.IsVisible = true;
				BanInfoLayout.IsVisible= true;
			}
			else
			{
				BanInfoLayout.IsVisible = false;
			}
		}
	}
}
