using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.CollectionItems;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Brasalia.Core;
using Xamarin.Forms;

namespace App.Platform.Pages
{
  /// <summary>
  /// Page used to select an option
  /// </summary>
  [Provides(typeof(SelectOptionPage))]
  [XamlRef("SelectOptionPage")]
  public class SelectOptionPage : BaseAsyncBaseListViewPageWithIntent<EmptyIntent, CollectionOptionCell>
  {
    #region Properties

    /// <summary>
    /// Title of the page
    /// </summary>
    public string PageTitle { get; set; }

    /// <summary>
    /// Sort expression function to sort the options based on them
    /// </summary>
    public Func<object, string> SortExpression { get; set; }

    /// <summary>
    /// Option Iist which contains the available options
    /// </summary>
    public IEnumerable<object> OptionList { get; set; }

    /// <summary>
    /// Currently selected option
    /// </summary>
    public object SelectedOption { get; set; }

    /// <summary>
    /// Contains the name of the property from the OptionList which is used as an item title
    /// </summary>
    public string TitlePropertyName { get; set; }

    /// <summary>
    /// Contains the name of the property from the OptionList which is used as an item description
    /// </summary>
    public string DescriptionPropertyName { get; set; }

    /// <summary>
    /// Contains the name of the property from the OptionList which is used as an item value
    /// </summary>
    public string ValuePropertyName { get; set; }

    /// <summary>
    /// Holds the same list as ItemsSource, so a tap can update the Selected flags of every shown
    /// row.
    /// </summary>
    List<OptionWithSelectedStatus> _optionsCollection;

    #endregion

    #region Virtual Methods

    protected override void OnIntentSet()
    {
      base.OnIntentSet();
      // A PageTitle set by the caller takes precedence over the localized default.
      Title = PageTitle ?? Resolver.Resolve<ILocalization>().SelectOptionPage.Title;

      // The cell binds its title and description to these property names on each option.
      ListCellBindings = new string[] { TitlePropertyName, DescriptionPropertyName };

      ReloadListView();
    }

    protected override Task OnItemTapped(object item)
    {
      var tappedOption = item as OptionWithSelectedStatus;

      if(tappedOption != null)
      {
        foreach (var opt in _optionsCollection)
        {
          // Compares against the original item reference, so exactly the tapped row ends up
          // selected.
          opt.Selected = opt == item;
        }

        // Stores the option's value property, not the option itself, which is what Done returns.
        SelectedOption = tappedOption.Option.GetPropertyValue(ValuePropertyName);
      }
            

      return Task.FromResult(true);
    }

    #endregion

    #region Private Methods

    private void ReloadListView()
    {
      // Preselects rows whose value equals SelectedOption; value equality uses object.Equals, so
      // boxed numbers match by value.
      var items = OptionList?.Select(option => new OptionWithSelectedStatus { Option = option, Selected = object.Equals(option.GetPropertyValue(ValuePropertyName), SelectedOption) }).ToList();

      if (SortExpression != null)
      {
        items = items.OrderBy(cell => SortExpression?.Invoke(cell.Option)).ToList();
      }

      _optionsCollection = new List<OptionWithSelectedStatus>(items);

      ItemsSource = _optionsCollection;
    }
    #endregion

    protected override void SetupToolbar()
    {
      // Close button
      var closeButton = new Button
      {
        Command = new Command(() => SetForResult(SelectedOption)),
        Text = Resolver.Resolve<Localization.ILocalization>().SelectOptionPage.Done,
      };
      closeButton.SetStyleClass("ToolbarTextButton");
      ToolbarElements.Add(closeButton);
    }

    protected override void OnPageLoading()
    {
      base.OnPageLoading();
      // Items are available right away, so the loading indicator is hidden.
      ActivityIndicator.IsVisible = false;
    }

    public class OptionWithSelectedStatus : ExtendedBindableObject
    {
      private bool _selected = false;

      public object Option { get; set; }
      public bool Selected
      {
        get
        {
          return _selected;
        }
        set
        {
          SetField(ref _selected, value);
        }
      }
    }
    
  }
}
