/*
 * Holds the result of a purchased order: its id, whether it is completed, and the workouts,
 * announcements and client service packages that come with it. Each list is null when its key is
 * absent.
 */
namespace Member.Base.Api.Models.Serialize.Order
{
  using Brasalia.Core.Api.Models.Serialize.Announcement;
  using Member.Base.Api.Models.Serialize.ClientServicePackage;
  using Member.Base.Api.Models.Serialize.Workout;
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;

  public class Purchased
  {
    [JsonProperty("id")]
    public Int64 Id { get; set; }

    [JsonProperty("completed")]
    public bool Completed { get; set; }

    [JsonProperty("workouts")]
    public List<Workout.Show> Workouts { get; set; }

    [JsonProperty("announcements")]
    public List<Brasalia.Core.Api.Models.Serialize.Announcement.Show> Announcements { get; set; }

    [JsonProperty("client_service_packages")]
    public List<ClientServicePackage.Show> ClientServicePackages { get; set; }
  }
}
