/*
 * Loads XAML resource dictionaries embedded in the base and app assemblies and merges them into
 * the application's or a page's resources, so app styles override base styles setter by setter.
 * Initialize sets the light theme, applies the light set, stores the flow direction and then
 * listens for OS theme changes to re-apply the light or dark set. Merging goes through
 * MergeDictionaries, which flattens merged dictionaries, collapses same-named style lists and
 * joins setters with any style already present. Global resources are read and written through the
 * application resource dictionary.
 */
using System.Linq;
using System.Reflection;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Providers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Resolver = App.Platform.Ioc.Resolver;

namespace App.Platform.Services.ResourceService;

public class StyleManager : IStyleManager
{
    readonly AppDomain _appDomain;

    /// <summary>
    /// Names of embedded resources applied in this order when the light theme is active; each name
    /// matches a resource ending in "." + name + ".xaml".
    /// </summary>
    readonly string[] _lightCollection = new[]
    {
        "Variables",
        "Styles",
        "Toolbar",
        "BottomToolbar",
        "BrasaliaNavigationBar",
        "CollectionItem",
        "PasswordEntry",
        "Submenu",
        "ValidationShim",
    };

    /// <summary>
    /// Applied instead of the light set when the OS requests the dark theme; any other requested
    /// theme falls back to the light set.
    /// </summary>
    readonly string[] _darkCollection = new[]
    {
        "Variables",
        "Styles",
        "Toolbar",
        "BottomToolbar",
        "BrasaliaNavigationBar",
        "CollectionItem",
        "PasswordEntry",
        "Submenu",
        "ValidationShim",
    };

    public StyleManager(AppDomain appDomain)
    {
        _appDomain = appDomain;
    }

    public void Initialize()
    {
        Application.Instanse.UserAppTheme = OSAppTheme.Light;
        ApplyStylesFromEmbedded(Application.Instanse.Resources, _lightCollection);
        SetDirection();
        // The handler is attached only after the first styles and direction are in place, so a
        // theme change cannot apply styles before initial setup finishes.
        Application.Instanse.RequestedThemeChanged += OnRequestedThemeChanged;
    }


    private void OnRequestedThemeChanged(object? sender, AppThemeChangedEventArgs e)
    {
        switch (e.RequestedTheme)
        {
            case OSAppTheme.Dark:
                ApplyStylesFromEmbedded(Application.Instanse.Resources, _darkCollection);
                break;
            default:
                ApplyStylesFromEmbedded(Application.Instanse.Resources, _lightCollection);
                break;
        }
    }

    public void ApplyStylesFromEmbedded(ResourceDictionary dictionary, IEnumerable<string> collection)
    {
        foreach (var name in collection)
            ApplyStylesFromEmbedded(dictionary, name);
    }

