/*
 * Bundles what a pending payment needs: the user, dog and event it belongs to, the ids of the
 * event registrations it covers, its type and status, a decimal amount and a callback URL.
 */
using Jaldezo.Shared.Constants.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Payments
{
    public class CreatePendingPaymentModel
    {
        public string UserId { get; set; }

        public string DogId { get; set; }

        public string EventId { get; set; }

        public List<string> EventRegistrationIds { get; set; }

        public string PaymentId { get; set; }

        public PaymentType PaymentType { get; set; }

        public PaymentStatus PaymentStatus { get; set; }

        public string CallbackUrl { get; set; }

        public decimal Amount { get; set; }
    }
}
