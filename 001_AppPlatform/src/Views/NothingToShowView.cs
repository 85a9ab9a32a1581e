using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Views
{
    /// <summary>
    /// ContentView that should be used when screen has nothing to show (e.g. no content)
    /// </summary>
    [Provides(typeof(NothingToShowView))]
    public class NothingToShowView : ContentView
    {
        /// <summary>
        /// Label of the view, should be used to change the text displayed when there is no content to show
        /// </summary>
        public Label Label { get; set; }

        /// <summary>
        /// Construct the vie wand setup default text
        /// </summary>
        public NothingToShowView()
        {
            // Hidden by default; the page decides when to show it.
            IsVisible = false;
            VerticalOptions = LayoutOptions.CenterAndExpand;

            // The default text comes from the localization service at construction, so a later
            // language change does not update it.
            var localization = Resolver.Resolve<ILocalization>();
            Label = new Label
            {
                Text = localization.NothingToShow,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The label's look comes from its style class, not from this code.
            Label.SetStyleClass("NothingToShowViewLabel");
            Content = Label;
        }
    }
}
