/*
 * Renders one trainer row in three columns: a circular photo, the trainer's name and an arrow,
 * with a horizontal line spanning all three. On a model update the name is shown unchanged, with
 * no upper-casing, and the photo is loaded through the image cache together with a named
 * placeholder image.
 */
using App.Platform;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Trainer;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionTrainerCell))]
    public class CollectionTrainerCell : CollectionViewCell
    {
        protected Grid LayoutCell { get; set; }

        protected Image TrainerImage { get; set; }

        protected ExtendedLabel TrainerName { get; set; }

        protected override void SetupUI()
        {
            LayoutCell = new Grid();
            TrainerName = new ExtendedLabel().WithStyleClass(BaseLayoutSpecs.CollectionTrainerCellTitle);
            TrainerImage = new CircleImage().WithStyleClass(BaseLayoutSpecs.CollectionTrainerCellImage);
            var boxView = new BoxView().WithStyleClass(BaseLayoutSpecs.HorizontalLine);
            LayoutCell.WithStyleClass(BaseLayoutSpecs.CollectionTrainerCellContent);
            LayoutCell.Children.Add(TrainerImage);
            LayoutCell.Children.Add(TrainerName, 1, 0);
            LayoutCell.Children.Add(GetArrowImage(), 2, 0);
            LayoutCell.Children.Add(boxView);

            // Spanning three columns lets the line run under the photo, the name and the arrow.
            Grid.SetColumnSpan(boxView, 3);
            Content = LayoutCell;
        }

        protected override void OnModelUpdated(object model)
        {
            var trainer = model as Index;
            // Models that are not a Trainer Index leave the row's text and image unchanged.
            if (trainer != null)
            {
                TrainerName.Text = trainer.Name;
                // Image?.Url passes null when the trainer has no image object. The second argument
                // names the placeholder image resource.
                TrainerImage.SourceFromCache(trainer.Image?.Url, "trainer_profile_image_placeholder");
            }
        }
    }
}
