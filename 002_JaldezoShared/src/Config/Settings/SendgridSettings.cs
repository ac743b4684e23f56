/*
 * Binds the Sendgrid section of settings. It holds the API and webhook keys, the template and
 * branding values for outgoing email, and business contact details. The test BCC and whitelist
 * recipients are stored as comma-separated strings. BCCForTestingList and WhitelistList split
 * those strings into a new list each time they are read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jaldezo.Shared.Config.Settings
{
    public class SendgridSettings
    {
        public class ExternalLink
        {
            public string Url { get; set; }

            public string ImageUrl { get; set; }
        }

        public string ApiKey { get; set; }
        
        public string WebhookPublicKey { get; set; }
        
        public string DynamicTemplateId { get; set; }

        public string HeaderBackgroundImageUrl { get; set; }

        public string HeaderLogoImageUrl { get; set; }

        public string BusinessName { get; set; }
        
        public string HangfireSchema { get; set; }

        public string BusinessAddress { get; set; }

        public string BusinessPhone { get; set; }

        public string InternalToBusinessEmail { get; set; }

        public string BCCForTesting { get; set; }

        /// <summary>
        /// Splits on commas without trimming. For example, "a, b" gives "a" and " b", an empty
        /// string gives one empty entry, and a null BCCForTesting throws when the list is read.
        /// </summary>
        public List<string> BCCForTestingList => BCCForTesting.Split(',').ToList();

        public string Whitelist { get; set; }

        /// <summary>
        /// The same splitting rules apply here: an empty Whitelist yields one empty entry and a
        /// null one throws.
        /// </summary>
        public List<string> WhitelistList => Whitelist.Split(',').ToList();

        /* If this setting is disabled, you can only send to members. */
        public bool EnableSendingToExternalEmails { get; set; }

        public string FromBusinessEmail { get; set; }

        public string ToBusinessEmail { get; set; }

        public int DaysOfEmailActivityRetention { get; set; }

        public static class EmailNames
        {
            public const string Testing = "Testing";
        }
    }
}
