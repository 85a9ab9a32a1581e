/*
 * Claims URLs whose path contains the Stripe 3-D Secure completion path and hands them to the
 * resolved IStripe service when that service also implements IOpenUrlService. For any other URL it
 * returns false.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.PaymentsService;
using System.Text.RegularExpressions;

namespace App.Platform.Providers
{
    public class OpenUrlServiceProvider : IOpenUrlServiceProvider
    {
        public bool HandleUrl(Uri url)
        {
            // The pattern has no anchors, so it matches the path anywhere in AbsolutePath.
            if (Regex.Match(url.AbsolutePath, "/stripe/3d_secure/complete").Success)
            {
                if (Resolver.Resolve<IStripe>() is IOpenUrlService stripeOpenUrlService)
                {
                    stripeOpenUrlService.HandleUrl(url);
                    return true;
                }
            }

            return false;
        }
    }
}
