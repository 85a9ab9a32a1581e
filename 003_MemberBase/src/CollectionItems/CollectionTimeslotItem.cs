/*
 * Renders one timeslot row as a grid: a text label, an arrow image in the second column, and a
 * separator spanning both columns. When the model is set, the cell resolves the Localization
 * service and formats the slot's start and end in club time with one shared short-time format.
 */
using System;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Extensions;
using Member.Base.Api.Models.Serialize.TimeSlot;
using Index = Member.Base.Api.Models.Serialize.TimeSlot.Index;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionTimeslotItem))]
    public class CollectionTimeslotItem : CollectionViewCell
    {
        protected Label NameLabel { get; set; }

        protected override void SetupUI()
        {
            NameLabel = new Label().WithStyleClass(BaseLayoutSpecs.TimeslotItemLabel);
            var separator = new BoxView().WithStyleClass(BaseLayoutSpecs.Separator);
            var grid = new Grid().WithStyleClass(BaseLayoutSpecs.TimeslotItemGrid);
            grid.Children.Add(NameLabel);
            // Column 1, row 0 places the arrow to the right of the label, which defaults to column
            // 0.
            grid.Children.Add(GetArrowImage(), 1, 0);
            grid.Children.Add(separator);
            Grid.SetColumnSpan(separator, 2);
            Content = grid;
        }

        protected override void OnModelUpdated(object model)
        {
            var timeslot = ViewModelHelper.GetModelFromObject<Index>(model);
            // If no timeslot can be read from the model, the label keeps whatever text it had
            // before.
            if (timeslot != null)
            {
                var localization = Resolver.Resolve<Localization>();
                var sinceTime = timeslot.Since.ToClubTimeString(localization.TimeFormats.TimeslotItemShortTime);
                var tillTime = timeslot.Till.ToClubTimeString(localization.TimeFormats.TimeslotItemShortTime);
                // A slot whose start equals its end shows a single time. Otherwise both times are
                // joined with " - ", giving for example "09:00 - 10:00".
                NameLabel.Text = timeslot.Since == timeslot.Till ? sinceTime : $"{sinceTime} - {tillTime}";
            }
        }
    }
}
