/*
 * Shows a tag as a tile, with a title label over the tag image in the grid's single cell.
 * Rebinding to a tag model sets the name and loads the image from cache; other models leave the
 * tile unchanged.
 */
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform;
using App.Platform.Pages;
using App.Platform.Utils;
using App.Platform.ViewModels;
using App.Platform.ViewModels.Base;
using App.Platform.Views;
using Brasalia.Core.Api;
using Member.Base.Api.Models;
using Brasalia.Core.Api.Models.Serialize.Location;
using Member.Base.Api.Models.Serialize.Occurrence;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Member.Base.Views;
using System;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionTagCell))]
    public class CollectionTagCell : App.Platform.CollectionViewCell
    {
        protected Grid LayoutCell;
        protected Image TagImage;
        private EscapeTitleLabel _title;

        protected override void SetupUI()
        {
            this.LayoutCell = new Grid()
                   .SetClass("CollectionTagCellContent");
            this.TagImage = new Image()
                .SetClass("CollectionTagCellTagImage");
            this._title = new EscapeTitleLabel();
            // Both children go into the grid's default cell, and the title is added second so it
            // is drawn over the image.
            LayoutCell.Children.Add(TagImage);
            LayoutCell.Children.Add(this._title);
            this.Content = LayoutCell;
        }

        /// <summary>
        /// No base call is made here, so only the title text and image source change when a tag
        /// model is bound.
        /// </summary>
        protected override void OnModelUpdated(object model)
        {
            if (model is Brasalia.Core.Api.Models.Serialize.Tag.Index tagCategory)
            {
                this._title.Text = tagCategory.Name;
                this.TagImage.SourceFromCache(tagCategory.TagImageUrl);
            }

        }
    }
}
