/*
 * Account type names as string constants, matched as exact text, so spelling and spacing matter.
 */
namespace Jaldezo.Shared.Constants.Authentication;

public static class AccountType
{
   public const string SystemAdmin = "System Admin";
   /// <summary>
   /// The text is "Admin", whereas Policies.TenantAdmin is "Tenant Admin".
   /// </summary>
   public const string TenantAdmin = "Admin";
   public const string Guest = "Guest";
   public const string Member = "Member";
   public const string Secretary = "Secretary";
   public const string Developer = "Developer";
}
