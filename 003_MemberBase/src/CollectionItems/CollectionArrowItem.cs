/*
 * Builds a list row with a title label in column 0, an arrow image in column 1 and a horizontal
 * line spanning both columns. The title text comes from a property binding set up in SetBindings,
 * not from a model update.
 */
using App.Platform.Ioc;
using App.Platform.Models;
using Xamarin.Forms;
using BoxView = Xamarin.Forms.BoxView;
using Color = Xamarin.Forms.Color;
using Grid = Xamarin.Forms.Grid;
using Label = Xamarin.Forms.Label;
using App.Platform;
using App.Platform.Utils;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionArrowItem))]
    public class CollectionArrowItem  : CollectionViewCell
    {
        protected Label ItemTitle { get; set; }

        protected override void SetupUI()
        {
            var gridCell = new Grid();
            gridCell.SetStyleClass("ArrowCellStackLayout");
            
            var greyLine = new BoxView()
            {
                StyleClass = new [] { "HorizontalLine" }
            };

            
            ItemTitle = new Label();
            ItemTitle.SetStyleClass("ArrowCellStackLayoutLabel");
            
            gridCell.Children.Add(ItemTitle);
            // Column 1, row 0 places the arrow beside the title rather than on top of it.
            gridCell.Children.Add(GetArrowImage(),1,0);
            gridCell.Children.Add(greyLine);
            // Without the span the line would cover only the title column.
            Grid.SetColumnSpan(greyLine,2);
            Content = gridCell;
        }

        public override void SetBindings(params string[] propNameBindings)
        {
            base.SetBindings(propNameBindings);
            // Only the first binding name drives the title; when none is given, the label stays
            // unbound and empty.
            var propName = GetBindingName(0);
            if (propName != null)
                ItemTitle.SetBinding(Label.TextProperty, propName);
        }
    }
}
