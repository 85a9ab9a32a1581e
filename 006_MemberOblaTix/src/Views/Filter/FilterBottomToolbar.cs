/*
 * Replaces the base filter toolbar with a version whose favourites entry is customised. The entry
 * keeps whatever the caller's getter builds and then gets a fixed sort position, a title and a
 * header view.
 */
using System;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Ioc;
using Member.Base.Views.Filter;
using Xamarin.Forms;

namespace Member.OblaTix.Views.Filter
{
    /// <summary>
    /// The attribute supplies this subclass wherever the base filter toolbar type is resolved.
    /// </summary>
    [Provides(typeof(Base.Views.Filter.FilterBottomToolbar))]
    public class FilterBottomToolbar : Base.Views.Filter.FilterBottomToolbar
    {
        #region FILTERS
        public override Base.Views.Filter.FilterBottomToolbar WithFavourite(Func<RollerEntryItem> entryItemGetter)
        {
            return base.WithFavourite(() =>
            {
                // The getter is called each time the base asks for the entry, so each call changes
                // a newly returned item.
                RollerEntryItem entry = entryItemGetter();

                // SortPosition
                entry.SortPosition = 4;

                // Title
                entry.Title = Localization.FilterClassesPopup.Favourites;

                // IsBool
                entry.IsBoolValue = true;

                // Header view
                entry.ItemHeaderLayout = () => new FilterItemView(entry, ChangedCallback);

                // The changed entry is what the base receives from the wrapped getter.
                return entry;
            });
        }
        #endregion
    }
}
