/*
 * Shows one directory entry as a cell with a full-size image behind a title label. SetupUI builds
 * the grid once and turns highlighting off, and OnModelUpdated fills the title and image when the
 * model is a Show.
 */
using App.Platform;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.Api.Models.Serialize.Directory;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionClubDirectoryItem))]
    public class CollectionClubDirectoryItem : CollectionViewCell
    {
        /// <summary>
        /// These views are created at construction, so SetupUI can style them before placing them
        /// in the layout.
        /// </summary>
        public Image BackImage { get; } = new Image();
        public Label Title { get; } = new Label();

        private Grid _mainLayout;

        protected override void SetupUI()
        {
            ShouldHighLight = false;

            BackImage.Aspect = Aspect.AspectFill;
            Title.SetStyleClass("ClubDirectoryCellItemLabel");

            _mainLayout = new Grid();
            _mainLayout.SetStyleClass("ClubDirectoryCellGridCell");

            var emptyBorder = new ContentView()
            {
                StyleClass = new[] { "ClubDirectoryCellItemBorder" },
                Content = BackImage
            };

            _mainLayout.Children.Add(emptyBorder);
            _mainLayout.Children.Add(Title);

            // The same BackImage instance becomes the content of a second view; a view can have
            // only one parent, so it is moved out of emptyBorder.
            var imageBorder = new ContentView()
            {
                StyleClass = new[] { "ClubDirectoryCellItemBorder" },
                Content = BackImage
            };

            _mainLayout.Children.Add(imageBorder);
            // RaiseChild moves Title to the top of the z-order, so it draws over imageBorder,
            // which was added after it.
            _mainLayout.RaiseChild(Title);

            Content = _mainLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            // Only a Show updates the cell and sets IsVisible to true; any other model leaves the
            // text, image and visibility as they were.
            if (model is Show updatedModel)
            {
                IsVisible = true;
                Title.Text = updatedModel.Title;
                BackImage.SourceFromCache(updatedModel.ImageUrl);
            }
        }
    }
}
