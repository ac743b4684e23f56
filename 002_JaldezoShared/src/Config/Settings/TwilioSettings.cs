/*
 * Holds Twilio credentials, a comma-separated whitelist exposed as a list, and named accounts,
 * from which Verification picks one by name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jaldezo.Shared.Config.Settings
{
    public class TwilioSettings
    {
        public string AccountSID { get; set; }
        public string AuthToken { get; set; }
        public List<string> WhitelistList => Whitelist.Split(',').ToList();
        public string Whitelist { get; set; }

        public class TwilioAccount
        {
            public string Name { get; set; }
            public string PhoneNumber { get; set; }
            public string MessagingSID { get; set; }
        }

        public TwilioAccount[] Accounts { get; set; }

        /// <summary>
        /// First throws if no account is named "Verification", and reading this with Accounts null
        /// throws too. With duplicate names, the earliest in the array wins.
        /// </summary>
        public TwilioAccount Verification => Accounts.Where(m => m.Name == AccountNames.Verification).First();

        public static class AccountNames
        {
            public const string Verification = "Verification";
        }
    }
}
