/*
 * Shows one image full screen on a black page with no navigation bar, with a back button that pops
 * the page and pinch and pan gestures to zoom and move the image. SetupControls builds the
 * controls and gesture handlers, SetupLayout stacks the image and button in one grid, and
 * OnIntentSet loads the image into the control SetupControls created. OnSizeAllocated works out
 * _minScale from the page and image sizes, and the pan handler uses it to decide when to
 * re-center.
 */
using App.Platform.Commands;
using App.Platform.Effects;
using App.Platform.Extensions;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Pages.Common
{
    [Provides(typeof(FullScreenImagePage))]
    public class FullScreenImagePage : BaseAsyncContentPageWithIntent<object>
    {
        Image _image;
        private Button _backButton;
        /// <summary>
        /// Per-update scale change in the pinch handler, reset when a pinch starts and ends.
        /// </summary>
        private float _delta;
        private Grid _gridContent;
        private double _width;
        private double _height;
        /// <summary>
        /// Resting zoom chosen by OnSizeAllocated; a pan that ends at exactly this scale snaps the
        /// image back to center.
        /// </summary>
        private double _minScale;

        public FullScreenImagePage()
        {
            BackgroundColor = Color.Black;
            Effects.Add(new OrientationEffect());
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Effects.Clear();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            HideNavigationBar();

            _gridContent = new Grid();
            _backButton = new Button
            {
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 40, 0, 0) : new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Command = new AsyncCommand(() => NavigationService.PopAsync())
            };
            AppLayout.SetTintColor(_backButton, Color.White);
            AppLayout.SetBackgroundImage(_backButton, "BackButton.svg");

            _image = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Handle pan gesture
            double deltaX = 0;
            // The pan recognizer reports totals since the gesture began, so these keep the last
            // totals seen and each update applies only the difference.
            double deltaY = 0;
            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += (sender, args) =>
            {
                switch (args.StatusType)
                {
                    case GestureStatus.Running:
                        if (args.TotalX != 0)
                            _image.TranslationX = _image.TranslationX + (args.TotalX - deltaX);

                        if (args.TotalY != 0)
                            _image.TranslationY = _image.TranslationY + (args.TotalY - deltaY);
                        deltaX = args.TotalX;
                        deltaY = args.TotalY;
                        break;
                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        deltaX = 0;
                        deltaY = 0;
                        // When a pan ends at the resting scale, the offset is cleared so the image
                        // returns to center.
                        if (_image.Scale == _minScale)
                        {
                            _image.TranslationX = 0;
                            _image.TranslationY = 0;
                        }

                        break;
                }
            };

            // Handle pinch gesture
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += (sender, args) =>
            {
                switch (args.Status)
                {
                    case GestureStatus.Started:
                        _delta = 0.0f;
                        break;
                    case GestureStatus.Running:

                        // Holds the shrink of this update only, so a Scale of 1.1 sets _delta to -0.1
                        // and grows the image by 0.1 per event.
                        _delta = (float)(1 - args.Scale);

                        // Adds the pinch's growth to the current scale: at 2 with args.Scale 1.1
                        // this gives 2.1.
                        double newScale = _image.Scale - _delta;

                        // Results between 1 and 5 are applied, anything from 5 up is capped at 5,
                        // and a result of 1 or less leaves the scale unchanged.
                        if (newScale > 1 && newScale < 5)
                            _image.Scale = newScale;
                        else if (newScale >= 5)
                            _image.Scale = 5;

                        break;
                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        _delta = 0.0f;
                        break;
                }
            };

            // The recognizers sit on the grid, not the image, so a pinch or pan anywhere on the
            // page acts on the image.
            _gridContent.GestureRecognizers.Add(pinchGesture);
            _gridContent.GestureRecognizers.Add(panGesture);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            _gridContent.Children.Add(_image);
            _gridContent.Children.Add(_backButton);

            Content = _gridContent;
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();
            // An ImageSource intent is used directly and a string is loaded as a URI through the
            // cache at original resolution; any other intent sets no source.
            switch (Intent)
            {
                case ImageSource source:
                    _image.Source = source;
                    break;
                case string uri:
                    _image.SourceFromCache(uri, null, ImageResolution.Original);
                    break;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Only a change in page size resets the zoom, so repeated layout passes at the same
            // size keep the user's zoom and offset.
            if (_width == width && _height == height) return;

            _width = width;
            _height = height;

            // An image width of 1 or less is treated as not yet measured, and the scale is left
            // alone.
            if (_image.Width <= 1) return;

            // In landscape the image is zoomed to fill one side: on an 800 by 400 page a 300 by
            // 400 image gets 800 / 300, about 2.67, and a 400 by 200 image gets 400 / 200 = 2. In
            // portrait the scale is 1.
            _minScale = _width > _height ? (_image.Width < _image.Height ? _width / _image.Width : _height / _image.Height) : 1;

            _image.Scale = _minScale;
            _image.TranslationX = 0;
            _image.TranslationY = 0;
        }


    }
}
