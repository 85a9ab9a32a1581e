/*
 * Renders one trainer-activity row with the same layout as the timeslot row: a label, an arrow in
 * the second column and a separator spanning both columns. The label shows the activity's service
 * title, passed through BaseConfig.ToUpperIfConfigured.
 */
using System;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.TrainerActivity;
using Index = Member.Base.Api.Models.Serialize.TrainerActivity.Index;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionTrainerActivityItem))]
    public class CollectionTrainerActivityItem : CollectionViewCell
    {
        protected Label NameLabel { get; set; }

        protected override void SetupUI()
        {
            NameLabel = new Label().WithStyleClass(BaseLayoutSpecs.TrainerActivityItemLabel);
            var separator = new BoxView().WithStyleClass(BaseLayoutSpecs.Separator);
            var grid = new Grid().WithStyleClass(BaseLayoutSpecs.TrainerActivityItemGrid);
            grid.Children.Add(NameLabel);
            grid.Children.Add(GetArrowImage(), 1, 0);
            grid.Children.Add(separator);
            Grid.SetColumnSpan(separator, 2);
            Content = grid;
        }

        protected override void OnModelUpdated(object model)
        {
            // The model must be a TrainerActivity Index with a non-null Service. Any other model
            // type makes the cast yield null, and the next line then throws
            // NullReferenceException.
            var index = model as Index;
            NameLabel.Text = BaseConfig.ToUpperIfConfigured(index.Service.ServiceTitle);
        }
    }
}
