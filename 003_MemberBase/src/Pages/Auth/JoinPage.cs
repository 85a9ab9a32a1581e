/*
 * Builds a Xamarin.Forms sign-up flow. JoinPage collects a first name, surname, email and an
 * optional home location, and PrepareRequest turns them into a sign-up request. Join sends that
 * request through SessionsController, then makes JoinSuccessPage the root page on success or shows
 * a failure popup otherwise. JoinSuccessPage shows a confirmation message and a button that opens
 * the login page. The LoginPage subclass rewires the platform login page's join button so it
 * navigates back to JoinPage. Controls are created in SetupControls and arranged in SetupLayout,
 * so SetupControls must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Auth;
using App.Platform.Services;
using Member.Base.Api.Controllers;
using Member.Base.Api.Models.Sessions.SignUp;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Services.Navigation;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Location;
using Brasalia.Core.Api;
using App.Platform.Api.Controllers.Clubs;
using Index = Brasalia.Core.Api.Models.Serialize.Location.Index;


namespace Member.Base.Pages.Auth
{
  [Provides(typeof(JoinPage))]
  public class JoinPage : AsyncContentPageWithIntent<EmptyIntent, Request>
  {
    /// <summary>
    /// Filled by LoadPageAsync only when the home location picker is visible and the request
    /// succeeds; it otherwise stays null, and the picker tap then does nothing.
    /// </summary>
    private List<Index> _clubList;
    /// <summary>
    /// Set from the action sheet choice. While it is null, PrepareRequest falls back to
    /// DefaultHomeLocationId.
    /// </summary>
    private Index _selectedClub;

    /// <summary>
    /// Static, so one value is shared by every JoinPage instance. The getter is protected, so only
    /// this class and its subclasses can read it. If this is null and no club was picked,
    /// HomeLocationId is sent as null.
    /// </summary>
    public static int? DefaultHomeLocationId { protected get; set; }

    protected override bool IsBottomTabBarEnabled => false;

    protected override bool UseSafeAreaOnPage => false;

    /// <summary>
    /// Subclasses can override this to hide the logo. When it is false, the image is still created
    /// but is never added to the layout.
    /// </summary>
    protected virtual bool ShowPoweredByBrasaliaLogo => true;

    protected Grid PageLayout { get; set; }

    public StackLayout OuterStackLayout { get; set; }

    public StackLayout InnerStackLayout { get; set; }

    public Image BackgroundImageControl { get; set; }

    public ExtendedEntry FirstNameEntry { get; set; }

    public ExtendedEntry SurnameEntry { get; set; }

    public ExtendedEntry EmailEntry { get; set; }

    public StackLayout SelectHomeLocationLayout { get; set; }

    public Label SelectHomeLocationLabel { get; set; }

    public View JoinButton { get; set; }

    public View SignInButton { get; set; }

    public LoadingStackLayout JoinButtonLoadingStackLayout { get; set; }

    public Image PoweredByBrasaliaImage { get; set; }

    protected override void SetupControls()
    {
      base.SetupControls();

      HideNavigationBar();

      PageLayout = new Grid();
      PageLayout.SetStyleClass("LayoutPage");

      BackgroundImageControl = new Image();
      BackgroundImageControl.SetStyleClass("BackgroundImageControl");

      SelectHomeLocationLabel = new Label() { Text = Localization.JoinPage.SelectHomeLocationLabel };
      SelectHomeLocationLabel.SetStyleClass("SelectHomeLocationLabel");
      // Starts hidden. LoadPageAsync fetches locations only if this layout has been made visible
      // by the time the page loads.
      SelectHomeLocationLayout = new StackLayout
      {
        Children =
        {
          SelectHomeLocationLabel,
          new TintImage {StyleClass = new[] { "RightArrow" }}
        },
        IsVisible = false,
        GestureRecognizers =
        {
            new TapGestureRecognizer
            {
              Command = new AsyncCommand(async () =>
              {
                // No locations were loaded, either because the fetch was skipped or failed, or
                // because the list came back empty.
                if (_clubList == null || !_clubList.Any())
                {
                  return;
                }

                // The sheet has no destruction button, and its options are the location names in
                // list order.
                var resp = await DisplayActionSheet(Localization.JoinPage.SelectHomeLocationLabel,
                  Localization.JoinPage.CancelButton, null, _clubList.Select(c => c.Name).ToArray());

                // Cancelling keeps any earlier selection and the current label text.
                if (resp == Localization.JoinPage.CancelButton)
                {
                  return;
                }

                // The pick is matched back by name, so if two locations share a name, the first
                // one's Id is used.
                _selectedClub = _clubList.FirstOrDefault(x => x.Name == resp);

                this.SelectHomeLocationLabel.Text = resp;
              })
            }
        }
      };
      SelectHomeLocationLayout.SetStyleClass("SelectHomeLocationLayout");

      // The return keys form a chain that SubscribeKeyboard wires up: Next moves to the surname,
      // Next moves to the email, and Join submits.
      FirstNameEntry = new ExtendedEntry {Placeholder = Localization.JoinPage.FirstnamePlaceholder, IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Next};
      SurnameEntry = new ExtendedEntry { Placeholder = Localization.JoinPage.SurnamePlaceholder, IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Next };
      EmailEntry = new ExtendedEntry { Placeholder = Localization.JoinPage.EmailPlaceholder, Keyboard = Keyboard.Email, IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Join };

      // The button sits inside a LoadingStackLayout so that Join can toggle IsLoading around the
      // network call.
      JoinButton = new Button {Text = Localization.JoinPage.JoinButtonText, Command = new AsyncCommand(Join)};
      JoinButton.SetStyleClass("JoinButton");
      JoinButtonLoadingStackLayout = new LoadingStackLayout { Children = { JoinButton } };

      SignInButton = new Button {Text = Localization.JoinPage.SignInButtonText, Command = new Command(()=>Resolver.Resolve<App.Platform.Application>().ShowLoginPage(false))};
      SignInButton.SetStyleClass("SignInButton");

      PoweredByBrasaliaImage = new Image();
      PoweredByBrasaliaImage.SetStyleClass("ImagePoweredByBrasalia");

    }

    protected override async Task LoadPageAsync()
    {
      await base.LoadPageAsync();

      if (SelectHomeLocationLayout.IsVisible)
      {
        // Requests locations sorted by name, with hidden ones filtered out, so the action sheet
        // lists them alphabetically.
        var clubResponse = await new LocationsController().IndexAsync(new Brasalia.Core.Api.Models.Locations.Index.Request()
        {
          UnifiedSorting = new Brasalia.Core.Api.Models.Locations.Index.Request.UnifiedSortingHash()
          {
            Name = true
          },
          UnifiedFilters = new Brasalia.Core.Api.Models.Locations.Index.Request.UnifiedFiltersHash
          {
            Hidden = false
          }
        });

        // On a failed response, _clubList keeps its previous value, which is null on first load.
        if (clubResponse.IsSuccessStatusCode)
        {
          _clubList = clubResponse.Data.Locations;
        }
      }
    }

    protected override void SetupLayout()
    {
      base.SetupLayout();

      // Must run after SetupControls, because it assigns ReturnCommand on the entries created
      // there.
      SubscribeKeyboard();

      InnerStackLayout = new StackLayout
      {
        Children =
        {
          SelectHomeLocationLayout,
          FirstNameEntry,
          SurnameEntry,
          EmailEntry,
          JoinButtonLoadingStackLayout,
          new StackLayout
          {
            Children =
            {
              SignInButton
            }
          }
        },
        VerticalOptions = LayoutOptions.CenterAndExpand,
      };

      InnerStackLayout.SetStyleClass("InnerStackLayout");


      OuterStackLayout = new StackLayout
      {
        Children =
        {
          InnerStackLayout
        }
      };

      // Grid children share a cell and later children draw on top, so the background goes first,
      // then the optional logo, then the form.
      PageLayout.Children.Add(BackgroundImageControl);
      if (ShowPoweredByBrasaliaLogo)
      {
        PageLayout.Children.Add(PoweredByBrasaliaImage);
      }
      PageLayout.Children.Add(OuterStackLayout);


      Content = PageLayout;

      ReloadContent();
    }

    /// <summary>
    /// The full name joins the two fields with a space. For example, "Ann" and "Lee" become "Ann
    /// Lee", and an empty surname gives "Ann " with a trailing space. ClubId always comes from the
    /// resolved configuration.
    /// </summary>
    protected override Request PrepareRequest()
    {
      return new Request()
      {
        User = new Request.UserHash
        {
          Name = $"{FirstNameEntry.Text} {SurnameEntry.Text}",
          Email = EmailEntry.Text,
          HomeLocationId = _selectedClub?.Id ?? DefaultHomeLocationId,
          ClubId = Resolver.Resolve<IConfiguration>().ClubId
        }
      };
    }

    /// <summary>
    /// The default never blocks. Subclasses return true to stop Join before any request is sent or
    /// the loading indicator appears.
    /// </summary>
    protected virtual Task<bool> ValidationFailed()
    {
      return Task.FromResult(false);
    }

    protected virtual async Task Join()
    {
      if (await ValidationFailed())
      {
        return;
      }

      // Shows the indicator only after validation passes, for the duration of the sign-up call.
      JoinButtonLoadingStackLayout.IsLoading = true;

      var request = PrepareRequest();
      var sessions = new SessionsController();

      var resp = await sessions.SignUpAsync(request);
      if (resp.IsSuccessStatusCode)
      {
        // On success, the join page is replaced as root, so the user cannot go back to the form.
        await NavigationService.SetRootAsync<JoinSuccessPage>();
      }
      else
      {
        await DialogService.PushConfirmationPopup(Localization.JoinPage.FailureAlert);
      }

      // Clears the indicator after either outcome, whether success navigation or the failure
      // popup.
      JoinButtonLoadingStackLayout.IsLoading = false;
    }

    /// <summary>
    /// Marshals to the main thread and forces a re-layout inside IOSAnimate, but only when Content
    /// is a RelativeLayout.
    /// </summary>
    public override void OnKeyboardShown()
    {
      Device.BeginInvokeOnMainThread(() =>
      {
        IOSAnimate.Invoke(() =>
        {
          if (Content is RelativeLayout pageLayout)
          {
            pageLayout.ForceLayout();
          }
        });
      });
    }
    /// <summary>
    /// Virtual so subclasses can rewire the return keys. The email return key and the Join button
    /// both run the same Join method.
    /// </summary>
    protected virtual void SubscribeKeyboard()
    {
      FirstNameEntry.ReturnCommand = new Command(() => SurnameEntry.Focus());
      SurnameEntry.ReturnCommand = new Command(() => EmailEntry.Focus());
      EmailEntry.ReturnCommand = new AsyncCommand(Join);
    }
  }

  /// <summary>
  /// Becomes the root after a successful sign-up. It shows a background, a two-part message and a
  /// button leading to the login page.
  /// </summary>
  [Provides(typeof(JoinSuccessPage))]
  public class JoinSuccessPage : AsyncContentPageWithIntent<EmptyIntent>
  {
    protected override bool IsBottomTabBarEnabled => false;

    protected override bool UseSafeAreaOnPage => false;

    protected Grid PageLayout { get; private set; }

    public Image BackgroundImageControl { get; set; }

    protected override void SetupControls()
    {
      base.SetupControls();
      HideNavigationBar();
      PageLayout = new Grid();
      PageLayout.SetStyleClass("PageLayout");

      BackgroundImageControl = new Image();
      BackgroundImageControl.SetStyleClass("BackgroundImageControl");
    }

    protected override void SetupLayout()
    {
      base.SetupLayout();
      var button = new Button
      {
        Text = Localization.GettingStartedPage.GettingStartedButtonText,
        Command = new Command(() =>
        {
          // Passes true here, whereas JoinPage's sign-in button passes false to the same method.
          Resolver.Resolve<App.Platform.Application>().ShowLoginPage(true);
        })
      };

      var stackLayout = new StackLayout
      {
        Children =
        {
          new Label()
          {
            StyleClass = new[] { "BigWhiteText" },
            Text = Localization.JoinPage.MessageFirstPart
          },
          new Label()
          {
            StyleClass = new[] { "SmallWhiteText" },
            Text = string.Format(Localization.JoinPage.MessageSecondPart, GlobalConfig.SupportEmail)
          },
          button
        }
      };

      stackLayout.SetStyleClass("InnerStackLayout");

      PageLayout.Children.Add(BackgroundImageControl);
      PageLayout.Children.Add(stackLayout);
      Content = PageLayout;
    }
  }


  /// <summary>
  /// Registered under the platform LoginPage type so this subclass is provided in its place.
  /// </summary>
  [Provides(typeof(App.Platform.Pages.Auth.LoginPage))]
  public class LoginPage : App.Platform.Pages.Auth.LoginPage
  {
    protected override void SetupControls()
    {
      base.SetupControls();

      // Replaces the base join command after base.SetupControls has created JoinButton, so the
      // join button opens JoinPage as the new root.
      JoinButton.Command = new AsyncCommand(() => NavigationService.SetRootAsync<JoinPage>(type: RootNavigationType.PushOnReplace));
    }
  }
}
