/*
 * Extends the shared initialization so that, after the base third-party setup, the default
 * Firebase app is created when Firebase is enabled.
 */
using Android.Runtime;
using Android.Webkit;
using App.Platform.Ioc;
using App.Platform.Services;
using Application = Android.App.Application;

namespace App.Platform.Droid.Services;

/// <summary>
/// Initialization manager for Android application
/// </summary>
[Provides(typeof(IInitializationManager))]
public class InitializationManager : App.Platform.Services.InitializationManager
{
    /// <inheritdoc />
    public override void ThirdPartyServices()
    {
        base.ThirdPartyServices();
        if (GlobalConfig.IsFirebaseEnabled)
        {
            var firebaseApp = Firebase.FirebaseApp.InitializeApp(Application.Context);
            if (firebaseApp == null)
            {
                // When no Firebase app can be created, the global switch is turned off, so every
                // Firebase service here skips its calls from then on.
                GlobalConfig.IsFirebaseEnabled = false;
            }
        }
    }
}
