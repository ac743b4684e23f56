/*
 * Authorization policy names; most match AccountType text, but TenantAdmin is "Tenant Admin" here
 * and "Admin" there.
 */
namespace Jaldezo.Shared.Constants.Authentication;

public static class Policies
{
   public const string SystemAdmin = "System Admin";
   public const string TenantAdmin = "Tenant Admin";
   public const string Guest = "Guest";
   public const string Member = "Member";
   public const string Secretary = "Secretary";
   public const string AnyUser = "Any User";
}
