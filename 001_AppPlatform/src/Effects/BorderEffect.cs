/*
 * Routing effect named "AppPlatform.BorderEffect"; its radius, width, color and shadow flag are
 * settings read by the platform effect registered under that name.
 */
using Xamarin.Forms;

namespace App.Platform.Effects
{
    public class BorderEffect : RoutingEffect
    {
        public float BorderRadius { get; set; }

        public float BorderWidth { get; set; }

        public Color BorderColor { get; set; }
        
        public bool HasShadow { get; set; }

        public BorderEffect() : base("AppPlatform.BorderEffect")
        {
        }
    }
}
