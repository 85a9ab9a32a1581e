/*
 * Shows rotating access QR codes for the signed-in user and linked clients, after checking that
 * this device is registered as a mobile identity. Online, LoadPageAsync fetches identity types and
 * the user's identities, then shows codes, registers the device, reuses an old identity, or leaves
 * the page. Offline, LoadOfflinePage decides from the type and identity cached in preferences.
 * ShowQrCode builds one view model per linked client, and the carousel binds to Clients. A timer
 * started in OnAppearing updates the countdown and regenerates codes at each new interval;
 * minimizing stops it, maximizing restarts it, and Destroy releases the timer, events and screen
 * protection.
 */
using App.Platform.Pages;
using Brasalia.Core.Api.Models.Serialize.Club;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using App.Platform.Services.PreferenceService;
using App.Platform.Utils;
using App.Platform.Ioc;
using Brasalia.Core.Api;
using Member.Base.ViewModels.Views;
using Member.Base.Api.Controllers.Clubs;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Controllers;
using App.Platform.Popups;
using Member.Base.Api.Models.Identities;
using Brasalia.Core.Api.Models.Serialize.Identity;
using Member.Base.Api.Models.Identities.Update;
using App.Platform.Localization;
using Brasalia.Core.Api.Models.Serialize.User;
using App.Platform.Services;
using App.Platform.Controls;
using App.Platform.Effects;
using OtpNet;
using App.Platform.Services.ResourceService;
using Application = App.Platform.Application;

namespace Member.Base.Pages.Scan
{
    [Provides(typeof(GenerateQrCodePage))]
    public class GenerateQrCodePage : AsyncContentPageWithIntent<EmptyIntent>
    {
        private List<ItemQrCodeViewModel> _clients;
        /// <summary>
        /// Assigned as a whole list in ShowQrCode so the setter runs; the carousel binds
        /// ItemsSource to this property by name.
        /// </summary>
        public List<ItemQrCodeViewModel> Clients
        {
            get => _clients;
            set => SetField(ref _clients, value);
        }

        private CarouselView _carousel;
        private Label _remainLabel;
        private Label _alignCodeLabel;
        private Label _swipeLabel;


        /// <summary>
        /// Drives the countdown. SubscribeTimer disposes and recreates it; minimizing and Destroy
        /// dispose it.
        /// </summary>
        private MasterTimer _timer;
        /// <summary>
        /// TOTP step length in seconds, read once from the current club settings. It is also the
        /// RemainingSeconds value that triggers code regeneration.
        /// </summary>
        private readonly int _otpInterval;

        /// <summary>
        /// Holds the Totp of the last model built in ShowQrCode. It stays null until codes are
        /// shown, so the countdown label stays empty before then.
        /// </summary>
        private Totp _totpNet;
        private IPreferencesService _preferences;

