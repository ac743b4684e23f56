namespace Jaldezo.Shared.Models.Payments
{
    /// <summary>
    /// Refund of a Square payment; PartialAmount counts only when IsPartialRefund is set.
    /// </summary>
    public class SquareRefundRequestModel
    {
        public string PaymentId { get; set; }

        public string Reason { get; set; }

        public bool ShowReasonToMember { get; set; }

        public bool IsPartialRefund { get; set; }

        public decimal PartialAmount { get; set; }
    }
}
