/*
 * Feature keys whose text equals the member name through nameof, so renaming a member changes the
 * key text.
 */
namespace Jaldezo.Shared.Constants.Features;

public static class FeaturesType
{
   public const string Documents = nameof(Documents);
   public const string Photos = nameof(Photos);
   public const string MultiTenancy = nameof(MultiTenancy);
}
