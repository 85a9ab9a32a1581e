/*
 * Builds the query body for listing service categories. Filters, sort choice and paging travel as
 * three nested JSON objects under unified_filters, unified_sorting and limit, and each property
 * maps to the snake_case key in its attribute.
 */
using System;
namespace Member.Base.Api.Models.ServiceCategories.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("limit")]
        public LimitHash Limit { get; set; }

        /// <summary>
        /// Name is a string and ShowInMemberApp a nullable bool, so either filter can hold null
        /// besides a real value.
        /// </summary>
        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("name")]
            public string Name { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("show_in_member_app")]
            public bool? ShowInMemberApp { get; set; }
        }

        public class UnifiedSortingHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("name")]
            public bool? Name { get; set; }
        }

        /// <summary>
        /// Start and Count are plain longs, so a limit object that lacks either key deserializes
        /// that field as 0; for example, a body of {"start": 20} yields Count 0.
        /// </summary>
        public class LimitHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("start")]
            public long Start { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("count")]
            public long Count { get; set; }
        }
    }
}
