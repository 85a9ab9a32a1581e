using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Services.ResourceService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform
{
    /// <summary>
    /// Font size markup extension, will adjust the font size depending
    /// on the language and platform.
    /// </summary>
    public class FontSizeExtension : IMarkupExtension<double?>
    {
        /// <summary>
        /// Condition to be set in the XAML as value
        /// </summary>
        public string Condition { get; set; }
        
        /// <summary>
        /// Parsed conditions
        /// </summary>
        public string[] Conditions { get; set; }
        
        /// <summary>
        /// Provides double? with a value which will be calculated by the condition
        /// and pulled in into the code when compiling.
        /// </summary>
        public double? ProvideValue(IServiceProvider serviceProvider)
        {
            // Comma-separated conditions are tried in order and the first that yields a value
            // wins; a null Condition throws here.
            Conditions = Condition.Split(',');
            foreach (var c in Conditions)
            {
                var result = ParseCondition(c);
                if (result.HasValue) return result;
            }

            // No matching condition yields null, which leaves the font size unset.
            return default;
        }
        
        /// <summary>
        /// Parses a condition
        /// </summary>
        private double? ParseCondition(string condition)
        {
            if (string.IsNullOrEmpty(condition)) return default;
            var localizationService = Resolver.Resolve<ILocalization>();

            // Format is "language;size" or "language;iOSSize;otherSize". An entry without a
            // semicolon yields nothing.
            var subConditions = condition.Split(';');
            if (subConditions.Length > 1)
            {
                var language = subConditions[0];
                string subCondition;
                if (subConditions.Length == 3)
                {
                    // The third part applies on every non-iOS platform, not only Android.
                    subCondition = Device.RuntimePlatform == "iOS" ? subConditions[1] : subConditions[2];
                }
                else
                {
                    subCondition = subConditions[1];
                }

                // An empty language matches every language; otherwise the current language code
                // must occur in it, in lower case.
                if (string.IsNullOrEmpty(subCondition) ||
                    (!string.IsNullOrEmpty(language) &&
                     !language.ToLower().Contains(localizationService.CurrentLanguage.Code)))
                {
                    return default;
                }

                // A failed parse leaves zero, so the text is then looked up as a global resource
                // name.
                double.TryParse(subCondition, out var condValue);

                // Only a positive number counts as a literal size; zero or negative values also
                // fall back to the resource, whose default is 0.
                return condValue > 0
                    ? condValue
                    : Resolver.Resolve<IStyleManager>().GetGlobalResource<short>(subCondition, 0);
            }

            return default;
        }
        
        /// <inheritdoc/>
        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
