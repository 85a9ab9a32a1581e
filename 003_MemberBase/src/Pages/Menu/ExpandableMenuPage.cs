/*
 * Builds the app's side menu as a scrollable column of tappable titles and expandable groups, with
 * optional social buttons, a logo and the version label underneath. SetupMenuItems gathers the
 * menu entries into ItemsList, dropping the ones that return null and sorting by Position.
 * SetupLayout then turns each entry into a view, so it relies on ItemsList, and the social buttons
 * created in SetupControls, being set before it runs. ResetSelectedView keeps at most one
 * highlighted view in _selectedItem, removing the underline from the previous one and collapsing
 * it if it was a group.
 */
#pragma warning disable IDE1006 // Estilos de Nomenclatura

using App.Platform;
using App.Platform.Controls;
using App.Platform.Models.Menu;
using App.Platform.Pages.Social;
using Expandable;
using Brasalia.Core.Api.Models.Serialize.Club;
using Brasalia.Core.Api.Models.Serialize.Location;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationSection;
using Brasalia.Core.Api.Models.Serialize.Region;
using Member.Base.Pages.Club;
using Member.Base.Pages.Feedback;
using Member.Base.Pages.Home;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using static Member.Base.Pages.Home.HomePage;

namespace Member.Base.Pages.Menu
{
    [App.Platform.Ioc.Provides(typeof(MenuPage))]
    public class ExpandableMenuPage : MenuPage
    {
        /// <summary>
        /// Row height for every title and sub-entry; it also sizes expanded groups and sets the top
        /// padding on non-iOS platforms.
        /// </summary>
        private const int ItemHeight = 40;
        /// <summary>
        /// The currently underlined title or group; set to null after a social page is opened.
        /// </summary>
        private View _selectedItem;
        /// <summary>
        /// Static, so it applies to every instance, and it is read only while SetupLayout builds
        /// views; changing it later does not alter views already built.
        /// </summary>
        public static bool IsSectionSeparatorsEnabled { get; set; }
        protected ImageButton FacebookButton { get; set; }
        protected ImageButton InstagramButton { get; set; }
        protected ImageButton TwitterButton { get; set; }
        protected TintImage PoweredByBrasaliaLogo { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            // When the settings are null, the ?. checks below yield null, so every social button
            // starts hidden.
            var clubSettings = BasePreferences.CurrentClubSettings;

            PoweredByBrasaliaLogo = new TintImage
            {
                StyleClass = new[] { "PoweredByBrasalia" },
            };

            // Shown only for a non-blank URL; tapping it opens the page and passes null to
            // ResetSelectedView, which clears the menu highlight and collapses any selected group.
            FacebookButton = new ImageButton
            {
                StyleClass = new[] { "FacebookImage" },
                IsVisible = !string.IsNullOrWhiteSpace(clubSettings?.FacebookUrl),
                Command = new Command(() =>
                {
                    NavigationService.SetDetailPage<FacebookPage>();
                    ResetSelectedView(null);
                }),
            };

            InstagramButton = new ImageButton
            {
                StyleClass = new[] { "InstagramImage" },
                IsVisible = !string.IsNullOrWhiteSpace(clubSettings?.InstagramUrl),
                Command = new Command(() =>
                {
                    NavigationService.SetDetailPage<InstagramPage>();
                    ResetSelectedView(null);
                }),
            };

            TwitterButton = new ImageButton
            {
                StyleClass = new[] { "TwitterImage" },
                IsVisible = !string.IsNullOrWhiteSpace(clubSettings?.TwitterUrl),
                Command = new Command(() =>
                {
                    NavigationService.SetDetailPage<TwitterPage>();
                    ResetSelectedView(null);
                }),
            };
        }

        protected override void SetupMenuItems()
        {
            var items = new List<Item>
            {
                new PageItem<HomePage>(null)
                {
                    Title = Localization.HomePage.Title
                },
                SetupBookingItem(),
                PageItemWithServiceCategories<TrainersPage>(Section.Trainers, Localization.TrainersPage.Title),
                PageItemWithServiceCategories<ServicesPage>(Section.Services, Localization.ServicesPage.Title),
                SetupClubDirectory(),
                SetupProductItem(),
                SetupShopItem(),
                SetupMyDevelopmentItem(),
                new PageItem<FeedbackPage>(null)
                {
                    Title = Localization.FeedbackPage.Title
                }
            };

            // Some setup methods can return null (SetupClubDirectory does when no directory is
            // enabled); `is object` drops them. OrderBy is stable, so items with equal Position
            // keep their list order.
            ItemsList = items.Where(x => x is object).OrderBy(x => x.Position).ToList();
        }

