/*
 * Builds a trainer cell in code and fills it from the bound trainer model. The cell is a grid
 * holding the trainer's image with a short name label on top. SetupUI creates the controls once,
 * and OnModelUpdated refreshes them each time a new model arrives.
 */
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Services;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Trainer;
using Index = Member.Base.Api.Models.Serialize.Trainer.Index;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Member.Base.CollectionItems.Frame1 {
    public class CollectionTrainerItem : CollectionTrainerCell {

        protected override void SetupUI() {
            // Create Layout and Controls
            this.LayoutCell = new Grid();
            this.TrainerName = new ExtendedLabel();

            this.LayoutCell.SetStyleClass("CollectionTrainerCellContent");
            this.TrainerImage = new Image();
            this.TrainerImage.SetStyleClass("CollectionTrainerCellImage");
            this.TrainerName.Padding = 5;
            this.TrainerName.SetStyleClass("TrainerNameLabel");
           

            // Put universal UI
            this.LayoutCell.Children.Add(this.TrainerImage);
            this.LayoutCell.Children.Add(this.TrainerName);


            this.Content = this.LayoutCell;
        }

        protected override void OnModelUpdated(object model) {
            // Ignores any model that is not a trainer index or has an id of 0 or less, so the
            // previous text and image stay in place.
            if (model is Index trainer && trainer.Id > 0) {

                // Shows only the first word; for example, "Sam Lee" becomes "Sam".
                this.TrainerName.Text = trainer.Name.Split(' ').FirstOrDefault();
                // A null image yields a null URL through ?., so the cache call gets only the
                // placeholder name to work with.
                this.TrainerImage.SourceFromCache(trainer.Image?.Url, "trainer_profile_image_placeholder",
                    ImageResolution.Regular);
            }
        }
    }

}
