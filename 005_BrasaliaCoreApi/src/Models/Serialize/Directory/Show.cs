/*
 * Directory entry for a location, with address, contact details, cover images, schedule links, a
 * service category and a list of opening-hour rows.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;


namespace Brasalia.Core.Api.Models.Serialize.Directory
{
    public class Show
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("location_id")]
        public long LocationId { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }      

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }      

        [JsonProperty("address")]
        public string Address { get; set; }      

        [JsonProperty("postcode")]
        public string Postcode { get; set; }      

        [JsonProperty("phone_no")]
        public string PhoneNo { get; set; }      

        [JsonProperty("cover_image_urls")]
        public List<string> CoverImageUrls { get; set; }      

        [JsonProperty("schedule_pdf_url")]
        public string SchedulePdfUrl { get; set; }      

        /// <summary>
        /// Nullable, unlike LinkToScheduleEnabled below, which falls back to false when its key is
        /// absent.
        /// </summary>
        [JsonProperty("link_to_pdf_enabled")]
        public bool? LinkToPdfEnabled { get; set; }      

        [JsonProperty("service_category")]
        public Serialize.ServiceCategory.Index ServiceCategory { get; set; }

        [JsonProperty("link_to_schedule_enabled")]
        public bool LinkToScheduleEnabled { get; set; }

        /// <summary>
        /// Each row holds its own directory id; nothing here checks that it matches Id.
        /// </summary>
        [JsonProperty("opening_hours")]
        public List<Serialize.DirectoryOpeningHours.Index> OpeningHours { get; set; }
    }
}
