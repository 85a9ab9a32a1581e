/*
 * Loads the signed-in user's profile form and the country list, shows them as a scrolling column
 * of entry, picker and option items, and sends the edited form back when Save is pressed.
 * SetupControls creates the items and MainLayout, LoadPageAsync fetches the data, and OnPageLoaded
 * binds every item to a property of Model, so binding needs both controls and data to exist. The
 * model's locale is swapped for the app's current language code while editing, and the server
 * value is kept aside so it can be restored on save if the user did not pick another language. A
 * language change triggers a background login and a return to the root page after the success
 * popup.
 */
using Brasalia.Core;
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Lookups;
using App.Platform;
using App.Platform.Api.Controllers.Users;
using App.Platform.CollectionItems;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Providers;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using api = Brasalia.Core.Api;

namespace Member.Base.Pages.Settings {

  [Provides(typeof(SettingsProfilePage))]
  public class SettingsProfilePage : AsyncContentPageWithIntent<App.Platform.Pages.EmptyIntent> {
    public static bool IsAvailable { get; set; } = true;
    
    /// <summary>
    /// Locale as received from the server, kept because Model.Locale is overwritten with the app's
    /// current language code for display.
    /// </summary>
    private string _realLocaleCode = null;
    
    private CollectionNameAndAvatarItem _nameItem;
    private CollectionEntryItem _titleItem;
    private CollectionSelectOptionItem _sexItem;
    private CollectionDatePickerItem _dateOfBirthItem;
    private CollectionEntryItem _mobileNumberItem;
    private CollectionEntryItem _phoneNumberCell;
    private CollectionEntryItem _workNumberItem;

    private CollectionEntryItem _addressItem1;
    private CollectionEntryItem _addressItem2;
    private CollectionEntryItem _addressItem3;
    private CollectionEntryItem _townItem;
    private CollectionEntryItem _postcodeItem;
    private CollectionSelectOptionItem _languageItem;

    /// <summary>
    /// Binding context of MainLayout, so every item binding path below is resolved against this
    /// form object.
    /// </summary>
    public api.Models.Serialize.Profile.Form Model { get; set; }
    public List<Brasalia.Core.Api.Fields.Country> CountriesList { get; set; }

    protected StackLayout MainLayout { get; set; }
    protected CollectionSelectOptionItem CountryCell { get; set; }
    protected LoadingStackLayout LoadingLayout { get; set; }

    protected override async Task LoadPageAsync() {
      Model = (await new ProfileController().ShowAsync()).Data.User;
      _realLocaleCode = Model.Locale;
      // Makes the language picker show the language the app is running in rather than the stored
      // profile value.
      Model.Locale = Localization.CurrentLanguage.Code;
      CountriesList = (await new CountriesController().IndexAsync()).Data.Countries;

      // The list is handed to the country picker only when the cell already exists at the time the
      // data arrives.
      if (CountryCell != null)
        CountryCell.OptionList = CountriesList;
    }

    protected override void OnPageLoaded() {
      base.OnPageLoaded();
      SetBindingsToItems();
    }

    /// <summary>
    /// Paths are relative to Model because the context set on MainLayout is inherited by its child
    /// items; binding paths that match no property of the form simply stay unset instead of
    /// throwing.
    /// </summary>
    private void SetBindingsToItems() {
      MainLayout.BindingContext = Model;

      _nameItem.NameEntry.SetBinding(Entry.TextProperty, "Name");
      // Nested path: the avatar follows the Url of the model's Image object.
      _nameItem.SetBinding(CollectionNameAndAvatarItem.ImageProperty, "Image.Url");

      _titleItem.ValueEntry.SetBinding(Entry.TextProperty, "Title");

      // Sex is a nullable flag, matched against the option values true, false and null set up in
      // SetupControls.
      _sexItem.SetBinding(CollectionSelectOptionItem.SelectedOptionProperty, "Sex");
      _dateOfBirthItem.SetBinding(CollectionDatePickerItem.DateProperty, "Dob");

      _mobileNumberItem.ValueEntry.SetBinding(Entry.TextProperty, "MobileNo");
      _phoneNumberCell.ValueEntry.SetBinding(Entry.TextProperty, "PhoneNo");
      _workNumberItem.ValueEntry.SetBinding(Entry.TextProperty, "WorkNo");
      _addressItem1.ValueEntry.SetBinding(Entry.TextProperty, "Address1");
      _addressItem2.ValueEntry.SetBinding(Entry.TextProperty, "Address2");
      _addressItem3.ValueEntry.SetBinding(Entry.TextProperty, "Address3");
      _townItem.ValueEntry.SetBinding(Entry.TextProperty, "Town");
      _postcodeItem.ValueEntry.SetBinding(Entry.TextProperty, "Postcode");

      // nameof yields the plain string "CountryId", matched against the country option's Id value.
      CountryCell.SetBinding(CollectionSelectOptionItem.SelectedOptionProperty, nameof(Model.CountryId));

      // After LoadPageAsync this holds the current app language code, not the stored profile
      // locale.
      _languageItem.SetBinding(CollectionSelectOptionItem.SelectedOptionProperty, "Locale");

    }

