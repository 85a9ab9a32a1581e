using System.Windows.Input;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Views
{
    /// <summary>
    /// View used when a screen should show, that it failed to load required data which is essential for the screen to work
    /// </summary>
    [Provides(typeof(PageLoadFailedView))]
    public class PageLoadFailedView : StackLayout
    {
        /// <summary>
        /// Label to change the error message of the screen which could not be loaded
        /// </summary>
        public Label Label { get; set; }
        
        /// <summary>
        /// Button to allow custom command like a reload when data is failed to load
        /// </summary>
        public Button Button { get; set; }
        
        /// <summary>
        /// Setup the default Label and Error Message
        /// </summary>
        public PageLoadFailedView()
        {
            // Hidden by default; the page shows it when its essential data fails to load.
            IsVisible = false;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            // Ten units of side padding keep the message off the screen edges.
            Padding = new Thickness(10, 0);
            
            var localization = Resolver.Resolve<ILocalization>();
            Label = new Label
            {
                Text = localization.FailedLoad,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Label.SetStyleClass("PageLoadFailedViewLabel");
            // The button has no command until SetRetryCommand is called, so tapping it does
            // nothing before then.
            Button = new Button
            {
                Text = localization.Retry
            };
            
            // Message first, then the retry button below it.
            Children.Add(Label);
            Children.Add(Button);
        }

        /// <summary>
        /// Easy to use method to set the ICommand for the Button
        /// </summary>
        public void SetRetryCommand(ICommand command)
        {
            // Replaces any command set earlier; passing null removes it.
            Button.Command = command;
        }
    }
}
