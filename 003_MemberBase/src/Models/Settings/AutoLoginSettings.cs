/*
 * Stores a saved login state as a legacy SQLite row, with each nested object kept as a JSON string
 * column. Each typed property is marked Ignore, so SQLite maps only its string twin. The getter
 * deserializes that string and the setter serializes into it through Json.NET. Because every read
 * builds a new object, changes made to a returned object are not stored until it is assigned back.
 */
using SQLite;
using System.Collections.Generic;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using Newtonsoft.Json;
using UserAuth = Brasalia.Core.Api.Models.Serialize.User.Auth;
using ClubAuth = Brasalia.Core.Api.Models.Serialize.Club.Auth;
using ClubSettingsModel = Brasalia.Core.Api.Models.Serialize.Club.Settings;
namespace Member.Base.Models.Settings
{
    [System.Obsolete("Don't use. Legacy db model which uses only for migration.")]
    public sealed class AutoLoginSettings
    {
        /// <summary>
        /// SQLite assigns this key on insert.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public long? IdPrimaryKey { get; set; }
        
        [Ignore]
        public UserAuth User
        {
            get => Get<UserAuth>(UserJson);
            set => UserJson = Set(value);
        }
        public string UserJson { get; set; }
        
        [Ignore]
        public ClubAuth Club
        {
            get => Get<ClubAuth>(ClubJson);
            set => ClubJson = Set(value);
        }
        public string ClubJson { get; set; }
        
        [Ignore]
        public ClubSettingsModel ClubSettings
        {
            get => Get<ClubSettingsModel>(ClubSettingsJson);
            set => ClubSettingsJson = Set(value);
        }
        public string ClubSettingsJson { get; set; }
        
        [Ignore]
        public List<TypeEnum> ProductTypes
        {
            get => Get<List<TypeEnum>>(ProductTypesJson);
            set => ProductTypesJson = Set(value);
        }
        public string ProductTypesJson { get; set; }
        
        [Ignore]
        public Response AppSettings
        {
            get => Get<Response>(AppSettingsJson);
            set => AppSettingsJson = Set(value);
        }
        public string AppSettingsJson { get; set; }
        
        
        
        [Ignore]
        public LinkedClients LinkedClients
        {
            get => Get<LinkedClients>(LinkedClientsJson);
            set => LinkedClientsJson = Set(value);
        }
        public string LinkedClientsJson { get; set; }
        
        [Ignore]
        public Locations Locations
        {
            get => Get<Locations>(LocationsJson);
            set => LocationsJson = Set(value);
        }
        public string LocationsJson { get; set; }
        
        [Ignore]
        public ContentProviders ContentProviders
        {
            get => Get<ContentProviders>(ContentProvidersJson);
            set => ContentProvidersJson = Set(value);
        }
        public string ContentProvidersJson { get; set; }

        /// <summary>
        /// Plain columns stored directly, outside the JSON pairing.
        /// </summary>
        public string UserLocale { get; set; }

        public bool CommitmentsAndTutorialsShown { get; set; }
        
        /// <summary>
        /// A null value is stored as a null column, not as JSON text.
        /// </summary>
        private string Set(object value)
        {
            if (value == null)
            {
                return null;
            }
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Null, empty or whitespace text returns default(T), which is null for every model and
        /// list type here. Other text is parsed by Json.NET, which throws on malformed JSON.
        /// </summary>
        private T Get<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
