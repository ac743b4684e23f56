/*
 * Builds an authorization service straight from the shared policy registration, with no web host,
 * and checks which claim sets pass which named policies. One helper turns type/value pairs into a
 * principal, and another evaluates one policy against it and returns only whether it succeeded.
 * Theory rows map one account type to each policy. Two facts cover a user with several account
 * types and the policies named after permission constants.
 */
using System.Security.Claims;
using Jaldezo.Shared.Config;
using Jaldezo.Shared.Constants.Permission;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jaldezo.Tests.Shared;

public class PolicyConfigTests
{
    /// <summary>
    /// Static, so one service is built per test class and shared by every case. AddLogging supplies
    /// the logger that the default authorization service needs in order to be resolved.
    /// </summary>
    private static readonly IAuthorizationService Authorization = new ServiceCollection()
        .AddLogging()
        .AddAuthorizationCore(o => o.AddPolicies())
        .BuildServiceProvider()
        .GetRequiredService<IAuthorizationService>();

    /// <summary>
    /// Any non-empty authentication type makes the identity authenticated, so policies that require
    /// a signed-in user can pass. The same claim type may appear more than once.
    /// </summary>
    private static ClaimsPrincipal User(params (string Type, string Value)[] claims)
        => new(new ClaimsIdentity(claims.Select(c => new Claim(c.Type, c.Value)), "test"));

    /// <summary>
    /// Blocks on the asynchronous check and keeps only Succeeded, so a failure shows up as false
    /// rather than as an exception.
    /// </summary>
    private static bool Passes(ClaimsPrincipal user, string policy)
        => Authorization.AuthorizeAsync(user, policy).Result.Succeeded;

    /// <summary>
    /// Each row gives an AccountType claim, a policy name and the expected result. The rows show
    /// the policies are not a simple ladder: "System Admin" passes "Tenant Admin" but fails
    /// "Secretary" and "Member", while "Admin" passes both "Tenant Admin" and "Secretary".
    /// </summary>
    [Theory]
    [InlineData("System Admin", "Tenant Admin", true)]
    [InlineData("Admin", "Tenant Admin", true)]
    [InlineData("Secretary", "Tenant Admin", false)]
    [InlineData("System Admin", "Member", false)]
    [InlineData("Guest", "Member", false)]
    [InlineData("Secretary", "Member", true)]
    [InlineData("Admin", "Secretary", true)]
    [InlineData("System Admin", "Secretary", false)]
    [InlineData("Member", "Secretary", false)]
    [InlineData("Guest", "Any User", true)]
    [InlineData("Developer", "Any User", false)]
    [InlineData("Admin", "Guest", false)]
    public void Account_type_policies(string accountType, string policy, bool expected)
        => Assert.Equal(expected, Passes(User(("AccountType", accountType)), policy));

    /// <summary>
    /// A Guest claim alongside a Secretary claim doesn't block the policy; matching any one
    /// AccountType is enough.
    /// </summary>
    [Fact]
    public void One_of_several_account_types_is_enough()
        => Assert.True(Passes(User(("AccountType", "Guest"), ("AccountType", "Secretary")), "Secretary"));

    [Fact]
    public void Permission_policies_pass_the_claim_or_a_system_admin()
    {
        // Permission policies use the permission string itself as the policy name, so the
        // Permission claim value must match exactly.
        Assert.True(Passes(User(("Permission", Permissions.Dog.Edit)), Permissions.Dog.Edit));
        // Holding the View permission doesn't grant Edit.
        Assert.False(Passes(User(("Permission", Permissions.Dog.View)), Permissions.Dog.Edit));
        // A System Admin passes a permission policy without holding any Permission claim.
        Assert.True(Passes(User(("AccountType", "System Admin")), Permissions.Event.Edit));
        // An Admin without the claim fails, so the bypass covers only System Admin.
        Assert.False(Passes(User(("AccountType", "Admin")), Permissions.Facility.View));
    }
}
