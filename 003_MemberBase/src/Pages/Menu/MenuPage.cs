/*
 * Builds a flyout menu page that lists navigation entries drawn from app and club settings and
 * opens pages in the detail area when an entry is tapped. SetupControls lets subclasses fill
 * ItemsList through SetupMenuItems. It then binds that list to MainList through a row template
 * from GetItemView, and it creates the version label and the settings and logout buttons.
 * SetupLayout uses MainList and VersionLabel, so it relies on SetupControls having created them
 * first. The Setup*Item builders read BasePreferences and return null when there is nothing to
 * show, one directly navigating item for a single choice, or a MenuItem with sub-entries.
 * Selection state lives on the Item objects in ItemsList, and the tap handler resets it on every
 * tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App.Platform.Ioc;
using App.Platform.Models.Menu;
using App.Platform.Pages;
using App.Platform.Pages.Stopwatch;
using App.Platform.Services;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize.Club;
using Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationSection;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout;
using Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using Member.Base.Pages.Announcement;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Settings;
using Member.Base.Pages.Shop;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Workouts;
using Xamarin.Essentials;
using Xamarin.Forms;
using Member.Base.Utils;
using App.Platform.Exceptions;
using MenuItem = App.Platform.Models.Menu.MenuItem;
using WorkoutButton = Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout.Button;

namespace Member.Base.Pages.Menu
{
    /// <summary>
    /// Menu page that takes no navigation data; subclasses choose which entries appear by
    /// overriding SetupMenuItems and by calling or overriding the item builders below.
    /// </summary>
    public class MenuPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        protected override bool IsBottomTabBarEnabled => false;

        protected override bool UseSafeAreaOnPage => true;

        /// <summary>
        /// When true, the base SetupLayout appends the version label below the list; a subclass
        /// returns false to hide it.
        /// </summary>
        protected virtual bool IsShowVersion => true;

        protected StackLayout MainList { get; set; }
        /// <summary>
        /// Items source for MainList. A plain List raises no change notifications, so the bindable
        /// layout builds rows from its contents at binding time. Entries added after SetupControls
        /// binds it will not appear.
        /// </summary>
        protected List<Item> ItemsList { get; set; } = new List<Item>();


        protected Label VersionLabel { get; set; }

        protected Xamarin.Forms.Button SettingsButton { get; set; }

        protected Xamarin.Forms.Button LogoutButton { get; set; }

        /// <summary>
        /// Builds one row per Item: a styled box view and a label bound to the item's Title. The
        /// tap recognizer's parameter is bound with the "." path, so it receives the row's own Item
        /// from the binding context.
        /// </summary>
        private View GetItemView()
        {
            var containerLayout = new StackLayout();
            containerLayout.SetStyleClass("ItemContainer");

            var boxView = new BoxView();
            boxView.SetStyleClass("ItemBoxView");

            var itemLabel = new Label();
            itemLabel
                .SetStyleClass("ItemTitle")
                .SetBinding(Label.TextProperty, "Title");
                

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            tap.Command = new Command(o =>
                {
                    // Clears IsSelected on every item before marking the tapped one, so at most
                    // one item is selected. It then runs the item's own Command with no parameter.
                    if (o is Item item)
                    {
                        foreach (var i in ItemsList)
                            i.IsSelected = false;

                        item.IsSelected = true;
                        item.Command.Execute(null);
                    }
                });

            containerLayout.Children.Add(boxView);
            containerLayout.Children.Add(itemLabel);
            containerLayout.GestureRecognizers.Add(tap);

            return containerLayout;
        }
        protected override void SetupControls()
        {
            base.SetupControls();

            // Forms refuses a flyout page without a title.
            Title = Localization.MenuPage.Title;
            // Must run before the items source is set below, because the rows are built from the
            // list's contents when it is bound.
            SetupMenuItems();

            MainList = new StackLayout();
            BindableLayout.SetItemTemplate(MainList, new DataTemplate(GetItemView));
            BindableLayout.SetItemsSource(MainList, ItemsList);

            // Fills the localized format with the app's version string from Xamarin.Essentials.
            VersionLabel = new Label { Text = string.Format(Localization.MenuPage.VersionLabelFormat, AppInfo.VersionString) };
            VersionLabel.SetStyleClass("VersionLabel");

            SettingsButton = new Xamarin.Forms.Button { Text = Localization.MenuPage.SettingsButton, Command = new Command(SettingsAction) };
            LogoutButton = new Xamarin.Forms.Button { Text = Localization.MenuPage.LogoutButton, Command = new Command(LogoutAction) };
        }

        /// <summary>
        /// Fills ItemsList; subclasses add the entries their app shows.
        /// </summary>
        protected virtual void SetupMenuItems()
        {
        }

        protected override void SetupLayout()
        {
            var layout = new StackLayout
            {
                Children =
                {
                    MainList
                }
            };

            Content = layout;

            // The version row is added to the StackLayout just assigned to Content, which is why
            // the cast holds.
            if (IsShowVersion)
            {
                var containerLayout = new StackLayout { Children = { VersionLabel } };
                ((StackLayout)Content).Children.Add(containerLayout);
            }
        }

        /// <summary>
        /// Finds the first settings section that matches section and builds an entry from its
        /// service categories. It returns null when Sections is null, no section matches, or the
        /// list is empty. With exactly one category and useSubmenuItemOnly false, it returns a
        /// PageItem that stores that category in RuntimeSettings.CurrentServiceCategory when
        /// opening TPage. Otherwise it returns a MenuItem with one sub-entry per category, titled
        /// NameInMemberApp. Example: three categories give a MenuItem with three sub-entries, each
        /// opening TPage.
        /// </summary>
        protected Item PageItemWithServiceCategories<TPage>(Section section, string title, bool useSubmenuItemOnly = false) where TPage : App.Platform.Pages.ContentPage
        {
            Item item = null;
            // The null-conditional chain yields null for a missing list or section, and the Count
            // check below treats null as empty.
            var serviceCategories =
                BasePreferences.AppSettings.Sections?.FirstOrDefault(x => x.Section == section)?.ServiceCategories;
            if (serviceCategories?.Count > 0)
            {
                if (serviceCategories.Count == 1 && !useSubmenuItemOnly)
                {
                    var serviceCategory = serviceCategories.First();
                    item = new PageItem<TPage>(
                        _ => { RuntimeSettings.CurrentServiceCategory = serviceCategory; })
                    {
                        Title = title
                    };
                }
                else
                {
                    item = new MenuItem
                    {
                        Title = title,
                        Entries = serviceCategories.Select(x => new MenuSubItem
                        {
                            Title = x.NameInMemberApp,
                            Command = new Command(() => NavigationService.SetDetailPage<TPage>(page =>
                            {
                                // Each closure captures its own category x, so every sub-entry
                                // stores the category it was built for.
                                RuntimeSettings.CurrentServiceCategory = x;
                            }))
                        }).ToList()
                    };
                }
            }
            else {
                return null;
            }
            return item;
        }

        /// <summary>
        /// Builds up to three sub-entries, for the workouts, media files and stopwatch buttons, in
        /// that order. Each uses the first settings entry of its button kind and is added only when
        /// that entry is Visible. It returns null when none is added and a plain MenuItem reusing
        /// the single entry's title and command when one is. Otherwise it returns a MenuItem
        /// grouped under the my-development title.
        /// </summary>
        protected virtual MenuItem SetupMyDevelopmentItem()
        {
            var entries = new List<MenuSubItem>();
            var appSettings = BasePreferences.AppSettings;
            var workoutsButton = appSettings?.Workouts?.Where(x => x.Button == WorkoutButton.Workouts)
                .FirstOrDefault();
            var mediaFileButton = appSettings?.Workouts?.Where(x => x.Button == WorkoutButton.MediaFiles).FirstOrDefault();
            var stopwatchButton = appSettings?.Workouts?.Where(x => x.Button == WorkoutButton.Stopwatch).FirstOrDefault();

            // The ?? false makes a missing settings list or button count as hidden.
            if (workoutsButton?.Visible ?? false)
            {
                // The workout categories page receives the current club's Id, or -1 when there are
                // no club settings, together with the button's configured title.
                entries.Add(new MenuSubItem
                {
                    Title = Localization.WorkoutsPage.Title,
                    Command = new Command(() => NavigationService.SetDetailPage<Lookup, WorkoutCategoriesPage>(new Lookup { Id = BasePreferences.CurrentClubSettings?.Id ?? -1L, Title = workoutsButton?.Title }))
                });
            }

            if (mediaFileButton?.Visible ?? false)
            {
                entries.Add(new MenuSubItem()
                {
                    Title = Localization.AnnouncementsPage.Title,
                    Command = new Command(() => NavigationService.SetDetailPage<Lookup, AnnouncementCategoriesPage>(
                        new Lookup { Id = -1, Title = mediaFileButton?.Title }))
                });
            }

            if (stopwatchButton?.Visible ?? false)
            {
                entries.Add(new MenuSubItem
                {
                    Title = Localization.StopwatchPage.Title,
                    Command = new Command(() => NavigationService.SetDetailPage<StopwatchPage>())
                });
            }

            if (!entries.Any())
            {
                return null;
            }

            // Example: if only the stopwatch is visible, the menu shows a single stopwatch item
            // that navigates directly instead of a submenu with one entry.
            if (entries.Count == 1)
            {
                return new MenuItem()
                {
                    Title = entries.First().Title,
                    Command = entries.First().Command
                };
            }

            return new MenuItem
            {
                Title = Localization.MenuPage.MyDevelopmentButton,
                Entries = entries
            };
        }

        private void LogoutAction()
        {
            // Resolves the user config service from the container at tap time and passes null to
            // LogOut.
            Resolver.Resolve<IUserConfigService>().LogOut(null);
        }

        /// <summary>
        /// Adds one shop sub-entry per recognised product type, in the order of
        /// BasePreferences.ProductTypes. Other values add nothing, and repeated types add repeated
        /// entries. It returns null when ProductTypes is null or no entry results. A single entry
        /// becomes one item that runs that entry's command.
        /// </summary>
        protected MenuItem SetupShopItem()
        {
            var menuItem = new MenuItem
            {
                Title = Localization.ShopCategoriesPage.Title,
                Entries = new List<MenuSubItem>()
            };

            if (BasePreferences.ProductTypes == null) 
                return null;
            foreach (var productType in BasePreferences.ProductTypes)
            {
                switch (productType)
                {
                    case TypeEnum.Program298:
                        menuItem.Entries.Add(new MenuSubItem
                        {
                            Title = Localization.ShopCategoriesPage.TitleProgram,
                            Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleProgram, TypeEnum.Program298)
                        });
                        break;
                    case TypeEnum.WorkoutProduct:
                        menuItem.Entries.Add(new MenuSubItem
                        {
                            Title = Localization.ShopCategoriesPage.TitleWorkout,
                            Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleWorkout, TypeEnum.WorkoutProduct)
                        });
                        break;
                    case TypeEnum.MerchandiseProduct:
                        menuItem.Entries.Add(new MenuSubItem
                        {
                            Title = Localization.ShopCategoriesPage.TitleMerchandise,
                            Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleMerchandise, TypeEnum.MerchandiseProduct)
                        });
                        break;
                    case TypeEnum.VideoProduct:
                        menuItem.Entries.Add(new MenuSubItem
                        {
                            Title = Localization.ShopCategoriesPage.TitleVideo,
                            Command = GetShopNavigationCommand(Localization.ShopCategoriesPage.TitleVideo, TypeEnum.VideoProduct)
                        });
                        break;
                }
            }

            if (!menuItem.Entries.Any())
            {
                return null;
            }

            // The collapsed item keeps the general shop title, not the product-specific title. For
            // example, a list holding only VideoProduct shows the shop title but opens the video
            // shop.
            if (menuItem.Entries.Count == 1)
            {
                return new MenuItem
                {
                    Title = menuItem.Title,
                    Command = menuItem.Entries.First().Command
                };
            }

            return menuItem;
        }

        /// <summary>
        /// Requests the club schedule categories with useSubmenuItemOnly true, so any non-null
        /// result is a MenuItem and the cast below holds. A my-schedule entry is appended to it.
        /// When there are no categories, the whole item opens the my-schedule page directly.
        /// </summary>
        protected virtual Item SetupBookingItem()
        {
            var item = PageItemWithServiceCategories<ClubSchedulePage>(Section.ClubSchedule,
                Localization.SchedulePage.ClubScheduleTitle, true);

            if (item != null)
                (item as MenuItem).Entries.Add(new MenuSubItem
                    { 
                        Title = Localization.SchedulePage.MyScheduleTitle, 
                        Command = new Command(() => NavigationService.SetDetailPage<MySchedulePage>())
                    });
            else
                item = new PageItem<MySchedulePage>(null)
                {
                    Title = Localization.SchedulePage.MyScheduleTitle
                };

            return item;
        }

        /// <summary>
        /// Combines the service package categories with a client-packages entry and, when the
        /// club's wallet is enabled, a top-up entry. Because useSubmenuItemOnly is true, the
        /// category result is either a MenuItem or null.
        /// </summary>
        protected virtual Item SetupProductItem()
        {
            var item = PageItemWithServiceCategories<ServicePackagesPage>(Section.ServicePackages,
                Localization.ServicePackagesPage.Title, true);
            var walletSettings = BasePreferences.CurrentClubSettings?.WalletSettings;
            var menuSubItems = new List<MenuSubItem>
            {
                new MenuSubItem
                {
                    Title = Localization.ClientServicePackagesPage.Title,
                    Command = new Command(() => NavigationService.SetDetailPage<ClientServicePackagesPage>()),
                }
            };

            if (walletSettings?.WalletEnabled == true)
            {
                menuSubItems.Add(new MenuSubItem()
                {
                    Title = string.Format(Localization.ServicePackagesPage.TopupPattern, walletSettings.WalletName),
                    Command = new Command(() =>
                        NavigationService.SetDetailPage<ServicePackagesPage>(page =>
                        {
                            // Reuses the service packages page, switched to top-ups through
                            // PageType.
                            page.PageType = ServicesType.TopUps;
                        })),
                });
            }

            // When a category submenu exists, the extra entries are appended after the categories.
            // Example without categories: if the wallet is disabled there is one entry, so the
            // result is a direct client-packages item; if it is enabled there are two, grouped
            // under the service packages title.
            if (item is MenuItem menuItem)
            {
                menuItem.Entries.AddRange(menuSubItems);
            }
            else if (menuSubItems.Count == 1)
            {
                item = new PageItem<ClientServicePackagesPage>(null)
                {
                    Title = Localization.ClientServicePackagesPage.Title
                };
            }
            else
            {
                item = new MenuItem
                {
                    Title = Localization.ServicePackagesPage.Title,
                    Entries = menuSubItems
                };
            }

            return item;
        }

        /// <summary>
        /// Returns a command that opens the shop categories page with BaseShopPage.ShopIntent and
        /// sets the page's Title and Type. Each call captures its own title and type, so every shop
        /// entry keeps its own values.
        /// </summary>
        private ICommand GetShopNavigationCommand(string title, TypeEnum type)
        {
            return new Command(() =>
            {
                NavigationService.SetDetailPage<ShopIntent, ShopCategoriesPage>((p) =>
                    {
                        p.Title = title;
                        p.Type = type;
                    }, BaseShopPage.ShopIntent);
            });
        }

        private void SettingsAction()
        {
            // Bound to SettingsButton; replaces the detail page with the settings page.
            NavigationService.SetDetailPage<SettingsPage>();
        }
    }
}
