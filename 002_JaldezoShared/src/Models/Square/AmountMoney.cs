/*
 * Maps Square event payloads onto C# objects through Newtonsoft.Json, with each JsonProperty name
 * matching a snake_case JSON key. SquarePaymentUpdated is the root. Its Data gives the object type
 * and id, and Data.Object holds either a Payment or a Refund. A Payment carries card details, a
 * risk evaluation and money amounts. AmountMoney, ApprovedMoney and TotalMoney share one shape: an
 * integer amount and a currency code.
 */
using System;
using Newtonsoft.Json;

namespace Jaldezo.Shared.Models.Square
{
    /// <summary>
    /// Amount is an int because Square states money in the smallest currency unit; for example,
    /// 1050 with currency USD means 10.50 dollars.
    /// </summary>
    public class AmountMoney
    {
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("currency")]
        public string? Currency { get; set; }
    }

    public class ApprovedMoney
    {
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("currency")]
        public string? Currency { get; set; }
    }

    public class Card
    {
        [JsonProperty("bin")]
        public string? Bin { get; set; }

        [JsonProperty("card_brand")]
        public string? CardBrand { get; set; }

        [JsonProperty("card_type")]
        public string? CardType { get; set; }

        /// <summary>
        /// ExpMonth and ExpYear are plain ints, so a payload missing either key leaves it at 0.
        /// </summary>
        [JsonProperty("exp_month")]
        public int ExpMonth { get; set; }

        [JsonProperty("exp_year")]
        public int ExpYear { get; set; }

        [JsonProperty("fingerprint")]
        public string? Fingerprint { get; set; }

        [JsonProperty("last_4")]
        public string? Last4 { get; set; }

        [JsonProperty("prepaid_type")]
        public string? PrepaidType { get; set; }
    }

    public class CardDetails
    {
        [JsonProperty("avs_status")]
        public string? AvsStatus { get; set; }

        [JsonProperty("card")]
        public Card? Card { get; set; }

        [JsonProperty("card_payment_timeline")]
        public CardPaymentTimeline? CardPaymentTimeline { get; set; }

        [JsonProperty("cvv_status")]
        public string? CvvStatus { get; set; }

        [JsonProperty("entry_method")]
        public string? EntryMethod { get; set; }

        [JsonProperty("statement_description")]
        public string? StatementDescription { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class CardPaymentTimeline
    {
        /// <summary>
        /// Both times are non-nullable DateTime values. Newtonsoft parses the ISO timestamps into
        /// them, and a missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("authorized_at")]
        public DateTime AuthorizedAt { get; set; }

        [JsonProperty("captured_at")]
        public DateTime CapturedAt { get; set; }
    }

    public class Data
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Inside this namespace the name Object binds to the Object class below, not
        /// System.Object, because types in the enclosing namespace take precedence over the using
        /// System import.
        /// </summary>
        [JsonProperty("object")]
        public Object Object { get; set; }
    }

    /// <summary>
    /// Holds the payload body. A payment payload fills Payment and a refund payload fills Refund,
    /// and whichever key is absent leaves its property null.
    /// </summary>
    public class Object
    {
        [JsonProperty("payment")]
        public Payment Payment { get; set; }

        [JsonProperty("refund")]
        public Refund Refund { get; set; }
    }

    /// <summary>
    /// Links back to the refunded payment and its order through PaymentId and OrderId, with its own
    /// money amount and status.
    /// </summary>
    public class Refund
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("amount_money")]
        public AmountMoney AmountMoney { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("order_id")]
        public string OrderId { get; set; }

        [JsonProperty("payment_id")]
        public string PaymentId { get; set; }

        [JsonProperty("location_id")]
        public string LocationId { get; set; }
    }

    public class Payment
    {
        [JsonProperty("amount_money")]
        public AmountMoney? AmountMoney { get; set; }

        [JsonProperty("approved_money")]
        public ApprovedMoney? ApprovedMoney { get; set; }

        [JsonProperty("card_details")]
        public CardDetails? CardDetails { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("delay_action")]
        public string? DelayAction { get; set; }

        [JsonProperty("delay_duration")]
        public string? DelayDuration { get; set; }

        /// <summary>
        /// DelayedUntil is non-nullable, so a payment without delayed_until reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [JsonProperty("delayed_until")]
        public DateTime DelayedUntil { get; set; }

        [JsonProperty("id")]
        public string? Id { get; set; }

        [JsonProperty("location_id")]
        public string? LocationId { get; set; }

        [JsonProperty("order_id")]
        public string? OrderId { get; set; }

        [JsonProperty("receipt_number")]
        public string? ReceiptNumber { get; set; }

        [JsonProperty("receipt_url")]
        public string? ReceiptUrl { get; set; }

        [JsonProperty("risk_evaluation")]
        public RiskEvaluation? RiskEvaluation { get; set; }

        [JsonProperty("source_type")]
        public string? SourceType { get; set; }

        /// <summary>
        /// Status is kept as the raw string from the payload, not as an enum.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("total_money")]
        public TotalMoney TotalMoney { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("version_token")]
        public string? VersionToken { get; set; }
    }

    public class RiskEvaluation
    {
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("risk_level")]
        public string? RiskLevel { get; set; }
    }

    public class SquarePaymentUpdated
    {
        [JsonProperty("merchant_id")]
        public string? MerchantId { get; set; }

        [JsonProperty("type")]
        public string? Type { get; set; }

        [JsonProperty("event_id")]
        public string? EventId { get; set; }

        /// <summary>
        /// CreatedAt is a string here, unlike the DateTime timestamps in the nested classes, so the
        /// event's creation time is kept unparsed.
        /// </summary>
        [JsonProperty("created_at")]
        public string? CreatedAt { get; set; }

        [JsonProperty("data")]
        public Data? Data { get; set; }
    }

    public class TotalMoney
    {
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("currency")]
        public string? Currency { get; set; }
    }
}
