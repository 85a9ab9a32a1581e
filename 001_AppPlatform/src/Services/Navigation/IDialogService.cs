/*
 * Declares popup calls: push a popup instance, or a popup type with an optional parameter; build
 * confirmations from an AlertLocalization or from plain text; show an action sheet; and show or
 * hide a loading popup.
 */
using System.Threading.Tasks;
using App.Platform.Localization;
using App.Platform.Popups;

namespace App.Platform.Services.Navigation
{
    public interface IDialogService
    {
        Task<PopupResult> PushPopup(BasePopup popup, object parameter = null);

        Task<PopupResult<TPopup>> PushPopup<TPopup>(object parameter = null) where TPopup : BasePopup;

        Task<PopupResult> PushConfirmationPopup(AlertLocalization alertLocalization, string okButtonText = null, string cancelButtonText = null);

        Task<PopupResult> PushConfirmationPopup(string title, string description, string okButtonText = null, string cancelButtonText = null);

        /// <summary>
        /// Resolves to a string. The button labels come after cancel and destruction as a params
        /// array.
        /// </summary>
        Task<string> PushActionSheet(string title, string cancel, string destruction, params string[] buttons);

        void ShowLoadingPopup();

        void HideLoadingPopup();

        /// <summary>
        /// Returns a bool, like the navigation service's method of the same name.
        /// </summary>
        bool OnBackButtonPressed();
    }
}
