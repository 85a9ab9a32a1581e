/*
 * Shows one announcement category as a logo with its title, above one button for each of its tags.
 * LoadPageAsync fetches the category's tags sorted by name, attaches the category to each tag and
 * hands the list to the shared Tags object from the resolver. OnPageLoaded builds the buttons from
 * that object's All collection. Tapping a button sets the object's Current tag and opens
 * AnnouncementsPage for the same category, so the chosen tag travels to that page through the
 * shared object. SetupControls must run before OnIntentSet and SetupLayout, because both use the
 * controls it creates.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using Brasalia.Core.Api.Models.Serialize.Announcement;
using App.Platform.Pages;
using System.Collections.Generic;
using Member.Base.Api.Controllers.Media;
using Brasalia.Core.Api.Models.Serialize.Tag;
using App.Platform.Ioc;
using Brasalia.Core.Api;
using App.Platform.Commands;
using Member.Base.Views;
using App.Platform.Utils;
using Member.Base.Api.Models.Tags.Index;
using Member.Base.Api.Controllers.Tags;
using App.Platform.Extensions;


namespace Member.Base.Pages.Announcement
{
	[Provides(typeof(AnnouncementCategoryPage))]
	public class AnnouncementCategoryPage: AsyncContentPageWithIntent<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index>
	{
		#region Public Properties

		public StackLayout TagsLayout { get; set; }
		public Grid LogoLayout { get; set; }
		public Image LogoImage { get; set; }
		public EscapeTitleLabel TitleLabel { get; set; }
		public Image CornerImage { get; set; }

		public View Footer { get; set; }

		protected List<Brasalia.Core.Api.Models.Serialize.Tag.Index> Tags { get; set; }

		#endregion

		#region Overrides

		protected override bool UseSafeAreaOnPage => true;

		protected override void OnIntentSet()
		{
			// The page title comes from Description and falls back to a localized title when
			// Description is null. The category's Title goes into TitleLabel in OnPageLoaded
			// instead.
			Title = Intent.Description ?? Localization.AnnouncementCategoryPage.Title;

			// LogoImage must already exist here. It is created in SetupControls.
			LogoImage.SourceFromCache(Intent?.LogoUrl, null, ImageResolution.High);
		}

		protected override async Task LoadPageAsync()
		{
			// Asks only for tags of this category, sorted by name.
			var request = new Request {
				UnifiedFilters = new Request.UnifiedFiltersHash {
					AnnouncementCategoryId = Intent.Id
				},
				UnifiedSorting = new Request.UnifiedSortingHash {
					Name = true
				}
			};

			var response = await (new TagsController()).IndexAsync(request);

			if(response.IsSuccessStatusCode)
			{
				this.Tags = response.Data.Tags;

				this.Tags.ForEach(x => {
					// Each tag's category list is replaced by a one-item list holding only this
					// page's category, whatever the response contained.
					x.AnnouncementCategories = new List<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index>{ Intent };
				});
			}

			// Runs whether or not the request succeeded. After a failure it passes the previous
			// Tags value, which is null on the first load.
			Resolver.Resolve<Brasalia.Core.Api.Tags>().SetTags(this.Tags);
		}

		protected override void OnPageLoaded()
		{			
			base.OnPageLoaded();

			// Return initial state
			TagsLayout.Children.Clear();

			// The buttons come from the shared object's All, not directly from this.Tags.
			foreach (var combinedTag in Resolver.Resolve<Brasalia.Core.Api.Tags>().All)
			{
				TagsLayout.Children.Add(new Button {
					StyleClass = new [] { "ButtonTag" },
					Text = combinedTag.Name,
					Command = new AsyncCommand( async () => {
						// Each button's lambda captures its own loop tag, so a tap sets the tag
						// that button shows.
						Resolver.Resolve<Brasalia.Core.Api.Tags>().Current = combinedTag;

						await NavigationService.NavigateToAsync<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index, AnnouncementsPage>(Intent);
					})
				});
			}

			TitleLabel.Text = Intent.Title;
		}

		#endregion

		protected override void SetupControls()
		{
			base.SetupControls();

			TagsLayout = new StackLayout {
				VerticalOptions = LayoutOptions.End,
				Padding = 15
			};

			// LogoImage, TitleLabel and CornerImage are all added without a row or column. Later
			// children are drawn over earlier ones in the same cell.
			LogoLayout = new Grid {};
			LogoLayout.SetStyleClass("LogoLayout");

			LogoImage = new Image {
			};
			LogoImage.SetStyleClass("LogoImage");
			LogoLayout.Children.Add(LogoImage);

			TitleLabel = new EscapeTitleLabel {};
			LogoLayout.Children.Add(TitleLabel);

			CornerImage = new Image {
				StyleClass = new [] { "ImageCornerImage" }
			};
			LogoLayout.Children.Add(CornerImage);
		}


		protected override void SetupLayout()
		{
			var pageLayout = new Grid();

			pageLayout.SetStyleClass("PageLayout");

			pageLayout.Children.Add(LogoLayout);
			// The tags sit in row 1 under the logo. The optional footer goes in row 2.
			pageLayout.Children.Add(TagsLayout, 0, 1);

			if (Resolver.IsRegistered<IEscapeAnnouncementCategoryPageFooter>())
			{
				Footer = Resolver.Resolve<IEscapeAnnouncementCategoryPageFooter>() as View;
				pageLayout.Children.Add(Footer, 0, 2);
			}

			Content = pageLayout;
		}
	}
}
