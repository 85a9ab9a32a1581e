/*
 * Lists items the user can buy (service packages, bundles or top-up products) according to
 * PageType, with a search bar, tap-to-details navigation and a buy button on each row.
 * LoadPageAsync first fetches the user's wallet. It then fills one or more private lists from
 * their API controllers. SetItemSource binds the list that matches PageType, or packages followed
 * by bundles for any other type. The club wallet settings, the user profile and whether a wallet
 * was found together decide between the Wallet and CreditCard providers, both when opening details
 * and when buying. A bottom toolbar payment option switches between top-ups and packages and
 * reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using Member.Base.Api.Controllers.Products;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models;
using Member.Base.CollectionItems;
using Member.Base.Pages.Payment;
using Member.Base.Services;
using Xamarin.Forms;
using Index = Member.Base.Api.Models.ServicePackages.Index;

namespace Member.Base.Pages.ServicePackage
{
    [XamlRef("ServicePackagesPage")]
    public class BaseServicePackagesPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionServicePackageItem>
    {
        /// <summary>
        /// Changed through PageType so that the title is refreshed on every change.
        /// </summary>
        private ServicesType _pageType;
        private List<Api.Models.Serialize.ServicePackage.Index> _servicePackages;
        private List<Api.Models.Serialize.Bundle.Index> _bundles;
        private List<Api.Models.Serialize.TopupProduct.Index> _topUps;
        /// <summary>
        /// This is the first wallet returned for the user, or null. A null wallet forces CreditCard
        /// in every provider choice below.
        /// </summary>
        private Api.Models.Serialize.Wallet.Index _wallet;

        /// <summary>
        /// This is the selected entry of PaymentOptions, and OnPaymentOptionChanged compares it
        /// against literal strings.
        /// </summary>
        protected string PaymentOption;

        /// <summary>
        /// Index 0 is always the top-up option, while index 1 is null until SetupBottomBar sets it
        /// to "WALLET" or "PAY BY CC".
        /// </summary>
        protected string[] PaymentOptions;

        /// <summary>
        /// The setter calls SetTitle, so switches made by OnPaymentOptionChanged also update the
        /// title.
        /// </summary>
        public ServicesType PageType
        {
            get { return _pageType; }
            set
            {
                _pageType = value;
                SetTitle();
            }
        }

        /// <summary>
        /// These are sent as the tag filter in package and bundle requests. DefaultBundleIds also
        /// narrows the bundle request to these ids.
        /// </summary>
        public long[] DefaultTagIds { get; set; }
        public long[] DefaultBundleIds { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            // SetupBottomBar writes index 1 of this array, so it relies on the array having been
            // created here.
            PaymentOptions = new string[] { "TOP UP", null };

            CollectionList.ItemTemplate = new DataTemplate(() => 
            {
                // Each row resolves its own item view, and its buy command sets IsLoading on that
                // row only, for the length of the purchase.
                var servicePackage = Resolver.Resolve<CollectionServicePackageItem>();

                servicePackage.BuyCommand = new Command(async (object item) => 
                {
                    servicePackage.IsLoading = true;

                    await BuyServicePackage(item);

                    servicePackage.IsLoading = false;
                });
                
                return servicePackage;
            }).WithSelectedBackgroundColor(Color.FromHex("#C0C0C0"));

        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            SetTitle();
            SearchBar.Placeholder = Localization.ServicePackagesPage.SearchPlaceholder;
            // With empty lists, a type that is never loaded, or whose first load fails, binds an
            // empty list instead of null.
            _servicePackages = new List<Api.Models.Serialize.ServicePackage.Index>();
            _bundles = new List<Api.Models.Serialize.Bundle.Index>();
            _topUps = new List<Api.Models.Serialize.TopupProduct.Index>();

            ItemsSource = null;
        }

        protected override async Task OnItemTapped(object item)
        {
            if (item is Api.Models.Serialize.ServicePackage.Index package)
            {
                // Subscribed packages open the user's own packages page instead of the purchase
                // details.
                if (package.Subscribed == true)
                {
                    await NavigationService.NavigateToAsync<ClientServicePackagesPage>();
                }
                else
                {
                    var profile = BasePreferences.CurrentUserProfile;
                    var walletSettings = BasePreferences.CurrentClubSettings.WalletSettings;

                    await NavigationService.NavigateToAsync<ServicePackagePage>(page =>
                    {
                        page.ModelId = package.Id;
                        page.Subscribable = package.Subscribable;
                        // Wallet is chosen only when the package is not subscribable, the club and
                        // the profile both enable wallets, and a wallet was fetched. For example,
                        // a subscribable package always gets CreditCard.
                        page.MainPaymentProvider = !package.Subscribable && (walletSettings?.WalletEnabled ?? false) && profile.WalletEnabled == true && _wallet != null ? PaymentProvider.Wallet : PaymentProvider.CreditCard;
                    });
                }
            }
            else if (item is Api.Models.Serialize.TopupProduct.Index topup)
            {
                // No payment provider is set for top-ups.
                await NavigationService.NavigateToAsync<ServicePackagePage>(page => page.TopupModel = topup);
            }
            else if (item is Api.Models.Serialize.Bundle.Index bundle)
            {
                var profile = BasePreferences.CurrentUserProfile;
                var walletSettings = BasePreferences.CurrentClubSettings.WalletSettings;

                await NavigationService.NavigateToAsync<ServicePackagePage>(page =>
                {
                    page.BundleModel = bundle;
                    // This is the package rule without the subscribable check.
                    page.MainPaymentProvider = (walletSettings?.WalletEnabled ?? false) && profile.WalletEnabled == true && _wallet != null ? PaymentProvider.Wallet : PaymentProvider.CreditCard;
                });
            }
        }

        protected override void SetupListViewHeader()
        {
            ListPageLayout.Children.Add(SearchBar);
        }

        protected override async Task LoadPageAsync()
        {
            // The wallet is refetched on every load, before the lists, so provider choices use
            // current data.
            var walletsResponse = await new WalletsController().IndexAsync();

            _wallet = walletsResponse.Data?.Wallets?.FirstOrDefault();


            if (PageType == ServicesType.TopUps)
            {
                await LoadTopups();
            }
            else if (PageType == ServicesType.ServicePackages)
            {
                await LoadPackages();
            }
            else if (PageType == ServicesType.Bundles)
            {
                await LoadBundles();
            }
            else
            {
                await LoadPackages();
                await LoadBundles();
            }
        }

        protected override void SetItemSource()
        {
            if (PageType == ServicesType.TopUps)
            {
                ItemsSource = _topUps;
            }
            else if (PageType == ServicesType.ServicePackages)
            {
                ItemsSource = _servicePackages;
            }
            else if (PageType == ServicesType.Bundles)
            {
                ItemsSource = _bundles;
            }
            else
            {
                // Packages come before bundles, and each item's runtime type decides how tap and
                // buy handle it.
                var finalList = new List<object>();
                finalList.AddRange(_servicePackages);
                finalList.AddRange(_bundles);

                ItemsSource = finalList;
            }
        }

        private async Task LoadPackages()
        {
            var request = PreparePackagesRequest();

            var response = await new ServicePackagesController().IndexAsync(request);

            // On a failed response the previous list is kept, so a failed reload still shows
            // earlier results.
            if (response.IsSuccessStatusCode)
            {
                if (PageType == ServicesType.Subscriptions)
                {
                    // The Subscriptions page keeps only subscribable packages, but LoadPageAsync
                    // still loads bundles for it.
                    _servicePackages = response.Data.ServicePackages.Where(p => p.Subscribable == true).ToList();
                }
                else
                {
                    _servicePackages = response.Data.ServicePackages;
                }                
            }
        }

        private async Task LoadTopups()
        {

            var request = PrepareTopupsRequest();

            var response = await new Api.Controllers.Products.ProductsController().IndexAsync(request);

            if (response.IsSuccessStatusCode)
            {
                _topUps = response.Data.TopupProducts;
            }
        }

        private async Task LoadBundles()
        {

            var request = PrepareBundlesRequest();

            var response = await new Api.Controllers.Services.ServiceBundlesController().IndexAsync(request);

            if (response.IsSuccessStatusCode)
            {
                _bundles = response.Data.Bundles;
            }
        }

        protected virtual Index.Request PreparePackagesRequest()
        {
            // Filters by search text, current service category, location and default tags, sorted
            // by position.
            return new Index.Request
            {
                UnifiedFilters = new Index.Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text,
                    ServiceCategoryId = RuntimeSettings.CurrentServiceCategory?.Id,
                    LocationId = RequestHelper.NullOrValue(RuntimeSettings.Location?.Id),
                    TagIds = DefaultTagIds
                },
                UnifiedSorting = new Index.Request.UnifiedSortingHash
                {
                    Position = true
                }
            };
        }

        /// <summary>
        /// Top-ups are filtered only by the search text.
        /// </summary>
        protected Api.Models.Serialize.Products.Index.Request PrepareTopupsRequest()
        {
            return new Api.Models.Serialize.Products.Index.Request
            {
                UnifiedFilters = new Api.Models.Serialize.Products.Index.UnifiedFilters
                {
                    Fulltext = SearchBar.Text,
                }
            };
        }

        protected virtual Api.Models.Bundles.Index.Request PrepareBundlesRequest()
        {
            return new Api.Models.Bundles.Index.Request
            {
                UnifiedFilters = new Api.Models.Bundles.Index.Request.UnifiedFiltersHash
                {
                    Fulltext = SearchBar.Text,
                    TagIds = DefaultTagIds,
                    Id = DefaultBundleIds
                }
            };
        }

        protected override void SetupBottomBar()
        {
            // "WALLET" only needs the club and the profile to enable wallets, whereas purchases
            // also require a fetched wallet.
            PaymentOptions[1] = (BasePreferences.CurrentClubSettings.WalletSettings?.WalletEnabled ?? false) && BasePreferences.CurrentUserProfile.WalletEnabled == true ? "WALLET" : "PAY BY CC";

            // A top-ups page starts on "TOP UP", and every other type starts on the card or wallet
            // option.
            PaymentOption = PageType == ServicesType.TopUps ? PaymentOptions[0] : PaymentOptions[1];

            BottomToolbar?.Update();
        }

        protected void OnPaymentOptionChanged(string paymentOption)
        {
            PaymentOption = paymentOption;

            // Clearing ItemsSource before ReloadContent drops the old rows while top-ups load.
            if (PaymentOption == "TOP UP")
            {
                PageType = ServicesType.TopUps;
                ItemsSource = null;
                ReloadContent();
            }
            else if (PaymentOption == "PAY BY CC" || PaymentOption == "WALLET")
            {
                // A switch between card and wallet reloads nothing, because the provider is worked
                // out again at buy time.
                if (PageType == ServicesType.TopUps)
                {
                    PageType = ServicesType.ServicePackages;
                    ItemsSource = null;
                    ReloadContent();
                }
            }
        }

        protected async Task BuyServicePackage(object item)
        {
            if (item == null)
                return;

            var purchaseService = Resolver.Resolve<PurchaseService>();

            PurchaseResult purchase = null;

            if (item is Api.Models.Serialize.TopupProduct.Index topup)
            {
                // A top-up is bought with a quantity of 1 and without setting MainPaymentProvider.
                purchase = await purchaseService.PurchaseTopupProduct(topup, 1);
            }
            else
            {
                var profile = BasePreferences.CurrentUserProfile;

                // This is set before the type checks, so bundles use this general rule unchanged.
                purchaseService.MainPaymentProvider = (BasePreferences.CurrentClubSettings.WalletSettings?.WalletEnabled ?? false) && profile.WalletEnabled == true && _wallet != null ? PaymentProvider.Wallet : PaymentProvider.CreditCard;

                if (item is Api.Models.Serialize.ServicePackage.Index servicePackage)
                {
                    // A subscribable package is downgraded to CreditCard even when the wallet rule
                    // chose Wallet.
                    purchaseService.MainPaymentProvider = purchaseService.MainPaymentProvider == PaymentProvider.Wallet && !servicePackage.Subscribable ? PaymentProvider.Wallet : PaymentProvider.CreditCard;
                    
                    purchase = await purchaseService.PurchaseServicePackageProduct(servicePackage);
                }
                else if (item is Api.Models.Serialize.Bundle.Index bundle)
                {
                    purchase = await purchaseService.PurchaseBundleProduct(bundle);
                }
            }

            // Only a result carrying an order counts as a purchase, and it returns navigation to a
            // page of this type.
            if (purchase?.Order != null)
            {
                await NavigationService.PopToAsync(page => page is BaseServicePackagesPage, true);
            }
        }

        private void SetTitle()
        {
            // Types without their own title use the current service category's member-app name, or
            // the generic title.
            Title = PageType switch
            {
                ServicesType.Subscriptions => Localization.ServicePackagesPage.SubscriptionsTitle,
                ServicesType.Bundles => Localization.ServicePackagesPage.BundlesTitle,
                ServicesType.TopUps => Localization.ServicePackagesPage.TopupsTitle,
                _ => RuntimeSettings.CurrentServiceCategory?.NameInMemberApp ?? Localization.ServicePackagesPage.Title,
            };
        }
    }
}
