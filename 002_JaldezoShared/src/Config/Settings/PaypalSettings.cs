/*
 * Holds the Paypal app name, client credentials and environment, used by AppSettings and
 * ClientAppSettings.
 */
using System;

namespace Jaldezo.Shared.Config.Settings
{
    public class PaypalSettings
    {
        public string AppName { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Environment { get; set; }
    }
}
