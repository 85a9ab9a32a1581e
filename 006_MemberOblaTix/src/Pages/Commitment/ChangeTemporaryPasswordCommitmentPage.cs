/*
 * Changes the temporary-password commitment page after the base layout is built. The base
 * LogoImage is replaced by a styled StackLayout holder that wraps a bare Image, so the logo's look
 * comes from the two style classes.
 */
using App.Platform.Ioc;
using App.Platform.Pages.Commitment;
using App.Platform.Services.PreferenceService;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Commitment
{
    [Provides(typeof(App.Platform.Pages.Commitment.ChangeTemporaryPasswordCommitmentPage))]
    public class ChangeTemporaryPasswordCommitmentPage : App.Platform.Pages.Commitment.ChangeTemporaryPasswordCommitmentPage
    {
        protected override void SetupLayout()
        {
            base.SetupLayout();

            // Replaces the LogoImage with a StackLayout containing an Image
            var parent = LogoImage.Parent as Layout<View>;
            // The logo's index is read before removal so the holder takes the same slot.
            // LogoImage's parent must be a Layout<View>, or the as-cast leaves parent null.
            var index = parent.Children.IndexOf(LogoImage);
            parent.Children.Remove(LogoImage);
            parent.Children.Insert(index, new StackLayout()
            {
                StyleClass = new[] { "CommitmentLogoHolder" },
                Children =
                {
                    new Xamarin.Forms.Image()
                    {
                        // No Source is set on this Image, so anything it shows has to come through
                        // this style class.
                        StyleClass = new[] { "CommitmentLogoHolderImage" },
                    }
                }
            });
        }
    }
}
