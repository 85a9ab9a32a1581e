/*
 * Routing effect that resolves to the platform effect named "AppPlatform.DisableScrollEffect".
 */
using Xamarin.Forms;

namespace App.Platform.Effects
{
    public class DisableScrollEffect : RoutingEffect
    {
        public DisableScrollEffect() : base("AppPlatform.DisableScrollEffect")
        {
        }
    }
}
