/*
 * Shows a paged list of announcements within one announcement category, which arrives as the
 * page's intent. LoadPageAsync fetches the server index with the request from PrepareRequest,
 * built from the category, the current tag, the starred toggle and the search text. SetItemSource
 * then narrows that result locally by subtitle and read status and sorts it by name. Two static
 * flags shared by all instances decide whether the star toggle and the read filter button appear.
 * Tapping a video opens a preview from a fresh or cached copy; other kinds open the announcement
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Member.Base.Api.Controllers.Media;
using Member.Base.Api.Controllers.Tags;
using Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using App.Platform.Api.Controllers.Stats;
using Brasalia.Core.Extensions;
using App.Platform.Controls.BottomToolbars;
using Member.Base.Api.Models.Announcements.Index;
using Member.Base.CollectionItems;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using App.Platform.Api;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Services.DatabaseService;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Announcement;
using Brasalia.Core.Api.Models.Serialize.Tag;
using App.Platform.Pages.Documents;
using Plugin.Calendars.Abstractions;
using Brasalia.Core.Api;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;
using AnnouncementCategory = Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using Tag = Brasalia.Core.Api.Models.Serialize.Tag;
using Index = Brasalia.Core.Api.Models.Serialize.Announcement.Index;
using RollersBottomToolbar = Member.Base.Views.BottomToolbars.RollersBottomToolbar;


namespace Member.Base.Pages.Announcement
{
    [Provides(typeof(AnnouncementsPage))]
    public class AnnouncementsPage : AsyncBaseListViewPageWithIntent<AnnouncementCategory.Index,
        CollectionAnnouncementCell, Request>
    {
        /// <summary>
        /// Static, so each flag is shared by every instance; SetupToolbar reads both.
        /// </summary>
        public static bool ShouldShowStarButtonInToolbar;
        public static bool ShouldShowReadFilterInToolbar;

        protected override bool EnableStarButton => true;

        /// <summary>
        /// Derived pages can return false to skip creating the bottom toolbar.
        /// </summary>
        protected virtual bool HasBottomToolbar => true;
        
        public long[] DefaultTags { get; set; }
        public Tag.Index TagCategory { get; set; }
        
        protected Button ReadUnreadFilterButton { get; set; }
        
        protected enum ReadFilterStatusValues
        { None, All, Read, Unread }
        
        /// <summary>
        /// Starts at All, and the filter button cycles it through All, Read and Unread. None is
        /// never set here; if it were, DoLocalFiltering would treat it like Unread.
        /// </summary>
        protected ReadFilterStatusValues ReadFilterStatus = ReadFilterStatusValues.All;
        
        /// <summary>
        /// Holds the last successful server result. It is null until the first success and stays
        /// unchanged when a load fails.
        /// </summary>
        public List<Index> Announcements { get; set; }
        
        /// <summary>
        /// When null, no subtitle filter applies; otherwise only announcements whose SubTitle
        /// equals it exactly are kept.
        /// </summary>
        public string SubTitle { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            // Tablets get a three-column vertical grid; other idioms keep the base layout.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                this.CollectionList.ItemsLayout = new GridItemsLayout(3, ItemsLayoutOrientation.Vertical);
            }
        }
        protected override void SetupBottomBar()
        {
            if (HasBottomToolbar)
            {
                // ReloadContent is handed to WithTags as the toolbar's callback.
                BottomToolbar = new RollersBottomToolbar().WithTags(ReloadContent);
            }
        }
        
        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // Uses the localized default when there is no intent or the intent has no title.
            Title = Intent?.Title ?? Localization.AnnouncementsPage.Title;
            SearchBar.Placeholder = Localization.AnnouncementsPage.SearchPlaceholder;
        }

        protected override async Task OnItemTapped(object item)
        {
            if (item is Index model)
            {
                

                // Every tapped announcement is counted as a view; videos are also counted as a
                // play.
                StatsController.TrackAnnouncementView(model.Id);
                if (model.Kind == Brasalia.Core.Api.Models.Serialize.Announcement.KindEnum.Video)
                {
                    StatsController.TrackAnnouncementPlay(model.Id);
                    //video
                    var repo = Resolver.Resolve<IRepository>();
                    var result = await new AnnouncementsController().ShowAsync(model.Id);
                    Show showModel;
                    // A successful fetch is saved to the repository, so later taps can fall back
                    // to that copy when the server fails.
                    if (result.IsSuccessStatusCode)
                    {
                        showModel = result.Data.Announcement;
                        await repo.SaveAsync(showModel);
                    }
                    else
                    {
                        showModel = await repo.GetAsync<Show>(model.Id);
                        if (showModel == null)
                            return;
                    }
                    // showModel is not null here, since the tap returns early when both the
                    // server and the cache miss.
                    var previewPageIntent = new PreviewPageIntent()
                    {
                        Title = showModel?.Name,
                        Url = showModel?.GetContentUrl(),
                        AllowPdfSharing = BaseConfig.AllowPdfSharing
                    };

                    // Star and read-state callbacks are attached only when the matching static
                    // flags on AnnouncementPage are set. ToggleStarred flips the cached model's
                    // flag first, then sends the new value to the server.
                    if(AnnouncementPage.ShouldShowStarButtonInToolbar)
                    { 
                        // These lambdas dereference showModel without a null check, which is safe
                        // because a missing announcement returns earlier.
                        previewPageIntent.IsStarred = () => showModel.Starred;
                        previewPageIntent.ToggleStarred = async () =>
                        {
                            showModel.Starred = !showModel.Starred;
                            await new StarsController().StarAnnouncement(showModel.Id, showModel.Starred);
                        };
                    }
                    if(AnnouncementPage.ShouldShowReadFilterInToolbar)
                    {
                        // Read state is kept only in the local AnnouncementLocal table, keyed by
                        // announcement id.
                        previewPageIntent.IsOpened = () => GetOpened(showModel.Id);
                        previewPageIntent.SetOpened = () => SetOpened(showModel.Id, true);
                    }

                    await NavigationService.NavigateToAsync<PreviewPageIntent, PreviewPage>(previewPageIntent);
                }
                else
                {
                    // Other kinds open the detail page with the tapped list item itself as the
                    // intent.
                    await NavigationService.NavigateToAsync<Index, AnnouncementPage>(model);
                }
            }
        }

        void SetOpened(long id, bool isOpen)
        {
            Resolver.Resolve<IRepository>().Save(new AnnouncementLocal()
            {
                Id = id,
                Opened = isOpen
            });
        }
        
        /// <summary>
        /// A missing row counts as unread, so an announcement that was never opened returns false.
        /// </summary>
        bool GetOpened(long id)
        {
            var local = Resolver.Resolve<IRepository>().Get<AnnouncementLocal>(id);
            return local?.Opened ?? false;
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();
            var index = await new AnnouncementsController().IndexAsync(request);
            if (index.IsSuccessStatusCode)
            {
                Announcements = index.Data.Announcements;

                // When a tag is current, its category list is replaced by this single category and
                // its announcements by this result.
                var tag = Resolver.Resolve<Brasalia.Core.Api.Tags>().Current;
                if(tag != null) {

                    tag.AnnouncementCategories = new List<AnnouncementCategory.Index>() { Intent };
                    tag.Announcements = Announcements;
                }
            }
        }

        protected override void SetItemSource()
        {
            // The list shows the filtered, name-sorted copy from DoLocalFiltering, not the raw
            // server list.
            ItemsSource = DoLocalFiltering();
        }

        protected virtual List<Index> DoLocalFiltering()
        {
            // With SubTitle "News" and filter Read, a "News" item with an opened local row is
            // kept, while one without a row is dropped. The All filter never reads the repository;
            // Read and Unread call GetOpened once per item.
            var announcements = 
                from an in Announcements ?? new List<Index>()
                where an.SubTitle == SubTitle || SubTitle == null
                where ReadFilterStatus switch {
                        ReadFilterStatusValues.All => true,
                        ReadFilterStatusValues.Read => GetOpened(an.Id),
                        _ => !GetOpened(an.Id)
                    }
                orderby an.Name
                select an;
            
            return announcements.ToList();
        }

        protected override Request PrepareRequest()
        {
            // Tag ids come from whichever tag is current when the request is built.
            return new Request()
            {
                UnifiedFilters = new Request.UnifiedFiltersHash()
                {
                    CategoryIds = RequestHelper.NullOrArray(Intent?.Id),
                    TagIds = RequestHelper.NullOrArray(Resolver.Resolve<Brasalia.Core.Api.Tags>().Current?.Id),
                    Starred = ShowStarred,
                    Fulltext = SearchBar.Text,
                    Kind = null
                }
            };
        }

        protected override void SetupToolbar()
        {
            // The base star toggle is added only when its static flag is set.
            if(ShouldShowStarButtonInToolbar)
                base.SetupToolbar();
            if(ShouldShowReadFilterInToolbar)
            {
                ReadUnreadFilterButton = new Button
                {
                    StyleClass = new[] { "ReadFilterAllButton"},
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                ReadUnreadFilterButton.Command = new Command(x =>
                {
                    // All moves to Read and Read moves to Unread; anything else, including None,
                    // returns to All. Each step swaps the style class and calls ReloadContent so
                    // the new filter takes effect.
                    if (ReadFilterStatus == ReadFilterStatusValues.All)
                    {
                        ReadFilterStatus = ReadFilterStatusValues.Read;
                        ReadUnreadFilterButton.StyleClass = new[] { "ReadFilterReadButton" };
                    }
                    else if(ReadFilterStatus == ReadFilterStatusValues.Read)
                    {
                        ReadFilterStatus = ReadFilterStatusValues.Unread;
                        ReadUnreadFilterButton.StyleClass = new[] { "ReadFilterUnreadButton" };
                    }
                    else
                    {
                        ReadFilterStatus = ReadFilterStatusValues.All;
                        ReadUnreadFilterButton.StyleClass = new[] { "ReadFilterAllButton" };
                    }
                    ReloadContent();
                });

                ToolbarElements.Add(ReadUnreadFilterButton);
            }
        }
    }
}
