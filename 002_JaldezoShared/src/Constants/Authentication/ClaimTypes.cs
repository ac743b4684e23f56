/*
 * Lists the custom claim type names, including the AccountType and Permission claims tested by
 * PolicyConfig.
 */
using System.Collections.Generic;

namespace Jaldezo.Shared.Constants.Authentication
{
    public static class ClaimTypes
    {
        public static IEnumerable<string> List = new string[]
        {
            "AccountType",
            "ImpersonatedById",
            "ProfileImageUrl",
            "ProfileImageFileServiceId",
            "TenantId",
            "Permission",
            "FullName",
        };
    }
}
