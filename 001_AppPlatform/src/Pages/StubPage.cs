/*
 * Startup placeholder page with no tab bar and no safe-area box; its content is one styled image
 * in a grid.
 */
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Pages
{
  /// <summary>
  /// Just a stub page, which do nothing, used for startup
  /// </summary>
  [Provides(typeof(StubPage))]
  public class StubPage : ContentPage
  {
    protected override bool IsBottomTabBarEnabled => false;
    protected override bool UseSafeAreaOnPage => false;

    protected Grid PageLayout { get; set; }

    protected override void SetupUi()
    {
      StyleClass = new string[] { "StubPageBackground" };

      PageLayout = new Grid();

      var loadingImage = new Image();
      loadingImage.SetStyleClass("StubPageBackgroundImage");

      PageLayout.Children.Add(loadingImage);

      // With the bar hidden, OnBackButtonPressed reports a hardware back press as handled.
      HideNavigationBar();
      Content = PageLayout;
    }
  }
}
