/*
 * Lays out one tab button per tab of the resolved navigation service, each in its own grid column,
 * and keeps the buttons' selected state in line with the service's current tab index. A click is
 * mapped back to its tab by button position and runs that tab's command. SetButtons must run
 * before SelectTabIndex or any click, since it creates the button array.
 */
using System;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Services.Navigation;
using Xamarin.Forms;

namespace App.Platform
{
    public class BrasaliaNavigationTabBar : Grid
    {
        /// <summary>
        /// The colors and font are read only when SetButtons builds the buttons; this class does
        /// not pass later changes on to existing buttons.
        /// </summary>
        public static BindableProperty ItemColorProperty = BindableProperty.Create(nameof(ItemColor), typeof(Color), typeof(BrasaliaNavigationTabBar), null);
        public static BindableProperty ItemColorSelectedProperty = BindableProperty.Create(nameof(ItemColorSelected), typeof(Color), typeof(BrasaliaNavigationTabBar), null);
        public static BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(BrasaliaNavigationTabBar), null);

        private TabItemButton[] _buttons;
        
        public Color ItemColor
        {
            get => (Color)GetValue(ItemColorProperty);
            set => SetValue(ItemColorProperty, value);
        }

        public Color ItemColorSelected
        {
            get => (Color)GetValue(ItemColorSelectedProperty);
            set => SetValue(ItemColorSelectedProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public BrasaliaNavigationTabBar()
        {
            ColumnSpacing = 0;
        }
        
        public void SetButtons()
        {
            var navigationService = Resolver.Resolve<INavigationService>();
            _buttons = new TabItemButton[navigationService.Tabs.Length];
            // Clearing the children first lets SetButtons be called again to rebuild the bar
            // without duplicate buttons.
            Children.Clear();
            
            for (var i = 0; i < navigationService.Tabs.Length; i++)
            {
                var button = new TabItemButton(navigationService.Tabs[i], ItemColor, ItemColorSelected, FontFamily);
                button.Clicked += ItemClicked;
                // Tab i goes in column i, row 0; for example, three tabs fill columns 0, 1 and 2.
                Children.Add(button, i, 0);
                _buttons[i] = button;
            }
            
            SelectTabIndex();
        }

        private void ItemClicked(object obj)
        {
            var navigationService = Resolver.Resolve<INavigationService>();
            // The button is found by reference, so its position matches Tabs only while the
            // service keeps the tab order used in SetButtons.
            var index = Array.FindIndex(_buttons, r => r == obj);
            var item = navigationService.Tabs[index];
            // The tab item itself is passed as the command parameter; a tab without a command does
            // nothing.
            navigationService.Tabs[index].Command?.Execute(item);
        }

        public void SelectTabIndex()
        {
            var navigationService = Resolver.Resolve<INavigationService>();
            var index = navigationService.CurrentTabIndex;
            // Example: with 4 buttons, index 2 selects the third button and deselects the rest,
            // while -1 or 4 deselects all of them.
            if (_buttons.Length > index && index > -1)
            {
                var selected = _buttons[index];
                foreach (var button in _buttons)
                    button.SetSelected(button == selected);
            } else
            {
                foreach (var button in _buttons)
                    button.SetSelected(false);
            }
        }
    }
}
