/*
 * ScrollView with a bindable Scrollable flag that defaults to true; the class stores the flag and
 * nothing more.
 */
using Xamarin.Forms;

namespace App.Platform.Controls {
	public class CustomScrollView : ScrollView {
		public static readonly BindableProperty ScrollableProperty = BindableProperty.Create
		 (nameof (Scrollable), typeof (bool), typeof (CustomScrollView), true);
		
		public bool Scrollable {
			get => (bool) GetValue (ScrollableProperty);
			set => SetValue (ScrollableProperty, value);
		}
	}
}
