/*
 * Generic commitment screen: the logo, a scrolling text label, and the two buttons ordered by
 * SwapButtons. SetupControls builds the label and its container, and SetupLayout then places them.
 * When the intent arrives, the label is filled. Private confirmations use a localized override
 * when one is configured; otherwise the label shows the intent's own text.
 */
#region

using System.Collections.Generic;
using Xamarin.Forms;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Confirmation;

#endregion

namespace App.Platform.Pages.Commitment
{
    [Ioc.Provides(typeof(CommitmentPage))]
    public class CommitmentPage : BaseCommitmentPage
    {
        /// <summary>
        /// This is kept as a field so that SetupLayout can place the container that SetupControls
        /// built.
        /// </summary>
        protected View TextStackLayout;

        #region Properties

        public Label TextLabel { get; set; }

        #endregion

        #region Methods

        protected override void SetupControls()
        {
            base.SetupControls();

            TextLabel = new Label();

            TextStackLayout = new StackLayout
            {
                StyleClass = new List<string> {"StackLayoutStackLayoutText"},
                Children =
                {
                    new ScrollView
                    {
                        Content = TextLabel
                    }
                }
            };
        }

        /// <summary>
        /// It does not call base.SetupLayout; all of the content is built here.
        /// </summary>
        protected override void SetupLayout()
        {
            Content = new StackLayout
            {
                StyleClass = new List<string> {"StackLayout"},
                Children =
                {
                    LogoImage,
                    TextStackLayout,
                    new StackLayout
                    {
                        StyleClass = new List<string> {"StackLayoutStackLayoutButtons"},
                        Children =
                        {
                            SwapButtons ? DeclineButton : AcceptButton,
                            SwapButtons ? AcceptButton : DeclineButton
                        }
                    }
                }
            };
        }

        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            // The override applies only when both conditions hold. A null DisplayedText falls
            // through to the intent's text, even for a private confirmation.
            if (Intent.ActualConfirmationType == ActualConfirmationTypeEnum.Private && Localization.CommitmentPage.DisplayedText != null)
            {
                TextLabel.Text = Localization.CommitmentPage.DisplayedText;
                return;
            }
            TextLabel.Text = Intent.Text;
        }

        #endregion
    }
}
