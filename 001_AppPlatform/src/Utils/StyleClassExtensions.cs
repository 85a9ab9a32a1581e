using Xamarin.Forms;

namespace App.Platform.Utils
{
    public static class StyleClassExtensions
    {
        /// <summary>
        /// Replaces the element's style classes with the given one and returns the element.
        /// </summary>
        public static T WithStyleClass<T>(this T element, string className) where T : NavigableElement
        {
            element.StyleClass = new[] { className };
            return element;
        }

        public static T SetClass<T>(this T element, string className) where T : NavigableElement
        {
            return element.WithStyleClass(className);
        }
    }
}
