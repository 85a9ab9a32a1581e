/*
 * Routing effect that carries the allowed interface orientations to the platform effect named
 * "AppPlatform.OrientationEffect".
 */
using Xamarin.Forms;

namespace App.Platform.Effects
{
    public class OrientationEffect : RoutingEffect
    {
        /// <summary>
        /// Evaluated for each instance: phones default to all four orientations, and other idioms
        /// to portrait up and down only.
        /// </summary>
        public InterfaceOrientations Orientations { get; set; } =
            Device.Idiom == TargetIdiom.Phone
                ? InterfaceOrientations.PortraitUp | InterfaceOrientations.PortraitDown | InterfaceOrientations.LandscapeLeft |
                  InterfaceOrientations.LandscapeRight
                : InterfaceOrientations.PortraitUp | InterfaceOrientations.PortraitDown;

        public OrientationEffect() : base("AppPlatform.OrientationEffect")
        {
        }
    }
}
