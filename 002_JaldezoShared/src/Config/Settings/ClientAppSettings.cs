/*
 * Groups the settings handed to the client: Raygun settings plus the Square and Paypal sections.
 */
using Mindscape.Raygun4Net;

namespace Jaldezo.Shared.Config.Settings
{
    public class ClientAppSettings
    {

        public RaygunSettings RaygunSettings { get; set; }
        public SquareSettings Square { get; set; }
        public PaypalSettings Paypal { get; set; }
    }
}
