/*
 * Loads the app's settings while the object is being constructed. It reads the embedded
 * Configuration.json resource through ResourceHelper, then has Json.NET copy each matching JSON
 * field onto this instance's settable properties.
 */
using App.Platform.Exceptions;
using App.Platform.Utils;
using Newtonsoft.Json;
using System;
using System.IO;

namespace App.Platform.Services
{
	public class Configuration : IConfiguration
	{
		public Configuration()
		{
      using (var configurationStream = ResourceHelper.LoadStreamFromResource("Configuration.json"))
      {
        // A missing resource fails construction with BaseException, so no half-empty settings
        // object is ever returned.
        if (configurationStream == null)
          throw new BaseException("Configuration.json not found.");

        using (var reader = new StreamReader(configurationStream))
        {
          JsonConvert.PopulateObject(reader.ReadToEnd(), this);
        }
      }
    }

    public string BaseUrl { get; set; }

		/// <summary>
		/// Builds a new Uri on every read, which throws when BaseUrl is null or is not a valid
		/// absolute URI.
		/// </summary>
		public Uri BaseUri => new Uri(BaseUrl);

		public string AccessControlSecureKey { get; set; }

		public string App { get; set; }

		public string OAuthURL { get; set; }
    
		public OnPlatform AppCenter { get; set; }

		public string UrlScheme { get; set; }

    public long ClubId { get; set; }

    public long? VirtualLocationId { get; set; }

    public string StripeApiBase { get; set; }
  }
}
