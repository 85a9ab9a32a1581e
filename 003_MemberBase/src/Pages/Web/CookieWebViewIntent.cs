/*
 * Carries the URL, title and cookies for a web view page. Cookies is filled lazily from the
 * application's cookies for the URL's host and then cached, unless a list was assigned first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using App.Platform.Ioc;
using App.Platform.Pages;

namespace Member.Base.Pages.Web
{
    public sealed class CookieWebViewIntent : EmptyIntent
    {
        private List<Cookie> _cookies;

        public List<Cookie> Cookies
        {
            get
            {
                // Reading Cookies parses SourceUrl first, so it must be an absolute URI even when
                // a list was assigned.
                var sourceUri = new Uri(SourceUrl);
                return _cookies ?? (_cookies = Resolver.Resolve<App.Platform.Application>().GetCookies(sourceUri.Host));
            }
            set { _cookies = value; }
        }

        public string SourceUrl { get; set; }

        public string Title { get; set; }
    }
}
