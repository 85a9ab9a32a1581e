/*
 * Declares one cookie update that takes an untyped view, a Uri and a CookieContainer.
 */
using System;
using System.Net;

namespace App.Platform.Utils
{
    public interface ICookieManager
    {
        void UpdateCookies(object view, Uri uri, CookieContainer cookies);
    }
}
