/*
 * Holds the identity server issuer and the CORS allowed URLs, bound from App.
 */
namespace Jaldezo.Shared.Config.Settings
{
    public class AppSpecificSettings
    {
        public string IdentityServerIssuer { get; set; }
        public string[] CorsAllowedUrls { get; set; }
    }
}
