/*
 * A cell that shows one image, loaded from a string model through SourceFromCache at R512
 * resolution.
 */
using App.Platform.Ioc;
using App.Platform.Extensions;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(ImageViewItem))]
    public class ImageViewItem : CollectionViewCell
    {
        private Image _elementImage;

        protected override void SetupUI()
        {
            _elementImage = new Image();
            _elementImage.SetStyleClass("ImageViewItemPicture");
            
            Content = _elementImage;
        }

        protected override void OnModelUpdated(object model)
        {
            // For a model that is not a string, the image keeps its current source.
            if (model is string src)
            {
                _elementImage.SourceFromCache(src, null, ImageResolution.R512);
            }
        }
    }
}
