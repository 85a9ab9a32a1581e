/*
 * Loads an image into an Image view through the FileDownloader cache. It can first show a template
 * placeholder, then downloads a resolution-specific variant of the URL, falling back to the
 * original size. It swaps the source in only when it has changed. Strings that are not absolute
 * URLs are used as the source unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Suffixes inserted before the file extension to address a sized variant of a hosted
        /// image; Original adds nothing.
        /// </summary>
        private static readonly Dictionary<ImageResolution, string> ResolutionsTemplate = new Dictionary
            <ImageResolution, string>
            {
                {ImageResolution.Original, ""},
                {ImageResolution.R24, "_icon24"},
                {ImageResolution.R36, "_icon36"},
                {ImageResolution.R48, "_icon48"},
                {ImageResolution.R256, "_small_square"},
                {ImageResolution.R512, "_square"}
            };

        /// <summary>
        /// async void: the caller cannot await this, and the view's source may change after the
        /// call returns as each download finishes.
        /// </summary>
        public static async void SourceFromCache(this Image source, string url, string templateImage = null,
            ImageResolution resolution = ImageResolution.R512)
        {
            var isUrlTemplate = false;
            string templatePath = null;
            if (string.IsNullOrEmpty(url) && string.IsNullOrEmpty(templateImage))
            {
                source.Source = null;
                return;
            }

            // The template is shown only when the view has no source yet. Otherwise isUrlTemplate
            // stays false, which also disables the template download fallback below.
            if (!string.IsNullOrEmpty(templateImage))
            {
                if (source.Source == null)
                {
                    isUrlTemplate = Uri.IsWellFormedUriString(templateImage, UriKind.Absolute);
                    templatePath = Resolver.Resolve<FileDownloader>().CheckCachedVersionOfFile(templateImage);
                    source.Source = isUrlTemplate ? templatePath : templateImage;
                }
            }

            var filename = await DownloadImage(url, resolution);

            // Skips reassignment when the view already shows the downloaded file or URI, which
            // avoids a reload.
            switch (source.Source)
            {
                case FileImageSource fileImage when !string.IsNullOrEmpty(fileImage.File) && fileImage.File == filename:
                case UriImageSource uriImage when uriImage.Uri.OriginalString == filename:
                    return;
                default:
                    if (!string.IsNullOrEmpty(filename))
                    {
                        source.Source = filename;
                    }
                    else if (string.IsNullOrEmpty(filename) && isUrlTemplate)
                    {
                        switch (source.Source)
                        {
                            case FileImageSource fileImage when !string.IsNullOrEmpty(fileImage.File) &&
                                                                fileImage.File == templatePath:
                            case UriImageSource uriImage when uriImage.Uri.OriginalString == templatePath:
                                return;
                            default:
                                // Reached when the main download returned nothing and the template
                                // is a URL not already shown from its cached path; the template is
                                // then downloaded at the same resolution.
                                source.Source = await DownloadImage(templateImage, resolution);
                                break;
                        }
                    }

                    break;
            }
        }

        private static async Task<string> DownloadImage(string url, ImageResolution resolution)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                var originalUrl = url;
                if (resolution != ImageResolution.Original)
                {
                    // Only URLs containing one of the two host words in the pattern match. Group 1
                    // keeps everything up to the last slash, group 2 the file stem and group 3 the
                    // extension. Example: ".../img/pic.jpg" with R256 becomes
                    // ".../img/pic_small_square.jpg". Other URLs stay unchanged.
                    var rgx =
                        @"(.*(?:cloudfront|amazonaws).*\/)(.*)\.(jpeg|jpg|png)";
                    originalUrl = Regex.Replace(url, rgx, $"$1$2{ResolutionsTemplate[resolution]}.$3");
                }

                var filename = await Resolver.Resolve<FileDownloader>().DownloadFile(originalUrl);
                // A failed sized download retries once with Original, which skips the rewrite and
                // so cannot recurse further.
                if (string.IsNullOrEmpty(filename) && resolution != ImageResolution.Original)
                {
                    filename = await DownloadImage(url, ImageResolution.Original);
                }

                return filename;
            }

            return url;
        }
    }
}
