/*
 * Holds the Stripe API key, webhook secret and product ID.
 */
namespace Jaldezo.Shared.Config.Settings
{
    public class StripeSettings
    {
        public string ApiKey { get; set; }
        public string WebhookSecret { get; set; }
        public string ProductId { get; set; }
    }
}
