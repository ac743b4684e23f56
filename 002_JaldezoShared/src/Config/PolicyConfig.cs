/*
 * Registers the app's authorization policies. Six role policies each pass the user's claims, the
 * claim type AccountType and a fixed set of allowed values to HasClaimAnyValue. Every static
 * property on the nested classes of Permissions then yields a policy named by the property's
 * string value. That policy passes for a matching Permission claim or for the System Admin account
 * type.
 */
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Jaldezo.Shared.Constants.Permission;
using Jaldezo.Shared.Extensions;

namespace Jaldezo.Shared.Config
{
    public static class PolicyConfig
    {
        public static void AddPolicies(this AuthorizationOptions options)
        {
            options.AddPolicy("System Admin",
             policy => policy.RequireAssertion(context => context.User.Claims.HasClaimAnyValue("AccountType", "System Admin")));

            // The role sets overlap rather than nest: Tenant Admin admits System Admin and Admin,
            // while Member admits Admin and Secretary but not System Admin or Guest.
            options.AddPolicy("Tenant Admin",
                policy => policy.RequireAssertion(context => context.User.Claims.HasClaimAnyValue("AccountType", "System Admin", "Admin")));

            options.AddPolicy("Guest",
                policy => policy.RequireAssertion(context => context.User.Claims.HasClaimAnyValue("AccountType", "Guest")));

            options.AddPolicy("Member",
                policy => policy.RequireAssertion(context => context.User.Claims.HasClaimAnyValue("AccountType", "Member", "Secretary", "Admin")));

            options.AddPolicy("Secretary",
                policy => policy.RequireAssertion(context => context.User.Claims.HasClaimAnyValue("AccountType", "Secretary", "Admin")));

            options.AddPolicy("Any User",
                policy => policy.RequireAssertion(context => context.User.Claims.HasClaimAnyValue("AccountType", "System Admin", "Admin", "Guest", "Member", "Secretary")));

            // Only properties are read, not the const fields beside them. For example,
            // Permissions.Dog.ViewPermission yields a policy named "Permissions.Dog.View".
            // GetNestedTypes with no flags returns only public nested classes.
            foreach (var prop in typeof(Permissions).GetNestedTypes().SelectMany(c => c.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)))
            {
                var propertyValue = prop.GetValue(null);

                // Null or empty values are skipped so that no policy is registered under an empty
                // name.
                if (propertyValue is not null)
                {
                    var claimValue = propertyValue.ToString();

                    if (!string.IsNullOrEmpty(claimValue))
                    {
                        options.AddPolicy(claimValue, policy => policy
                            .RequireAssertion(context => context.User.Claims.HasClaimAnyValue("Permission", claimValue)
                                                      || context.User.Claims.HasClaimAnyValue("AccountType", "System Admin")));
                    }
                }
            }
        }
    }
}
