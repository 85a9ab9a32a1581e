/*
 * While the effect is attached, restricts the current Android activity to the orientations that
 * the attached OrientationEffect requests. On detach, it restores the orientations that the
 * resolved Application reports as supported.
 */
using System.Linq;
using Android.App;
using App.Platform.Droid.Utils;
using App.Platform.Effects;
using App.Platform.Ioc;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Droid.Effects;

public class AndroidOrientationEffect : PlatformEffect
{
    /// <summary>
    /// Keeps the activity seen at attach time, so OnDetached restores the same activity even if
    /// another has become current.
    /// </summary>
    private Activity _activity;
    protected override void OnAttached()
    {
        _activity = Xamarin.Essentials.Platform.CurrentActivity;
        var effect = Element.Effects.FirstOrDefault(x => x is OrientationEffect) as OrientationEffect;
        if (effect is not null)
        {
            _activity.RequestedOrientation = effect.Orientations.ToNative();
        }
    }

    protected override void OnDetached()
    {
        _activity.RequestedOrientation = Resolver.Resolve<Application>().SupportedIntefaceOrientations.ToNative();
    }
}
