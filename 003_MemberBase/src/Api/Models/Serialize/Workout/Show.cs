/*
 * Full workout record that adds a video URL and the exercise list to the Index fields, plus
 * ContentUrls for collecting every media URL the exercises reference. The image and time helpers
 * work as in the Index model. A URL gives an image source, or the placeholder is used, and seconds
 * are rounded up to minutes. Localized labels are resolved through the IoC container on each read.
 * The helpers carry Ignore so SQLite leaves them out.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;
using System.Runtime.Serialization;
using System;
using System.Linq;
using Cell = Brasalia.Core.Api.Models.Serialize.Tag;

namespace Member.Base.Api.Models.Serialize.Workout
{
    public class Show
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
        [JsonProperty("video_url")]
        public string VideoUrl { get; set; }
        [JsonProperty("total_time")]
        public long? TotalTime { get; set; }

        [JsonProperty("tags")]
        public List<Cell.Index> Tags { get; set; }

         /// <summary>
         /// The key string is matched exactly, so excercises, spelled this way, is what the JSON
         /// must carry.
         /// </summary>
         [JsonProperty("excercises")]
         public List<Models.Serialize.Excercise.Show> Excercises { get; set; }

         /// <summary>
         /// Gathers media URLs in four passes over Excercises: first every loop video file URL,
         /// then the prepare, work and rest audio URLs, with each pass dropping nulls. With two
         /// exercises where only the first has a loop video, the list starts with that video URL
         /// before any audio. Duplicates are kept, and a null Excercises list makes Select throw.
         /// </summary>
         public IList<string> ContentUrls()
         {
            var result = new System.Collections.Generic.List<string>();
            // LoopVideo may be null, so ?. yields null and the Where drops it.
            result.AddRange(Excercises.Select(x => x.LoopVideo?.FileUrl).Where(x => x != null));
            result.AddRange(Excercises.Select(x => x.PrepareAudioFileUrl).Where(x => x != null));
            result.AddRange(Excercises.Select(x => x.WorkAudioFileUrl).Where(x => x != null));
            result.AddRange(Excercises.Select(x => x.RestAudioFileUrl).Where(x => x != null));

            return result;
        }


         [Ignore]
         public Xamarin.Forms.ImageSource LandingImageSource
         {
             get => !String.IsNullOrEmpty(LandingImageUrl) ?
                                         Xamarin.Forms.ImageSource.FromUri(new System.Uri(LandingImageUrl)) :
                                         Xamarin.Forms.ImageSource.FromFile("workout_landing_placeholder");
         }
         [Ignore]
         public long TotalTimeInMins
         {
             // Seconds rounded up to minutes: 61 gives 1 plus Sign(1)=1, so 2, while 60 gives 1.
             get => (TotalTime ?? 0) / 60 + Math.Sign((TotalTime ?? 0) % 60);
         }
         [Ignore]
         public string TotalTimeInMinsString
         {
             get
             {
                 // An empty result rather than a zero label when the time is unknown or zero.
                 if (TotalTime == null || TotalTime == 0)
                     return "";
                 var localization = App.Platform.Ioc.Resolver.Resolve<Localization>().ServicePage;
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
                 // Uppercased Time label, a space, then the minute text. For 125 seconds this is
                 // the label followed by 3 and the plural minutes word.
                 return $"{App.Platform.Ioc.Resolver.Resolve<Localization>().PreviewExercisesPage.Time.ToUpper()} {TotalTimeInMinsString}";
             }
         }


    }
}
