/*
 * Defines the JSON bodies for listing locations. The request has three parts: optional filters,
 * including full-text search and an array of tag ids; a start/count window; and a sorting hash.
 * All filter members are nullable or reference types, so any of them can be left unset. The
 * response returns the matching locations plus a count.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize;

namespace Brasalia.Core.Api.Models.Locations.Index
{
	public partial class Request : RequestMessage
	{
		[JsonProperty("unified_filters")]
		public UnifiedFiltersHash UnifiedFilters { get; set; }
	
		[JsonProperty("limit")]
		public LimitHash Limit { get; set; }
	
		[JsonProperty("unified_sorting")]
		public UnifiedSortingHash UnifiedSorting { get; set; }
	}

	public partial class Request
	{
		public partial class UnifiedFiltersHash
		{
			[JsonProperty("parent_id")]
			public long? ParentId { get; set; }
			[JsonProperty("region_id")]
			public long? RegionId { get; set; }
			[JsonProperty("hidden")]
			public bool? Hidden { get; set; }
			[JsonProperty("fulltext")]
			public string Fulltext { get; set; }
			[JsonProperty("memberships_client_id")]
			public long? MembershipsClientId { get; set; }
			/// <summary>
			/// A tag id array, unlike the single-value filters beside it.
			/// </summary>
			[JsonProperty("tag_ids")]
			public long[] TagIds { get; set; }
			[JsonProperty("club_id")]
			public long? ClubId { get; set; }
		}

		public partial class LimitHash
		{
			[JsonProperty("start")]
			public long Start { get; set; }
			[JsonProperty("count")]
			public long Count { get; set; }
		}

		public partial class UnifiedSortingHash
		{
			/// <summary>
			/// The sort key for name is a nullable bool, so it can be left unset.
			/// </summary>
			[JsonProperty("name")]
			public bool? Name { get; set; }
		}
	}

}

namespace Brasalia.Core.Api.Models.Locations.Index
{
	public partial class Response : ResponseMessage
	{
		[JsonProperty("locations")]
		public List<Serialize.Location.Index> Locations { get; set; }
		/// <summary>
		/// Count is a separate field from the Locations list, so it is read from the response, not
		/// from the list's length.
		/// </summary>
		[JsonProperty("count")]
		public long Count { get; set; }
	}

}
