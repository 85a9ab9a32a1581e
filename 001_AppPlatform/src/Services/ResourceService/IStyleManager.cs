/*
 * Loads embedded styles into a ResourceDictionary, chosen by one name, several names or a page
 * Type. Also declares reading a global resource with a typed default, setting a global resource,
 * and setting layout direction.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace App.Platform.Services.ResourceService
{
    public interface IStyleManager
    {
        void Initialize();

        void ApplyStylesFromEmbedded(ResourceDictionary dictionary, IEnumerable<string> collection);

        void ApplyStylesFromEmbedded(ResourceDictionary dictionary, string embeddedName);

        void ApplyStylesFromEmbedded(ResourceDictionary dictionary, Type pageType);

        T GetGlobalResource<T>(string key, T defaultValue = default);

        void SetGlobalResource(string key, object value);

        void SetDirection();
    }
}
