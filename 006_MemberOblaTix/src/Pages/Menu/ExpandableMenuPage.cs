/*
 * Builds the side menu from the app settings in BasePreferences by overriding the base expandable
 * menu. SetupMenuItems fills a local list in a fixed order and assigns it to ItemsList once, after
 * dropping null entries. That order is: a timetable item with one sub-entry per service category,
 * an optional standalone item split out of it for one category, then workout and announcement
 * items, service packages, and finally two web pages around the member's own schedule. Category
 * commands set RuntimeSettings.CurrentServiceCategory inside the page callback passed to
 * NavigationService.SetDetailPage. The nested comparer lets Distinct merge categories by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Ioc;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize;
using Brasalia.Core.Api.Models.Serialize.Club;
using App.Platform.Models.Menu;
using App.Platform.Pages;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using Member.Base.Pages.Web;
using Member.Base.Pages.Workouts;
using Xamarin.Forms;
using MenuItem = App.Platform.Models.Menu.MenuItem;
using MobileApplicationSection = Brasalia.Core.Api.Models.Serialize.MobileApplicationSection;
using ServiceCategory = Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using MobileApplicationWorkout = Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout;
using AnnouncementCategory = Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;

namespace Member.OblaTix.Pages.Menu
{
    [Provides(typeof(Member.Base.Pages.Menu.MenuPage))]
    public class ExpandableMenuPage : Member.Base.Pages.Menu.ExpandableMenuPage
    {
        /// <summary>
        /// Menu order follows the order of the Add calls below. If Sections is null, no timetable
        /// or category items are built, but every later item is still added.
        /// </summary>
        protected override void SetupMenuItems()
        {
            var items = new List<Item>();
            var settings = BasePreferences.AppSettings;
            
            // Build Dynamic categories
			if (settings.Sections != null)
			{
				// Categories from both the timetable and services sections are merged, with
				// duplicates by Id dropped and the rest sorted by member-app name. Yet only the
				// timetable section builds a menu from them. A null section entry is skipped here,
				// and a null ServiceCategories list counts as empty.
				var categories = settings
					.Sections
					.Where(x => x != null && (x.Section == MobileApplicationSection.Section.ClassTimetable || x.Section == MobileApplicationSection.Section.Services))
					.SelectMany(x => x.ServiceCategories ?? Enumerable.Empty<ServiceCategory.Index>())
					.Distinct(new ServiceCategoryEqualityComparer())
					.OrderBy(x => x.NameInMemberApp).ToArray();

				// Like the filter above, this lambda skips a null entry in Sections.
				var scheduleSection = settings.Sections.FirstOrDefault(x => x != null && x.Section == MobileApplicationSection.Section.ClassTimetable);
				if (scheduleSection != null)
				{
					var schedulePageItem = new MenuItem
					{
						Title = scheduleSection.Title,
						Entries = new List<MenuSubItem>()
					};
					for (int i = 0; i < categories.Length; i++)
					{
						// Copying the element into a loop-local variable gives each lambda its own
						// category. Capturing categories[i] directly would read the shared i when
						// the command runs, which by then equals Length and throws.
						var category = categories[i];
						var item = new MenuSubItem
						{
							Title = category.Name,
							Command = new Command(() =>
							{
								NavigationService.SetDetailPage<ClubSchedulePage>(page =>
								{
									RuntimeSettings.CurrentServiceCategory = category;
								});
							})
						};
						schedulePageItem.Entries.Add(item);
					}

					items.Add(schedulePageItem);

					// Category 19 is moved out of the timetable submenu and gets its own top-level
					// item. That item is added after the timetable item.
					var gymVisitsCategory = categories.FirstOrDefault(x => x.Id == 19);
					if (gymVisitsCategory != null)
					{
						// The sub-entries were titled with category.Name in the loop above, so
						// First finds a match. If two categories share that name, only the first
						// such entry is removed.
						schedulePageItem.Entries.Remove(schedulePageItem.Entries.First(x => x.Title == gymVisitsCategory.Name));
						var gymItem = new MenuItem
						{
							Title = gymVisitsCategory.Name,
							Command = new Command(() =>
							{
								NavigationService.SetDetailPage<ClubSchedulePage>(page =>
								{
									RuntimeSettings.CurrentServiceCategory = gymVisitsCategory;
								});
							})
						};
						items.Add(gymItem);
					}
				}
			}

			// Add standard items after
			items.AddRange(GetMyDevelopmentItems());

			// Buil Dynamic item for Service Packages
			var servicePackagesItem = PageItemWithServiceCategories<ServicePackagesPage>(
				MobileApplicationSection.Section.Web,
				Localization.ServicePackagesPage.Title,
				true);

			// A null result, or an item that is not a MenuItem, takes the else branch. That case
			// ends up as a single standalone client-packages item.
			if (servicePackagesItem is MenuItem menuItem)
			{
				// If Service Packages page is visible, 
				// we add an additional menu entry for the client's own packages
				menuItem.Entries.Add(new MenuSubItem
				{
					Title = Localization.ClientServicePackagesPage.Title,
					Command = new Command(() => NavigationService.SetDetailPage<ClientServicePackagesPage>())
				});
			}
			else
			{
				// Otherwise we show the client's packages as a standalone item
				servicePackagesItem = new PageItem<ClientServicePackagesPage>
				{
					Title = Localization.ClientServicePackagesPage.Title
				};
			}

			items.Add(servicePackagesItem);

			// Add standard items after
            items.Add(new PageItem<CookieWebViewIntent, CookieWebViewPage>(
                null,
                new CookieWebViewIntent
                {
                    Title = Localization.WebMyAccount,
                    SourceUrl = "https://app.club.example/members/"
                })
            {
                Title = Localization.WebMyAccount,
            });

			items.Add(new PageItem<MySchedulePage>()
			{
				Title = Localization.SchedulePage.MyScheduleTitle
            });

            items.Add(new PageItem<CookieWebViewIntent, CookieWebViewPage>(
                null,
                new CookieWebViewIntent
                {
                    Title = Localization.ContactUs,
                    SourceUrl = "https://app.club.example/members_home/members-service-form/"
                })
            {
                Title = Localization.ContactUs,
            });

            // The null filter runs last, so any step above may yield null without breaking the
            // menu.
            ItemsList = items.Where(x => x != null).ToList();
        }

        protected List<Item> GetMyDevelopmentItems()
        {
            var items = new List<Item>();

            // The null-conditional inside the lambda skips null workout entries. If Workouts is
            // null, both variables are null.
            var workoutNew = this.BasePreferences.AppSettings.Workouts?.Where(x => x?.Button == MobileApplicationWorkout.Button.New).FirstOrDefault();
			var workoutPlanNew = this.BasePreferences.AppSettings.Workouts?.Where(x => x?.Button == MobileApplicationWorkout.Button.Plan).FirstOrDefault();

            // A missing setting counts as visible, so the item shows unless a matching entry sets
            // Visible to false.
            if (workoutNew?.Visible ?? true)
            {
				items.Add(new PageItem<Lookup, WorkoutCategoriesPage>
				{
					Title = Localization.WorkoutsPage.Title,
					Intent = new Lookup
					{
						Id = BasePreferences.CurrentClubSettings?.Id ?? -1,
						Title = workoutNew?.Title
					}
				});
			}
            
            // The Plan workout entry decides whether the announcements item appears. The same
            // default applies: no entry means the item is shown.
            if (workoutPlanNew?.Visible ?? true)
            {
				items.Add(new PageItem<AnnouncementCategory.Index, AnnouncementsPage>
				{
					Title = Localization.AnnouncementsPage.Title,
					Intent = new AnnouncementCategory.Index { Id = 4 }
				});
			}
            
            return items;
        }

		/// <summary>
		/// GetHashCode returns the same value for every object, so every category lands in one
		/// bucket. Equals then decides by Id alone, and two null entries count as equal.
		/// </summary>
		sealed class ServiceCategoryEqualityComparer : IEqualityComparer<ServiceCategory.Index>
		{
			public bool Equals(ServiceCategory.Index x, ServiceCategory.Index y)
			{
				return x?.Id == y?.Id;
			}

			public int GetHashCode(ServiceCategory.Index obj)
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns a MenuItem with up to three sub-entries (timetable, trainers, services), one for
		/// each section that lists this category. Returns null when no section lists it.
		/// </summary>
		protected Item BuildServiceCategorySectionItem(ServiceCategory.Index category, List<MobileApplicationSection.Index> sections)
		{
			var menuItem = new MenuItem
			{
				Title = category.NameInMemberApp,
				Entries = new List<MenuSubItem>
				{
					BuildServiceCategorySubmenuItem<ClubSchedulePage>(category, sections, MobileApplicationSection.Section.ClassTimetable),
					BuildServiceCategorySubmenuItem<TrainersPage>(category, sections, MobileApplicationSection.Section.Trainers),
					BuildServiceCategorySubmenuItem<ServicesPage>(category, sections, MobileApplicationSection.Section.Services),
				}
			};

			// Nulls must be removed before the count checks below, or they would count as entries.
			menuItem.Entries.RemoveAll(x => x == null);
			if (!menuItem.Entries.Any()) return null;
			// With a single sub-entry, its section title is replaced by the category name. For
			// example, a category listed only under Trainers shows that one entry under the
			// category's name.
			if (menuItem.Entries.Count == 1) menuItem.Entries.First().Title = category.NameInMemberApp;

			return menuItem;
		}

		protected MenuSubItem BuildServiceCategorySubmenuItem<TPage>(ServiceCategory.Index category, List<MobileApplicationSection.Index> sections, MobileApplicationSection.Section section)
			where TPage : App.Platform.Pages.ContentPage
		{
			// Only the first section of the requested kind is checked.
			var matchingSection = sections.FirstOrDefault(x => x.Section == section);

			// A missing section, a null category list, or no entry with a matching Id all give
			// false. In that case no sub-item is made.
			if (matchingSection?.ServiceCategories?.Any(x => x.Id == category.Id) ?? false)
			{
				return new MenuSubItem
				{
					Title = matchingSection.Title,
					Command = new Command(() =>
					{
						NavigationService.SetDetailPage<TPage>(page =>
						{
							// The category is stored for the page to pick up, the same way the
							// timetable commands do.
							RuntimeSettings.CurrentServiceCategory = category;
						});
					})
				};
			}

			return null;
		}
    }
}
