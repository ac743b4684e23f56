namespace Jaldezo.Shared.Models.Payments
{
    /// <summary>
    /// PayPal's answer to a completed checkout, as the client reads it.
    /// </summary>
    public class PaypalResponseModel
    {
        public decimal PaymentFee { get; set; }
    }
}
