/*
 * XAML markup extension that swaps a key in Text for its localized string. With no translation, it
 * falls back to the key itself, and it can uppercase the result. For example, "Login" without a
 * translation yields "Login", or "LOGIN" when ToUpper is set.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Platform.i18n
{
    [ContentProperty("Text")]
    public class LocaleExtension : IMarkupExtension
    {
        public bool ToUpper { get; set; }
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            var localization = Resolver.Resolve<ILocalization>();
            // A null result from the lookup falls back to the key. A null Text has already
            // returned an empty string above.
            var result = localization.TryGetValue(Text) ?? Text;

            return !ToUpper ? result : result.ToUpper();
        }
    }
}
