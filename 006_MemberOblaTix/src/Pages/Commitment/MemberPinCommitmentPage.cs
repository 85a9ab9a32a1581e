/*
 * Reworks the member PIN commitment page's layout after the base class builds it. The original
 * LogoImage is taken out and a styled holder StackLayout, wrapping an unsourced Image, goes into
 * the same slot.
 */
using App.Platform.Ioc;
using App.Platform.Pages.Commitment;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Commitment
{
    [Provides(typeof(App.Platform.Pages.Commitment.MemberPinCommitmentPage))]
    public class MemberPinCommitmentPage : App.Platform.Pages.Commitment.MemberPinCommitmentPage
    {
        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Replaces the LogoImage with a StackLayout containing an Image
            var parent = LogoImage.Parent as Layout<View>;
            // The old position is read first so Insert can put the holder exactly where the logo
            // was. The as-cast needs a Layout<View> parent.
            var index = parent.Children.IndexOf(LogoImage);
            parent.Children.Remove(LogoImage);
            parent.Children.Insert(index, new StackLayout()
            {
                StyleClass = new[] { "CommitmentLogoHolder" },
                Children =
                {
                    new Xamarin.Forms.Image()
                    {
                        // The Image has no Source of its own, so what appears depends on this
                        // style class.
                        StyleClass = new[] { "CommitmentLogoHolderImage" },
                    }
                }
            });
        }
    }
}
