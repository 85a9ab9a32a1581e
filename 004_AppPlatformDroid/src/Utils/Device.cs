/*
 * Android device facts: never reported as a simulator, the language comes from the default locale,
 * the safe area is empty, and the font factor is the system font scale.
 */
using App.Platform.Ioc;
using App.Platform.Utils;
using Java.Util;
using Xamarin.Forms;
using ApplicationContext = Android.App.Application;

namespace App.Platform.Droid.Utils;

[Provides(typeof(IDevice))]
public class Device : IDevice
{
    public bool IsSimulator()
    {
        return false;
    }

    public string Language => Locale.Default.Language;

    public Thickness SafeArea => new();

    /// <summary>
    /// Falls back to 1 when the resources or configuration are null. A font scale of 1.3 gives 1.3.
    /// </summary>
    public float FontSizeFactor => ApplicationContext.Context.Resources?.Configuration?.FontScale ?? 1f;
}
