/*
 * Base for the confirmation screens shown to a member. It builds the club logo and accept and
 * decline buttons whose commands run AcceptEula and DeclineEula, and it hides the navigation bar;
 * each subclass places these views in its own layout. Accepting with an intent sends the intent's
 * Id and Type to the confirm endpoint and reports true once that call succeeds. Declining reports
 * false. Every result passes through the SetForResult override, which turns a null result into
 * false.
 */
#region

using System;
using System.Collections.Generic;
using App.Platform.Api.Controllers.Users;
using App.Platform.Extensions;
using Xamarin.Forms;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Confirmations.Confirm;
using ConfirmRequest = Brasalia.Core.Api.Models.Confirmations.Confirm.Request;

#endregion

namespace App.Platform.Pages.Commitment
{
    public class BaseCommitmentPage : BaseAsyncContentPageWithIntent<Brasalia.Core.Api.Models.Serialize.Confirmation.Index>
    {
        #region Constants

        /// <summary>
        /// This is static and mutable, so one setting applies to every derived page. When it is
        /// true, the layouts put the decline button before, or to the left of, the accept button.
        /// </summary>
        public static bool SwapButtons = true;

        #endregion

        #region Properties

        protected override bool IsBottomTabBarEnabled => false;

        protected override bool UseSafeAreaOnPage => false;

        public Image LogoImage { get; set; }

        public View AcceptButton { get; set; }

        public View DeclineButton { get; set; }

        #endregion

        #region Methods

        protected override void SetupControls()
        {
            LogoImage = new Image
            {
                StyleClass = new List<string> {"StackLayoutImage"}
            };

            // The null-conditional passes a null URL instead of throwing when no current club is
            // set.
            LogoImage.SourceFromCache(BasePreferences.CurrentClub?.ImageUrl, null, ImageResolution.R512);

            AcceptButton = new Button
            {
                StyleClass = new List<string> {"StackLayoutStackLayoutsButtonAccept"},
                Text = Localization.CommitmentPage.AcceptButtonText,
                Command = new Command(AcceptEula)
            };

            DeclineButton = new Button
            {
                StyleClass = new List<string> {"StackLayoutStackLayoutsButtonDecline"},
                Text = Localization.CommitmentPage.DeclineButtonText,
                Command = new Command(DeclineEula)
            };

            HideNavigationBar();
        }

        protected virtual void AcceptEula()
        {
            // With no intent, acceptance is reported straight away and no server call is made.
            if (Intent is null)
            {
                SetForResult(true);
                return;
            }

            // The result is reported as true only once the confirm call succeeds; on a failure the
            // page stays open so the member can accept again.
            new ConfirmationsController()
                .ConfirmAsync(new ConfirmRequest()
                {
                    Confirmation = new ConfirmRequest.ConfirmationHash()
                    {
                        Id   = Intent.Id,
                        Type = Intent.Type
                    }
                })
                .ContinueWith(result =>
                {
                    if (result.Exception == null && !result.IsCanceled)
                        SetForResult(true);
                });
        }

        protected virtual void DeclineEula()
        {
            SetForResult(false);
        }

        /// <summary>
        /// Every result from these pages comes through here.
        /// </summary>
        protected override void SetForResult(object result = null, bool isPopBack = true, bool forceReload = false)
        {
            // A null result becomes false, and isPopBack always reaches the base as false. For
            // example, SetForResult(true, true) arrives at the base as (true, false, false).
            base.SetForResult(result ?? false, false, forceReload);
        }

        #endregion
    }
}
