/*
 * Presents a commitment as swipeable images taken from the intent's ImageUrls, with cancel and OK
 * buttons in a grid over the bottom of the carousel. The grid stays hidden until the member
 * reaches the last slide. OnIntentSet shows it at once when there is a single image, and the
 * carousel's position command shows it on the last position and hides it elsewhere. Each time the
 * page appears, the grid's bottom padding is set to the iOS safe-area inset.
 */
#region

using Xamarin.Forms;
using App.Platform.CollectionItems;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

#endregion

namespace App.Platform.Pages.Commitment
{
    [Ioc.Provides(typeof(ImageSlidesCommitmentPage))]
    public class ImageSlidesCommitmentPage : BaseCommitmentPage
    {
        #region Variables

        private Grid _buttonsGrid;

        #endregion

        #region Properties

        public CarouselView Carousel { get; set; }

        #endregion

        #region Methods

        protected override void SetupControls()
        {
            base.SetupControls();

            ((Button) DeclineButton).Text = Localization.Cancel.ToUpper();
            ((Button) AcceptButton).Text  = Localization.CommitmentPage.Ok.ToUpper();

            Carousel = new CarouselView
            {
                ItemTemplate               = new DataTemplate(Resolver.Resolve<ImageViewItem>),
                Loop                       = false,
                PositionChangedCommand     = new Command(OnItemAppearing),
            };
        }

        protected override void SetupLayout()
        {
            _buttonsGrid = new Grid
            {
                IsVisible  = false,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 60,
            };

            // SwapButtons swaps columns 0 and 1; when it is true, decline sits on the left.
            _buttonsGrid.Children.Add(
                DeclineButton,
                SwapButtons ? 0 : 1, 0);

            _buttonsGrid.Children.Add(
                AcceptButton,
                SwapButtons ? 1 : 0, 0);


            // Both children share the grid's only cell, so the button grid overlays the carousel,
            // and EndAndExpand keeps it at the bottom.
            Content = new Grid
            {
                Children =
                {
                    Carousel,
                    _buttonsGrid,
                }
            };
        }

        protected override void OnIntentSet()
        {
            // This does not call base.OnIntentSet, unlike the other commitment pages.
            Carousel.ItemsSource = Intent.ImageUrls;
            _buttonsGrid.IsVisible = Intent.ImageUrls.Length == 1;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var safeAreaInsets = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();

            _buttonsGrid.Padding =
                new Thickness(0, 0, 0, safeAreaInsets.Bottom);
        }

        private void OnItemAppearing(object obj)
        {
            // For example, with 3 images the buttons show only at Position 2, and swiping back to
            // Position 1 hides them again.
            _buttonsGrid.IsVisible = Carousel.Position == Intent.ImageUrls.Length - 1;
        }

        #endregion
    }
}
