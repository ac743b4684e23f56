/*
 * Carries a single string, the status of a PayPal refund.
 */
namespace Jaldezo.Shared.Models.Payments
{
    public class PaypalRefundResponseModel
    {
        public string Status { get; set; }
    }
}
