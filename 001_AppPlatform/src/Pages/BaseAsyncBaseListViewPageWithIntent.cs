using Brasalia.Core.Api;
using Xamarin.Forms;

namespace App.Platform.Pages
{
    /// <summary>
    /// Shortcut that fixes the request type to RequestMessage.
    /// </summary>
    public class BaseAsyncBaseListViewPageWithIntent<TIntent, TViewItem> : BaseAsyncBaseListViewPageWithIntent<TIntent, TViewItem, RequestMessage> where TViewItem : CollectionViewCell
    {
    }
}
