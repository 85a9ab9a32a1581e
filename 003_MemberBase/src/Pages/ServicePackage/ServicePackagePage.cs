/*
 * Detail and purchase page for one product, which is a service package, a top-up product or a
 * bundle depending on which model is set. A caller sets TopupModel or BundleModel directly, or
 * sets ModelId so LoadPageAsync fetches the service package. OnPageLoaded fills the labels from
 * whichever model is set, checking Model first, then TopupModel, then BundleModel. The buy button
 * hands a model to PurchaseService, checking TopupModel first, then Model, then BundleModel, and
 * after a completed order pops back to a booking, schedule or package list page. Reappearing calls
 * the base ReloadContent.
 */
using Member.Base.Api.Controllers.Services;
using System;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Pages;
using App.Platform.Utils;
using App.Platform.Views;
using Member.Base.Api.Models;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Api.Models.ServicePackages.Show;
using Member.Base.Api.Models.Serialize.TopupProduct;
using Member.Base.Pages.Schedule;
using Member.Base.Pages.Trainers;
using Member.Base.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using Brasalia.Core.Api;
using App.Platform.Ioc;
using Member.Base.Api.Models.Serialize.Bundle;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(ServicePackagePage))]
    public class ServicePackagePage : AsyncContentPageWithIntent<EmptyIntent>
    {
        protected Image ServiceImage { get; set; }

        /// <summary>
        /// Id used to fetch the service package when no top-up or bundle model is given.
        /// </summary>
        public long ModelId { get; set; }

        public bool Subscribable { get; set; }

        public PaymentProvider MainPaymentProvider { get; set; }

        /// <summary>
        /// Filled by LoadPageAsync from the service package response.
        /// </summary>
        public Show Model { get; set; }

        public Member.Base.Api.Models.Serialize.TopupProduct.Index TopupModel { get; set; }

        public Member.Base.Api.Models.Serialize.Bundle.Index BundleModel { get; set; }

        public Label TitleLabel { get; set; }

        public Label DescriptionLabel { get; set; }

        public Label ExpirationLabel { get; set; }

        public Label PriceValueLabel { get; set; }

        public Label PriceTitleLabel { get; set; }

        public Button BuyButton { get; set; }

        public LoadingStackLayout BuyButtonLayout { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            ServiceImage = new Image { Aspect = Aspect.AspectFill };
            ServiceImage.SetStyleClass("PreviewImage");
            // The club's default cover is shown until a loaded package replaces it with its logo.
            ServiceImage.SourceFromCache(BasePreferences.CurrentClubSettings?.TrainerDefaultCoverWallUrl);

            TitleLabel = new Label();
            TitleLabel.SetStyleClass("TitleLabelStyle");

            ExpirationLabel = new Label();
            ExpirationLabel.SetStyleClass("ExpirationLabel");

            DescriptionLabel = new Label();
            DescriptionLabel.SetStyleClass("DescriptionLabelStyle");

            PriceTitleLabel = new Label();
            PriceValueLabel = new Label();
            PriceValueLabel.SetStyleClass("PriceValueLabel");

            PriceValueLabel.SetStyleClass("PriceValueLabel");
            DescriptionLabel.SetStyleClass("DescriptionLabelStyle");

            BuyButton = new Button {
                StyleClass = new [] { "BottomLayoutButton" },
                Text = Localization.ServicePackagePage.BuyButtonTitle,
                Command = new AsyncCommand(async() => await BuyServicePackage())
            };

            // Wraps the buy button so IsLoading can show that a purchase is running.
            BuyButtonLayout = new LoadingStackLayout {
                StyleClass = new [] { "StackBottomLayout" },
                Children = { BuyButton }
            };
        }

        protected async Task BuyServicePackage()
        {
            // Loading stays on while the purchase call is awaited.
            BuyButtonLayout.IsLoading = true;

            var purchaseService = Resolver.Resolve<PurchaseService>();

            // The payment provider set on the page is handed to the resolved service before any
            // purchase.
            purchaseService.MainPaymentProvider = MainPaymentProvider;

            PurchaseResult result = null;

            // Only one purchase is made: TopupModel wins over Model, which wins over BundleModel.
            if (TopupModel != null)
                result = await purchaseService.PurchaseTopupProduct(TopupModel, 1);

            else if (Model != null)
                result = await purchaseService.PurchaseServicePackageProduct(Model);

            else if (BundleModel != null) 
                result = await purchaseService.PurchaseBundleProduct(BundleModel);

            BuyButtonLayout.IsLoading = false;

            // Navigation happens only when an order came back; with no model set the result stays
            // null and the page stays open.
            if (result?.Order != null)
                await NavigationService.PopToAsync(page => page is BookTimeslotPage || page is BookingTrainerPage || page is OccurrencePage || page is ClubSchedulePage || page is BaseServicePackagesPage, true, true);
        }

        protected override void SetupLayout()
        {
            DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // The image row is 16:9 to the screen width in device-independent units, e.g. 1080 px
            // at density 3 is 360 dp wide, giving a 202.5 dp row.
            double heightInDp = mainDisplayInfo.Width / mainDisplayInfo.Density / 16 * 9;

            var grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = heightInDp},
                    new RowDefinition {Height = GridLength.Star},
                    new RowDefinition {Height = GridLength.Auto}
                }
            };

            grid.SetStyleClass("PageLayout");

            var labelsLayout = new StackLayout {
                StyleClass = new [] { "StackLayoutLabelsLayout" },
                Children = { 
                    TitleLabel,
                    ExpirationLabel,
                    PriceValueLabel,
                    new ContentView { StyleClass = new [] { "Separator" } },
                    new ScrollView { Content = DescriptionLabel },
                }
            };

            // The image goes to row 0, column 0; the labels fill the star row and the buy button
            // sits in the auto-height bottom row.
            grid.Children.Add(ServiceImage);
            grid.Children.Add(labelsLayout, 0, 1);
            grid.Children.Add(BuyButtonLayout, 0, 2);

            Content = grid;
        }

        protected override async Task LoadPageAsync()
        {
            if (TopupModel == null && BundleModel == null)
            {
                // Only a service package is fetched; top-ups and bundles are expected to be set on
                // the page already.
                var servicePackageResponse = await new ServicePackagesController().ShowAsync(ModelId, null).ConfigureAwait(false);

                Model = servicePackageResponse.Data.ServicePackage;
            }
        }

        protected override void OnPageReappearing()
        {
            base.ReloadContent();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            if (Model != null)
            {
                // Model is checked first, so a page with a loaded package ignores TopupModel and
                // BundleModel for display.
                ShowPackage();

                ServiceImage.SourceFromCache(Model.LogoUrl, BasePreferences.CurrentClubSettings?.TrainerDefaultCoverWallUrl);

                // A video, when present, is added to row 0 after the image so it is layered over
                // it, with the package image as thumbnail.
                if (!string.IsNullOrEmpty(Model?.Video?.FileUrl) && Content is Grid grid)
                {
                    grid.Children.Add(new SmartVideoView
                    {
                        ThumbnailUrl = Model.ServicePackageImageUrl,
                        Url = Model.Video.FileUrl
                    }, 0, 0);
                }
            }
            else if (TopupModel != null)
            {
                ShowTopup();
            }
            else if (BundleModel !=  null)
            {
                ShowBundle();
            }
        }

        private void ShowPackage()
        {
            if (Model.Subscribable)
            {
                BuyButton.Text = Localization.ServicePackagePage.SubscribeButtonTitle;
            }

            TitleLabel.Text = BaseConfig.ToUpperIfConfigured(Model.Name);

            // A null description becomes empty before HTML entities are expanded.
            DescriptionLabel.Text = HtmlUtility.ExpandHtmlEntities(Model.Description ?? "");

            if (Model.Expirable)
            {
                ExpirationLabel.IsVisible = true;

                // Unknown period types give no suffix; e.g. ExpiresIn 3 with Month yields the
                // title, a colon, 3 and the months suffix.
                var expiresPeriod = Model.ExpiresPeriodType switch
                {
                    ExpiresPeriodTypeEnum.Month => Localization.ServicePackagePage.ExpirationMonthsSuffix,
                    ExpiresPeriodTypeEnum.Week => Localization.ServicePackagePage.ExpirationWeeksSuffix,
                    ExpiresPeriodTypeEnum.Day => Localization.ServicePackagePage.ExpirationDaysSuffix,
                    _ => string.Empty,
                };

                ExpirationLabel.Text = $"{Localization.ServicePackagePage.ExpirationLabelTitle}: {Model.ExpiresIn} {expiresPeriod}";
            }
            else
            {
                ExpirationLabel.IsVisible = false;
            }

            PriceTitleLabel.Text = Localization.ServicePackagePage.PriceLabelTitle;
            // A custom price takes precedence over the list price; with neither, the label text is
            // null.
            PriceValueLabel.Text = Model.CustomPrice != null ? Model.CustomPrice.PrettyPrice1() : Model.Price?.PrettyPrice1();
        }

        /// <summary>
        /// Top-ups have no expiry, and the description label is left untouched.
        /// </summary>
        private void ShowTopup()
        {
            TitleLabel.Text = BaseConfig.ToUpperIfConfigured(TopupModel.Name);

            ExpirationLabel.IsVisible = false;

            PriceTitleLabel.Text = Localization.ServicePackagePage.PriceLabelTitle;
            PriceValueLabel.Text = TopupModel.Price.PrettyPrice1();
        }

        private void ShowBundle()
        {
            TitleLabel.Text = BaseConfig.ToUpperIfConfigured(BundleModel.Name);
            DescriptionLabel.Text = HtmlUtility.ExpandHtmlEntities(BundleModel.Description ?? "");
            ExpirationLabel.IsVisible = false;
            PriceTitleLabel.Text = Localization.ServicePackagePage.PriceLabelTitle;
            // A bundle's price is taken from its Cost.
            PriceValueLabel.Text = BundleModel.Cost.PrettyPrice1();
        }
    }
}
