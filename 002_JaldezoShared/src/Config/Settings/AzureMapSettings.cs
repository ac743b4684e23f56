/*
 * Carries the Azure Maps subscription key bound into AppSettings.AzureMap.
 */
namespace Jaldezo.Shared.Config.Settings
{
    public class AzureMapSettings
    {
        public string AzureMapSubscriptionKey { get; set; }
    }
}