    protected override void SetupControls() {
      base.SetupControls();
      MainLayout = new StackLayout();
      MainLayout.SetStyleClass(nameof(MainLayout));

      Title = Localization.SettingsProfilePage.Title;

      _nameItem = new CollectionNameAndAvatarItem {
        Placeholder = Localization.SettingsProfilePage.NamePlaceholder
      };

      _titleItem = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.TitleLabel,
        Placeholder = Localization.SettingsProfilePage.TitlePlaceholder
      };

      // Three options map to a nullable bool: true for male, false for female, null for not
      // declared.
      _sexItem = new CollectionSelectOptionItem() {
        Label = Localization.SettingsProfilePage.SexLabel,
        OptionList = new List<GenericOption<bool?>> {
          new GenericOption<bool?> { Title = Localization.SettingsProfilePage.Male, Value = true },
          new GenericOption<bool?> { Title = Localization.SettingsProfilePage.Female, Value = false},
          new GenericOption<bool?> { Title = Localization.SettingsProfilePage.NotDeclared, Value = null }
        },
        TitlePropertyName = "Title",
        ValuePropertyName = "Value"
      };
      _dateOfBirthItem = new CollectionDatePickerItem {
        Label = Localization.SettingsProfilePage.DateOfBirthLabel,
        DateFormat = Localization.TimeFormats.SettingsProfileDob
      };

      _mobileNumberItem = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.MobileNumberLabel,
        Placeholder = Localization.SettingsProfilePage.MobileNumberPlaceholder
      };

