using System.Collections.Generic;

namespace Jaldezo.Shared.Models.Payments
{
    /// <summary>
    /// Card token from Square's web form with the pending payment it settles.
    /// </summary>
    public class SquarePaymentTokenModel
    {
        public string Token { get; set; }

        public string IdempotencyKey { get; set; }

        /// <summary>
        /// Integer minor units, unlike the decimal PaymentFee.
        /// </summary>
        public long AmountInCents { get; set; }

        public decimal PaymentFee { get; set; }

        public string DogId { get; set; }

        public string EventId { get; set; }

        public List<string> EventRegistrationIds { get; set; }

        public string PendingPaymentId { get; set; }
    }
}
