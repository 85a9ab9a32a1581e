/*
 * Maps a directory entry's JSON fields onto properties through Newtonsoft.Json names, then derives
 * display values from a location list. Title, Lng and Lat resolve the booking manager through the
 * IoC resolver on every read. Each one then takes the first location whose Id equals LocationId,
 * so each read costs a lookup and the result follows that list as it stands at the time of the
 * read.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Directory
{
    using System = global::System;
    using System.Linq;
    using Newtonsoft = global::Newtonsoft;
        
    public class Show
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }

        [Newtonsoft.Json.JsonProperty("location_id")]
        public long LocationId { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [Newtonsoft.Json.JsonProperty("address")]
        public string Address { get; set; }

        [Newtonsoft.Json.JsonProperty("postcode")]
        public string Postcode { get; set; }

        [Newtonsoft.Json.JsonProperty("phone_no")]
        public string PhoneNo { get; set; }

        [Newtonsoft.Json.JsonProperty("cover_image_urls")]
        public System.Collections.Generic.List<string> CoverImageUrls { get; set; }
        
        [Newtonsoft.Json.JsonProperty("schedule_pdf_url")]
        public string SchedulePdfUrl { get; set; }
        
        [Newtonsoft.Json.JsonProperty("link_to_pdf_enabled")]
        public bool? LinkToPdfEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty("service_category")]
        public Brasalia.Core.Api.Models.Serialize.ServiceCategory.Index ServiceCategory { get; set; }

        /// <summary>
        /// This is non-nullable, so a missing key leaves it false. LinkToPdfEnabled is nullable and
        /// can report an absent value as null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("link_to_schedule_enabled")]
        public bool LinkToScheduleEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty("opening_hours")]
        public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.DirectoryOpeningHours.Index> OpeningHours { get; set; }

        /// <summary>
        /// For example, with LocationId 7 and no location 7 in the list, or one whose Name is null,
        /// Title returns Address. SQLite.Ignore keeps this computed value out of the stored table.
        /// </summary>
        [SQLite.Ignore]
        public string Title => App.Platform.Ioc.Resolver.Resolve<App.Platform.Services.SettingsService.IBookingManager>().Locations
                .FirstOrDefault(x => x.Id == LocationId)?.Name ?? Address;

        /// <summary>
        /// This is null when no location matches. Unlike Title there is no fallback, so callers
        /// must handle a missing coordinate; Lat below behaves the same way.
        /// </summary>
        [SQLite.Ignore]
        public float? Lng => App.Platform.Ioc.Resolver.Resolve<App.Platform.Services.SettingsService.IBookingManager>().Locations
            .FirstOrDefault(x => x.Id == LocationId)?.Longitude;
        
        [SQLite.Ignore]
        public float? Lat => App.Platform.Ioc.Resolver.Resolve<App.Platform.Services.SettingsService.IBookingManager>().Locations
            .FirstOrDefault(x => x.Id == LocationId)?.Latitude;
    }
}
