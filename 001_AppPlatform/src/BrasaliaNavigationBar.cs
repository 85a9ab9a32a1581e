/*
 * Builds a fixed-height top bar on a three-column grid: a left slot shared by a back icon and a
 * menu icon, a title, and a right-hand toolbar area. UpdateIcon picks which left icon is visible
 * from the requested button and the navigation stacks of the current main page. Tapping the menu
 * icon opens or closes a flyout's panel, while tapping the back icon calls the action given to the
 * constructor.
 */
using System;
using App.Platform.Controls;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform
{
    /// <summary>
    /// Represents navigation bar in the application
    /// </summary>
    public class BrasaliaNavigationBar : Grid
    {
        private TintImage _backButton;
        private TintImage _menuButton;
        private Label _titleLabel;
        private StackLayout _rightView;

        /// <summary>
        /// Title of the navbar
        /// </summary>
        public string Title
        {
            get { return _titleLabel.Text; }
            set { _titleLabel.Text = value; }
        }

        /// <summary>
        /// Toolbar elements (e.g Plus button) on the bar
        /// </summary>
        public System.Collections.Generic.IList<View> ToolbarElements => _rightView.Children;
        
        /// <summary>
        /// Inits the navigation bar view
        /// </summary>
        public BrasaliaNavigationBar(Action<bool> backAction)
        {
            // Columns are 64 wide, all remaining width, and 64 wide: the left icon slot, the
            // title, and a right edge that the toolbar area extends into.
            HeightRequest = 64;
            ColumnSpacing = 0;
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = 64 },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = 64 }
            };

            _backButton = new TintImage
            {
                IsVisible = false
            };
            _backButton.SetStyleClass("BrasaliaNavigationBarBack");
            // Each tap passes true to backAction; if the action is null, the tap does nothing.
            _backButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { backAction?.Invoke(true); })
            });

            _menuButton = new TintImage
            {
                IsVisible = false
            };
            _menuButton.SetStyleClass("BrasaliaNavigationBarMenu");
            _menuButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(MenuClickedHandler)
            });

            _titleLabel = new Label();
            _titleLabel.SetStyleClass("BrasaliaNavigationBarTitle");

            _rightView = new StackLayout();
            _rightView.SetStyleClass("BrasaliaNavigationBarRightView");
            
            // Both icons go into the default cell (row 0, column 0), so they overlap; every branch
            // of UpdateIcon leaves at most one of them visible.
            Children.Add(_backButton);
            Children.Add(_menuButton);
            Children.Add(_titleLabel, 1, 0);
            // The toolbar area starts in the title's column and spans to the last column, so its
            // children share space with the title and can also use the right 64-wide slot.
            Children.Add(_rightView, 1, 0);
            SetColumnSpan(_rightView, 2);
        }

        /// <summary>
        /// Sets navigation bar icon
        /// </summary>
        public void UpdateIcon(NavigationBarLeftButton leftButton = NavigationBarLeftButton.None)
        {
            // None hides both icons whatever the current page is.
            if (leftButton == NavigationBarLeftButton.None)
            {
                _menuButton.IsVisible = false;
                _backButton.IsVisible = false;
                return;
            }

            // Order of precedence: a NavigationPage root ignores the requested button, then a Menu
            // request, then the detail stack of a flyout. Any other combination leaves the current
            // visibility unchanged.
            var mainPage = Application.Instanse.MainPage;
            if (mainPage is NavigationPage navigationPage)
            {
                // Example: a stack of [Home, Details] has Count 2, so the back icon shows. A
                // single page with no modal hides both icons, even if Menu was requested.
                var canGoBack = navigationPage.Navigation.NavigationStack.Count > 1 ||
                                navigationPage.Navigation.ModalStack.Count > 0;
                _menuButton.IsVisible = false;
                _backButton.IsVisible = canGoBack;
                return;
            }

            if (leftButton == NavigationBarLeftButton.Menu)
            {
                _backButton.IsVisible = false;
                _menuButton.IsVisible = true;
                return;
            }

            if (mainPage is FlyoutPage flyoutPage && flyoutPage.Detail is NavigationPage detailPage)
            {
                // Within a flyout, back wins when the detail page can go back, otherwise the menu
                // icon is shown.
                if (detailPage.Navigation.NavigationStack.Count > 1 || detailPage.Navigation.ModalStack.Count > 0)
                {
                    _backButton.IsVisible = true;
                    _menuButton.IsVisible = false;
                    return;
                }

                _backButton.IsVisible = false;
                _menuButton.IsVisible = true;
            }
        }

        /// <summary>
        /// Toggles the active style of the menu button
        /// </summary>
        public void UpdateStyle(bool isActive = false)
        {
            // Only the menu icon's style changes: true adds the active class and false removes it.
            if (isActive)
            {
                _menuButton.AddStyleClass("BrasaliaNavigationBarMenuActive");
                return;
            }

            _menuButton.DeleteStyleClass("BrasaliaNavigationBarMenuActive");
        }

        private void MenuClickedHandler()
        {
            if (Application.Instanse.MainPage is FlyoutPage flyoutPage)
            {
                // Flips the flyout panel between open and closed; with any other main page the tap
                // does nothing.
                flyoutPage.IsPresented = !flyoutPage.IsPresented;
            }
        }
    }
}
