/*
 * Base pages for list views with an intent. The two-argument form fixes the request type to
 * RequestMessage, and both forms share a lazily resolved Localization.
 */
using App.Platform;
using App.Platform.Pages;
using Brasalia.Core.Api;

namespace Member.Base.Pages {
    public class AsyncBaseListViewPageWithIntent<TIntent, TViewItem> : AsyncBaseListViewPageWithIntent<TIntent, TViewItem, RequestMessage> where TViewItem : CollectionViewCell { }

    public class AsyncBaseListViewPageWithIntent<TIntent, TViewItem, TRequest> : BaseAsyncBaseListViewPageWithIntent<TIntent, TViewItem, TRequest> where TViewItem : CollectionViewCell where TRequest : RequestMessage {
        Localization _localization;
        /// <summary>
        /// This is resolved from the container on first read and cached in the field, so a null
        /// result is resolved again on the next read.
        /// </summary>
        protected Localization Localization => _localization ?? (_localization = App.Platform.Ioc.Resolver.Resolve<Localization>());
    }
}
