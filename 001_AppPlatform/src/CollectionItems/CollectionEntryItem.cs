/*
 * Builds a form row with a title label beside a borderless text entry, over a separator. The
 * constructor creates every control and places them in one grid. Label and Placeholder write
 * through to those controls. Setting IsPassword to true swaps the plain entry in column 1 for the
 * password entry.
 */
using System;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.CollectionItems
{
	[Provides(typeof(CollectionEntryItem))]
	public class CollectionEntryItem : ContentView
	{
		public string Label
		{
			get => TitleLabel.Text;
			set => TitleLabel.Text = value;
		}

		public string Placeholder
		{
			get => ValueEntry.Placeholder;
			// Both entries get the same placeholder, so it stays visible after the swap to the
			// password entry.
			set => ValueEntry.Placeholder = PasswordEntry.Entry.Placeholder = value;
		}

		public bool IsPassword
		{
			// True only after the setter has placed the password entry in the grid.
			get => GridLayout.Children.Contains(PasswordEntry);
			set
			{
				if (value)
				{
					GridLayout.Children.Remove(ValueEntry);
					GridLayout.Children.Add(PasswordEntry, 1, 0);
				}
			}
		}

		protected Label TitleLabel { get; set; }

		public Entry ValueEntry { get; set;}
		public PasswordEntry PasswordEntry { get; set; }
		Grid GridLayout { get; set; }

		public CollectionEntryItem()
		{
			TitleLabel = new Label { StyleClass = new[] { "EntryCellStackLayoutLabelTitle" } };
			ValueEntry = new ExtendedEntry() { HorizontalOptions = LayoutOptions.FillAndExpand, HasBorder = false, StyleClass = new[] { "EntryCellStackLayoutEntry" } };
			PasswordEntry = new PasswordEntry() { Entry = { HorizontalOptions = LayoutOptions.FillAndExpand, HasBorder = false, StyleClass = new[] { "EntryCellStackLayoutEntry", "PasswordEntry" } } };

			var boxView = new BoxView();

			boxView.SetStyleClass("Separator");

			GridLayout = new Grid() { StyleClass = new[] { "EntryCellStackLayout" } };

			GridLayout.Children.Add(TitleLabel);

			// IsPassword is always false at this point because the password entry has not been
			// added yet, so the plain entry is what starts in column 1.
			if (IsPassword)
					GridLayout.Children.Add(PasswordEntry, 1, 0);
			else
					GridLayout.Children.Add(ValueEntry, 1, 0);

			GridLayout.Children.Add(boxView, 0, 0);

			Grid.SetColumnSpan(boxView, 2);

			Content = GridLayout;
		}
	}
}
