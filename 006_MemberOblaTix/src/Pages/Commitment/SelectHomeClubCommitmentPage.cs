/*
 * Replaces the logo on the home-club selection page with a styled holder StackLayout that wraps an
 * Image. Unlike a position-preserving swap, the holder is always placed first in the page's root
 * StackLayout.
 */
using App.Platform.Ioc;
using App.Platform.Pages.Commitment;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Commitment
{
    [Provides(typeof(App.Platform.Pages.Commitment.SelectHomeClubCommitmentPage))]
    public class SelectHomeClubCommitmentPage : App.Platform.Pages.Commitment.SelectHomeClubCommitmentPage
    {
        protected override void SetupLayout()
        {
            base.SetupLayout();

            // The swap only happens when Content is a StackLayout. Otherwise the base layout is
            // left untouched, LogoImage included.
            if (Content is StackLayout layout)
            {
                // Replaces the LogoImage with a StackLayout containing an Image
                layout.Children.Remove(LogoImage);
                // Index 0 is used whatever the logo's earlier position was. If LogoImage is not a
                // direct child, Remove does nothing and the holder is still added.
                layout.Children.Insert(0, new StackLayout()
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
}
