/*
 * Maps allowed interface orientations to an Android screen orientation, and hides or restores the
 * system bars of the current activity. Below Android R the legacy visibility flags are used, and
 * the previous value is kept in a static field between HideSystemUI and ShowSystemUI. From R on,
 * the window insets controller is used and nothing is saved. ShowSystemUI expects an earlier
 * HideSystemUI, because it restores whatever that call saved.
 */
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.View;
using Xamarin.Essentials;
using ViewGroup = Android.Views.ViewGroup;

namespace App.Platform.Droid.Utils
{
    public class OrientationUtils
    {
        /// <summary>
        /// Holds the visibility that was current at the last HideSystemUI. It is shared by all
        /// activities, and it stays 0 (Visible) if HideSystemUI has not run.
        /// </summary>
        private static Android.Views.StatusBarVisibility _normalSystemUiVisibility;

        /// <summary>
        /// The checks run from broad to narrow, and landscape is tested before portrait. So
        /// LandscapeLeft with PortraitUp gives Landscape, all three landscape-left, landscape-right
        /// and portrait-up flags give SensorLandscape, and no flags gives Unspecified.
        /// </summary>
        public static ScreenOrientation ToNative(InterfaceOrientations orientations)
        {
            if (orientations.HasFlag(InterfaceOrientations.LandscapeLeft) &&
                orientations.HasFlag(InterfaceOrientations.LandscapeRight) &&
                orientations.HasFlag(InterfaceOrientations.PortraitUp) &&
                orientations.HasFlag(InterfaceOrientations.PortraitDown))
            {
                return ScreenOrientation.FullSensor;
            }

            if (orientations.HasFlag(InterfaceOrientations.LandscapeLeft) &&
                orientations.HasFlag(InterfaceOrientations.LandscapeRight))
            {
                return ScreenOrientation.SensorLandscape;
            }

            if (orientations.HasFlag(InterfaceOrientations.LandscapeLeft) &&
                !orientations.HasFlag(InterfaceOrientations.LandscapeRight))
            {
                // A single LandscapeLeft maps to Landscape and a single LandscapeRight maps to
                // ReverseLandscape.
                return ScreenOrientation.Landscape;
            }

            if (!orientations.HasFlag(InterfaceOrientations.LandscapeLeft) &&
                orientations.HasFlag(InterfaceOrientations.LandscapeRight))
            {
                return ScreenOrientation.ReverseLandscape;
            }

            if (orientations.HasFlag(InterfaceOrientations.PortraitUp) &&
                orientations.HasFlag(InterfaceOrientations.PortraitDown))
            {
                return ScreenOrientation.SensorPortrait;
            }

            if (orientations.HasFlag(InterfaceOrientations.PortraitUp) &&
                !orientations.HasFlag(InterfaceOrientations.PortraitDown))
            {
                return ScreenOrientation.Portrait;
            }

            if (!orientations.HasFlag(InterfaceOrientations.PortraitUp) &&
                orientations.HasFlag(InterfaceOrientations.PortraitDown))
            {
                return ScreenOrientation.ReversePortrait;
            }

            return ScreenOrientation.Unspecified;
        }

        /// <summary>
        /// Does nothing when the activity has no window.
        /// </summary>
        public static void ShowSystemUI(ViewGroup layout)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            if (activity.Window == null)
            {
                return;
            }

            if (Build.VERSION.SdkInt < BuildVersionCodes.R)
            {
                // Both the layout and the decor view get the saved value back, undoing the flags
                // that HideSystemUI set.
                layout.SystemUiVisibility = _normalSystemUiVisibility;
                activity.Window.DecorView.SystemUiVisibility = _normalSystemUiVisibility;
            }
            else
            {
                // Decor fitting stays off when the bars are shown, so the content keeps drawing
                // behind them.
                activity.Window.SetDecorFitsSystemWindows(false);
                activity.Window.InsetsController?.Show(WindowInsetsCompat.Type.SystemBars());
            }
        }

        public static void HideSystemUI()
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            if (activity.Window == null)
            {
                return;
            }

            // Below R, the current value is saved before it is overwritten, so a second hide in a
            // row would save the hidden state.
            if (Build.VERSION.SdkInt < BuildVersionCodes.R)
            {
                // Immersive keeps the bars hidden after the user interacts, until an edge swipe
                // shows them again.
                var uiVisibility = Android.Views.SystemUiFlags.HideNavigation |
                                   Android.Views.SystemUiFlags.Fullscreen |
                                   Android.Views.SystemUiFlags.LayoutHideNavigation |
                                   Android.Views.SystemUiFlags.LayoutFullscreen |
                                   Android.Views.SystemUiFlags.Immersive;

                _normalSystemUiVisibility = activity.Window.DecorView.SystemUiVisibility;
                // The SystemUiFlags bits are stored through the StatusBarVisibility type that the
                // DecorView property uses.
                activity.Window.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility)uiVisibility;
            }
            else
            {
                // Hide both the navigation bar and the status bar.
                activity.Window.SetDecorFitsSystemWindows(false);
                // A null controller skips hiding, but decor fitting has already been turned off.
                if (activity.Window.InsetsController != null)
                {
                    activity.Window.InsetsController.Hide(WindowInsetsCompat.Type.SystemBars());
                    // When the screen is swiped up at the bottom
                    // of the application, the navigationBar shall
                    // appear for some time
                    activity.Window.InsetsController.SystemBarsBehavior =
                        (int)Android.Views.WindowInsetsControllerBehavior.ShowTransientBarsBySwipe;
                }
            }
        }
    }
}
