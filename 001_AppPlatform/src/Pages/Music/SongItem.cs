/*
 * Draws one row of the music picker as a two-column grid, with the title and description stacked
 * on the left and a selection image on the right. The row's text depends on the bound model's
 * type: a song wrapper, an artist, an album or a playlist. The image's style follows IsSelected,
 * which is bound to the wrapper's Selected flag. Models of any other type leave the labels as they
 * were.
 */
using System;
using App.Platform.CollectionItems;
using App.Platform.Media.Audio;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Pages.Music
{
	[Ioc.Provides(typeof(SongItem))]
	public class SongItem : CollectionOptionCell
	{
		/// <summary>
		/// Tap indicator; its style class switches between selected and unselected looks in
		/// OnSelectUpdate.
		/// </summary>
		protected Image SelectionButton { get; set; }

		protected override void SetupUI()
		{
			TitleLabel = new Label();
			DescriptionLabel = new Label();
			SelectionButton = new Image();

			BoxView horizontalBoxView = new BoxView();

			TitleLabel.SetStyleClass("SongItemTitle");
			DescriptionLabel.SetStyleClass("SongItemDescription");
			SelectionButton.SetStyleClass("SongItemButton");
			horizontalBoxView.SetStyleClass("HorizontalLine");
			Grid layout = new Grid();
			layout.SetStyleClass("SongItemLayout");

			layout.Children.Add(new StackLayout
			{
				Children = {
					TitleLabel,
					DescriptionLabel
				}
			});

			// The stack from the previous call lands in column 0, row 0, and the image goes in
			// column 1 of the same row.
			layout.Children.Add(SelectionButton, 1, 0);
			layout.Children.Add(horizontalBoxView);
			// The divider starts at column 0, row 0, and spans both columns so it runs under the
			// whole row.
			Grid.SetColumnSpan(horizontalBoxView, 2);
			#region Setting content view
			base.Content = layout;
			#endregion
		}

		public override void SetBindings(params string[] propNameBindings)
		{
			// The propNameBindings argument is ignored. IsSelected always follows the bound item's
			// Selected property, which SongsPage toggles on tap.
			SetBinding(CollectionOptionCell.IsSelectedProperty, new Binding("Selected"));
		}

		protected override void OnModelUpdated(object model)
		{
			base.OnModelUpdated(model);
			// Song rows show the artist on the first line and the song title on the second, both
			// upper-cased. Only songs show the selection image.
			if (model is SongWtihSelectedStatus song)
			{
				TitleLabel.Text = song.Song.Artist.ToUpper();
				DescriptionLabel.Text = song.Song.Title.ToUpper();
				SelectionButton.IsVisible = true;
				return;
			}

			// Artist, album and playlist rows are navigation entries, so they show a title only
			// and hide the selection image.
			if (model is Artist artist)
			{
				TitleLabel.Text = artist.Title.ToUpper();
				DescriptionLabel.Text = "";
				SelectionButton.IsVisible = false;
				return;
			}

			if (model is Album album)
			{
				TitleLabel.Text = album.Title.ToUpper();
				DescriptionLabel.Text = "";
				SelectionButton.IsVisible = false;
				return;
			}

			if (model is Playlist playlist)
			{
				TitleLabel.Text = playlist.Title.ToUpper();
				DescriptionLabel.Text = "";
				SelectionButton.IsVisible = false;
				return;
			}
		}

		protected override void OnSelectUpdate()
		{
			// Re-reads IsSelected on each update so the image's style matches the bound Selected
			// flag.
			SelectionButton.SetStyleClass(IsSelected ? "SongItemButtonSelected" : "SongItemButton");
		}
	}
}
