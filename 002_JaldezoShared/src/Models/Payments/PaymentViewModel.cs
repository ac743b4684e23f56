/*
 * Plain property bag with no behaviour that holds one payment's amounts, fee and state, the
 * member, dog and event it is tied to, the identifiers kept for check, manual transfer, Square and
 * PayPal payments, and its refunds.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions.Attributes.Payments;
using System;
using System.Collections.Generic;

namespace Jaldezo.Shared.Models.Payments
{
    /// <summary>
    /// A payment as the payments grid, checkout and the refund and manual-update forms show it.
    /// </summary>
    public class PaymentViewModel
    {
        public string Id { get; set; }

        public DateTime? DateCreatedUtc { get; set; }

        public DateTime? DateLastModifiedUtc { get; set; }

        public decimal Amount { get; set; }

        public decimal PaymentFee { get; set; }

        /// <summary>
        /// Nullable, unlike Amount and PaymentFee, so a missing value stays distinct from a
        /// refundable amount of zero.
        /// </summary>
        public decimal? RefundableAmount { get; set; }

        public PaymentType PaymentType { get; set; }

        public PaymentStatus PaymentStatus { get; set; }

        public PaymentSourceType PaymentSourceType { get; set; }

        public string? UserDisplayName { get; set; }

        public string? UserEmail { get; set; }

        public int? JaldezoNumber { get; set; }

        public string DogId { get; set; }

        public string? DogName { get; set; }

        public string EventId { get; set; }

        public string? EventName { get; set; }

        /// <summary>
        /// Has no initializer, so it is null, not empty, until a caller sets it.
        /// </summary>
        public List<string> EventRegistrationIds { get; set; }

        [RequiredIfCheck]
        public string CheckNumber { get; set; }

        [RequiredIfManualTransfer]
        public string ManualTransferTrackingNumber { get; set; }

        public string? SquareOrderId { get; set; }

        public string SquareCardBrand { get; set; }

        public string SquareCCLastFour { get; set; }

        public string SquareBankAccountLastFour { get; set; }

        public string ReceiptUrl { get; set; }

        public string? PaypalPaymentId { get; set; }

        public string? PaypalCaptureId { get; set; }

        /// <summary>
        /// Also null until set, like EventRegistrationIds.
        /// </summary>
        public List<PaymentRefundViewModel> Refunds { get; set; }
    }
}
