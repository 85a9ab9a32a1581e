/*
 * Workout summary read from JSON, with display helpers that turn the landing image URL into an
 * image source and the total time into rounded-up minutes and localized labels. The time helpers
 * build on each other: TotalTimeInMinsTimeString prefixes TotalTimeInMinsString, which uses
 * TotalTimeInMins. These helpers and LandingImageSource are marked Ignore so SQLite does not store
 * them. The labels call the app's IoC resolver each time they are read.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;
using System.Runtime.Serialization;
using Cell = Brasalia.Core.Api.Models.Serialize.Tag;
using System;

namespace Member.Base.Api.Models.Serialize.Workout
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("sub_title")]
        public string SubTitle { get; set; }        
        [JsonProperty("category_name")]
        public string CategoryName { get; set; }
        [JsonProperty("item_type")]
        public ItemTypeEnum ItemType { get; set; }
        public enum ItemTypeEnum
        {
            [EnumMember(Value = "none")]
            None,
            [EnumMember(Value = "timer")]
            Timer,
            [EnumMember(Value = "preview")]
            Preview,
            [EnumMember(Value = "video")]
            Video,
        }

        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }
        public enum VisibilityEnum
        {
            [EnumMember(Value = "none")]
            None,
            [EnumMember(Value = "public")]
            Public,
            [EnumMember(Value = "private")]
            Private,
        }
        [JsonProperty("starred")]
        public bool Starred { get; set; }
        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }
        [JsonProperty("landing_image_url")]
        public string LandingImageUrl { get; set; }

        [JsonProperty("tags")]
        public List<Cell.Index> Tags { get; set; }
        [JsonProperty("total_time")]
        public long? TotalTime { get; set; }

        /// <summary>
        /// Slot for the full Show model of the same workout. It is kept out of SQLite and has no
        /// JsonProperty name.
        /// </summary>
        [Ignore]
        public Show ShowModel { get; set; }
        [Ignore]
        public Xamarin.Forms.ImageSource LandingImageSource
        {
            // A non-empty URL must be absolute, because new Uri throws otherwise; a null or empty
            // URL falls back to the bundled placeholder image.
            get => !String.IsNullOrEmpty(LandingImageUrl) ?
                                        Xamarin.Forms.ImageSource.FromUri(new System.Uri(LandingImageUrl)) :
                                        Xamarin.Forms.ImageSource.FromFile("workout_landing_placeholder");
        }
        [Ignore]
        public long TotalTimeInMins
        {
            // Rounds seconds up to whole minutes: 125 gives 2 plus Sign(5)=1, so 3. 120 gives 2,
            // and null counts as 0.
            get => (TotalTime ?? 0) / 60 + Math.Sign((TotalTime ?? 0) % 60);
        }
        [Ignore]
        public string TotalTimeInMinsString
        {
            get
            {
                // Null or zero gives an empty string instead of a zero-minute label.
                if (TotalTime == null || TotalTime == 0)
                    return "";
                var localization = App.Platform.Ioc.Resolver.Resolve<Localization>().ServicePage;
                // One minute or less uses the singular label, lowercased; 125 seconds becomes 3
                // followed by the plural label.
                var minOrMins = (TotalTimeInMins <= 1 ? localization.Min : localization.Mins).ToLower();
                return $"{TotalTimeInMins}{minOrMins}";
            }
        }

        [Ignore]
        public string TotalTimeInMinsTimeString
        {
            get
            {
                if (TotalTime == null || TotalTime == 0)
                    return "";
                return $"{App.Platform.Ioc.Resolver.Resolve<Localization>().PreviewExercisesPage.Time.ToUpper()} {TotalTimeInMinsString}";
            }
        }
    }
}
