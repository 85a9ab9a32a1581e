/*
 * Declares one awaitable URL handler that takes a parsed Uri rather than a raw string.
 */
using System;
using System.Threading.Tasks;

namespace App.Platform.Services.AppLinkService
{
    public interface IOpenUrlService
    {
        Task HandleUrl(Uri url);
    }
}
