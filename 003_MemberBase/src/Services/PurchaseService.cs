/*
 * Drives an in-app purchase from choosing a product, through a payment page, to that page
 * reporting back. Each public entry point builds a PurchaseProduct summary in Product and a list
 * of purchase forms, and some first check the wallet balance, before calling Purchase. Purchase
 * shows the terms and promo code popups, asks the shop API for a payment intent, turns its payment
 * layouts into titled choices and lets the user pick one. BuyWithPaymentLayout stores a fresh task
 * source and PurchaseIntent, opens the page for the chosen flow, and waits until
 * OnPurchaseComplete, passed to that page as a callback, resolves the task. Product,
 * MainPaymentProvider, _tcs and PurchaseIntent live on the instance, and each purchase overwrites
 * them, so they describe only the latest one.
 */
using App.Platform.Api;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Providers;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Shop;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.Order;
using Member.Base.Api.Models.ServicePackages.Index;
using Member.Base.Pages.Payment;
using Member.Base.Pages.ServicePackage;
using Member.Base.Popups;
using Member.Base.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
// ReSharper disable ReturnValueOfPureMethodIsNotUsed
// ReSharper disable PossibleNullReferenceException

namespace Member.Base.Services
{
    [Provides(typeof(PurchaseService))]
    public class PurchaseService
    {
        /// <summary>
        /// Created anew in BuyWithPaymentLayout and completed only by OnPurchaseComplete. The
        /// purchase call awaits its task, so it does not return until the payment page invokes the
        /// PurchaseComplete callback.
        /// </summary>
        private TaskCompletionSource <PurchaseResult> _tcs;
        
        protected readonly IBasePreferences           BasePreferences;
        /// <summary>
        /// Despite its name, it is only read for the linked client id and the current location id
        /// that go into purchase requests.
        /// </summary>
        protected readonly IBookingManager            RuntimeSettings;
        protected readonly INavigationService         NavigationService;
        protected readonly IDialogService             DialogService;
        protected readonly Localization               Localization;

        /// <summary>
        /// Set by every entry point before Purchase runs. It is then read by the terms popup, the
        /// promo code popup and the payment page intent.
        /// </summary>
        public PurchaseProduct      Product           { get; set; }
        /// <summary>
        /// When set to anything but None, only layouts of this provider are offered. Wallet also
        /// turns on the balance check and chooses the promo popup's "paid by" text.
        /// OneClickPurchase sets it, and the value stays for later purchases on this instance.
        /// </summary>
        public PaymentProvider      MainPaymentProvider { get; set; }
        /// <summary>
        /// Rebuilt for each chosen payment layout. OnPurchaseComplete reads its Purchases for stats
        /// tracking.
        /// </summary>
        protected PaymentPageIntent PurchaseIntent    { get; private set; }

        public PurchaseService( IBookingManager runtimeSettings, INavigationService navigationService, Localization localization, IDialogService dialogService, IBasePreferences basePreferences )
        {
            NavigationService = navigationService;
            RuntimeSettings   = runtimeSettings;
            BasePreferences   = basePreferences;
            DialogService     = dialogService;
            Localization      = localization;
        }

        /// <summary>
        /// Takes the package out of a client's service package. A null product or package makes the
        /// overload below return null at once, and that result is dropped.
        /// </summary>
        public async Task PurchaseServicePackageProduct( Api.Models.Serialize.ClientServicePackage.Show product )
        {
            await PurchaseServicePackageProduct( product?.ServicePackage );
        }

        /// <summary>
        /// Copies the index model into a Show model so all package purchases share one path. Fields
        /// not copied here do not reach the purchase.
        /// </summary>
        public async Task<PurchaseResult> PurchaseServicePackageProduct( Api.Models.Serialize.ServicePackage.Index product )
        {
            if ( product == null )
            {
                return null;
            }

            var package = new Api.Models.Serialize.ServicePackage.Show
            {
                Id                      = product.Id,
                Name                    = product.Name,
                CustomPrice             = product.CustomPrice,
                Price                   = product.Price,
                Subscribable            = product.Subscribable,
                SubscriptionPaymentType = product.SubscriptionPaymentType,
                ServicePackageServices  = product.ServicePackageServices,
                Tos                     = product.Tos,
            };
            return await PurchaseServicePackageProduct( package );
        }

