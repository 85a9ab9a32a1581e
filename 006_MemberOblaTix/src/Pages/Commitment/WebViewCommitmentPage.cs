using App.Platform.Ioc;
using App.Platform.Pages.Commitment;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Commitment
{
    [Provides(typeof(App.Platform.Pages.Commitment.WebViewCommitmentPage))]
    public class WebViewCommitmentPage : App.Platform.Pages.Commitment.WebViewCommitmentPage
    {
        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Replaces the LogoImage with a StackLayout containing an Image
            var parent = LogoImage.Parent as Layout<View>;
            var index = parent.Children.IndexOf(LogoImage);
            parent.Children.Remove(LogoImage);
            parent.Children.Insert(index, new StackLayout()
            {
                StyleClass = new[] { "CommitmentLogoHolder" },
                Children =
                {
                    new Xamarin.Forms.Image()
                    {
                        StyleClass = new[] { "CommitmentLogoHolderImage" },
                    }
                }
            });
        }
    }
}
