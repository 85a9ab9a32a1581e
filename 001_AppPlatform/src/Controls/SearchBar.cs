/*
 * Extends the Forms search bar with a CancelCommand and two bindable properties. TextBackground
 * defaults to white and SearchIcon has no default. Nothing in this class reads them.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace App.Platform.Controls
{

    public class SearchBar : Xamarin.Forms.SearchBar
    {

        /// <summary>
        /// Plain property, not bindable, so it cannot be set through a binding.
        /// </summary>
        public ICommand CancelCommand { get; set; }

        public static readonly BindableProperty TextBackgroundProperty =
            BindableProperty.Create("TextBackground", typeof(Color), typeof(SearchBar), Color.White);

        public Color TextBackground
        {
            get => (Color)GetValue(TextBackgroundProperty);
            set => SetValue(TextBackgroundProperty, value);
        }

        public static readonly BindableProperty SearchIconProperty =
            BindableProperty.Create("SearchIcon", typeof(string), typeof(SearchBar));

        public string SearchIcon
        {
            get => (string)GetValue(SearchIconProperty);
            set => SetValue(SearchIconProperty, value);
        }
    }
}
