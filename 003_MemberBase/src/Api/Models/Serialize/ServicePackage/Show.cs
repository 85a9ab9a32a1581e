/*
 * Deserializes one service package: its description and media, its price and custom price, its
 * expiry and booking limits, the services it includes, its pause and subscription settings, and
 * who can see it. Most limits are nullable, so a missing key stays null rather than becoming zero.
 * IsFree is derived from the subscription flag and both prices.
 */
namespace Member.Base.Api.Models.Serialize.ServicePackage
{
  using Brasalia.Core.Api.Fields;
  using Member.Base.Api.Models.Serialize.ServicePackageService;
  using Member.Base.Api.Models.Serialize.UserVisibility;
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;

  public class Show
  {
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("logo_url")]
    public string LogoUrl { get; set; }

    [JsonProperty("service_package_image_url")]
    public string ServicePackageImageUrl { get; set; }

    [JsonProperty("video")]
    public VideoHash Video { get; set; }

    /// <summary>
    /// Null when the server sends no "price"; IsFree relies on that.
    /// </summary>
    [JsonProperty("price")]
    public Money Price { get; set; }

    [JsonProperty("custom_price")]
    public Money CustomPrice { get; set; }

    [JsonProperty("single")]
    public bool Single { get; set; }

    [JsonProperty("expirable")]
    public bool Expirable { get; set; }

    /// <summary>
    /// Nullable, so packages sent without an expiry period type keep null.
    /// </summary>
    [JsonProperty("expires_period_type")]
    public ExpiresPeriodTypeEnum? ExpiresPeriodType { get; set; }

    [JsonProperty("expires_in")]
    public Int64? ExpiresIn { get; set; }

    [JsonProperty("expires_ends_in")]
    public Int64? ExpiresEndsIn { get; set; }

    [JsonProperty("bookings_limit")]
    public Int64? BookingsLimit { get; set; }

    [JsonProperty("product_id")]
    public Int64 ProductId { get; set; }

    [JsonProperty("service_package_services")]
    public List<ServicePackageService.Index> ServicePackageServices { get; set; }

    [JsonProperty("disabled")]
    public bool Disabled { get; set; }

    [JsonProperty("subscribable")]
    public bool Subscribable { get; set; }

    [JsonProperty("pause_allowance_enabled")]
    public bool PauseAllowanceEnabled { get; set; }

    [JsonProperty("pause_allowance_type")]
    public PauseAllowanceType PauseAllowanceType { get; set; }

    [JsonProperty("pause_allowance_limit")]
    public Int64? PauseAllowanceLimit { get; set; }

    [JsonProperty("user_visibility")]
    public List<UserVisibility.Index> UserVisibility { get; set; }

    [JsonProperty("subscription_payment_type")]
    public PaymentType SubscriptionPaymentType { get; set; }

    [JsonProperty("tos")]
    public string Tos { get; set; }

    /// <summary>
    /// SQLite.Ignore keeps this computed property out of SQLite table mapping. For example, a
    /// package that is not subscribable and has a null Price and a null CustomPrice is free. A
    /// package with any Price set is not free, whatever that price's amount.
    /// </summary>
    [SQLite.Ignore]
    public bool IsFree => !this.Subscribable && this.Price is null && this.CustomPrice is null;

    /// <summary>
    /// Holds the package video as a player URL and a file URL; the whole object is null when
    /// "video" is absent.
    /// </summary>
    public class VideoHash
    {
      [JsonProperty("player_url")]
      public string PlayerUrl { get; set; }

      [JsonProperty("file_url")]
      public string FileUrl { get; set; }
    }
  }
}
