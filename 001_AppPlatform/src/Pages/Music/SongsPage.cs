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

namespace App.Platform.Pages.Music
{
	/// <summary>
	/// Wraps a song with a bindable selection flag, so a cell can reflect its state through the
	/// Selected binding.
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
	/// Data passed to the songs page. SelectedSongs starts empty rather than null.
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
}
