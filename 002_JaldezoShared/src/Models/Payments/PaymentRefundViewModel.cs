/*
 * Describes one refund for display: creation, deletion and modification times, an active flag, the
 * payment it reverses, an optional amount, whether it was partial, a reason, and the provider-side
 * refund id for Square or PayPal.
 */
using Jaldezo.Shared.Constants.Enums;
using System;

namespace Jaldezo.Shared.Models.Payments
{
    public class PaymentRefundViewModel
    {
        public string Id { get; set; }

        public DateTime DateCreatedUtc { get; set; }

        public DateTime? DateDeletedUtc { get; set; }

        public bool IsActive { get; set; }

        public DateTime? DateLastModifiedUtc { get; set; }

        public string? PaymentId { get; set; }

        public decimal? Amount { get; set; }

        public bool IsPartialRefund { get; set; }

        public string? Reason { get; set; }

        public PaymentSourceType PaymentSourceType { get; set; }

        public string? SquareRefundId { get; set; }

        public string? PaypalRefundId { get; set; }
    }
}
