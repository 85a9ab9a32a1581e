/*
 * Lets the signed-in user edit either the billing or the shipping address on their profile,
 * depending on the intent's type. SetupControls builds the entry items, the country picker and the
 * billing-as-shipping switch. LoadPageAsync then fetches the profile and the country list, and
 * OnPageLoaded binds the entries to either the profile form or its ShippingAddress. The switch
 * copies the billing address into the shipping address, or restores the earlier one, and locks the
 * form while it is on. Save sends the whole form back, then shows the first error or reloads and
 * rebinds.
 */
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.Profile;
using System.Linq;
using App.Platform;
using App.Platform.CollectionItems;
using App.Platform.Commands;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Commitment;
using App.Platform.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Net.Http;
using App.Platform.Api.Controllers.Users;
using Brasalia.Core;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Profile.Update;
using System;
using Brasalia.Core.Api.Models.Profile.Show;
using Member.Base.Api.Controllers.Lookups;
using Member.Base.Api.Controllers.Clubs;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Popups;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsEditBillingAddressPage))]
    public class SettingsEditBillingAddressPage : AsyncContentPageWithIntent<EditBillingAddressIntent>
    {
        #region private properties

        /// <summary>
        /// Entry items whose Text is bound by property name in SetBindingsToItems, so they only
        /// show data once Model is loaded.
        /// </summary>
        CollectionEntryItem _nameItem;
        CollectionEntryItem _titleItem;
        CollectionEntryItem _mobileNumberItem;
        CollectionEntryItem _addressItem1;
        CollectionEntryItem _addressItem2;
        CollectionEntryItem _townItem;
        CollectionEntryItem _postcodeItem;

        protected override bool UseSafeAreaOnPage => true;
        #endregion

        #region public properties

        /// <summary>
        /// Profile form from the server; it holds the billing fields directly plus a
        /// ShippingAddress, and Save sends it whole in either mode.
        /// </summary>
        public Brasalia.Core.Api.Models.Serialize.Profile.Form Model { get; set; }

        /// <summary>
        /// Options for CountryItem, replaced on every successful load.
        /// </summary>
        public List<Country> CountriesList { get; set; }

        /// <summary>
        /// Hidden in billing mode; in shipping mode it mirrors Model.IsBillingAsShipping.
        /// </summary>
        protected Switch BillingAsShippingSwitch { get; set; }
        protected CollectionSelectOptionItem CountryItem { get; set; }

        /// <summary>
        /// The initial instance is replaced in SetupControls, so SetupLayout must run after it to
        /// place the right layout.
        /// </summary>
        protected StackLayout MainLayout { get; set; } = new StackLayout();

        #endregion

        #region Load Data

        protected override void OnIntentSet()
        {
            // SetupControls also assigns Title, so the title shown depends on which of the two
            // runs last.
            Title = Intent.Type == EditBillingAddressIntentType.Billing
                    ? Localization.SettingsEditBillingAddressPage.BillingTitle
                    : Localization.SettingsEditBillingAddressPage.ShippingTitle;
        }

        /// <summary>
        /// Uses CountryItem and BillingAsShippingSwitch, so SetupControls must already have created
        /// them; Save calls this again after a successful update.
        /// </summary>
        protected override async Task LoadPageAsync()
        {
            var responseProfileShow = await new ProfileController().ShowAsync();
            // Only a successful response changes Model and the country list; otherwise both keep
            // their earlier values.
            if (responseProfileShow.IsSuccessStatusCode)
            {
                Model = responseProfileShow.Data.User;

                // Runs before the bindings are set, which in shipping mode point at
                // Model.ShippingAddress.
                Model.PopulateShippingAddress();

                CountriesList = (await new CountriesController().IndexAsync()).Data.Countries;
                
                CountryItem.OptionList = CountriesList;

                // In billing mode the whole row holding the label and switch is hidden by hiding
                // the switch's parent.
                if (Intent.Type == EditBillingAddressIntentType.Billing)
                {
                    ((View)BillingAsShippingSwitch.Parent).IsVisible = false;
                }
                else
                {
                    // Setting IsToggled to a new value raises Toggled, so a true flag runs the
                    // handler below, which copies the billing address and locks the form.
                    BillingAsShippingSwitch.IsToggled = Model.IsBillingAsShipping;
                }
            }
        }
        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            SetBindingsToItems();
        }
        #endregion

        #region Setup Page

        /// <summary>
        /// Also called after a save, so the entries follow the reloaded Model rather than the
        /// object that was sent.
        /// </summary>
        private void SetBindingsToItems()
        {
            if (Intent.Type == EditBillingAddressIntentType.Billing)
            {
                // The same property paths are used in both modes, so the form and its
                // ShippingAddress must both expose Name, Title, MobileNo, Address1, Address2,
                // Town, Postcode and CountryId.
                MainLayout.BindingContext = Model;
            }
            else
            {
                MainLayout.BindingContext = Model.ShippingAddress;
            }

            _nameItem.ValueEntry.SetBinding(Entry.TextProperty, "Name");
            _titleItem.ValueEntry.SetBinding(Entry.TextProperty, "Title");
            _mobileNumberItem.ValueEntry.SetBinding(Entry.TextProperty, "MobileNo");
            _addressItem1.ValueEntry.SetBinding(Entry.TextProperty, "Address1");
            _addressItem2.ValueEntry.SetBinding(Entry.TextProperty, "Address2");
            _townItem.ValueEntry.SetBinding(Entry.TextProperty, "Town");
            _postcodeItem.ValueEntry.SetBinding(Entry.TextProperty, "Postcode");

            // The CountryId path is taken from Form but resolves by name against whichever object
            // is the binding context.
            CountryItem.SetBinding(CollectionSelectOptionItem.SelectedOptionProperty, nameof(Brasalia.Core.Api.Models.Serialize.Profile.Form.CountryId));
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            Title = Localization.SettingsProfilePage.Title;

            _nameItem = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.NameLabel,
                Placeholder = Localization.SettingsProfilePage.NamePlaceholder,
            };
            _titleItem = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.TitleLabel,
                Placeholder = Localization.SettingsProfilePage.TitlePlaceholder
            };
            _mobileNumberItem = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.MobileNumberLabel,
                Placeholder = Localization.SettingsProfilePage.MobileNumberPlaceholder,
            };
            _addressItem1 = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.Address1Label,
                Placeholder = Localization.SettingsProfilePage.Address1Placeholder,
            };
            _addressItem2 = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.Address2Label,
                Placeholder = Localization.SettingsProfilePage.Address2Placeholder,
            };
            _townItem = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.TownLabel,
                Placeholder = Localization.SettingsProfilePage.TownPlaceholder
            };
            _postcodeItem = new CollectionEntryItem
            {
                Label = Localization.SettingsProfilePage.PostcodeLabel,
                Placeholder = Localization.SettingsProfilePage.PostcodePlaceholder
            };
            // Options are sorted by country name; each shows Name and yields Id, which is the
            // value bound to CountryId.
            CountryItem = new CollectionSelectOptionItem(Localization.SettingsProfilePage.CountryLabel, sortExpression: (country) => (country as Country).Name)
            {
                Label = Localization.SettingsProfilePage.CountryLabel,
                TitlePropertyName = nameof(Country.Name),
                ValuePropertyName = nameof(Country.Id)
            };
            // Display order differs from field order: title first, mobile number last.
            MainLayout = new StackLayout
            {
                Children = { _titleItem, _nameItem, CountryItem, _addressItem1, _addressItem2, _townItem, _postcodeItem, _mobileNumberItem }
            };
            MainLayout.SetStyleClass("MainLayout");

            BillingAsShippingSwitch = new Switch { StyleClass = new[] { "UseBillingAsShippingLayoutSwitch" } };

            // The handler is attached once, here, so it also fires when LoadPageAsync sets
            // IsToggled.
            BillingAsShippingSwitch.Toggled += BillingAsShippingSwitch_Toggled;
        }

        private void BillingAsShippingSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // On: the billing address is copied into the shipping address; off: the earlier
            // shipping address is put back.
            if (e.Value)
            {
               Model.SetBillingAddressAsShipping();
            }
            else
            {
                Model.RestorePreviousShippingAddress();
            }
            // While the switch is on the form ignores touches, so the copied address cannot be
            // edited.
            MainLayout.InputTransparent = e.Value;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            Content = new StackLayout
            {
                StyleClass = new[] { "PageLayout" },
                Children =
                {
                    new ScrollView
                    {
                        Content = MainLayout,
                        StyleClass = new [] { "ScrollLayout" }
                    },
                    new StackLayout
                    {
                        StyleClass = new[]{ "UseBillingAsShippingLayout" },
                        Children =
                        {
                            new Label
                            {
                                StyleClass = new[]{ "UseBillingAsShippingLayoutLabel" },
                                Text = Localization.SettingsEditBillingAddressPage.UseBillingAsShippingLabel
                            } ,
                            BillingAsShippingSwitch
                        }
                    }
                }
            };
        }

        protected override void SetupToolbar()
        {
            ToolbarElements.Add(new Button
            {
                StyleClass = new[] { "ToolbarTextButton" },
                Command = new Command(Save),
                Text = Localization.SettingsProfilePage.SaveButtonText
            });
        }

        /// <summary>
        /// Sends Model as it stands, with both billing and shipping data, whichever mode the page
        /// is in.
        /// </summary>
        private async void Save()
        {
            var updateRequest = new Brasalia.Core.Api.Models.Profile.Update.Request
            {
                User = Model
            };

            var response = await new ProfileController().UpdateAsync(updateRequest);

            // Only the first error returned for the user is shown.
            if (response?.Data.User?.Errors?.Length > 0)
            {
                var error = response.Data.User.Errors[0];

                var errorMessage = string.Empty;
                // Messages are looked up first by the field the error is on, then by its type;
                // when the type lookup fails, TryGetValue leaves null and the fallback text below
                // is used.
                Localization.SettingsProfilePage.Errors.TryGetValue(error.On, out var errors);
                errors?.TryGetValue(error.Type, out errorMessage);

                    errorMessage ??= Localization.SettingsEditBillingAddressPage.UnknownError;

                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, GlobalConfig.ToUpperPopUpIfConfigured(errorMessage), Localization.SettingsEditBillingAddressPage.Ok);
            }
            else
            {
                // On success the profile is reloaded so the model matches what the server stored,
                // and the entries are bound to the reloaded model.
                await LoadPageAsync();
                SetBindingsToItems();

                await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Success, GlobalConfig.ToUpperPopUpIfConfigured(Localization.SettingsEditBillingAddressPage.SuccessMessage), Localization.SettingsEditBillingAddressPage.Ok);
            }
        }

        #endregion
    }
}
