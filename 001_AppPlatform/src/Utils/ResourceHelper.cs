/*
 * Finds embedded resources by substring match on manifest names. It searches the app assembly
 * before the base assembly, both resolved from the IoC container. It returns images, raw streams,
 * or a local file path, and the last of these copies the resource into the downloader's cache when
 * no cached copy exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Forms;

namespace App.Platform.Utils
{
  public static class ResourceHelper
  {
    public static ImageSource FromAssembly(string image)
    {
      var appAssembly = Resolver.Resolve<AppDomain>().AppAssembly;
      var baseAssembly = Resolver.Resolve<AppDomain>().BaseAssembly;

      // The first name containing the text wins. The base assembly is searched only when the app
      // assembly has no match.
      var resourceId = appAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains(image));
      var resourceAssembly = !string.IsNullOrEmpty(resourceId) ? appAssembly : baseAssembly;
      resourceId = resourceId ?? baseAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains(image));

      return ImageSource.FromResource(resourceId, resourceAssembly);
    }

    public static Stream LoadStreamFromResource(string file)
    {
      var assemblies = new[] { Resolver.Resolve<AppDomain>().AppAssembly, Resolver.Resolve<AppDomain>().BaseAssembly};

      // The app assembly comes first, so its resource overrides one with the same name in the base
      // assembly.
      foreach (var assembly in assemblies)
      {
        var resStream = LoadStreamFromResource(file, assembly);

        if (resStream != null)
          return resStream;
      }

      // Fallback
      Resolver.Resolve<ILoggingServiceProvider>().Debug("Error retrieving " + file + " file – make sure Build Action is Embedded Resource");

      return null;
    }

    public static Stream LoadStreamFromResource(string file, Assembly assembly)
    {
      // With several matches it keeps only a name containing "." + file. For example,
      // "Configuration.json" picks "X.Configuration.json" over "X.MyConfiguration.json". If no
      // match has the dot prefix, resName becomes null and null is returned.
      var filteredResources = assembly.GetManifestResourceNames().Where(x => x.Contains(file)).ToArray();
      var resName = filteredResources.FirstOrDefault();

      if (filteredResources.Length > 1)
      {
        resName = filteredResources.FirstOrDefault(x => x.Contains("." + file));
      }

      if (!string.IsNullOrEmpty(resName))
      {
        var stream = assembly.GetManifestResourceStream(resName);

        if (stream != null)
          return stream;
      }

      return null;
    }

    /// <summary>
    /// Returns the cached path when the downloader already has one. Otherwise it writes the
    /// embedded resource to the downloader's local path for that name. It returns null when neither
    /// source exists.
    /// </summary>
    public static async Task<string> CachedFile(string file)
    {
      var fileDownloader = Resolver.Resolve<FileDownloader>();
      string localPath = null;

      var checkCachedImageResult = fileDownloader.CheckCachedVersionOfFile(file);

      if (!string.IsNullOrEmpty(checkCachedImageResult))
        localPath = checkCachedImageResult;
      else
      {
        var saveStream = LoadStreamFromResource(file);

        if (saveStream != null)
        {
          localPath = fileDownloader.GetLocalPathByUrl(file);

          await using (var fileStream = System.IO.File.Create(localPath))
          {
            fileDownloader.CopyStream(saveStream, fileStream);
          }
        }
      }

      return localPath;
    }
  }
}