      _phoneNumberCell = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.PhoneNumberLabel,
        Placeholder = Localization.SettingsProfilePage.PhoneNumberPlaceholder
      };

      _workNumberItem = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.WorkNumberLabel,
        Placeholder = Localization.SettingsProfilePage.WorkNumberPlaceholder
      };

      _addressItem1 = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.Address1Label,
        Placeholder = Localization.SettingsProfilePage.Address1Placeholder
      };

      _addressItem2 = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.Address2Label,
        Placeholder = Localization.SettingsProfilePage.Address2Placeholder
      };

      _addressItem3 = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.Address3Label,
        Placeholder = Localization.SettingsProfilePage.Address3Placeholder
      };

      _townItem = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.TownLabel,
        Placeholder = Localization.SettingsProfilePage.TownPlaceholder
      };

      _postcodeItem = new CollectionEntryItem() {
        Label = Localization.SettingsProfilePage.PostcodeLabel,
        Placeholder = Localization.SettingsProfilePage.PostcodePlaceholder
      };

      // Options come from CountriesList; each option's title is its Name and the stored value its
      // Id.
      CountryCell = new CollectionSelectOptionItem(Localization.SettingsProfilePage.CountryLabel, i => (i as api.Fields.Country).Name) {
        Label = Localization.SettingsProfilePage.CountryLabel,
        TitlePropertyName = "Name",
        ValuePropertyName = "Id"
      };

      // Language options are built from the languages the localization service supports, titled by
      // name and valued by code.
      var localization = Resolver.Resolve<ILocalization>();
      _languageItem = new CollectionSelectOptionItem {
        Label = Localization.SettingsProfilePage.LanguageLabel,
        OptionList = new List<GenericOption<string>>(localization.SupportedLanguages.Select(l => new GenericOption<string> { Title = l.Name, Value = l.Code })),
        TitlePropertyName = "Title",
        ValuePropertyName = "Value"
      };

      // The order of these adds is the on-screen order of the fields.
      MainLayout.Children.Add(_nameItem);
      MainLayout.Children.Add(_titleItem);
      MainLayout.Children.Add(_sexItem);
      MainLayout.Children.Add(_dateOfBirthItem);
      MainLayout.Children.Add(_mobileNumberItem);
      MainLayout.Children.Add(_phoneNumberCell);
      MainLayout.Children.Add(_workNumberItem);
      MainLayout.Children.Add(_addressItem1);
      MainLayout.Children.Add(_addressItem2);
      MainLayout.Children.Add(_addressItem3);
      MainLayout.Children.Add(_townItem);
      MainLayout.Children.Add(_postcodeItem);
      MainLayout.Children.Add(CountryCell);
      MainLayout.Children.Add(_languageItem);
    }

    protected override void SetupLayout() {
      var scrollView = new ScrollView() {
        StyleClass = new[] { nameof(ScrollView) + "Layout" },
        Content = MainLayout
      };

      Content = scrollView;
    }

    protected override void SetupToolbar() {
      LoadingLayout = new LoadingStackLayout();

      // The Save task is passed to LoadingLayout.WaitFor, so the toolbar button and its loading
      // state share one layout.
      LoadingLayout.Children.Add(new Button {
        StyleClass = new[] { "ToolbarTextButton" },
        Command = new AsyncCommand(async () => await LoadingLayout.WaitFor(Save())),
        Text = Localization.SettingsProfilePage.SaveButtonText
      });

      ToolbarElements.Add(LoadingLayout);
    }

    /// <summary>
    /// Normalizes the locale, posts the whole form, and reports either the first returned error or
    /// success; any exception is logged and no popup is shown.
    /// </summary>
    private async Task Save() {
      try {

        // Unchanged picker means the user kept the current language, so the original server locale
        // is sent back instead.
        if (Localization.CurrentLanguage.Code == Model.Locale) {
          Model.Locale = _realLocaleCode;
        }
        // Example: "EN-gb" becomes "en-gb", then "en-GB"; a code without exactly one hyphen, such
        // as "en", stays lowercase.
        Model.Locale = Model.Locale?.ToLower();
        var parts = Model.Locale?.Split('-');
        if (parts != null && parts.Length == 2) {
          Model.Locale = parts[0] + "-" + parts[1].ToUpper();
        }

        var updateRequest = new api.Models.Profile.Update.Request {
          User = Model
        };
        var updateResponse = await new ProfileController().UpdateAsync(updateRequest);

        // Only the first error is shown, even when several are returned.
        if (updateResponse.Data.User?.Errors?.Length > 0) {
          var error = updateResponse.Data.User.Errors[0];
          var errorText = Localization.SettingsEditBillingAddressPage.UnknownError;
          try {
            // The message is looked up by the error's field and type; a missing key throws, is
            // swallowed, and leaves the generic unknown-error text.
            errorText = Localization.SettingsProfilePage.Errors[error.On][error.Type];
          }
          catch {
          }
          await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Error, GlobalConfig.ToUpperPopUpIfConfigured(errorText), Localization.SettingsEditBillingAddressPage.Ok);
          return;
        }
        
        // True when the saved locale differs from the running language, e.g. current "en-GB" and
        // saved "de-DE".
        var needRefresh = Localization.CurrentLanguage.Code != Model.Locale;
        if (needRefresh) {
          await Resolver.Resolve<IUserConfigService>().ProceedBackgroundLogin(false);
        }

        await DialogService.PushConfirmationPopup(Localization.SettingsEditBillingAddressPage.Success, GlobalConfig.ToUpperPopUpIfConfigured(Localization.SettingsProfilePage.SuccessMessage), Localization.SettingsEditBillingAddressPage.Ok);

        // The root page is rebuilt only after the success popup has been awaited, so the user sees
        // the message in the old language.
        if (needRefresh) {
          ((Member.Base.Application)Resolver.Resolve<App.Platform.Application>()).ShowRootPage();
        }
      }
      catch (Exception ex) {
        Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
      }
    }
  }
}
