/*
 * Tutorial slideshow shown before the EULA is accepted. The constructor picks the image set whose
 * configured ratio is closest to the screen's height-to-width ratio. Index marks the current
 * slide: OnNext advances it, blinks the content and redraws, and stepping past the last slide
 * calls AcceptEula, as Close does at once. The bottom bar has one Continue or Finish button on the
 * first and last slides, and Close and Next with a separator on middle slides. _isBusy stops taps
 * from overlapping a step.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.Pages.Commitment
{
    [Provides(typeof(TutorialCommitmentPage))]
    public class TutorialCommitmentPage : BaseCommitmentPage
    {
        private string[]? _asset;
        /// <summary>
        /// True while OnNext is running, so repeated taps and Close are ignored until the blink
        /// finishes.
        /// </summary>
        private bool _isBusy;

        public Button CloseButton { get; set; }
        public Button NextButton { get; set; }
        public Button ContinueButton { get; set; }
        public ContentView BottomSeparator { get; set; }
        public AbsoluteLayout BottomLayout { get; set; }
        public Image MainImage { get; set; }

        protected int Index { get; set; }

        /// <summary>
        /// Zero when no asset set was chosen.
        /// </summary>
        protected int Count => _asset?.Length ?? 0;

        public TutorialCommitmentPage()
        {
            // Example: a 2340 by 1080 display gives about 2.17; against entries of 1.78 and 2.16
            // the differences are 0.39 and 0.01, so the 2.16 set is chosen.
            var ratio = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Width;
            var ratios = GlobalConfig.TutorialAssets.Select(x => new
            {
                RatioDiff = Math.Abs(x.Ratio - ratio),
                x.Asset,
            });
            // Min throws if TutorialAssets is empty.
            var minRatioDiff = ratios.Min(x => x.RatioDiff);
            // Finds the first entry at the minimum difference, so a tie goes to the earlier entry.
            _asset = ratios.First(x => Math.Abs(x.RatioDiff - minRatioDiff) <= double.Epsilon).Asset;
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            BottomLayout = new AbsoluteLayout { StyleClass = new[] { "AbsoluteBottomLayout" } };
            BottomSeparator = new ContentView { StyleClass = new[] { "Separator" } };
            CloseButton = new Button { StyleClass = new[] { "CloseButton", "BottomLayoutButton" }, Command = new Command(OnClose), Text = Localization.Close.ToUpper() };
            NextButton = new Button { StyleClass = new[] { "BottomLayoutButton" }, Command = new Command(OnNext), Text = Localization.CommitmentPage.Next.ToUpper() };
            ContinueButton = new Button { StyleClass = new[] { "BottomLayoutButton" }, Command = new Command(OnNext) };
            MainImage = new Image();
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            HideNavigationBar();

            var layout = new AbsoluteLayout();
            BottomLayout.Children.Add(CloseButton);
            BottomLayout.Children.Add(NextButton);
            BottomLayout.Children.Add(ContinueButton);
            BottomLayout.Children.Add(BottomSeparator);

            const AbsoluteLayoutFlags layoutFlags = AbsoluteLayoutFlags.All;

            AbsoluteLayout.SetLayoutFlags(CloseButton, layoutFlags);
            // Close fills the left half and Next the right half, while Continue covers the whole
            // bar.
            AbsoluteLayout.SetLayoutBounds(CloseButton, new Rectangle(0, 0, 0.5, 1));
            AbsoluteLayout.SetLayoutFlags(NextButton, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(NextButton, new Rectangle(1, 0, 0.5, 1));
            AbsoluteLayout.SetLayoutFlags(ContinueButton, layoutFlags);
            AbsoluteLayout.SetLayoutBounds(ContinueButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(BottomSeparator, AbsoluteLayoutFlags.HeightProportional | AbsoluteLayoutFlags.PositionProportional);
            // The separator is 2 units wide, centred horizontally, at full bar height.
            AbsoluteLayout.SetLayoutBounds(BottomSeparator, new Rectangle(0.5, 0, 2, 1));

            layout.Children.Add(MainImage, new(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            // The bar sits at the bottom with full width and a fixed height of 80 units.
            layout.Children.Add(BottomLayout, new(0, 1, 1, 80), AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.PositionProportional);

            Content = layout;
            // The first slide is drawn on a later main-thread pass, after the layout is assigned.
            Device.BeginInvokeOnMainThread(UpdateContent);
        }

        protected void UpdateContent()
        {
            UpdateBottomButtonsLayout();
            // The bounds check skips drawing when Index has passed the end.
            if (Index >= 0 && Index < Count && GlobalConfig.TutorialAssets != null)
            {
                MainImage.BatchBegin();
                SetImage();
                MainImage.BatchCommit();
            }
        }

        protected virtual void SetImage()
        {
            // The bottom margin of 80 matches the bar height, so the image ends above the bar.
            MainImage.Margin = new(0, 0, 0, 80);
            MainImage.Aspect = Aspect.Fill;
            MainImage.Source = ResourceHelper.FromAssembly(_asset[Index]);
        }

        protected void UpdateBottomButtonsLayout()
        {
            // Example with three slides: index 0 shows Continue, index 1 shows Close and Next, and
            // index 2 shows Finish. A single slide shows Continue, because index 0 is checked
            // first.
            var isCenter = Index > 0 && Index < Count - 1;
            ContinueButton.Text = (Index == 0 ? Localization.Continue : Localization.Finish).ToUpper();
            ContinueButton.IsVisible = !isCenter;
            CloseButton.IsVisible = isCenter;
            NextButton.IsVisible = isCenter;
            BottomSeparator.IsVisible = isCenter;
        }

        /// <summary>
        /// Disables the content and fades it from full to half opacity and back over 1000 ms,
        /// enabling it again at the end. The 500 ms delay returns at the darkest point, so the
        /// caller changes the image while it is faded.
        /// </summary>
        protected virtual Task BlinkContent()
        {
            Content.IsEnabled = false;
            var animation = new Animation();
            animation.Add(0, 0.5, new(v => Content.Opacity = v, 1, 0.5));
            animation.Add(0.5, 1, new(v => Content.Opacity = v, 0.5, 1));
            animation.Commit(BottomLayout, "bottomAnim", 16, 1000, Easing.CubicInOut, (d, b) => Content.IsEnabled = true);
            return Task.Delay(500);
        }

        protected async void OnNext()
        {
            if (_isBusy)
            {
                return;
            }
            _isBusy = true;
            try
            {
                // Example with three slides: pressing on index 2 makes it 3, which equals Count,
                // so the EULA is accepted and nothing is redrawn.
                if (++Index == Count)
                {
                    AcceptEula();
                    return;
                }
                await BlinkContent();
                Device.BeginInvokeOnMainThread(UpdateContent);
            }
            finally
            {
                _isBusy = false;
            }
        }

        protected void OnClose()
        {
            if (_isBusy)
            {
                return;
            }
            // Close accepts the EULA straight away from any slide, unless a step is in progress.
            AcceptEula();
        }
    }
}
