/*
 * Carries a token string and a purchase id together as one payment-creation request.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Payments
{
    public class CreatePaymentModel
    {
        public string Token { get; set; }

        public string PurchaseId { get; set; }
    }
}
