using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform
{
    /// <summary>
    /// Layout markup extension which will adjust the base size by any possible conditions
    /// which were setup in XAML. Should be used for responsive layout design cause
    /// it is the easiest way to do it when Grids are not desired to use.
    /// </summary>
    public class LayoutExtension : IMarkupExtension<int>
    {
        /// <summary>
        /// Base width as a ratio of the screen width in dp
        /// </summary>
        public float WidthRequest { get; set; }
        
        /// <summary>
        /// Base width as a ratio of the screen width in dp, but specific for tablets
        /// </summary>
        public float WidthRequestTablet { get; set; }
        
        /// <summary>
        /// Constraint which will be added to the base width
        /// </summary>
        public float Constraint { get; set; }

        /// <summary>
        /// Provides the final pixels mapping
        /// </summary>
        public int ProvideValue(IServiceProvider serviceProvider)
        {
            // Screen width is turned from pixels to dp before scaling, e.g. 1080 px at density 3
            // with ratio 0.5 and constraint 10 gives 370.
            if (Device.Idiom == TargetIdiom.Tablet && WidthRequestTablet > 0)
            {
                // The tablet ratio is used only on tablets and only when positive; otherwise the
                // phone ratio applies.
                return (int)((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) * WidthRequestTablet + Constraint);
            }
            else if (WidthRequest > 0)
            {
                return (int)((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) * WidthRequest + Constraint);
            }
            else
            {
                // Returns -1 when no positive ratio is set.
                return -1;
            }
        }
        
        /// <inheritdoc/>
        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
