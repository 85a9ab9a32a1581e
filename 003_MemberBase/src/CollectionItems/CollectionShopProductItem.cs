/*
 * Shows a shop product as a tile built like the category tile, with an added price label. The
 * bordered image and the star's loading layout sit in the first row, and the title and price sit
 * in the second. OnModelUpdated fills name, image, price and starred style from the product model.
 * Tapping the star sends the opposite starred state and flips the local flag and style only when
 * the response reports success.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.Base.Api.Models.Serialize.Service;
using App.Platform.Controls;
using App.Platform.Extensions;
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
using Member.Base.Api.Controllers.Shop;
using App.Platform.Utils;

namespace Member.Base.CollectionItems
{
	[Provides(typeof(CollectionShopProductItem))]
	public class CollectionShopProductItem : App.Platform.CollectionViewCell
	{
		private Grid _mainLayout;

		public Image BackImage { get; set; } = new Image();
        public Button StarButton { get; set; }
        public EscapeTitleLabel Title { get; } = new EscapeTitleLabel();
		public LoadingStackLayout LoadingLayout { get; set; }
		public Label Price { get; } = new Label();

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

            this._mainLayout = new Grid()
				.SetClass("ShopProductItemGrid");


            _mainLayout.Children.Add(new ContentView
            {
                StyleClass = new List<string> { "ShopProductItemBorder" },
                Content = BackImage
            });

            // The star layout is added after the bordered image at the same cell 0,0, so it is
            // drawn above the image.
            _mainLayout.Children.Add(LoadingLayout);

			// Title and price are both placed at column 0, row 1, so they share that cell.
			_mainLayout.Children.Add(Title, 0, 1);
			_mainLayout.Children.Add(Price, 0, 1);

			this.Content = this._mainLayout;
		}

		protected override void OnModelUpdated(object model)
		{
			base.OnModelUpdated(model);

			// Only product models update the tile; other models leave the previous content.
			if (model is Api.Models.Serialize.ContentProviderProduct.Index product)
			{
				this.Title.Text = product.Name?.ToUpper();
				this.BackImage.SourceFromCache(product.LogoUrl);
				this.Price.Text = product.Price.PrettyPrice1();
                this.StarButton.SetClass(product.Starred ? "CollectionViewButtonStarred" : "CollectionViewButtonUnStarred");
            }

        }

        /// <summary>
        /// The request asks for the opposite of Starred; the model flag and button style flip only
        /// after a success status, so a failed request leaves both as they were.
        /// </summary>
        protected async void OnStarClicked()
        {
            var model = Model as Api.Models.Serialize.ContentProviderProduct.Index;

            if (model != null)
            {
                var isSuccess = (await LoadingLayout.WaitFor(
                      new StarsController().StarContentProviderProduct(model.Id, !model.Starred)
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