        /// <summary>
        /// Returns null when the product is null, the wallet balance is too low, the user cancels,
        /// or the purchase fails.
        /// </summary>
        public async Task<PurchaseResult> PurchaseServicePackageProduct( Api.Models.Serialize.ServicePackage.Show product )
        {
            if ( product == null )
            {
                return null;
            }

            // The balance check runs before Product is assigned, so a refused check leaves the
            // previous Product unchanged.
            if ( !await GetIsEnoughMoney( product ) )
            {
                return null;
            }

            Product = product.ToPurchaseProduct();
            var purchases = new List< Brasalia.Core.Api.Models.Serialize.Purchase.Form >
            {
                new()
                {
                    Quantity    = 1,
                    ProductType = Brasalia.Core.Api.Models.Serialize.Purchase.ProductTypeEnum.ServicePackage,
                    ProductId   = product.Id,
                }
            };


            // Subscribable packages go to the subscribe endpoint. Promo codes stay enabled here,
            // because usePromoCode keeps its default of true.
            return await Purchase( purchases, product.Subscribable );
        }

        /// <summary>
        /// There is no null check on products. An empty array gives an empty name, a zero amount
        /// and a null currency code.
        /// </summary>
        public async Task<PurchaseResult> PurchaseContentProviderProduct( params Member.Base.Api.Models.Serialize.ContentProviderProduct.Index[] products )
        {
            // A quantity of zero or less is sent as one. Product carries the cart's names and total
            // (shipping included) to the payment pages.
            Product = new PurchaseProduct
            {
                Name  = string.Join( ", ", products.Select( x => x.Name ) ),
                Price = new Money { Amount = products.Sum( x => ( x.Price.Amount + x.ShippingFee.Amount ) * Math.Max( x.Quantity, 1 ) ), CurrencyCode = products.FirstOrDefault()?.Price.CurrencyCode },
            };
            // Example: two items at 10 with a shipping fee of 2 and quantity 3 give 36, and one
            // item at 5 with no fee and quantity 0 gives 5, so Price is 41.
            var purchases = products.Select( x => new Brasalia.Core.Api.Models.Serialize.Purchase.Form
            {
                Quantity    = x.Quantity <= 0 ? 1 : x.Quantity,
                ProductType = Brasalia.Core.Api.Models.Serialize.Purchase.ProductTypeEnum.ContentProviderProduct,
                ProductId   = x.Id,
            } ).ToList();

            // Content provider carts skip the balance check and the promo code popup.
            return await Purchase( purchases, usePromoCode: false );
        }

        /// <summary>
        /// Unlike content provider products, quantity is passed to the server as given, with no
        /// lower bound. Example: a price of 5 with quantity 3 shows a price of 15.
        /// </summary>
        public async Task<PurchaseResult> PurchaseTopupProduct( Api.Models.Serialize.TopupProduct.Index topUp, int quantity = 1 )
        {
            if ( topUp == null )
            {
                return null;
            }

            // Top-ups skip the balance check, since they are the way to add money to the wallet.
            Product = new PurchaseProduct { Name = topUp.Name, Price = new Money { Amount = topUp.Price.Amount * quantity, CurrencyCode = topUp.Price.CurrencyCode } };
            var purchases = new List< Brasalia.Core.Api.Models.Serialize.Purchase.Form >
            {
                new()
                {
                    Quantity    = quantity,
                    ProductType = Brasalia.Core.Api.Models.Serialize.Purchase.ProductTypeEnum.TopupProduct,
                    ProductId   = topUp.Id,
                }
            };

            return await Purchase( purchases, usePromoCode: false );
        }

