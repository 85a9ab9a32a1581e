using System.Linq;
using Xamarin.Forms;

namespace App.Platform.Controls
{
	/// <summary>
	/// Inline picker: the items stay listed on the page and tapping one selects it.
	/// </summary>
	public class EmbeddedPicker : ListView
	{
		public double FontSize { get; set; }

		public EmbeddedPicker()
		{
			ItemTemplate = new DataTemplate(() =>
			{
				var label = new Label { HorizontalTextAlignment = TextAlignment.Center };
				if (FontSize > 0)
					label.FontSize = FontSize;
				label.SetBinding(Label.TextProperty, ".");
				return new ViewCell { View = label };
			});
		}

		// An index set before the items is kept until they come.
		int pendingIndex = -1;

		/// <summary>
		/// -1 when nothing is selected; an index outside the items clears the selection.
		/// </summary>
		public int SelectedIndex
		{
			get => ItemsSource?.Cast<object>().ToList().IndexOf(SelectedItem) ?? -1;
			set
			{
				pendingIndex = ItemsSource == null ? value : -1;
				SelectedItem = ItemsSource?.Cast<object>().ElementAtOrDefault(value);
			}
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == ItemsSourceProperty.PropertyName && pendingIndex >= 0)
				SelectedIndex = pendingIndex;
		}
	}
}
