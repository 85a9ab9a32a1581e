/*
 * Response body for the mobile application's settings, carrying four lists that Json.NET fills by
 * key: buttons, custom buttons, sections and workouts.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationButton;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationWorkout;
using Brasalia.Core.Api.Models.Serialize.MobileApplicationSection;
using System.Collections.Generic;

namespace Brasalia.Core.Api.Models.MobileApplications.Settings
{
    public class Response : ResponseMessage
    {
        [JsonProperty("buttons")]
        public List<Serialize.MobileApplicationButton.Index> Buttons { get; set; }

        /// <summary>
        /// Same element type as Buttons. The two lists differ only in the JSON key they are read
        /// from, and either stays null when its key is absent.
        /// </summary>
        [JsonProperty("custom_buttons")]
        public List<Serialize.MobileApplicationButton.Index> CustomButtons { get; set; }

        [JsonProperty("sections")]
        public List<Serialize.MobileApplicationSection.Index> Sections { get; set; }

        [JsonProperty("workouts")]
        public List<Serialize.MobileApplicationWorkout.Index> Workouts { get; set; }
    }
}