        /// <summary>
        /// Checks the bundle's own Cost against the wallet rather than a package price.
        /// </summary>
        public async Task<PurchaseResult> PurchaseBundleProduct( Api.Models.Serialize.Bundle.Index bundle )
        {
            if ( bundle == null )
            {
                return null;
            }

            if ( !await GetIsEnoughMoney( bundle.Cost ) )
            {
                return null;
            }

            Product = bundle.ToPurchaseProduct();
            var purchases = new List< Brasalia.Core.Api.Models.Serialize.Purchase.Form >
            {
                new()
                {
                    Quantity    = 1,
                    ProductType = Brasalia.Core.Api.Models.Serialize.Purchase.ProductTypeEnum.Bundle,
                    ProductId   = bundle.Id,
                }
            };

            return await Purchase( purchases, usePromoCode: false );
        }

        /// <summary>
        /// Returns null when the user cancels the terms, the promo code, the provider choice or a
        /// provider's terms, and also when no layout is left to choose. Any exception, including
        /// the PaymentExceptions thrown below, is logged and shown as a generic error popup, and
        /// the method then returns null.
        /// </summary>
        private async Task<PurchaseResult> Purchase( List< Brasalia.Core.Api.Models.Serialize.Purchase.Form > purchases, bool subscribable = false, bool usePromoCode = true )
        {
            string promoCodeText = null;
            Money  moneyOff      = null;
            PurchaseResult purchaseResult = null;

            try
            {
                //open TOS 
                if ( Product?.TosList?.Length > 0 )
                {
                    // The popup gets the whole Product. Any result other than Done cancels the
                    // purchase.
                    var resultTos = await DialogService.PushPopup< TosPopup >( Product );
                    if ( resultTos.Result != PopupResult.Done )
                    {
                        return null;
                    }
                }

                //open promo code 
                if ( usePromoCode )
                {
                    // PaidByText depends on MainPaymentProvider, so it is null unless that is
                    // Stripe or Wallet.
                    var intent = new PromoCodeIntent
                    {
                        Product     = Product,
                        Purchases   = purchases,
                        PaidByText  = PaidBy( MainPaymentProvider ),
                    };
                    var result = await DialogService.PushPopup< PromoCodePopup >( intent );
                    if ( result.Result != PopupResult.Done )
                    {
                        return null;
                    }

                    // The code text goes to the server request. The discount amount goes only to
                    // the payment page for display.
                    promoCodeText = result.Popup.PromocodeText;
                    moneyOff      = result.Popup.MoneyOff;
                }

                Api.Models.PaymentIntent intent1;
                // A subscription uses the first form's ProductId as the package id, so any other
                // forms in the list are ignored on this path.
                if ( subscribable )
                {
                    // This request does not carry a target user, location or redirect URLs.
                    var request = new Api.Models.Shop.Subscribe.Request
                    {
                        ServicePackageId = purchases.First().ProductId,
                        Promocode    = promoCodeText
                    };

                    var result = await new ShopController().SubscribeAsync( request );
                    intent1 = result.Data?.PaymentIntent;

                    // A missing payment intent is raised as a PaymentException carrying the
                    // product ids. The catch below turns it into the error popup.
                    if ( intent1 == null )
                    {
                        string stackTrace = $"Subscribe PaymentIntent Error.\nProductIds: {string.Join( ',', purchases.Select( x => x.ProductId) )}";
                        throw new PaymentException( "Purchase service error.", stackTrace, result );
                    }
                }
                else
                {
                    // The success and failure URLs are the ones the web view payment page watches
                    // for, so redirect flows can end on that page.
                    var request = new Api.Models.Shop.Purchase.Request
                    {
                        Purchases   = purchases,
                        TargetUserId = RuntimeSettings.LinkedClient.Id,
                        SuccessUrl  = WebViewPaymentPage.SuccessUrl,
                        FailureUrl  = WebViewPaymentPage.FailureUrl,
                        LocationId  = RequestHelper.NullOrValue( RuntimeSettings.Location.Id ),
                        Promocode    = promoCodeText
                    };

                    var result = await new ShopController().PurchaseAsync( request );
                    intent1 = result.Data?.PaymentIntent;

                    if ( intent1 == null )
                    {
                        string stackTrace = $"Purchase PaymentIntent Error.\nProductIds: {string.Join( ',', purchases.Select( x => x.ProductId) )}";
                        throw new PaymentException( "Purchase service error.", stackTrace, result );
                    }
                }

                // Filled as a side effect of the Where lambda. It only has a value after ToList
                // runs the filter.
                PaymentLayout storedPaymentLayout = null;
                var list = intent1.PaymentLayouts?.Where( x =>
                {
                    // Offline and None layouts are never offered.
                    if ( x.PaymentProvider == PaymentProvider.Offline || x.PaymentProvider == PaymentProvider.None )
                    {
                        return false;
                    }

                    // A valid layout with a stored card is split in two: a copy keeps the card,
                    // and the original has its card id cleared. The user then sees both a stored
                    // card choice and a new card choice for the same provider. If several layouts
                    // have stored cards, only the last one is kept.
                    if ( x.Valid && x.CreditCardId.HasValue )
                    {
                        storedPaymentLayout = new PaymentLayout
                        {
                            Valid           = true,
                            Flow            = x.Flow,
                            PaymentProvider = x.PaymentProvider,
                            CreditCardId    = x.CreditCardId,
                        };
                        x.CreditCardId = null;
                    }

                    // With a main provider set, a layout is kept by provider alone, whatever its
                    // Valid flag. Otherwise only valid layouts are kept.
                    return MainPaymentProvider != PaymentProvider.None ? x.PaymentProvider == MainPaymentProvider : x.Valid;
                } ).ToList();

                // The stored card copy is added after filtering, so it is offered even if its
                // provider would fail the main provider test above.
                if ( storedPaymentLayout != null )
                {
                    list.Add( storedPaymentLayout );
                }

                // Titles from PaymentLayoutTitle become both the keys and the action sheet text.
                // The list is null only when the intent has no layouts, and that case raises a
                // PaymentException.
                var choicesDictionary = list?.ToDictionaryEx( PaymentLayoutTitle, x => x );
                if ( choicesDictionary == null )
                {
                    string stackTrace = $"PaymentLayouts Error.\nProductIds: {string.Join( ',', purchases.Select( x => x.ProductId) )}";
                    throw new PaymentException( "Purchase service error.", stackTrace, intent1 );
                }

                // A single choice is used without asking. With no choices, nothing happens and
                // null is returned.
                if ( choicesDictionary.Count == 1 )
                {
                    purchaseResult = await BuyWithPaymentLayout( purchases, intent1, choicesDictionary.Values.First(), subscribable, moneyOff );
                }
                else if ( choicesDictionary.Count > 1 )
                {
                    // The user picks a title. Pressing Cancel or dismissing the sheet leaves
                    // purchaseResult null.
                    var userChoice = await NavigationService.TopPage.DisplayActionSheet( Localization.CreditCardPage.ChoosePaymentProvider, Localization.Cancel, null, choicesDictionary.Keys.ToArray() );
                    if ( userChoice != Localization.Cancel && userChoice != null )
                    {
                        // A layout with its own terms needs an explicit agreement before payment
                        // goes ahead.
                        if ( !string.IsNullOrEmpty( choicesDictionary[ userChoice ].Tos ) )
                        {
                            var answer = await DialogService.PushConfirmationPopup( string.Empty, choicesDictionary[ userChoice ].Tos.ExpandHtmlEntities(), "I AGREE", "Cancel" );
                            if ( answer != PopupResult.Done )
                            {
                                return null;
                            }
                        }

                        purchaseResult = await BuyWithPaymentLayout( purchases, intent1, choicesDictionary[ userChoice ], subscribable, moneyOff );
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged through a service resolved at this point rather than injected.
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
                await DialogService.PushConfirmationPopup( Localization.SettingsEditBillingAddressPage.Error, Localization.ServicePackagePage.ErrorPurchaseAsyncFailed, Localization.SettingsEditBillingAddressPage.Ok, null );
            }

            return purchaseResult;
        }

        /// <summary>
        /// Opens the page for the layout's flow and returns whatever that page reports through
        /// OnPurchaseComplete.
        /// </summary>
        private async Task<PurchaseResult> BuyWithPaymentLayout( List< Brasalia.Core.Api.Models.Serialize.Purchase.Form > purchases, Api.Models.PaymentIntent paymentIntent, PaymentLayout paymentLayout, bool subscribable, Money moneyOff )
        {
            // Replaced before navigating, so a callback fired from the new page completes this
            // purchase's task and not an older one.
            _tcs          = new TaskCompletionSource< PurchaseResult >();
            PurchaseIntent = new PaymentPageIntent
            {
                PurchaseComplete = OnPurchaseComplete,
                Product          = Product,
                MoneyOff         = moneyOff,
                Purchases        = purchases,
                PaymentIntent    = paymentIntent,
                PaymentLayout    = paymentLayout,
                Subscribable     = subscribable,
            };
            
            // Only the flows and providers listed here open a page.
            switch ( paymentLayout.Flow )
            {
                case PaymentFlow.Api:
                    if ( paymentLayout.PaymentProvider == PaymentProvider.Wallet )
                    {
                        await NavigationService.NavigateToAsync<PaymentPageIntent, WalletPaymentPage>( PurchaseIntent, true );
                    }
                    else if ( paymentLayout.PaymentProvider == PaymentProvider.Cash )
                    {
                        await NavigationService.NavigateToAsync<PaymentPageIntent, CashPaymentPage>( PurchaseIntent, true );
                    }
                    break;
                case PaymentFlow.Stripe:
                    await NavigationService.NavigateToAsync<PaymentPageIntent, CreditCardPage>( PurchaseIntent, true );
                    break;
                case PaymentFlow.Redirect:
                    await NavigationService.NavigateToAsync<PaymentPageIntent, WebViewPaymentPage>( PurchaseIntent, true );
                    break;
                case PaymentFlow.Gocardless:
                    // Existing mandates are offered by upper-cased title, together with the
                    // create-new option. Union drops duplicate titles. With no mandates, the
                    // create-new option is taken without showing a sheet.
                    var localization   = Resolver.Resolve< Localization >();
                    var mandates       = BasePreferences.CurrentUserProfile.GocardlessMandates;
                    string              result = localization.PurchaseHelper.CreateNewMandate;
                    if ( mandates.Any() )
                    {
                        var items = mandates.Where( x => !string.IsNullOrEmpty( x.Title ) ).Select( x => x.Title.ToUpper() ).Union( Enumerable.Repeat( result, 1 ) ).ToArray();
                        result = await NavigationService.TopPage.DisplayActionSheet( "GoCardless", null, null, items );
                    }

                    // Any answer other than create-new is matched back to the first mandate with
                    // that upper-cased title. That mandate's id makes the page pay with it. With
                    // no match, the page opens without a mandate.
                    if ( result != localization.PurchaseHelper.CreateNewMandate )
                    {
                        var mandate = mandates.FirstOrDefault( x => x.Title.ToUpper() == result );
                        if ( mandate != null )
                        {
                            PurchaseIntent.PayWithMandate = mandate.Id.ToString();
                        }
                    }

                    await NavigationService.NavigateToAsync< PaymentPageIntent, GoCardlessPaymentPage >( PurchaseIntent, true );
                    break;
                case PaymentFlow.Spreedly:
                    await NavigationService.NavigateToAsync<PaymentPageIntent, SpreedlyPaymentPage>( PurchaseIntent, true );
                    break;
            }

            return await _tcs.Task;
        }

        /// <summary>
        /// Builds the text a user sees for a layout. That text is also its key in the choice
        /// dictionary. Example: a Stripe layout with a stored card gives PayByStoredCard followed
        /// by " (Stripe)". Combinations not handled here give null.
        /// </summary>
        protected string PaymentLayoutTitle( PaymentLayout paymentLayout )
        {
            string result         = null;
            // Only whether a card id is present decides the stored card text. This is why Purchase
            // clears the id on the original layout.
            string storedCardText = paymentLayout.CreditCardId.HasValue ? Localization.PayByStoredCard : Localization.PayByCreditCard;
            switch ( paymentLayout.Flow )
            {
                case PaymentFlow.Stripe:
                    result = storedCardText + " (Stripe)";
                    break;
                case PaymentFlow.Gocardless:
                        result = Localization.PayByDirectDebit;
                    break;
                case PaymentFlow.Spreedly:
                    switch ( paymentLayout.PaymentProvider )
                    {
                        case Api.Models.PaymentProvider.SpreedlyGlobalpayments:
                                result = storedCardText + " (Globalpayments)" ;
                            break;
                        case Api.Models.PaymentProvider.SpreedlyCheckout:
                                result = storedCardText + " (Checkout)";
                            break;
                    }
                    break;
                case PaymentFlow.Api:
                    switch ( paymentLayout.PaymentProvider )
                    {
                        case Api.Models.PaymentProvider.Wallet:
                            // A wallet is titled only when both the club settings and the user
                            // profile enable it. Otherwise the title stays null.
                            if ( BasePreferences.CurrentClubSettings.WalletSettings?.WalletEnabled == true && BasePreferences.CurrentUserProfile.WalletEnabled == true )
                            {
                                result     = Localization.PurchaseHelper.Wallet;
                            }
                            break;
                        case Api.Models.PaymentProvider.Cash:
                                result = Localization.PurchaseHelper.Cash;
                            break;
                    }
                    break;
            }

            // Runs after the flow switch, so a redirect URL containing one of these names replaces
            // whatever title the flow gave.
            if ( !string.IsNullOrEmpty( paymentLayout.RedirectUrl ) )
            {
                switch ( true )
                {
                    case var _ when paymentLayout.RedirectUrl.Contains( "paypal" ):
                        result = "PayPal";
                        break;
                    case var _ when paymentLayout.RedirectUrl.Contains( "barclaycardsmartpay" ):
                        result = "SmartPay";
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the "paid by" line for the promo code popup. Providers other than Stripe and
        /// Wallet give null.
        /// </summary>
        private string PaidBy( PaymentProvider provider )
        {
            switch ( provider )
            {
                case PaymentProvider.Stripe:
                    return $"Paid by stored card";
                case PaymentProvider.Wallet:
                    return $"Paid by {BasePreferences.CurrentClubSettings.WalletSettings?.WalletName} balance";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Both package overloads take the price from GetCorrectPrice and hand it to the Money
        /// check.
        /// </summary>
        private Task<bool> GetIsEnoughMoney( Api.Models.Serialize.ServicePackage.Show package )
        {
            var price = package.GetCorrectPrice();
            return GetIsEnoughMoney( price );
        }

        private Task<bool> GetIsEnoughMoney( Api.Models.Serialize.ServicePackage.Index package )
        {
            var price = package.GetCorrectPrice();
            return GetIsEnoughMoney( price );
        }
        
        /// <summary>
        /// Only a Wallet main provider is checked. Every other provider passes at once.
        /// </summary>
        private async Task<bool> GetIsEnoughMoney( Money price )
        {
            if ( MainPaymentProvider == PaymentProvider.Wallet )
            {
                var controller = new WalletsController();
                // Only the first wallet returned is considered.
                var wallet     = ( await controller.IndexAsync() ).Data.Wallets.FirstOrDefault();
                // Example: a balance of 20 against a price of 25 gives -5, which is not enough.
                // With no wallet, the lifted comparison is false, so the result is also not
                // enough.
                bool isEnoughMoney = wallet?.Amount - price.Amount >= 0f;
                if ( !isEnoughMoney )
                {
                    // Confirming opens the top-up list, but the method still returns false, so the
                    // current purchase stops either way.
                    var answer = await DialogService.PushConfirmationPopup( Localization.NoBalanceAlert, Localization.NoBalanceAlert.CancelButton, Localization.NoBalanceAlert.ConfirmButton );
                    if ( answer == PopupResult.Done )
                    {
                        await OpenTopUps();
                    }
                }

                return isEnoughMoney;
            }

            return true;
        }
        
        /// <summary>
        /// Finds the single top-positioned package that sells credits for this service. It is
        /// filtered by trainer, and also by trainer as payee when self-employed. The package is
        /// then bought through the normal package path. A failed lookup returns null without a
        /// message.
        /// </summary>
        public virtual async Task<PurchaseResult> OneClickPurchase( long serviceId, long? trainerId = default, bool isSelfEmployed = false )
        {
            var request = new Request()
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    CreditServiceIds  = RequestHelper.NullOrArray( serviceId ),
                    TrainerId         = trainerId,
                    TrainerAsPayeeId  = isSelfEmployed ? trainerId : null,
                },
                UnifiedSorting = new Request.UnifiedSortingHash()
                {
                    Position = true,
                },
                Limit = new Request.LimitHash { Count = 1 }
            };

            var response = await new ServicePackagesController().IndexAsync( request );
            if ( response.IsSuccessStatusCode )
            {
                var singlePackage = response.Data.ServicePackages.FirstOrDefault();
                if ( singlePackage != null )
                {
                    // Stays None unless the profile enables the wallet and a wallet exists. In
                    // that case the package is paid from the wallet.
                    var provider = PaymentProvider.None;

                    //options suggests wallet is enabled and user has one
                    if ( BasePreferences.CurrentUserProfile.WalletEnabled == true )
                    {
                        var wallet = ( await new WalletsController().IndexAsync() ).Data.Wallets.FirstOrDefault();
                        if ( wallet != null )
                        {
                            provider = PaymentProvider.Wallet;
                            // A shortfall offers a top-up. If the top-up is done, the whole lookup
                            // runs again. If the user declines, the purchase goes on with Wallet,
                            // and the balance check in PurchaseServicePackageProduct then shows
                            // the no-balance alert.
                            if ( wallet.Amount - singlePackage.Price.Amount < 0 )
                            {
                                var topUpResult = await DialogService.PushPopup< TopUpPopup >( null ); //try to top up the wallet
                                if ( topUpResult.Result == PopupResult.Done )
                                {
                                    return await OneClickPurchase( serviceId, trainerId, isSelfEmployed );
                                }
                            }
                        }
                    }
                    
                    var controller = new ServicePackagesController();
                    // Fetches the full Show model, because the package path needs fields the index
                    // result may not carry.
                    var result = await controller.ShowAsync( singlePackage.Id, null );
                    if ( result.Data.ServicePackage != null )
                    {
                        // Set only now, so the later balance check and layout filtering use this
                        // provider.
                        MainPaymentProvider = provider;
                        return await PurchaseServicePackageProduct( result.Data.ServicePackage );
                    }
                }
                else
                {
                    // Shown when the service has no matching package for the trainer.
                    await this.DialogService.PushConfirmationPopup( this.Localization.TrainerHasNoPackagesAlert, null, null );
                }
            }

            return null;
        }

        /// <summary>
        /// Virtual so subclasses can open top-ups in another way. By default it switches to the
        /// packages page in top-up mode.
        /// </summary>
        protected virtual async Task OpenTopUps()
        {
            await NavigationService.SwitchToAsync< ServicePackagesPage >( page =>
            {
                page.PageType = ServicesType.TopUps;
            } );
        }

        /// <summary>
        /// Handed to payment pages as PurchaseComplete. Stats are tracked only for a Purchased
        /// order marked completed. Errors and any other object are passed through in the result.
        /// TrySetResult ignores calls after the first for the same task.
        /// </summary>
        private void OnPurchaseComplete( object obj, Brasalia.Core.Api.Models.Serialize.Error.Index[] errors )
        {
            if ( obj is Purchased purchased && purchased.Completed )
            {
                StatsController.TrackPurchaseEvent( PurchaseIntent.Purchases );
            }

            _tcs.TrySetResult( new PurchaseResult
            {
                Order  = obj,
                Errors = errors,
            } );
        }
    }
}
