using System.Net;

namespace App.Platform.Utils
{
    public static class HtmlUtility
    {
        /// <summary>
        /// Replaces named and numeric HTML entities with the characters they stand for.
        /// </summary>
        public static string ExpandHtmlEntities(this string html)
        {
            return WebUtility.HtmlDecode(html);
        }
    }
}
