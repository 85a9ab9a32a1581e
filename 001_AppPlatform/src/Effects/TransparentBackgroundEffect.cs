/*
 * Routing effect that resolves to the platform effect named
 * "AppPlatform.TransparentBackgroundEffect".
 */
using Xamarin.Forms;

namespace App.Platform.Effects
{
    public class TransparentBackgroundEffect : RoutingEffect
    {
        public TransparentBackgroundEffect() : base("AppPlatform.TransparentBackgroundEffect")
        {
        }
    }
}
