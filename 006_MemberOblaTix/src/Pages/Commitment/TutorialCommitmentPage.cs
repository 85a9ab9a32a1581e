/*
 * Adds a translucent welcome overlay to the tutorial. SetupControls builds the overlay,
 * SetupLayout stacks it into the page's absolute layout, and SetImage runs per step: it shows the
 * overlay over a full-bleed background on step 0, and hides it on later steps.
 */
using App.Platform.Ioc;
using App.Platform.Pages.Commitment;
using App.Platform.Services.PreferenceService;
using App.Platform.Utils;
using System;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Commitment
{
    [Provides(typeof(App.Platform.Pages.Commitment.TutorialCommitmentPage))]
    public class TutorialCommitmentPage : App.Platform.Pages.Commitment.TutorialCommitmentPage
    {
        public StackLayout Overlay { get; set; }
        protected override void SetupControls()
        {
            base.SetupControls();

            // Top padding is the safe-area top plus 40, so the heading clears the status area. The
            // background is black at 0.8 alpha.
            Overlay = new StackLayout()
            {
                Padding = new Thickness(20, Resolver.Resolve<IDevice>().SafeArea.Top + 40, 20, 0),
                BackgroundColor = Color.Black.MultiplyAlpha(0.8),
                Children =
                {
                    new Label()
                    {
                        FontSize = 30,
                        Text = "Let's show\nyou around"
                    }
                }
            };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The cast throws unless Content is an AbsoluteLayout. Proportional bounds 0,0,1,1
            // fill the page, and index 1 layers the overlay above the first child.
            var layout = (AbsoluteLayout)Content;
            AbsoluteLayout.SetLayoutFlags(Overlay, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(Overlay, new Rectangle(0, 0, 1, 1));
            layout.Children.Insert(1, Overlay);
        }

        protected override void SetImage()
        {
            MainImage.Source = null;

            if (Index == 0)
            {
                Overlay.IsVisible = true;
                MainImage.Margin = 0;
                MainImage.Aspect = Aspect.AspectFill;
                MainImage.Source = "questionnaire_background";
            }
            else
            {
                Overlay.IsVisible = false;
                base.SetImage();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var inset = Resolver.Resolve<IDevice>().SafeArea;
                    // Uses the safe-area top as the top margin, falling back to 20 when it is 0;
                    // for example, 47 gives 47 and 0 gives 20.
                    MainImage.Margin = new Thickness(0, ((inset.Top > 0) ? inset.Top : 20), 0, 80);
                }
            }
        }
    }
}
