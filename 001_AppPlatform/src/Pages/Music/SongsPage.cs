/*
 * Lets the user build a list of song ids, held in the intent's SelectedSongs, by browsing four
 * tabs: the current selection, all songs, artists and playlists. Each tab loader records the tab
 * in SelectedTab, queries IAudioLibrary, filters by the search text, sets ItemsSource, and
 * restyles the tab buttons. Tapping a song toggles its id in the list. Tapping an artist, album or
 * playlist pushes a NestedSongsPage modally with the same intent object, so selections made there
 * change the same list. The Done button hands the list back with SetForResult.
 */
using App.Platform.Commands;
using App.Platform.CollectionItems;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Media.Audio;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using Xamarin.Forms;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace App.Platform.Pages.Music
{
	/// <summary>
	/// Wraps a Song with a Selected flag for SongItem to bind to. Selected is set through SetField
	/// under the name "Selected", which is the name the row's binding uses.
	/// </summary>
	public class SongWtihSelectedStatus : ExtendedBindableObject
	{
		private bool _selected;

		public Song Song { get; set; }

		public bool Selected
		{
			get => _selected;
			set => SetField(ref _selected, value, "Selected");
		}
	}

	/// <summary>
	/// One instance is shared by this page and every nested page pushed from it. Artist, Album and
	/// Playlist tell a nested page what to list, and SelectedSongs holds Song.Id values.
	/// </summary>
	public class SongsPageIntent
	{
		public string Title { get; set; }
		public string DoneButtonTitle { get; set; }
		public List<string> SelectedSongs { get; set; } = new List<string>();
		public Artist Artist { get; set; }
		public Album Album { get; set; }
		public Playlist Playlist { get; set; }
	}

    [Provides(typeof(SongsPage))]
    public class SongsPage : BaseAsyncBaseListViewPageWithIntent<SongsPageIntent, SongItem>
    {
        /// <summary>
        /// Remembers which loader ran last so that a search can repeat it. It starts as Current,
        /// the enum's first member.
        /// </summary>
        protected SelectedTabEnum SelectedTab;

        protected override bool IsBottomTabBarEnabled => false;
        protected override bool UseSafeAreaOnPage => true;

        protected Button DoneButton { get; set; }
        protected Label NoCurrentSongsLayout { get; set; }

        protected ImageButton CurrentButton { get; set; }
        protected ImageButton SongsButton { get; set; }
        protected ImageButton ArtistsButton { get; set; }
        protected ImageButton PlaylistsButton { get; set; }

        protected Grid TabBar { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            Title = Localization.ModifyMusic;
            SearchBar.Placeholder = Localization.SearchMusic;
            SetupTabBar();

            NoCurrentSongsLayout = new Label
            {
                StyleClass = new[] { "SongItemNoSongs" },
                Text = Localization.NoSongsSelected,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
        }

        protected override void SetupToolbar()
        {
            DoneButton = new Button
            {
                StyleClass = new[] { "ToolbarTextButton" },
                Command = new Command(() => SetForResult(Intent.SelectedSongs)),
                Text = Localization.SelectOptionPage.Done
            };
            // On a nested page, Done returns the same shared SelectedSongs list, which counts as a
            // real result in PushNestedPage.
            ToolbarElements.Add(DoneButton);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            // The "no songs" label sits in row 1 over the list area, and the tab bar goes in row
            // 2.
            ListPageLayout.Children.Add(NoCurrentSongsLayout, 0, 1);
            // TabBar stays null on NestedSongsPage, whose SetupTabBar does nothing.
            if (TabBar != null)
                ListPageLayout.Children.Add(TabBar, 0, 2);

            UpdateTabBarButtons();
        }

        protected override void SetupListViewHeader()
        {
            // The search bar is placed straight into the page grid at its first cell, not in a
            // list header.
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            Title = Intent.Title;
            // DoneButton must already exist from SetupToolbar, because its text is replaced here
            // with the intent's text.
            DoneButton.Text = Intent.DoneButtonTitle;
        }

        /// <summary>
        /// Repeats the loader for the current tab with the new search text. NestedSongsPage
        /// replaces this with ReloadContent.
        /// </summary>
        protected override async void SearchTriggered()
        {
            switch (SelectedTab)
            {
                case SelectedTabEnum.Current:
                    await LoadCurrent();
                    break;
                case SelectedTabEnum.Songs:
                    await LoadSongs();
                    break;
                case SelectedTabEnum.Artists:
                    await LoadArtists();
                    break;
                case SelectedTabEnum.Playlists:
                    await LoadPlaylists();
                    break;
                default:
                    break;
            }
        }

        protected override void OnSearchButtonPressed()
        {
            SearchTriggered();
        }

        protected virtual void SetupTabBar()
        {
            CurrentButton = new ImageButton
            {
                StyleClass = new[] { "SongItemCurrentButton" }
            };

            SongsButton = new ImageButton
            {
                StyleClass = new[] { "SongItemSongsButton" }
            };

            ArtistsButton = new ImageButton
            {
                StyleClass = new[] { "SongItemArtistsButton" }
            };

            PlaylistsButton = new ImageButton
            {
                StyleClass = new[] { "SongItemPlaylistsButton" }
            };

            // The tab buttons call the loaders directly. Each loader sets SelectedTab itself, so
            // the later restyle highlights the pressed button.
            CurrentButton.Command = new AsyncCommand(LoadCurrent);
            SongsButton.Command = new AsyncCommand(LoadSongs);
            ArtistsButton.Command = new AsyncCommand(LoadArtists);
            PlaylistsButton.Command = new AsyncCommand(LoadPlaylists);

            TabBar = new Grid
            {
                StyleClass = new[] { "StackLayoutStackLayoutBottomBar" }
            };
            TabBar.Children.Add(CurrentButton);
            TabBar.Children.Add(SongsButton, 1, 0);
            // Only iOS adds the Artists and Playlists buttons to the bar. On other platforms they
            // still exist and get restyled, but they are not shown.
            if (Device.RuntimePlatform == Device.iOS)
            {
                TabBar.Children.Add(ArtistsButton, 2, 0);
                TabBar.Children.Add(PlaylistsButton, 3, 0);
            }
        }

        private bool SearchFilter(string name)
        {
            // Case-insensitive substring match in the invariant culture. An empty or null search
            // matches every name, and "beat" matches "The Beatles".
            return name.Contains(SearchBar.Text ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The label and the list are never visible together.
        /// </summary>
        private void ShowNoSongsLabel(bool show)
        {
            NoCurrentSongsLayout.IsVisible = show;
            CollectionList.IsVisible = !NoCurrentSongsLayout.IsVisible;
        }

        protected enum SelectedTabEnum
        {
            Current,
            Songs,
            Artists,
            Playlists
        }

        private async Task LoadCurrent()
        {
            SelectedTab = SelectedTabEnum.Current;
            // Loads the whole library and keeps only songs whose ids are in SelectedSongs, so
            // every row starts selected.
            var songs = (await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync())
                .Where(song => Intent.SelectedSongs.Contains(song.Id))
                .Where(song => SearchFilter(song.Title))
                .Select(song => new SongWtihSelectedStatus
                {
                    Song = song,
                    Selected = true
                })
                .ToList();
            ItemsSource = songs;
            // The "no songs" message appears only when the selection itself is empty. A search
            // with no matches shows an empty list instead.
            ShowNoSongsLabel(songs.Count == 0 && string.IsNullOrEmpty(SearchBar.Text));
            UpdateTabBarButtons();
        }

        private async Task LoadSongs()
        {
            SelectedTab = SelectedTabEnum.Songs;
            IEnumerable<Song> songs;
            // An album takes priority over a playlist. With neither set, the whole library is
            // listed.
            if (Intent.Album != null)
                songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync(Intent.Album);
            else if (Intent.Playlist != null)
                songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync(Intent.Playlist);
            else
                songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync();

            // The sequence is left lazy, so each Selected flag is computed from SelectedSongs
            // whenever the list enumerates it.
            var filteredSongs = songs
                .Where(song => SearchFilter(song.Title))
                .Select(song => new SongWtihSelectedStatus
                {
                    Song = song,
                    Selected = Intent.SelectedSongs.Contains(song.Id)
                });
            ItemsSource = filteredSongs;
            ShowNoSongsLabel(false);
            UpdateTabBarButtons();
        }

        private async Task LoadArtists()
        {
            SelectedTab = SelectedTabEnum.Artists;
            var artists = (await Resolver.Resolve<IAudioLibrary>().QueryArtistsAsync())
                .Where(artist => SearchFilter(artist.Title));
            ItemsSource = artists;
            ShowNoSongsLabel(false);
            UpdateTabBarButtons();
        }

        private async Task LoadPlaylists()
        {
            SelectedTab = SelectedTabEnum.Playlists;
            var playlists = (await Resolver.Resolve<IAudioLibrary>().QueryPlaylistsAsync()).Where(playlist => SearchFilter(playlist.Title));
            ItemsSource = playlists;
            ShowNoSongsLabel(false);
            UpdateTabBarButtons();
        }

        /// <summary>
        /// Used only for a nested page opened from an artist. It does not change SelectedTab.
        /// </summary>
        private async Task LoadAlbums()
        {
            var albums = (await Resolver.Resolve<IAudioLibrary>().QueryAlbumsAsync(Intent.Artist)).Where(album => SearchFilter(album.Title));
            ItemsSource = albums;
            ShowNoSongsLabel(false);
        }

        protected virtual void UpdateTabBarButtons()
        {
            CurrentButton.SetStyleClass(SelectedTab == SelectedTabEnum.Current ? "SongItemCurrentButtonSelected" : "SongItemCurrentButton");
            SongsButton.SetStyleClass(SelectedTab == SelectedTabEnum.Songs ? "SongItemSongsButtonSelected" : "SongItemSongsButton");
            ArtistsButton.SetStyleClass(SelectedTab == SelectedTabEnum.Artists ? "SongItemArtistsButtonSelected" : "SongItemArtistsButton");
            PlaylistsButton.SetStyleClass(SelectedTab == SelectedTabEnum.Playlists ? "SongItemPlaylistsButtonSelected" : "SongItemPlaylistsButton");
        }

        protected override async Task LoadPageAsync()
        {
            // Chooses the first view. An album or playlist lists its songs, an artist lists its
            // albums, an existing selection shows the current tab, and otherwise all songs are
            // listed.
            if (Intent.Playlist != null || Intent.Album != null)
                await LoadSongs();
            else if (Intent.Artist != null)
                await LoadAlbums();
            else if (Intent.SelectedSongs.Count > 0)
                await LoadCurrent();
            else
                await LoadSongs();
        }

        protected override async Task OnItemTapped(object item)
        {
            // A song tap only toggles membership. Selecting adds the id and deselecting removes
            // it, and the method returns before any title handling.
            if (item is SongWtihSelectedStatus wrapped)
            {
                wrapped.Selected = !wrapped.Selected;
                if (wrapped.Selected)
                    Intent.SelectedSongs.Add(wrapped.Song.Id);
                else
                    Intent.SelectedSongs.Remove(wrapped.Song.Id);
                return;
            }

            // Stored while pushing new song pages
            var prevTitle = Intent.Title;

            // Each case writes its target and title into the shared intent so the nested page can
            // read them. After the modal result comes back, the target is cleared so this page's
            // intent describes its own view again. Items of other types change nothing.
            switch (item)
            {
                case Artist artist:
                    Intent.Artist = artist;
                    Intent.Title = artist.Title;
                    await PushNestedPage();
                    Intent.Artist = null;
                    break;
                case Album album:
                    Intent.Album = album;
                    Intent.Title = album.Title;
                    await PushNestedPage(true);
                    Intent.Album = null;
                    break;
                case Playlist playlist:
                    Intent.Playlist = playlist;
                    Intent.Title = playlist.Title;
                    await PushNestedPage(true);
                    Intent.Playlist = null;
                    break;
            }

            // Restores this page's title after the nested page has used the shared intent's title.
            Intent.Title = prevTitle;
        }

        /// <summary>
        /// savePoint is true for albums and playlists. Their toggles are rolled back when the
        /// nested page finishes with status None. The artist path keeps them because each album it
        /// opens has its own save point.
        /// </summary>
        private async Task PushNestedPage(bool savePoint = false)
        {
            // Copies the list now, because the nested page edits the shared list in place.
            var lastSongs = Intent.SelectedSongs.ToList();
            var newPageResult = await NavigationService.PushModalAsync<SongsPageIntent, NestedSongsPage>(Intent);
            var result = await newPageResult.WaitForResult<List<string>>();
            // A None status puts back the copied list and drops toggles made in the nested page.
            // Any other status, such as one set by Done, keeps them.
            if (result.Status == PageStatusResult.None && savePoint)
                Intent.SelectedSongs = lastSongs;
        }
    }

    /// <summary>
    /// Reuses SongsPage inside modal pushes, without its own tab bar or tab restyling. A search
    /// reloads the page through ReloadContent instead of the SelectedTab switch.
    /// </summary>
    [XamlRef(nameof(SongsPage))]
    [Provides(typeof(NestedSongsPage))]
    public class NestedSongsPage : SongsPage
    {
        protected override void SetupTabBar()
        {
            // Nested Page has no self Tab Bar. It's already done by parent page.
        }

        protected override void UpdateTabBarButtons()
        {
            // Nested Page has no self Tab Bar. It's already done by parent page.
        }

        protected override void SearchTriggered()
        {
            ReloadContent();
        }
    }
}