        protected virtual Item SetupClubDirectory()
        {
            var regions = RuntimeSettings.Regions;
            var locations = RuntimeSettings.Locations;

            // A region counts only if it is not disabled and the first location carrying its Id
            // has DirectoryIsEnabled; later locations of that region are not checked. The query is
            // lazy and runs at Any below.
            var activeRegions =
                regions?
                    .Where(r =>
                        !r.Disabled &&
                        locations?.FirstOrDefault(l => l.RegionId == r.Id)?.DirectoryIsEnabled == true);

            // Regions win over plain clubs: with any active region the regions page is used, even
            // if some locations have no region.
            if (activeRegions?.Any() == true)
            {
                return new PageItem<DirectoryRegionsPage>(null)
                {
                    Title = Localization.ClubDirectory.ClubsTitle
                };
            }

            // Fallback when no region qualifies, e.g. Regions null but one location enabled gives
            // the clubs page; with neither, null is returned and filtered out in SetupMenuItems.
            if (locations?.Any(l => l.DirectoryIsEnabled) == true)
            {
                return new PageItem<DirectoryClubsPage>(null)
                {
                    Title = Localization.ClubDirectory.ClubsTitle
                };
            }

            return null;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            var uxStack = new StackLayout
            {
                StyleClass = new[] { "ContentScrollerStackLayout" },
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            foreach (var item in ItemsList)
            {
                // Only a MenuItem with at least one entry becomes a group; one with an empty or
                // null Entries list falls through to a plain tappable title.
                if (item is App.Platform.Models.Menu.MenuItem submenu && submenu.Entries?.Any() == true)
                {
                    // AutomationId lowercases the title and turns spaces into underscores, e.g.
                    // "My Club" becomes "my_club_id". Expanded height is entries × ItemHeight plus
                    // 2 per gap, e.g. 3 entries: 3×40 + 2×2 = 124.
                    var expandable = new ExpandableView
                    {
                        PrimaryView = new TitleLabelStack(new ExtendedLabel
                        {
                            AutomationId = item.Title.Replace(" ", "_").ToLower() + "_id",
                            Text = item.Title,
                            HeightRequest = ItemHeight,
                        }),
                        SecondaryViewHeightRequest = (submenu.Entries.Count * ItemHeight) + ((submenu.Entries.Count - 1) * 2),
                    };

                    expandable.SecondaryViewTemplate = new DataTemplate(() =>
                    {
                        var secondaryView = new StackLayout
                        {
                            StyleClass = new[] { "ContentScrollerSecondaryView" },
                        };

                        foreach (var entry in submenu.Entries)
                        {
                            secondaryView.Children.Add(new Label
                            {
                                AutomationId = entry.Title.Replace(" ", "_").ToLower() + "_id",
                                Text = entry.Title,
                                HeightRequest = ItemHeight,
                                GestureRecognizers =
                                {
                                    new TapGestureRecognizer
                                    {
                                        Command = new Command(() =>
                                        {
                                            // Collapsing first fires the IsExpanded handler below,
                                            // which selects this group; since the group is then
                                            // already selected, that call returns early and the
                                            // group stays underlined while the entry's command
                                            // runs.
                                            expandable.IsExpanded = false;
                                            entry.Command?.Execute(null);
                                        }),
                                    },
                                },
                            });
                        }

                        return secondaryView;
                    });

                    // Any IsExpanded change, opening or closing, makes this group the selection,
                    // which collapses whichever other group was selected before.
                    expandable.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == ExpandableView.IsExpandedProperty.PropertyName)
                        {
                            ResetSelectedView(expandable);
                        }
                    };

                    if (IsSectionSeparatorsEnabled)
                    {
                        var stackSeparatedByLines = new StackLayout
                        {
                            Margin = 0,
                            Spacing = 0,
                        };

                        // Separators start hidden and transparent and appear only while the group
                        // is expanded; a WidthRequest of -1 leaves the width unset.
                        var upperSeparator = new ContentView
                        {
                            HeightRequest = 1,
                            WidthRequest = -1,
                            Margin = new Thickness(20, 0),
                            IsVisible = false,
                            Opacity = 0,
                        };

                        stackSeparatedByLines.Children.Add(upperSeparator);
                        stackSeparatedByLines.Children.Add(expandable);

                        var bottomSeparator = new ContentView
                        {
                            HeightRequest = 1,
                            WidthRequest = -1,
                            Margin = new Thickness(20, 0),
                            IsVisible = false,
                            Opacity = 0,
                        };

                        stackSeparatedByLines.Children.Add(bottomSeparator);

                        // FadeTo is not awaited, so IsVisible is updated at once while the fade
                        // animation is still running.
                        expandable.PropertyChanged += (sender, e) =>
                        {
                            if (e.PropertyName == ExpandableView.IsExpandedProperty.PropertyName)
                            {
                                upperSeparator.FadeTo(expandable.IsExpanded ? 1 : 0);
                                bottomSeparator.FadeTo(expandable.IsExpanded ? 1 : 0);
                                upperSeparator.IsVisible = expandable.IsExpanded;
                                bottomSeparator.IsVisible = expandable.IsExpanded;
                            }
                        };

                        uxStack.Children.Add(stackSeparatedByLines);
                    }
                    else
                    {
                        uxStack.Children.Add(expandable);
                    }
                }
                else
                {
                    var singleExpandable = new ExtendedLabel()
                    {
                        AutomationId = item.Title.Replace(" ", "_").ToLower() + "_id",
                        Text = item.Title,
                        HeightRequest = ItemHeight,
                    };

                    // TitleLabelStack passes itself as the command parameter, so p is the stack to
                    // underline before the item's command executes.
                    var titleLabelStack = new TitleLabelStack(singleExpandable, new Command(p =>
                    {
                        ResetSelectedView(p as View);
                        item.Command?.Execute(null);
                    }));

                    // Adicionando imagem na célula
                    if (!string.IsNullOrWhiteSpace(item.Image))
                    {
                        // The image is inserted at index 0 so it sits left of the label, and the
                        // whole row is centred.
                        titleLabelStack.Orientation = StackOrientation.Horizontal;
                        titleLabelStack.Children.Insert(0, new Image
                        {
                            StyleClass = new[] { "ItemImage" },
                            Source = item.Image,
                            WidthRequest = 23,
                            HeightRequest = 23,
                        });

                        titleLabelStack.HorizontalOptions = LayoutOptions.Center;
                    }

                    uxStack.Children.Add(titleLabelStack);
                }
            }

