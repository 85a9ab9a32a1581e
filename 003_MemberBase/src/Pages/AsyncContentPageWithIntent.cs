/*
 * Base pages for content views with an intent. The single-argument form defaults the request type
 * to RequestMessage, and Localization is resolved on first use and then cached.
 */
using App.Platform.Pages;
using Brasalia.Core.Api;

namespace Member.Base.Pages {
    public class AsyncContentPageWithIntent<TIntent> : AsyncContentPageWithIntent<TIntent, RequestMessage> { }

    public class AsyncContentPageWithIntent<TIntent, TRequest> : BaseAsyncContentPageWithIntent<TIntent, TRequest> where TRequest : RequestMessage {

        Localization _localization;
        protected Localization Localization => _localization ?? (_localization = App.Platform.Ioc.Resolver.Resolve<Localization>());

    }
}