        public GenerateQrCodePage(IPreferencesService preferences)
        {
            _preferences = preferences;
            _otpInterval = BasePreferences.CurrentClubSettings.OtpInterval;
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            Clients = new List<ItemQrCodeViewModel>();
            Title = Localization.GenerateQrCodePage.ClubAccess;

            // Hidden until ShowQrCode runs, so nothing shows while registration is pending or when
            // the flow leaves the page.
            _carousel = new CarouselView {
                IsVisible = false,
                ItemTemplate = new DataTemplate(CreateItemTemplate),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            _carousel.SetBinding(ItemsView.ItemsSourceProperty, nameof(Clients));

            _alignCodeLabel = new Label { Text = Localization.GenerateQrCodePage.AlignYourQrCode };
            _alignCodeLabel.SetStyleClass("AlignCodeLabel");

            _swipeLabel = new Label { 
                IsVisible = false,
                Text = Localization.GenerateQrCodePage.SwipeLeftOrRight,
            };
            _swipeLabel.SetStyleClass("SwipeLabel");

            _remainLabel = new Label();
            _remainLabel.SetStyleClass("RemainLabel");

            // Both handlers are removed in Destroy; without that, the application object would
            // keep calling into a destroyed page.
            Resolver.Resolve<App.Platform.Application>().OnApplicationMinimized += OnApplicationMinimized;
            Resolver.Resolve<App.Platform.Application>().OnApplicationMaximized += OnApplicationMaximized;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Rows are 100 and 400 units tall, then the remaining space; the swipe hint and the
            // countdown label share the last row.
            var layout = new Grid {
                RowDefinitions = {
                    new RowDefinition  { Height = new GridLength(100d, GridUnitType.Absolute) },
                    new RowDefinition  { Height = new GridLength(400d, GridUnitType.Absolute) },
                    new RowDefinition  { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            layout.Children.Add(_alignCodeLabel);
            layout.Children.Add(_carousel, 0, 1);
            layout.Children.Add(_swipeLabel, 0, 2);
            layout.Children.Add(_remainLabel, 0, 2);

            Content = layout;
        }

        protected override async Task LoadPageAsync()
        {
            var types = await new IdentityTypesController().IdentityTypesAsync(null, GenerateCts());
            if (!types.IsSuccessStatusCode)
            {
                await Task.FromException(null);
            }

            // Only the first identity type whose EntityType is Mobile is used. If none exists, the
            // page shows codes without any device check.
            var mobileIdentityType = types.Data.IdentityTypes.FirstOrDefault(x => x.EntityType == Brasalia.Core.Api.Models.Serialize.IdentitiesType.EntityTypeEnum.Mobile);
            if (mobileIdentityType != null)
            {
                // Cached so LoadOfflinePage can repeat the check without the network.
                _preferences.Save(AppPrefs.MOBILE_IDENTITY_TYPE, mobileIdentityType);

                var response = await new IdentityController().IdentitiesAsync(cts: GenerateCts());
                // If this request fails, nothing further happens and the carousel stays hidden.
                if (response.IsSuccessStatusCode)
                {
                    var deviceId = await Resolver.Resolve<IDeviceInfo>().GetUniqueId();
                    
                    var registerNewDeviceAlert = Localization.GenerateQrCodePage.RegisterNewDeviceAlert;
                    registerNewDeviceAlert.Text = string.Format(registerNewDeviceAlert.Text, mobileIdentityType.MinDaysBetweenChanges);

                    // Only identities of the mobile type count toward MaxPerClient. The device
                    // matches one when its Value equals this device's unique id.
                    var identities = response.Data.Identities
                        .Where(x => x.IdentitiesType?.EntityType == mobileIdentityType.EntityType).ToList();

                    var identity = identities.FirstOrDefault(x => x.Value == deviceId);
                    if (identity != null)
                    {
                        _preferences.Save(AppPrefs.DEVICE_IDENTITY, identity);
                        await ShowQrCode();
                    }
                    else
                    {
                        // Below the limit, a new identity is created after the user confirms;
                        // cancelling pops the page.
                        if (identities.Count < mobileIdentityType.MaxPerClient)
                        {

                            var alert = await DialogService.PushConfirmationPopup(registerNewDeviceAlert);
                            if (alert == PopupResult.Ok)
                            {
                                await RegisterDevice(mobileIdentityType.Id, deviceId);
                            }
                            else
                            {
                                await NavigationService.PopAsync(false);
                            }
                        }
                        else if (identities.Count >= mobileIdentityType.MaxPerClient)
                        {
                            // At or above the limit, the first identity whose last update is older
                            // than MinDaysBetweenChanges may be reused. With 30 days, one updated
                            // 31 days ago qualifies and one updated 10 days ago does not.
                            var expiredIdentity = identities.FirstOrDefault(x => x.UpdatedAt.AddDays(mobileIdentityType.MinDaysBetweenChanges) < DateTime.UtcNow);
                            if (expiredIdentity == null)
                            {
                                // No identity is old enough to reuse, so the device cannot be
                                // added; the user is told and the page closes.
                                var expiredAlert = Localization.GenerateQrCodePage.DeviceNotRegisteredAlert;
                                await DialogService.PushConfirmationPopup(expiredAlert);
                                await NavigationService.PopAsync(false);
                                return;
                            }

                            var alert = await DialogService.PushConfirmationPopup(registerNewDeviceAlert);
                            if (alert == PopupResult.Ok)
                            {
                                await UpdateIdentity(expiredIdentity.Id, deviceId);
                            }
                            else
                            {
                                await NavigationService.PopAsync(false);
                            }
                        }
                    }
                }
            }
            else
            {
                await ShowQrCode();
            }
            
        }

        protected override async Task LoadOfflinePage()
        {
            // Offline, no cached mobile type means no device check is needed. A cached type with
            // no cached device identity leaves the carousel hidden.
            var mobileIdentityType = _preferences.Get(AppPrefs.MOBILE_IDENTITY_TYPE, default(Brasalia.Core.Api.Models.Serialize.IdentitiesType.Model));
            if (mobileIdentityType == null)
            {
                await ShowQrCode();
                return;
            }

            var identity = _preferences.Get(AppPrefs.DEVICE_IDENTITY, default(Brasalia.Core.Api.Models.Serialize.Identity.Model));
            if (identity == null)
            {
                return;
            }

            await ShowQrCode();
        }

        protected override void OnAppearing()
        {
            // Each appearance restarts the timer, disposing any earlier one.
            base.OnAppearing();
            SubscribeTimer();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Undoes the setup: hides the codes, stops the timer, detaches both application events
            // and turns off the screen protection that ShowQrCode turned on.
            _carousel.IsVisible = false;
            _timer?.Dispose();

            Resolver.Resolve<App.Platform.Application>().OnApplicationMinimized -= OnApplicationMinimized;
            Resolver.Resolve<App.Platform.Application>().OnApplicationMaximized -= OnApplicationMaximized;

            Resolver.Resolve<ISecureService>().DisableProtection();
        }

        private async Task ShowQrCode()
        {
            // Protection is requested before the carousel becomes visible.
            Resolver.Resolve<ISecureService>().ProtectScreenSharing(_carousel);

            _carousel.IsVisible = true;

            // When LinkedClients is null, no models are built; the carousel shows, but Clients
            // stays the empty list from SetupControls.
            var linkedClients = RuntimeSettings.LinkedClients;
            var secureKeyBase32 = Resolver.Resolve<IConfiguration>().AccessControlSecureKey;

            // Only the first 16 characters of the MD5 hash of the device id go into the current
            // user's pattern.
            var deviceIdHash = CryptoHelper.GetHash<System.Security.Cryptography.MD5>(await Resolver.Resolve<IDeviceInfo>().GetUniqueId());
            if (linkedClients != null)
            {
                var isMultiple = linkedClients.Count > 1;

                List<ItemQrCodeViewModel> models = new List<ItemQrCodeViewModel>();
                foreach (var linkedClient in linkedClients)
                {

                    // The current user's pattern is K, then the hash prefix, then a {0}
                    // placeholder. Any other linked client's pattern is its Id, a dash and {0},
                    // for example 42-{0} for Id 42.
                    var model = new ItemQrCodeViewModel {
                        Id = linkedClient.Id,
                        Name = linkedClient.Name,
                        IsNotSingle = isMultiple,
                        QrCodePattern = linkedClient.Id == BasePreferences.CurrentUser.Id ? "K" + deviceIdHash.Substring(0, 16) + "{0}" : $"{linkedClient.Id}-{{0}}"
                    };

                    model.CreateTotp(secureKeyBase32, _otpInterval);
                    model.GenerateQrString();

                    // Overwritten on each pass, so the last client's Totp drives the shared
                    // countdown; every model is built with the same key and interval.
                    _totpNet = model.TotpNet;

                    models.Add(model);
                }
                
                Clients = models;

                // The swipe hint and carousel looping apply only when there is more than one
                // client.
                _swipeLabel.IsVisible = isMultiple;
                _carousel.Loop = Clients.Count > 1;
            }
        }

        private async Task RegisterDevice(long typeId, string deviceId)
        {
            var request = new Member.Base.Api.Models.Identities.Create.Request
            {
                Identity = new Member.Base.Api.Models.Identities.Create.Request.IdentityHash
                {
                    Value = deviceId,
                    IdentitiesTypeId = typeId
                }
            };

            // On success the created identity is cached for offline use and codes are shown; on
            // failure the user sees an alert and the page pops.
            var response = await new IdentityController().CreateAsync(request, GenerateCts());
            if (response.IsSuccessStatusCode)
            {
                _preferences.Save(AppPrefs.DEVICE_IDENTITY, response.Data.Identity);
                await ShowQrCode();
            }
            else if (!response.IsSuccessStatusCode)
            {
                await DialogService.PushConfirmationPopup(Localization.GenerateQrCodePage.DeviceRegistrationFailedAlert);
                await NavigationService.PopAsync(false);
            }
        }

        /// <summary>
        /// Reassigns an existing identity, by its id, to this device and the current user; the
        /// outcome is handled as in RegisterDevice.
        /// </summary>
        private async Task UpdateIdentity(long identityId, string deviceId)
        {
            var user = BasePreferences.CurrentUser;

            var request = new Member.Base.Api.Models.Identities.Update.Request
            {
                Id = identityId,
                Identity = new Member.Base.Api.Models.Identities.Update.Request.IdentityHash
                {
                    Value = deviceId,
                    UserId = user.Id
                }
            };
            
            var response = await new IdentityController().UpdateAsync(identityId, request, GenerateCts());
            if (response.IsSuccessStatusCode)
            {
                _preferences.Save(AppPrefs.DEVICE_IDENTITY, response.Data.Identity);
                await ShowQrCode();
            }
            else if (!response.IsSuccessStatusCode)
            {
                await DialogService.PushConfirmationPopup(Localization.GenerateQrCodePage.DeviceRegistrationFailedAlert);
                await NavigationService.PopAsync(false);
            }
        }

        private void SubscribeTimer()
        {
            _timer?.Dispose();
            // Each tick only refreshes the countdown; regeneration is decided inside
            // UpdateRemainTime.
            _timer = new MasterTimer(t => {
                UpdateRemainTime();
            }, 0, 1000);
        }

        private void UpdateRemainTime(bool forceUpdate = false)
        {
            // The work is marshalled to the main thread because the timer callback may not run
            // there, and the labels and bound view models are UI state.
            Device.BeginInvokeOnMainThread(() =>
            {
                var remainTime = _totpNet?.RemainingSeconds();
                if (remainTime != null)
                {
                    _remainLabel.Text = string.Format(Localization.GenerateQrCodePage.QrCodeWillRefreshPattern, remainTime);
                }
                // OtpNet's RemainingSeconds equals the full step at the start of a new window, so
                // with a 30-second interval codes regenerate when it reads 30. forceUpdate
                // regenerates regardless.
                if (remainTime == _otpInterval || forceUpdate)
                {
                    Clients.ForEach(x => x.GenerateQrString());
                }
            });
        }

        private void OnApplicationMinimized()
        {
            // Stops the countdown while minimized, so no codes are regenerated then.
            _timer?.Dispose();
        }

        private void OnApplicationMaximized()
        {
            SubscribeTimer();
            // Forcing regeneration catches up on any window boundary that passed while minimized,
            // which a later tick would not otherwise hit.
            UpdateRemainTime(true);
        }

        /// <summary>
        /// Builds one carousel item from its ItemQrCodeViewModel. The arrows show only when there
        /// are several clients. The arrows and name sit in row 0, and the QR image, bound to
        /// QrCodeString, sits in row 1.
        /// </summary>
        private View CreateItemTemplate()
        {
            var styleManager = Resolver.Resolve<IStyleManager>();

            var itemLayout = new Grid();
            itemLayout.SetStyleClass("ItemViewLayout");
            itemLayout.Effects.Add(new BorderEffect { BorderColor = styleManager.GetGlobalResource("ColorsBrasaliaUltraLightGray", default(Color)), BorderRadius = 10, BorderWidth = 2 });
            
            var leftArrow = new TintImage();
            leftArrow.SetStyleClass("LeftArrow");
            leftArrow.SetBinding(IsVisibleProperty, nameof(ItemQrCodeViewModel.IsNotSingle));

            var rightArrow = new TintImage();
            rightArrow.SetStyleClass("RightArrow");
            rightArrow.SetBinding(IsVisibleProperty, nameof(ItemQrCodeViewModel.IsNotSingle));

            var clientName = new Label();
            clientName.SetStyleClass("ClientName");

            var qrCodeImage = new SkQrCodeImage();
            qrCodeImage.SetBinding(SkQrCodeImage.QrCodeContentProperty, nameof(ItemQrCodeViewModel.QrCodeString));

            itemLayout.Children.Add(leftArrow);
            itemLayout.Children.Add(rightArrow);
            itemLayout.Children.Add(clientName);
            itemLayout.Children.Add(qrCodeImage, 0, 1);

            clientName.SetBinding(Label.TextProperty, nameof(ItemQrCodeViewModel.Name));

            return new ContentView { Content = itemLayout};

        }
    }
}
