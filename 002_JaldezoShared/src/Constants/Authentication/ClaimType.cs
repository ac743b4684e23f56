/*
 * Claim type keys as string constants; each value equals its member name, so a claim is found only
 * by that exact text.
 */
namespace Jaldezo.Shared.Constants.Authentication;

public static class ClaimType
{
   public const string FullName = "FullName";
   public const string AccountType = "AccountType";
   public const string ImpersonatedById = "ImpersonatedById";
   public const string ProfileImageUrl = "ProfileImageUrl";
   public const string ProfileImageFileServiceId = "ProfileImageFileServiceId";
   public const string Permission = "Permission";
   public const string TenantId = "TenantId";
}
