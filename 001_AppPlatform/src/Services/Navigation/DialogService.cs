/*
 * Shows popups, confirmation alerts, action sheets and a loading overlay on the page
 * INavigationService reports as topmost. Popup and alert calls run their UI work on the main
 * thread through Device.BeginInvokeOnMainThread and hand the outcome back through a
 * TaskCompletionSource, so callers on any thread can await them. While a popup is open, swipe-back
 * is off for permanent popups and comes back on once the popup closes. OnBackButtonPressed lets
 * the host swallow the back key for those same popups. With no top page, pushes finish without
 * showing anything.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Popups;
using App.Platform.Localization;
using Xamarin.Forms;

namespace App.Platform.Services.Navigation
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Resolved again on every read, so code before and after an await may touch different
        /// pages. Null when the top page is not an App.Platform ContentPage.
        /// </summary>
        private static App.Platform.Pages.ContentPage TopPage
        {
            get
            {
                return Resolver.Resolve<INavigationService>().TopPage as App.Platform.Pages.ContentPage;
            }
        }
        
        // Actions
        
        public Task<PopupResult> PushPopup(BasePopup popup, object parameter = null)
        {
            var tcs = new TaskCompletionSource<PopupResult>();
            
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = PopupResult.None;

                if (TopPage != null)
                {
                    TopPage.IsSwipeBackAllowed = !popup.IsPermanent;

                    result = await popup.Show(TopPage);

                    // Re-enabled on whichever page is on top once the popup has closed.
                    TopPage.IsSwipeBackAllowed = true;
                }
                
                tcs.TrySetResult(result);
            });
            
            return tcs.Task;
        }

        public Task<PopupResult<TPopup>> PushPopup<TPopup>(object parameter = null) where TPopup : BasePopup
            => InternalPushPopupAsync<TPopup, object>(null, parameter);
        
        public async Task<PopupResult> PushConfirmationPopup(AlertLocalization alertLocalization, string okButtonText = null, string cancelButtonText = null)
        {
            // Popup alert
            if (GlobalConfig.UseCustomPopUp)
            {
                // Works on a copy so the overrides below never change the caller's
                // AlertLocalization. A missing confirm label falls back to "OK".
                var copy = new AlertLocalization
                {
                    Title = alertLocalization.Title,
                    Text = alertLocalization.Text,
                    TextPattern = alertLocalization.TextPattern,
                    ConfirmButton = alertLocalization.ConfirmButton ?? "OK",
                    CancelButton = alertLocalization.CancelButton
                };
                
                if (!string.IsNullOrEmpty(okButtonText))
                    copy.ConfirmButton = okButtonText;
                
                if (!string.IsNullOrEmpty(cancelButtonText))
                    copy.CancelButton = cancelButtonText;
                
                return (await PushPopup<ConfirmationPopUp>(copy)).Result;
            }
            else
            {
                var tcs = new TaskCompletionSource<PopupResult>();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var isConfirmed = false;

                    if (TopPage != null)
                    {
                        // Here only null means "not given", so an empty string passed by the
                        // caller is kept.
                        if (okButtonText == null)
                            okButtonText = alertLocalization.ConfirmButton ?? "OK";

                        if (cancelButtonText == null)
                            cancelButtonText = alertLocalization.CancelButton;

                        // With no cancel label, the confirm label moves into the cancel slot and
                        // accept becomes null, which gives a one-button alert. DisplayAlert then
                        // returns false, so pressing that button yields Reject.
                        if (string.IsNullOrEmpty(cancelButtonText))
                        {
                            cancelButtonText = okButtonText;
                            okButtonText = null;
                        }
                            
                        isConfirmed = await TopPage.DisplayAlert(alertLocalization.Title, alertLocalization.Text, okButtonText, cancelButtonText);
                    }
                    
                    tcs.TrySetResult(isConfirmed ? PopupResult.Accept : PopupResult.Reject);
                });

                return await tcs.Task;
            }
        }
        
        /// <summary>
        /// The button texts go into the AlertLocalization rather than the override parameters, so
        /// the custom popup falls back to "OK" when okButtonText is null.
        /// </summary>
        public Task<PopupResult> PushConfirmationPopup(string title, string description, string okButtonText = null, string cancelButtonText = null)
            => PushConfirmationPopup(new AlertLocalization
            {
                Title = title,
                Text = description,
                ConfirmButton = okButtonText,
                CancelButton = cancelButtonText
            });
        
        /// <summary>
        /// Runs on the current thread. With no top page, the task completes with null.
        /// </summary>
        public Task<string> PushActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => TopPage?.DisplayActionSheet(title, cancel, destruction, buttons) ?? Task.FromResult<string>(null);

        /// <summary>
        /// Reuses a LoadingPopup already among the root layout's children, otherwise creates one.
        /// Nothing happens unless the top page's BaseContent is a Layout&lt;View&gt;.
        /// </summary>
        public async void ShowLoadingPopup()
        {
            var rootLayout = TopPage?.BaseContent as Layout<View>;
            if (rootLayout != null)
            {
                var loadingPopup = rootLayout.Children.FirstOrDefault(x => x is LoadingPopup);
                if (loadingPopup == null)
                    loadingPopup = new LoadingPopup();

                await ((LoadingPopup)loadingPopup).Show(TopPage);
            }
        }
        
        public void HideLoadingPopup()
        {
            var rootLayout = TopPage?.BaseContent as Layout<View>;
            var loadingPopup = rootLayout?.Children.FirstOrDefault(x => x is LoadingPopup);
            ((LoadingPopup)loadingPopup)?.Close();
        }

        public bool OnBackButtonPressed()
        {
            // Looks at the page's first internal child, not BaseContent, and treats the last
            // BasePopup in it as the one on top. Returning true means the press was consumed by a
            // permanent popup.
            var rootLayout = TopPage?.InternalChildren[0] as Grid;
            if (rootLayout != null)
            {
                var popup = rootLayout.Children.LastOrDefault(x => x is BasePopup);
                if (popup is BasePopup { IsPermanent: true })
                    return true;
            }
            
            return false;
        }
        
        // Helpers
        
        private Task<PopupResult<TPopup>> InternalPushPopupAsync<TPopup, TIntent>(Type popupType, TIntent parameter = default(TIntent)) 
            where TPopup : BasePopup
        {
            var tcs = new TaskCompletionSource<PopupResult<TPopup>>();
            
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Resolved inside the main-thread callback. An explicit popupType takes precedence
                // over TPopup, and the instance is cast to TPopup.
                var popup = popupType != null
                    ? (TPopup) Resolver.Resolve(popupType)
                    : Resolver.Resolve<TPopup>();
                    
                var result = PopupResult.None;
                if (TopPage != null)
                {
                    TopPage.IsSwipeBackAllowed = !popup.IsPermanent;

                    result = await popup.Show(TopPage, parameter);
                        
                    TopPage.IsSwipeBackAllowed = true;
                }
                    
                // The instance is returned with the result so callers can read its state. It is
                // resolved even with no page to show it on, and the result then stays None.
                tcs.TrySetResult(new PopupResult<TPopup> { Popup = popup, Result = result });
            });
            
            return tcs.Task;
        }
    }
}
