/*
 * Where a popup is placed: centred, over the tab bar, under the navigation bar, or in a right
 * pane.
 */
namespace App.Platform.Popups
{
    public enum PopupStyle
    {
        Center,
        OverTabBar,
        UnderNavigationBar,
        RightPane
    }
}
