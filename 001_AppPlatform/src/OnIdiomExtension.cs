using System;
using App.Platform.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform
{
    /// <summary>
    /// OnIdiom markup extension, depending which idiom the app is running the
    /// correct value is applied to the field.
    /// </summary>
    public class OnIdiomExtension : IMarkupExtension<object>
    {
        /// <summary>
        /// The value to be set on Phone idiom.
        /// </summary>
        public object Phone { get; set; }
        
        /// <summary>
        /// The value to be set on Tablet idiom.
        /// </summary>
        public object Tablet { get; set; }

        /// <inheritdoc/>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Idioms other than Phone and Tablet, such as desktop or TV, get the phone value.
            switch(Device.Idiom)
            {
                case TargetIdiom.Phone:
                    return Phone;
                case TargetIdiom.Tablet:
                    return Tablet;
                default:
                    return Phone;
            }
        }
        
        ///<inheritdoc/>
        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
