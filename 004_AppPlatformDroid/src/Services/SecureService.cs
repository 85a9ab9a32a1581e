/*
 * Turns the secure window flag on and off for the current activity, which blocks screenshots and
 * screen recording while it is set. The element argument is not used.
 */
using Android.Views;
using App.Platform.Services;

namespace App.Platform.Droid.Services;

public class SecureService : ISecureService
{
    public void ProtectScreenSharing(Xamarin.Forms.VisualElement element = null)
    {
        Xamarin.Essentials.Platform.CurrentActivity.Window?.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
    }

    public void DisableProtection()
    {
        Xamarin.Essentials.Platform.CurrentActivity.Window?.ClearFlags(WindowManagerFlags.Secure);
    }
}
