using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform
{
    /// <summary>
    /// Image aspect extension, which provides the image aspect depending on the platform
    /// and what value is set in the XAML
    /// </summary>
    public class ImageExtension : IMarkupExtension<Aspect>
    {
        /// <summary>
        /// Setter for Android aspect
        /// </summary>
        public Aspect AspectAndroid { get; set; }
        
        /// <summary>
        /// Setter for iOS aspect
        /// </summary>
        public Aspect AspectIOS { get; set; }
        
        /// <inheritdoc/>
        public Aspect ProvideValue (IServiceProvider serviceProvider)
        {
            // Every platform other than Android gets the iOS aspect.
            return Device.RuntimePlatform == "Android" ? AspectAndroid : AspectIOS;
        }
        
        /// <inheritdoc/>
        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
