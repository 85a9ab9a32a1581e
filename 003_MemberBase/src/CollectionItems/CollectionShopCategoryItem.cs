/*
 * Shows a shop category as a tile: a bordered background image with the upper-cased name over it,
 * and a star button wrapped in a loading layout. OnModelUpdated sets the name, image and starred
 * style from the category model. Tapping the star sends the opposite starred state through
 * LoadingLayout.WaitFor to the stars controller. The local flag and button style flip only when
 * the response reports success.
 */
using System;
using System.Collections.Generic;
using App.Platform.Controls;
using App.Platform.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Api.Models.Serialize.Location;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Member.Base.Api.Controllers.Tags;
using App.Platform.Ioc;
using App.Platform.Views;
using Member.Base.Views;
using App.Platform.Pages;
using Member.Base.Api.Models;
using App.Platform;
using Brasalia.Core.Api;
using Member.Base.Api.Models.Stars.Touch;
using Member.Base.Api.Models.Serialize.ContentProviderProduct;
using Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using App.Platform.Utils;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionShopCategoryItem))]
    public class CollectionShopCategoryItem : App.Platform.CollectionViewCell
    {
        private Grid _mainLayout;

        public Image BackImage { get; } = new Image();
        public Button StarButton { get; set; }
        public Member.Base.Views.EscapeTitleLabel Title { get; } = new Member.Base.Views.EscapeTitleLabel();
        public LoadingStackLayout LoadingLayout { get; set; }

        protected override void SetupUI()
        {
            BackImage.Aspect = Aspect.AspectFill;

            StarButton = new Button
            {

                Command = new Command(OnStarClicked),

            }.SetClass("CollectionViewButtonUnStarred");

            LoadingLayout = new LoadingStackLayout
            {

                Children = {
                          StarButton,
                }
            }.SetClass("ShopCategoryIteLoadingLayout");

            // The three children are added with no row or column, so they share the grid's default
            // cell, and the star layout, added last, is drawn on top.
            this._mainLayout = new Grid
            {
                Children =
            {


                new ContentView
                {
                    StyleClass = new List<string>{"ShopCategoryItemBorder" },
                    Content = BackImage
                },

                Title,
                LoadingLayout



            }
            }.SetClass("ShopCategoryItemGrid");

            this.Content = this._mainLayout;
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            // Only category models update the tile; any other model leaves the previous content.
            if (model is Brasalia.Core.Api.Models.Serialize.ContentProviderCategory.Index collection)
            {
                // The null-conditional call leaves the title null for a category without a name
                // instead of throwing.
                this.Title.Text = collection.Name?.ToUpper();
                this.BackImage.SourceFromCache(collection.LogoUrl);
                this.StarButton.SetClass(collection.Starred ? "CollectionViewButtonStarred" : "CollectionViewButtonUnStarred");

            }

        }

        /// <summary>
        /// Each tap requests the opposite of the current Starred value; the model flag and button
        /// style change only after a success status, so a failed request leaves both unchanged.
        /// </summary>
        protected async void OnStarClicked()
        {
            var model = Model as Brasalia.Core.Api.Models.Serialize.ContentProviderCategory.Index;

            if (model != null)
            {
              var isSuccess =   (await LoadingLayout.WaitFor(
                      new StarsController().StarContentProviderCategory(model.Id, !model.Starred)
                  )).IsSuccessStatusCode;

                if (isSuccess)
                {
                    model.Starred = !model.Starred;
                    StarButton.SetClass(model.Starred ? "CollectionViewButtonStarred" : "CollectionViewButtonUnStarred");
                  
                } 
            }
        
        }

    }
}
