/*
 * What the left side of the navigation bar shows: nothing, a back button or a menu button.
 */
namespace App.Platform
{
    public enum NavigationBarLeftButton
    {
        None,
        Back,
        Menu
    }
}
