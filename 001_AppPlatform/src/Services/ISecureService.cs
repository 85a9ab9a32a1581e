/*
 * Declares how screen-sharing protection is turned on, optionally for one VisualElement, and
 * turned off.
 */
using Xamarin.Forms;

namespace App.Platform.Services
{
    public interface ISecureService
    {
        void ProtectScreenSharing(VisualElement element = null);

        void DisableProtection();
    }
}
