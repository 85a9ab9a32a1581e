/*
 * Menu entry whose command opens sourceUrl in the system browser through Xamarin.Essentials.
 */
using App.Platform.Commands;
using Xamarin.Essentials;

namespace App.Platform.Models.Menu
{
    public class ExternalBrowserItem : Item
    {
        public ExternalBrowserItem(string sourceUrl)
        {
            Command = new AsyncCommand(() =>
            {
                try
                {
                    // If OpenAsync throws before returning a task, the catch below swallows the
                    // exception and the lambda returns null.
                    return Browser.OpenAsync(sourceUrl);
                }
                catch
                {
                    return null;
                }
            });
        }
    }
}
