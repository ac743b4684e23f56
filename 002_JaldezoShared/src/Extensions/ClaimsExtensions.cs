/*
 * Extension helpers that read claims and test them by type and value.
 */
using System.Security.Claims;

namespace Jaldezo.Shared.Extensions;

public static class ClaimsExtensions
{
    public static string GetId(this ClaimsPrincipal user)
    {
        // Returns null when no NameIdentifier claim is present; when there are several, the first
        // one wins.
        return user.Claims.GetValue(ClaimTypes.NameIdentifier);
    }

    public static string GetValue(this IEnumerable<Claim> claims, string claimName)
    {
        return claims.Where(m => m.Type == claimName).Select(m => m.Value).FirstOrDefault();
    }

    public static bool HasClaimAnyValue(this IEnumerable<Claim> claims, string claimName, params string[] claimValues)
    {
        // True when at least one claim has the given type and one of the listed values; an empty
        // value list gives false.
        return claims.Where(m => m.Type == claimName && claimValues.Contains(m.Value)).Any();
    }

    public static bool HasAnyClaim(this IEnumerable<Claim> claims, params string[] claimNames)
    {
        return claims.Where(m => claimNames.Contains(m.Type)).Any();
    }
}
