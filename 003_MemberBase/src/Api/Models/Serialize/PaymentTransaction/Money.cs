/*
 * Maps one payment transaction row from JSON, with display text in string fields. Most scalars are
 * nullable, so a missing key stays null rather than turning into zero. Balance, Amount and
 * DiscountsAmount arrive as preformatted strings, while Total is a structured money field.
 */
namespace Member.Base.Api.Models.Serialize.PaymentTransaction
{
  using Brasalia.Core.Api.Fields;
  using Newtonsoft.Json;
  using System;

  public class Money
  {
    [JsonProperty("id")]
    public Int64? Id { get; set; }

    [JsonProperty("created_at")]
    public DateTime? CreatedAt { get; set; }

    [JsonProperty("paid_at")]
    public DateTime? PaidAt { get; set; }

    [JsonProperty("quantity")]
    public Int64? Quantity { get; set; }

    [JsonProperty("section")]
    public String Section { get; set; }

    [JsonProperty("product_name")]
    public String ProductName { get; set; }

    [JsonProperty("transaction_type")]
    public string TransactionType { get; set; }

    [JsonProperty("reference")]
    public string Reference { get; set; }

    [JsonProperty("document_ref")]
    public string DocumentRef { get; set; }

    [JsonProperty("note")]
    public String Note { get; set; }
    [JsonProperty("created_by")]
    public String CreatedBy { get; set; }

    [JsonProperty("code")]
    public String Code { get; set; }

    [JsonProperty("payment_method")]
    public String PaymentMethod { get; set; }

    [JsonProperty("payee")]
    public String Payee { get; set; }

    [JsonProperty("client_name")]
    public String ClientName { get; set; }

    [JsonProperty("location_name")]
    public String LocationName { get; set; }

    [JsonProperty("installment_number")]
    public Int64? InstallmentNumber { get; set; }

    [JsonProperty("installments_count")]
    public Int64? InstallmentsCount { get; set; }

    [JsonProperty("balance")]
    public String Balance { get; set; }

    [JsonProperty("amount")]
    public String Amount { get; set; }

    /// <summary>
    /// The type is fully qualified because the class name Money would otherwise hide the Brasalia
    /// money field type imported from Brasalia.Core.Api.Fields.
    /// </summary>
    [JsonProperty("total")]
    public Brasalia.Core.Api.Fields.Money Total { get; set; }

    [JsonProperty("discounts_amount")]
    public string DiscountsAmount { get; set; }

    [JsonProperty("receipt_url")]
    public String ReceiptUrl { get; set; }

    [JsonProperty("payment_id")]
    public Int64? PaymentId { get; set; }

    [JsonProperty("client_id")]
    public Int64? ClientId { get; set; }
  }
}