            //Settings
            uxStack.Children.Add(new TitleLabelStack(new ExtendedLabel
            {
                Text = SettingsButton.Text,
                HeightRequest = ItemHeight,
            }, new Command(p =>
            {
                // Settings and logout reuse the text and command of the base page's buttons, so
                // those buttons must exist by this point.
                ResetSelectedView(p as View);
                SettingsButton.Command.Execute(null);
            })));

            //Logout
            uxStack.Children.Add(new TitleLabelStack(new ExtendedLabel
            {
                StyleClass = new[] { "ContentScrollerTitleLabelStackSpecialLabel" },
                Text = LogoutButton.Text,
                HeightRequest = ItemHeight,
            }, new Command(p =>
            {
                ResetSelectedView(p as View);
                LogoutButton.Command.Execute(null);
            })));

            // Highlights whichever view comes first, normally the home title. If that first view
            // is a separator wrapper, neither case in ResetSelectedView matches, so nothing is
            // underlined although _selectedItem still holds it.
            ResetSelectedView(uxStack.Children.First());

            // The top padding is 60 on iOS and ItemHeight on other platforms; the bottom padding
            // is 15.
            Content = new StackLayout
            {
                Padding = new Thickness(0, Device.RuntimePlatform == Device.iOS ? 60 : ItemHeight, 0, 15),
                Children =
            {
                new ScrollView
                {
                    StyleClass = new[] { "ContentScroller" },
                    Content = uxStack,
                },
                PoweredByBrasaliaLogo,
                VersionLabel,
            }
            };

            // Index 1 puts the social row between the scroll view and the logo.
            if (GlobalConfig.IsSocialsOnMenuLayout)
                (Content as StackLayout).Children.Insert(1, SetupSocialLayout());
        }

        private void ResetSelectedView(View selected)
        {
            // Returning early matters for re-entry: collapsing the old group below raises its
            // IsExpanded handler, which calls here with that same group, and because _selectedItem
            // is only reassigned afterwards, that nested call stops here instead of changing the
            // selection.
            if (_selectedItem == selected)
                return;

            switch (_selectedItem)
            {
                case TitleLabelStack titleLabelStack:
                    titleLabelStack.Label.TextDecorations = TextDecorations.None;
                    break;
                // Assumes PrimaryView is a TitleLabelStack, as every group built in SetupLayout
                // has.
                case ExpandableView expandableView:
                    expandableView.IsExpanded = false;
                    (expandableView.PrimaryView as TitleLabelStack).Label.TextDecorations = TextDecorations.None;
                    break;
            }

            _selectedItem = selected;

            // Views of any other type, and null, are stored without any visual change.
            switch (selected)
            {
                case TitleLabelStack titleLabelStack:
                    titleLabelStack.Label.TextDecorations = TextDecorations.Underline;
                    break;
                case ExpandableView expandableView:
                    (expandableView.PrimaryView as TitleLabelStack).Label.TextDecorations = TextDecorations.Underline;
                    break;
            }
        }

        private StackLayout SetupSocialLayout()
        {
            // The buttons are added in the order Instagram, Facebook, Twitter; hidden ones are
            // still added but do not show.
            var socialLayout = new StackLayout
            {
                StyleClass = new[] { "Social" },
            };

            socialLayout.Children.Add(InstagramButton);
            socialLayout.Children.Add(FacebookButton);
            socialLayout.Children.Add(TwitterButton);
            return socialLayout;
        }
    }

    /// <summary>
    /// A stack holding a single label, exposed as Label so ResetSelectedView can underline it.
    /// </summary>
    public class TitleLabelStack : StackLayout
    {
        public ExtendedLabel Label { get; }

        public TitleLabelStack(ExtendedLabel label, ICommand command = null)
        {
            // Without a command no tap recognizer is attached, as for group headers, which react
            // through the group's own expansion instead; with one, the tap passes this stack as
            // its parameter.
            if (command != null)
                GestureRecognizers.Add(new TapGestureRecognizer { Command = command, CommandParameter = this });

            Label = label;
            Children.Add(label);
        }
    }
}
