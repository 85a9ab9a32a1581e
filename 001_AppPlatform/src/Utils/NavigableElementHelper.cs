/*
 * Extension helpers that edit a Xamarin.Forms element's StyleClass list. Each edit builds a new
 * list and assigns it back rather than mutating the existing one. A further helper resolves a
 * named Style for a Span, first from a page's resources and then from the global style manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Services;
using App.Platform.Services.ResourceService;
using App.Platform.Services.Navigation;
using Xamarin.Forms;

namespace App.Platform.Utils
{
  public static class NavigableElementHelper
  {
    /// <summary>
    /// Does not append. A null list becomes just this class, a list already holding it is left as
    /// is, and any other list is replaced entirely. For example, ["a","b"] with "c" becomes ["c"],
    /// while with "a" it stays ["a","b"].
    /// </summary>
    public static T SetStyleClass<T>(this T element, string classNames) where T : NavigableElement
    {
      if (element.StyleClass == null)
      {
        element.StyleClass = new List<string>() { classNames };

        return element;
      }

      var styleClasses = element.StyleClass.ToList();

      if (!styleClasses.Contains(classNames))
      {
        element.StyleClass = new List<string>() { classNames };
      }

      return element;
    }

    public static T AddStyleClass<T>(this T element, string className) where T : NavigableElement
    {
      // Allows duplicates, so adding "a" twice yields two entries.
      var styleClasses = element.StyleClass.ToList();

      styleClasses.Add(className);

      element.StyleClass = styleClasses;

      return element;
    }

    /// <summary>
    /// Null names are dropped, so SetStyleClass("a", null) leaves ["a"].
    /// </summary>
    public static void SetStyleClass(this NavigableElement element, params string[] classNames) => element.StyleClass = classNames.Where(c => c != null).ToList();

    public static void DeleteStyleClass(this NavigableElement element, string className)
    {
      var styleClasses = element.StyleClass.ToList();

      // Removes every occurrence of the name, not just the first.
      styleClasses.RemoveAll(x => x == className);

      element.StyleClass = styleClasses;
    }

    public static void ReplaceStyleClass(this NavigableElement element, string removeClassName, string addClassName)
    {
      var styleClasses = element.StyleClass.ToList();

      styleClasses.RemoveAll(x => x == removeClassName);

      // The new class is added even when nothing was removed.
      styleClasses.Add(addClassName);

      element.StyleClass = styleClasses;
    }

    public static void ReloadStyleClass(this NavigableElement element)
    {
      // Assigns a fresh copy of the same classes so the StyleClass setter receives a new list.
      element.StyleClass = element.StyleClass.ToList();
    }

    /// <summary>
    /// With no page given, it uses the navigation top page, and returns without changing the style
    /// if that page is not a ContentPage.
    /// </summary>
    public static void SetStyle(this Span element, string styoeNames, ContentPage page = null)
    {
      if (page == null)
      {
        if (Resolver.Resolve<INavigationService>().TopPage is ContentPage topPage)
          page = topPage;
        else
          return;
      }
          
      page.Resources.TryGetValue(styoeNames, out object style);

      if (style is Style findStyle)
      {
        element.Style = findStyle;

        return;
      }

      // A key missing from the page resources falls back to the global resource lookup.
      var styleProvider = Resolver.Resolve<IStyleManager>();
      element.Style = styleProvider.GetGlobalResource<Style>(styoeNames);
    }
  }
}
