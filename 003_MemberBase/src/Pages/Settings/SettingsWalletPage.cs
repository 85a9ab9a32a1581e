/*
 * Shows the first wallet returned by the wallet API, with its balance and expiry, and a switch
 * that turns wallet use on or off in the current user profile. Labels are created with generic
 * wording in SetupControls and rewritten with the wallet's name once LoadPageAsync has data. Each
 * toggle writes the new flag into the profile and posts it to the profile endpoint, cancelling any
 * earlier request still running through the shared token source. A failed request that was not
 * superseded puts both the profile flag and the switch back.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Profile.Update;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Serialize.User.Wallets;
using App.Platform.Api.Controllers.Users;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using ProfileController = App.Platform.Api.Controllers.Users.ProfileController;

namespace Member.Base.Pages.Settings {

  [Provides(typeof(SettingsWalletPage))]
  public class SettingsWalletPage : AsyncContentPageWithIntent<EmptyIntent> {
    private Label _balanceLabel;
    private Label _balanceValueLabel;
    private Label _balanceExpireLabel;
    private Label _balanceExpireValueLabel;
    private Label _walletNameLabel;
    private ExtendedSwitch _walletStatus;
    /// <summary>
    /// Stays null when the request fails or returns no wallets, in which case the labels keep their
    /// generic text.
    /// </summary>
    private Api.Models.Serialize.Wallet.Index _wallet;
    /// <summary>
    /// Token source of the latest profile update; replaced on every toggle.
    /// </summary>
    private CancellationTokenSource _cts;

    public SettingsWalletPage() { }

    protected override bool UseSafeAreaOnPage => true;

    protected override void SetupControls() {
      base.SetupControls();

      // Uses the generic wallet word until LoadPageAsync can substitute the real wallet name.
      Title = string.Format(Localization.SettingsWalletPage.TitleTemplate, Localization.SettingsWalletPage.Wallet).ToUpper();

      _balanceLabel = new Label {
        Text = string.Format(Localization.SettingsWalletPage.BalanceTemplate, Localization.SettingsWalletPage.Wallet),
      };
      _balanceLabel.SetStyleClass("LeftLabel");

      _balanceValueLabel = new Label();
      _balanceValueLabel.SetStyleClass("RightLabel");

      _balanceExpireLabel = new Label {
        Text = Localization.SettingsWalletPage.BalanceWillExpireOn,
      };
      _balanceExpireLabel.SetStyleClass("LeftLabel");

      _balanceExpireValueLabel = new Label();
      _balanceExpireValueLabel.SetStyleClass("RightLabel");

      _walletNameLabel = new Label {
        Text = string.Format(Localization.SettingsWalletPage.DefaultWalletTemplate, Localization.SettingsWalletPage.Wallet),
      };
      _walletNameLabel.SetStyleClass("LeftLabel");

      _walletStatus = new ExtendedSwitch {
        HorizontalOptions = LayoutOptions.End
      };
      _walletStatus.Toggled += WalletStatusSwitchOnToggled;
    }

    protected override void SetupLayout() {
      base.SetupLayout();

      var mainGrid = new Grid();
      mainGrid.SetStyleClass("PageLayout");

      var headerLabel = new Label {
        StyleClass = new[] { "WalletHeaderLabel" },
        IsVisible = !string.IsNullOrEmpty(Localization.SettingsWalletPage.HeaderTemplate),
        Text = Localization.SettingsWalletPage.HeaderTemplate,
      };
      // Added without a row index, so it lands in row 0 above the three label rows; hidden when
      // the header text is empty.
      mainGrid.Children.Add(headerLabel);

      // Each row puts its caption and its value in the same cell, column 0 of that row; the switch
      // is pushed to the end by its HorizontalOptions.
      mainGrid.Children.Add(_balanceLabel, 0, 1);
      mainGrid.Children.Add(_balanceValueLabel, 0, 1);

      mainGrid.Children.Add(_balanceExpireLabel, 0, 2);
      mainGrid.Children.Add(_balanceExpireValueLabel, 0, 2);

      mainGrid.Children.Add(_walletNameLabel, 0, 3);
      mainGrid.Children.Add(_walletStatus, 0, 3);

      Content = mainGrid;
    }

    protected override async System.Threading.Tasks.Task LoadPageAsync() {
      var wallets = await new WalletsController().IndexAsync();
      if (wallets.IsSuccessStatusCode) {
        _wallet = wallets.Data.Wallets.FirstOrDefault();
      }

      if (_wallet != null) {
        Title = string.Format(Localization.SettingsWalletPage.TitleTemplate, _wallet.Name).ToUpper();
        _balanceLabel.Text = string.Format(Localization.SettingsWalletPage.BalanceTemplate, _wallet.Name);
        _balanceValueLabel.Text = MoneyHelper.PrettyPrice1(_wallet.WalletBalance);
        _balanceExpireValueLabel.Text = _wallet.ExpiresAt?.ToClubTimeString(Localization.TimeFormats.SettingsWalletExpiresAt);
        _walletNameLabel.Text = string.Format(Localization.SettingsWalletPage.DefaultWalletTemplate, _wallet.Name.ToUpper());
        var profile = BasePreferences.CurrentUserProfile;
        if (profile != null) {
          // A disabled wallet locks the switch and saves the flag as off through the toggle
          // handler, which does nothing if the profile already has it off.
          if (_wallet.Disabled) {
            _walletStatus.IsEnabled = false;
            WalletStatusSwitchOnToggled(false);
          }
          // Setting IsToggled raises Toggled, but the handler returns at once because the value
          // already matches the profile.
          _walletStatus.IsToggled = profile.WalletEnabled == true;
        }
      }
    }

    /// <summary>
    /// The early return stops programmatic switch updates that match the profile from sending a
    /// request.
    /// </summary>
    private async void WalletStatusSwitchOnToggled(bool value) {
      var profile = BasePreferences.CurrentUserProfile;
      
      if (profile.WalletEnabled == value)
        return;

      profile.WalletEnabled = value;

      // The local copy lets this call check its own source later even after a newer toggle has
      // replaced the shared field.
      _cts?.Cancel();
      var cts = _cts = new CancellationTokenSource();

      var request = new Request {
        User = profile
      };

      var result = await new ProfileController().UpdateAsync(request, cts);
      // A cancelled request belongs to a superseded toggle, so its failure is ignored and the
      // newer value is left alone.
      if (!result.IsSuccessStatusCode && !cts.IsCancellationRequested) {
        // On failure the profile value and the switch are both reverted.
        profile.WalletEnabled = !value;
        // This raises Toggled again, but the handler returns immediately because the profile
        // already holds the reverted value.
        _walletStatus.IsToggled = !value;
      }
    }
  }
}
