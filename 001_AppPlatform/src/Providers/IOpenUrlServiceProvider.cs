/*
 * Offers a Uri for handling and gets back a bool result.
 */
using System;

namespace App.Platform.Providers
{
    public interface IOpenUrlServiceProvider
    {
        bool HandleUrl(Uri url);
    }
}