    public void ApplyStylesFromEmbedded(ResourceDictionary dictionary, string embeddedName)
    {
        // Contains with a leading dot means "Styles" matches "X.Styles.xaml" but not
        // "X.ButtonStyles.xaml"; when several resources match, FirstOrDefault takes the first in
        // manifest order.
        var baseXamlName = _appDomain.BaseAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains("." + embeddedName + ".xaml"));
        var appXamlName = _appDomain.AppAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains("." + embeddedName + ".xaml"));
        try
        {
            // The base dictionary is merged before the app one, so on a shared key the app style
            // wins per property: base Button {TextColor=Red, FontSize=14} plus app Button
            // {TextColor=Blue} gives {TextColor=Blue, FontSize=14}.
            if (!string.IsNullOrEmpty(baseXamlName))
            {
                var baseStyles = ReadXaml(_appDomain.BaseAssembly, baseXamlName);
                MergeDictionaries(dictionary, baseStyles);
            }

            if (!string.IsNullOrEmpty(appXamlName))
            {
                var appStyles = ReadXaml(_appDomain.AppAssembly, appXamlName);
                MergeDictionaries(dictionary, appStyles);
            }
        }
        catch (Exception e)
        {
            // Any failure is only logged, so if the app dictionary fails after the base one
            // merged, the base styles stay applied.
            Resolver.Resolve<ILoggingServiceProvider>().Debug(e);
        }
    }

    public void ApplyStylesFromEmbedded(ResourceDictionary dictionary, Type pageType)
    {
        var invokeTypeName = pageType.Name;
        // A XamlRef attribute on the page type redirects the lookup to its XAML name; without one
        // the plain type name is used.
        var xamlRefAttribute = pageType.GetCustomAttribute<XamlRefAttribute>();
        if (xamlRefAttribute != null)
            invokeTypeName = xamlRefAttribute.XamlName;

        ApplyStylesFromEmbedded(dictionary, invokeTypeName);
    }

    public T GetGlobalResource<T>(string key, T defaultValue = default)
    {
        Application.Instanse.Resources.TryGetValue(key, out var value);
        // A missing key or a value of another type both yield defaultValue, e.g. asking for a
        // Style under a key that holds a Color returns null.
        if (value is T typedValue)
            defaultValue = typedValue;

        return defaultValue;
    }

    public void SetGlobalResource(string key, object value)
    {
        try
        {
            // Errors while setting the resource are swallowed, so a failed write leaves the old
            // value without notice.
            Application.Instanse.Resources[key] = value;
        }
        catch
        {
        }
    }


    public void SetDirection()
    {
        // Only the language code "ar" switches to right-to-left; every other language inherits its
        // parent's direction.
        var direction = Resolver.Resolve<ILocalization>().CurrentLanguage.Code == "ar"
            ? FlowDirection.RightToLeft
            : FlowDirection.MatchParent;

        Resolver.Resolve<IStyleManager>().SetGlobalResource("FlowDirection", direction);
    }

    #region private methods

    private ResourceDictionary ReadXaml(Assembly assembly, string xamlName)
    {
        var dictionary = new ResourceDictionary();
        using var stream = assembly.GetManifestResourceStream(xamlName);
        // A missing resource stream yields an empty dictionary, which then merges as a no-op.
        if (stream != null)
        {
            using var reader = new StreamReader(stream);
            dictionary.LoadFromXaml(reader.ReadToEnd());
        }

        return dictionary;
    }

    private Style MergeStyles(List<Style> styles)
    {
        // The first style in the list receives setters from every style in order, later ones
        // overwriting the same property: [A{Color=Red}, B{Color=Blue, Size=2}] becomes
        // A{Color=Blue, Size=2}.
        var setters = styles.SelectMany(x => x.Setters);
        var style = styles.ToList().FirstOrDefault();
        foreach (var setter in setters)
        {
            var existsSetter = style.Setters.FirstOrDefault(x => x.Property == setter.Property);
            if (existsSetter == null)
                style.Setters.Add(setter);
            else
                existsSetter.Value = setter.Value;
        }

        return style;
    }

    void MergeDictionaries(ResourceDictionary dictionary1, ResourceDictionary dictionary2)
    {
        if (dictionary2.MergedDictionaries.Any())
        {
            //  stupid hardcoding because Android cannot get "MergedWith" dictionaries on 2022.01.31.,
            // it should be removed as soon as android provides support it,
            // remove it does not leads to any errors, just some styles will be not displayed
            var prop = typeof(ResourceDictionary)
                .GetProperty("MergedResources", BindingFlags.Instance | BindingFlags.NonPublic);
            // Merged resources are copied into dictionary2 itself so the key loop below sees them
            // as ordinary keys; TryAdd keeps the first value when a key repeats.
            ResourceDictionary dictionaries = new();
            foreach (var (key, value) in (IEnumerable<KeyValuePair<string, object>>)prop!.GetValue(dictionary2))
                dictionaries.TryAdd(key, value);
            MergeDictionaries(dictionary2, dictionaries);
        }
        foreach (var key in dictionary2.Keys)
        {
            var value = dictionary2[key];
            //we need to merge list of styles with the same name
            //otherwise the hardware render does not aplly some resources
            if (value is List<Style> list)
            {
                var mergedWithSameName = MergeStyles(list);
                // The list object is kept but reduced to the single merged style, so the same list
                // instance ends up stored in the target dictionary.
                list.Clear();
                list.Add(mergedWithSameName);
            }

            // styles with the same name should be merged
            Style? currentStyle = null, anotherStyle = null;
            if (!dictionary1.ContainsKey(key))
                dictionary1.Add(key, value);
            else
            {
                switch (value)
                {
                    case Style style:
                        currentStyle = style;
                        // The cast throws if the existing value under this key is not a Style; the
                        // catch in ApplyStylesFromEmbedded logs it and the remaining keys of this
                        // resource are not merged.
                        anotherStyle = (Style)dictionary1[key];
                        break;
                    case List<Style> styles:
                        currentStyle = styles.FirstOrDefault();
                        anotherStyle = (dictionary1[key] as List<Style>)?.FirstOrDefault();
                        break;
                }

                if (anotherStyle is not null)
                {
                    // Setters of the existing style whose property the incoming style lacks are
                    // carried over, so the incoming style's values win on conflicts.
                    var merge = new List<Setter>();
                    foreach (var setter in anotherStyle.Setters)
                    {
                        // no sense to include any setter if it already included
                        var existsSetter =
                            currentStyle?.Setters.FirstOrDefault(x => x.Property == setter.Property);
                        if (existsSetter == null)
                            merge.Add(setter);
                    }

                    foreach (var setter in merge)
                        currentStyle?.Setters.Add(setter);
                }

                // The incoming value replaces the existing one, now holding the combined setters.
                dictionary1[key] = value;
            }

            // styles with the same name should be merged

            currentStyle = null;
            anotherStyle = null;
            switch (value)
            {
                case Style style:
                    currentStyle = style;
                    // When the target is not the application dictionary, this pulls in the
                    // same-keyed global style's missing setters; when it is, the lookup returns
                    // the value just stored and nothing is added.
                    anotherStyle = GetGlobalResource<Style>(key);
                    break;
                case List<Style> styles:
                    currentStyle = styles.FirstOrDefault();
                    anotherStyle = GetGlobalResource<List<Style>>(key)?.FirstOrDefault();
                    break;
            }

            if (anotherStyle is not null)
            {
                List<Setter> merge = new();
                foreach (var setter in anotherStyle.Setters)
                {
                    var existsSetter =
                        currentStyle?.Setters.FirstOrDefault(x => x.Property == setter.Property);
                    if (existsSetter == null)
                        merge.Add(setter);
                }

                foreach (var setter in merge)
                    currentStyle?.Setters.Add(setter);
            }
        }
    }

    #endregion
}
