/*
 * Builds video player markup for Vimeo and YouTube links. It either rewrites a page URL into a
 * player URL, or fills an HTML page template that fills the view with an iframe. Any other URL is
 * returned unchanged by the converter and yields an empty string from the embed builder.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace App.Platform.Utils
{
  public class VideoNetworks
  {
    /// <summary>
    /// Page for a YouTube embed. ___VIDEO_ID___ is replaced with the video id, and the CSS
    /// stretches html, body and the iframe to the full view.
    /// </summary>
    public const string YoutubeEmbedTemplate = @"
            <!DOCTYPE html>
            <html>
                <head>
                    <style type=""text/css"">
                        html { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        body { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        iframe { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                    </style>
                    <meta name=""viewport"" content=""user-scalable=no"" />
                </head>

                <body>
                    <iframe src=""https://www.youtube.com/embed/___VIDEO_ID___"" class=""youtube-player"" type=""text/html"" frameborder=""0"" webkitAllowFullScreen mozallowfullscreen allowFullScreen>
                    </iframe>
                </body>
            </html>
        ";

    public const string VimeoEmbedTemplate = @"
            <!DOCTYPE html>
            <html>
                <head>
                    <style type=""text/css"">
                        html { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        body { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                        iframe { position: relative; width: 100%; height: 100%; padding: 0; margin: 0; }
                    }
                    </style>
                    <meta name=""viewport"" content=""width=device-width, user-scalable=no"">
                </head>

                <body>
                    <iframe src=""https://player.vimeo.com/video/___VIDEO_ID___?autoplay=1&loop=___LOOP___&quality=720p"" class=""vimeo-player"" type=""text/html"" frameborder=""0"" webkitAllowFullScreen mozallowfullscreen allowFullScreen>
                    </iframe>

                    <script src=""https://player.vimeo.com/api/player.js""></script>
                        <script>
                            var iframe = document.querySelector('iframe');
                            var player = new Vimeo.Player(iframe);
                            var firstStart = false;
                            var isPause = true;

                            setInterval(function()
                            {
                                if(!isPause)
                                {
                                    getCurrentTime();
                                }
                            }, 1000);

                            player.on('loaded', function(id) {
                                firstStart = false;

                                window.location.href = 'player://loaded/?id=' + id;
                            });

                            player.on('play', function(data) {
                                isPause = false;
                                if(!firstStart)
                                {
                                    firstStart = true;
                                    window.location.href = 'player://start?duration=' + data.duration + '&percent=' + data.percent + '&seconds=' + data.seconds;
                                }
                                else
                                {
                                    window.location.href = 'player://play?duration=' + data.duration + '&percent=' + data.percent + '&seconds=' + data.seconds;
                                }
                            });

                            player.on('pause', function(data) {
                            isPause = true;
                                window.location.href = 'player://pause?duration=' + data.duration + '&percent=' + data.percent + '&seconds=' + data.seconds;
                            });
                            
                            player.on('ended', function(data) {
                                window.location.href = 'player://ended?data=' + data;
                            });

                            function getCurrentTime()
                            {
                                player.getCurrentTime().then(function(seconds) {
                                    window.location.href = 'player://getcurrenttime?time='+ seconds;
                                });
                            }

                            function getDuration()
                            {
                                player.getDuration().then(function(duration) {
                                    window.location.href = 'player://duration?time='+ duration;
                                });
                            }
                        </script>
                </body>
            </html>
        ";

    public static string ConvertVideoUrlToPlayer(string url)
    {
      if (url.Contains("vimeo.com/"))
      {
        url = $"http://player.vimeo.com/video/{url.Split('/').Last()}?autoplay=0";
      }

      // A rewritten Vimeo URL does not contain "youtube.com/", so this second check leaves it
      // alone.
      if (url.Contains("youtube.com/"))
      {
        url = $"http://www.youtube.com/embed/{url.Split('=').Last()}?autoplay=0";
      }

      return url;
    }

    public static string EmbedVideoCode(string url, float? width = null, float? height = null, bool isLoop = false)
    {
      string videoCode = "";
      if (url.Contains("vimeo.com/"))
      {
        long.TryParse(Regex.Match(url, @".*(player\.|)vimeo.com\/(video\/|)([0-9]+)").Groups[3].Value, out long id);

        // The lower-cased bool gives "true" or "false" for the player's loop parameter.
        videoCode = VimeoEmbedTemplate.Replace("___VIDEO_ID___", id.ToString()).Replace("___LOOP___", isLoop.ToString().ToLower());
      }

      if (url.Contains("youtube.com/"))
      {
        // The YouTube id is whatever follows the last '=' in the URL.
        videoCode = YoutubeEmbedTemplate.Replace("___VIDEO_ID___", url.Split('=').Last());
      }

      // Size is applied only when both values are given. Each template has a single "<iframe", so
      // a single tag gets the attributes.
      if (width.HasValue && height.HasValue)
      {
        // Both values negative means fill the view at 100% by 100%. Any other pair is written as
        // given, so 320 and 180 give width="320" height="180".
        if (width.Value < 0 && height.Value < 0)
        {
          videoCode = videoCode.Replace("<iframe", "<iframe width=\"100%\" height=\"100%\"");
        }
        else
        {
          videoCode = videoCode.Replace("<iframe", $"<iframe width=\"{width}\" height=\"{height}\"");
        }
      }

      return videoCode;
    }
  }
}
