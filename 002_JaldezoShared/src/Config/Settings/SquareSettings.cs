/*
 * Holds Square settings: application and location IDs, API key, notification URL with its
 * signature key, and the environment name.
 */
using System;

namespace Jaldezo.Shared.Config.Settings
{
    public class SquareSettings
    {
        public string ApplicationId { get; set; }
        public string ApiKey { get; set; }
        public string NotificationUrl { get; set; }
        public string SignatureKey { get; set; }
        public string SquareEnvironment { get; set; }
        public string LocationId { get; set; }
    }
}
