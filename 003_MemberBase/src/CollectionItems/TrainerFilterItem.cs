/*
 * Renders a trainer in a filter list: a circular photo, the name in the second column, and a line
 * spanning both columns. On update the name passes through BaseConfig.ToUpperIfConfigured, and the
 * photo loads through the image cache with a placeholder name. Models that are not a Trainer Index
 * leave the row unchanged.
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
    [Provides(typeof(TrainerFilterItem))]
    public class TrainerFilterItem : CollectionViewCell
    {
        /// <summary>
        /// Inside this class, the name Image refers to this property, not to the Xamarin.Forms
        /// Image type.
        /// </summary>
        protected CircleImage Image { get; set; }
        protected Label NameLabel { get; set; }

        protected override void SetupUI()
        {
            var grid = new Grid().WithStyleClass(BaseLayoutSpecs.TrainerFilterItemContent);
            NameLabel = new Label().WithStyleClass(BaseLayoutSpecs.TrainerFilterItemLabel);
            Image = new CircleImage().WithStyleClass(BaseLayoutSpecs.TrainerFilterItemImage);
            var separator = new BoxView().WithStyleClass(BaseLayoutSpecs.HorizontalLine);
            grid.Children.Add(Image);
            grid.Children.Add(NameLabel, 1, 0);
            grid.Children.Add(separator);
            // Spanning two columns lets the line run under both the photo and the name.
            Grid.SetColumnSpan(separator, 2);
            Content = grid;
        }

        protected override void OnModelUpdated(object model)
        {
            var trainer = model as Index;
            if (trainer != null)
            {
                NameLabel.Text = BaseConfig.ToUpperIfConfigured(trainer.Name);
                // Image?.Url passes null when the trainer has no image object. The second argument
                // names the placeholder image resource.
                Image.SourceFromCache(trainer.Image?.Url, "trainer_profile_image_placeholder");
            }
        }
    }
}
