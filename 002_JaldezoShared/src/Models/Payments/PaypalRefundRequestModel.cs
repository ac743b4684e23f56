namespace Jaldezo.Shared.Models.Payments
{
    /// <summary>
    /// Refund of a PayPal capture; PartialAmount counts only when IsPartialRefund is set.
    /// </summary>
    public class PaypalRefundRequestModel
    {
        public string PaymentId { get; set; }

        public string CaptureId { get; set; }

        public string Reason { get; set; }

        public bool ShowReasonToMember { get; set; }

        public bool IsPartialRefund { get; set; }

        public decimal PartialAmount { get; set; }
    }
}
