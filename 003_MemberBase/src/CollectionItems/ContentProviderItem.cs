/*
 * Renders a content provider tile: a background image with an escaped title, both in the grid's
 * first cell. When the model is a club Lookup, its Title and ImageUrl are applied, and the image
 * is loaded through the cache with no placeholder argument. Other model types leave the tile
 * unchanged.
 */
using App.Platform.Extensions;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Club;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(ContentProviderItem))]
    public class ContentProviderItem : CollectionViewCell
    {
        protected Grid LayoutCell { get; set; }
        protected Image BackgroundImage { get; set; }
        protected EscapeTitleLabel TitleLabel { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            LayoutCell = new Grid().WithStyleClass(BaseLayoutSpecs.ContentProviderItemContent);
            BackgroundImage = new Image().WithStyleClass(BaseLayoutSpecs.ContentProviderItemImage);
            TitleLabel = new EscapeTitleLabel();

            // Both children go to cell 0,0. Adding the image first keeps it behind the title.
            LayoutCell.Children.Add(BackgroundImage);
            LayoutCell.Children.Add(TitleLabel);

            Content = LayoutCell;
        }

        protected override void OnModelUpdated(object model)
        {
            var lookup = model as Lookup;
            if (lookup != null)
            {
                TitleLabel.Text = lookup.Title;
                BackgroundImage.SourceFromCache(lookup.ImageUrl);
            }
        }
    }
}
