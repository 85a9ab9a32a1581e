/*
 * Shows the user's saved credit card, or an empty card form, beside their billing and shipping
 * addresses, and lets them save a new card. The setup overrides build the controls, toolbar and
 * layout from long-lived fields such as the address labels, card view and save layout.
 * LoadPageAsync later fills those same fields from the profile and the country list. Saving reads
 * the card entries, passes them to IStripe.UpdateCardAsync, and gets its result through the
 * OnPurchaseComplete callback, which shows a popup and reloads the page on success. Tapping an
 * address card opens the edit page with an intent naming that address.
 */
using App.Platform;
using App.Platform.Api.Controllers.Users;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.PaymentsService;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.Error;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Controllers.Users;
using Member.Base.Views;
using SkiaSharp;
using Stripe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;
using ProfileController = App.Platform.Api.Controllers.Users.ProfileController;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsBillingPage))]
    public class SettingsBillingPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public static bool IsAvailable { get; set; } = true;
        /// <summary>
        /// Profile form from ProfileController; it stays null until LoadPageAsync gets a successful
        /// response.
        /// </summary>
        public Brasalia.Core.Api.Models.Serialize.Profile.Form Model { get; set; }
        public CreditCardView CreditCardView { get; } = new CreditCardView();
        /// <summary>
        /// The address labels are created with the page so the layout can hold them before any data
        /// arrives; LoadPageAsync only sets their Text.
        /// </summary>
        public Label BillingName { get; set; } = new Label();
        public Label BillingStreet { get; set; } = new Label();
        public Label BillingCity { get; set; } = new Label();
        public Label BillingCode { get; set; } = new Label();
        public Label BillingCountry { get; set; } = new Label();
        public Label ShippingName { get; set; } = new Label();
        public Label ShippingStreet { get; set; } = new Label();
        public Label ShippingCity { get; set; } = new Label();
        public Label ShippingCode { get; set; } = new Label();
        public Label ShippingCountry { get; set; } = new Label();
        /// <summary>
        /// Created in SetupControls; SetupToolbar adds the save button into it, so it must exist
        /// before SetupToolbar runs.
        /// </summary>
        public LoadingStackLayout SaveButtonLayout { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.SettingsBillingPage.Title;


            // Starts hidden so Save is not offered before the load has shown whether a card is
            // already saved.
            SaveButtonLayout = new LoadingStackLayout()
            {
                IsVisible = false
            };
        }

        protected override void SetupToolbar()
        {
            // The command passes the OnAddCard task to SaveButtonLayout.WaitFor instead of
            // awaiting it directly.
            SaveButtonLayout.Children.Add(new Button()
            {
                StyleClass = new[] { "ToolbarTextButton" },
                Command = new AsyncCommand(() => SaveButtonLayout.WaitFor(OnAddCard())),
                Text = Localization.SettingsProfilePage.SaveButtonText
            });

            this.ToolbarElements.Add(SaveButtonLayout);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var contentStack = new StackLayout();

            contentStack.Children.Add(GetAddressItemsScroll());

            var bottomButtonLayout = new StackLayout()
            {
                StyleClass = new[] { "BottomButtonLayout" },
                Children =
                {
                    new Button()
                    {
                        StyleClass = new[] { "BottomButtonLayoutExtendedButton" },
                        Text = Localization.SettingsBillingPage.AllTransactionsButton,
                        Command = new AsyncCommand(() => NavigationService.NavigateToAsync<TransactionsHistoryPage>(true))
                    }
                }
            };

            contentStack.Children.Add(bottomButtonLayout);

            Content = contentStack;
        }

        protected override async Task LoadPageAsync()
        {
            // If the profile call fails, nothing below runs: the labels stay empty and the save
            // button stays hidden.
            var profileResponse = await new ProfileController().ShowAsync();
            if (profileResponse.IsSuccessStatusCode)
            {
                Model = profileResponse.Data.User;

                // Only the last space-separated word of the card title is shown, so "Visa 4242"
                // gives "4242". A null title gives an empty string.
                if (Model.CreditCard != null)
                    CreditCardView.ShowSavedCreditCard(Model.CreditCard.Title?.Split(' ')?.LastOrDefault() ?? string.Empty, true);
                else
                    CreditCardView.InitBillingEntriesSubscriptions();

                // Save is offered only when no card is on file; a saved card has to be replaced
                // from elsewhere.
                SaveButtonLayout.IsVisible = Model.CreditCard == null;

                var countriesResponse = await new CountriesController().IndexAsync();

                List<Country> countries = countriesResponse.Data.Countries;

                BillingName.Text = $"{Model.Title} {Model.Name}".Trim();
                BillingStreet.Text = $"{Model.Address1} {Model.Address2} {Model.Address3}".Trim();
                BillingCity.Text = Model.Town;
                BillingCode.Text = Model.Postcode;
                // A null CountryId becomes 0 through GetValueOrDefault, but the second condition
                // then rejects every country, so the Text is null even if a country has Id 0.
                BillingCountry.Text = countries?.FirstOrDefault(c => c.Id == Model.CountryId.GetValueOrDefault() && Model.CountryId != null)?.Name;

                // Runs before ShippingAddress is read, and the lines below use that address
                // without a null check.
                Model.PopulateShippingAddress();

                var shAddress = Model.ShippingAddress;

                ShippingName.Text = $"{shAddress.Title} {shAddress.Name}".Trim();
                ShippingStreet.Text = $"{shAddress.Address1} {shAddress.Address2} {shAddress.Address3}".Trim();
                ShippingCity.Text = shAddress.Town;
                ShippingCode.Text = shAddress.Postcode;
                ShippingCountry.Text = countries?.FirstOrDefault(c => c.Id == shAddress.CountryId.GetValueOrDefault() && shAddress.CountryId != null)?.Name;
            }
        }

        /// <summary>
        /// Builds one tappable address card: a bold title followed by the given labels in order,
        /// with an image beside them. A tap anywhere on the ContentView runs command. The label
        /// instances themselves are added, not copies, which is how LoadPageAsync can update them
        /// later.
        /// </summary>
        protected View GetAddressView(string title, ICommand command, params Label[] labels)
        {
            //title label
            var labelsStack = new StackLayout
            {
                StyleClass = new[] { "ContentLayoutBorderViewStackLayoutStackLayout" },
                Children =
                    {
                        new Label
                        {
                            Text = title,
                            FontAttributes = FontAttributes.Bold,
                        },
                    }
            };

            // ForEach here is the Xamarin.Forms.Internals extension on IEnumerable; it adds the
            // labels in the order they were passed.
            labels.ForEach(x => labelsStack.Children.Add(x));

            return new ContentView
            {
                StyleClass = new[] { "ContentLayoutBorderView" },
                Content = new StackLayout
                {
                    StyleClass = new[] { "ContentLayoutBorderViewStackLayout" },
                    Children =
                    {
                        labelsStack,
                        new Image
                        {
                            StyleClass = new[] { "ContentLayoutBorderViewImage" },
                        }
                    }
                },
                GestureRecognizers =
                {
                    new TapGestureRecognizer()
                    {
                        Command = command
                    }
                }
            };
        }

        /// <summary>
        /// Virtual so a subclass can change the scroll content. The card view comes first, then the
        /// billing card, then the shipping card, each with its own edit command.
        /// </summary>
        protected virtual View GetAddressItemsScroll()
        {
            return new ScrollView()
            {
                Content = new StackLayout
                {
                    StyleClass = new[] { "ContentLayout" },
                    Children =
                    {
                        new StackLayout
                        {
                            StyleClass = new[] {  "ContentLayoutCreditCardLayout" },
                            Children =
                            {
                                CreditCardView
                            }
                        },
                        GetAddressView(Localization.SettingsBillingPage.BillingAddress, GetGoToEditAddressPageCommand(EditBillingAddressIntentType.Billing), BillingName, BillingStreet, BillingCity, BillingCode, BillingCountry),
                        GetAddressView(Localization.SettingsBillingPage.ShippingAddress, GetGoToEditAddressPageCommand(EditBillingAddressIntentType.Shipping), ShippingName, ShippingStreet, ShippingCity, ShippingCode, ShippingCountry)
                    }
                }
            };
        }

        /// <summary>
        /// Each call captures its own type, so the billing card and the shipping card open the same
        /// edit page for different addresses.
        /// </summary>
        protected ICommand GetGoToEditAddressPageCommand(EditBillingAddressIntentType type)
        {
            return new AsyncCommand(async () =>
            {
                await NavigationService.NavigateToAsync<EditBillingAddressIntent, SettingsEditBillingAddressPage>(new EditBillingAddressIntent()
                {
                    Type = type
                }, true);
            });
        }

        /// <summary>
        /// Builds a card from the form entries and sends it to Stripe. Errors caught here are shown
        /// and then logged once. Failures reported later by Stripe arrive in OnPurchaseComplete
        /// instead.
        /// </summary>
        private async Task OnAddCard()
        {
            // Holds whichever exception was caught, so logging happens in one place after the
            // popup.
            Exception errorException = null;
            try
            {
                // Joins the four number entries, so "4242" four times gives a 16-digit string; no
                // separators or length check are added here.
                var cardNumber = CreditCardView.CardNumberEntry1.Text + CreditCardView.CardNumberEntry2.Text + CreditCardView.CardNumberEntry3.Text + CreditCardView.CardNumberEntry4.Text;
                // TryParse leaves 0 when the text is empty or not a number, so a bad expiry does
                // not throw here and goes on to Stripe as 0.
                long.TryParse(CreditCardView.CardExpirationDateMonth.Text, out var expMonth);
                long.TryParse(CreditCardView.CardExpirationDateYear.Text, out var expYear);

                var creditCardIntent = new CreditCardIntent
                {
                    CardNumber = cardNumber,
                    ExpiresMonth = expMonth,
                    ExpiresYear = expYear,
                    Cvc = CreditCardView.CardCVC.Text,
                };

                // The outcome arrives through the OnPurchaseComplete callback; exceptions caught
                // below only cover failures thrown by this call itself.
                await Resolver.Resolve<IStripe>().UpdateCardAsync(creditCardIntent, OnPurchaseComplete);
            }
            catch (PaymentException paymentE)
            {
                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, Localization.EditCreditCardPage.ErrorDuringUpate.ToUpperPopUpIfConfigured(), Localization.EditCreditCardPage.Ok);
                errorException = paymentE;
            }
            catch (StripeException stripeE)
            {
                // The StripeException catch comes before the general Exception catch, which would
                // otherwise take it. It gets the token-creation message, and its button text is a
                // literal rather than a localized string.
                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, Localization.CreditCardPage.ErrorFailedToCreateStripeToken.ToUpperPopUpIfConfigured(), "OK");
                errorException = stripeE;
            }
            catch (Exception e)
            {
                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, Localization.EditCreditCardPage.ErrorDuringUpate.ToUpperPopUpIfConfigured(), Localization.EditCreditCardPage.Ok);
                errorException = e;
            }

            if (errorException != null)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(errorException);
            }
        }

        /// <summary>
        /// Callback for UpdateCardAsync. A null or empty errors array means success; any entries
        /// are turned into a PaymentException so they take the shared log-and-popup path below.
        /// </summary>
        private async void OnPurchaseComplete(object obj, Index[] errors)
        {

            try
            {
                if (errors == null || errors.Length == 0)
                {
                    await DialogService.PushConfirmationPopup(Localization.EditCreditCardPage.UpdateSuccessfullAlertTitle, Localization.EditCreditCardPage.UpdateSuccessfullAlertText.ToUpperPopUpIfConfigured(), Localization.SettingsEditBillingAddressPage.Ok);
                    // Runs after the success popup has been awaited, so the refreshed page should
                    // show the saved card and hide Save again.
                    ReloadContent();
                }
                else
                {
                    // Thrown only to reach the catch just below, with the Stripe error indexes
                    // attached to the exception for logging.
                    throw new PaymentException("Stripe update card failed.", errors);
                }
            }
            catch (PaymentException paymentE)
            {
                // Unlike OnAddCard, this path logs before showing the popup.
                Resolver.Resolve<ILoggingServiceProvider>().Error(paymentE);
                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, Localization.EditCreditCardPage.ErrorDuringUpate.ToUpperPopUpIfConfigured(), Localization.SettingsEditBillingAddressPage.Ok);
            }
        }
    }
}
