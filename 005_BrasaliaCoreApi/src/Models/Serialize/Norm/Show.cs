/*
 * Describes one norm with its title, unit, position and options, where the options' choice list is
 * backed by selectable ChoiceModels.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Brasalia.Core.Api.Models.Serialize.Norm
{
    public class Show
    {
        public class OptionsHash
        {
            public class ChoiceModel
            {
                public string Value { get; set; }

                public bool IsSelected { get; set; }
            }

            /// <summary>
            /// JSON fills the models, and only selected values go back out. Example: reading
            /// ["S","M","L"] makes three ChoiceModels with IsSelected false, so the getter returns
            /// an empty list until one is marked; once "M" is marked, it returns ["M"]. A null on
            /// either side stays null.
            /// </summary>
            [JsonProperty("choices")]
            public List<string> Choices
            {
                get => ChoiceModels?.Where(x => x.IsSelected).Select(m => m.Value).ToList();
                set => ChoiceModels = value?.Select(x => new ChoiceModel { Value = x }).ToList();
            }

            [Ignore]
            public List<ChoiceModel> ChoiceModels { get; set; }
        }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("options")]
        public OptionsHash Options { get; set; }

        [JsonProperty("unit")]
        public UnitEnum Unit { get; set; }

        [JsonProperty("position")]
        public long? Position { get; set; }
    }
}
