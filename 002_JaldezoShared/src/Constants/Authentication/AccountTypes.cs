/*
 * Supplies dropdown items for picking an account type, with each item's Value equal to its Name.
 * Each property builds a new array on every read. The strings match the AccountType values that
 * PolicyConfig's role policies test, so a renamed value here must be renamed there as well.
 */
using System.Collections.Generic;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Authentication
{
    public static class AccountTypes
    {
        /// <summary>
        /// Omits System Admin, offering only the four account types below it.
        /// </summary>
        public static IEnumerable<DropdownItem> TenantAdminList => new DropdownItem[]
        {
            new DropdownItem {  Value = "Admin", Name = "Admin" },
            new DropdownItem { Value = "Guest", Name = "Guest" },
            new DropdownItem {  Value = "Member", Name = "Member" },
            new DropdownItem {  Value = "Secretary", Name = "Secretary" },
        };

        public static IEnumerable<DropdownItem> SystemAdminList => new DropdownItem[]
        {
            new DropdownItem {  Value = "System Admin", Name = "System Admin" },
        };

        /// <summary>
        /// Holds the same four items as TenantAdminList.
        /// </summary>
        public static IEnumerable<DropdownItem> NoMultiTenancyList => new DropdownItem[]
        {
            new DropdownItem { Value = "Admin", Name = "Admin" },
            new DropdownItem { Value = "Guest", Name = "Guest" },
            new DropdownItem {  Value = "Member", Name = "Member" },
            new DropdownItem {  Value = "Secretary", Name = "Secretary" },
        };

        /// <summary>
        /// Lists System Admin first, followed by the same four types, giving all five values that
        /// the Any User policy accepts.
        /// </summary>
        public static IEnumerable<DropdownItem> NoMultiTenancyListSystemAdminList => new DropdownItem[]
        {
            new DropdownItem {  Value = "System Admin", Name = "System Admin" },
            new DropdownItem {  Value = "Admin", Name = "Admin" },
            new DropdownItem { Value = "Guest", Name = "Guest" },
            new DropdownItem {  Value = "Member", Name = "Member" },
            new DropdownItem {  Value = "Secretary", Name = "Secretary" },
        };
    }
}
