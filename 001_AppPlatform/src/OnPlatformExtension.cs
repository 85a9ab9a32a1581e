using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform
{
    /// <summary>
    /// OnPlatform markup extension, depending on the platform value is set correctly.
    /// This allows to set platform specific values inside of the XAML.
    /// </summary>
    public class OnPlatformExtension : IMarkupExtension<object>
    {
        /// <summary>
        /// Setter for the Android value
        /// </summary>
        public object Android { get; set; }
        
        /// <summary>
        /// Setter for the iOS value
        /// </summary>
        public object iOS { get; set; }
        
        /// <inheritdoc/>
        public object ProvideValue (IServiceProvider serviceProvider)
        {
            // Every platform other than Android gets the iOS value, including a null one.
            return Device.RuntimePlatform == "Android" ? Android : iOS;
        }
        
        /// <inheritdoc/>
        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
