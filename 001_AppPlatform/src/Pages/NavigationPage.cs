/*
 * Makes the page the navigation root, then sets its left bar button, None unless one is given.
 */
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Pages
{
  public class NavigationPage : Xamarin.Forms.NavigationPage
  {
    #region Constructors

    public NavigationPage(ContentPage page, NavigationBarLeftButton leftButton = NavigationBarLeftButton.None) : base(page)
    {

      page.UpdateNavigationBar(leftButton);
    }
    #endregion

  }
}
