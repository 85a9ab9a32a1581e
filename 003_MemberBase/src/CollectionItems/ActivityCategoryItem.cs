/*
 * Shows an activity category's name in a collection cell, with a label and a separator placed in
 * one styled grid. SetupUI builds the controls. OnModelUpdated fills the label only when the bound
 * model is an activity-category Index; any other model leaves the old text in place.
 */
using System;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;
using Grid = Xamarin.Forms.Grid;
using BoxView = Xamarin.Forms.BoxView;
using Index = Member.Base.Api.Models.Serialize.ActivityCategory.Index;
using App.Platform;
using App.Platform.Utils;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(ActivityCategoryItem))]
    public class ActivityCategoryItem : CollectionViewCell
    {
        protected Label NameLabel { get; set; }
        protected override void SetupUI()
        {
            
            NameLabel = new Label();
            NameLabel.SetStyleClass("ActivityCategoryItemLabel");
            
            var separator = new BoxView();
            separator.SetStyleClass("Separator");
            
            var grid = new Grid();
            grid.SetStyleClass("ActivityCategoryItemGrid");
            grid.Children.Add(NameLabel);
            grid.Children.Add(separator);
            
            Content = grid;
        }

        protected override void OnModelUpdated(object model)
        {
            if (model is Index activityCategory)
            {
                // The name is upper-cased only when the base configuration asks for it; otherwise
                // it is shown exactly as received.
                NameLabel.Text = BaseConfig.ToUpperIfConfigured(activityCategory.Name);
            }
        }
    }
}
