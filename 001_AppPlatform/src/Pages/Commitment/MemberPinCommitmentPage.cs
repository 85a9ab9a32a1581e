/*
 * Welcomes the current user by name and shows an access PIN, with a single accept button
 * relabelled Next and no decline button in the layout. The PIN label is created and assigned
 * inside SetupLayout. OnIntentSet writes to that label, so the layout must be built before the
 * intent is set. The PIN comes from the intent when there is one and otherwise from the stored
 * current user.
 */
#region

using Xamarin.Forms;
using App.Platform.Utils;

#endregion

namespace App.Platform.Pages.Commitment
{
    [Ioc.Provides(typeof(MemberPinCommitmentPage))]
    public class MemberPinCommitmentPage : BaseCommitmentPage
    {
        #region Properties

        public Label MemberPinLabel { get; set; }

        #endregion

        #region Methods

        protected override void SetupControls()
        {
            base.SetupControls();

            if (AcceptButton is Button button)
            {
                button.Text = Localization.CommitmentPage.Next;
            }
        }

        protected override void SetupLayout()
        {
            // Content is replaced right after this call, so anything the base assigns to Content
            // is discarded.
            base.SetupLayout();

            Content = new StackLayout
            {
                StyleClass = new[] {nameof(StackLayout)},
                Children =
                {
                    LogoImage,
                    new StackLayout
                    {
                        StyleClass = new[] {"StackLayoutStackLayout"},
                        Children =
                        {
                            new Label
                            {
                                // The user's name is read once, when the layout is built; a later
                                // change of user does not update it.
                                StyleClass = new[]{"StackLayoutStackLayoutLabelWelcome"},
                                Text       = Localization.CommitmentPage.Welcome
                                                     + "\n"
                                                     + BasePreferences.CurrentUser.Name
                            },
                            new Label
                            {
                                Text       = Localization.CommitmentPage.SeeAccessPin
                            },
                            (MemberPinLabel = new Label
                            {
                                StyleClass = new[]{"StackLayoutStackLayoutLabelMemberPin"},
                            })
                        }
                    },
                    new StackLayout
                    {
                        StyleClass = new[] {"StackLayoutButtons"},
                        Children = { AcceptButton }
                    }
                }
            };
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // A null intent falls back to the access PIN of the stored current user.
            MemberPinLabel.Text = Intent != null
                                  ? Intent.AccessPin 
                                  : BasePreferences.CurrentUser.AccessPin;
        }

        #endregion
    }
}
