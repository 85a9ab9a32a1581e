/*
 * Lays out the base menu differently: list, version label and a grid holding the logout and
 * settings buttons side by side, stacked in one styled layout, always showing the version
 * regardless of IsShowVersion.
 */
using App.Platform.Utils;
using Xamarin.Forms;

namespace Member.Base.Pages.Menu
{
    public class ModernMenuPage : MenuPage
    {
        protected override void SetupLayout()
        {
            var mainLayout = new StackLayout();
            mainLayout.SetStyleClass("MainLayout");

            mainLayout.Children.Add(MainList);
            mainLayout.Children.Add(VersionLabel);

            var buttonLayout = new Grid();

            buttonLayout.Children.AddHorizontal(LogoutButton);
            buttonLayout.Children.AddHorizontal(SettingsButton);

            mainLayout.Children.Add(buttonLayout);

            var separator = new BoxView();
            separator.SetStyleClass("RightSeparator");

            Content = mainLayout;
        }
    }
}
