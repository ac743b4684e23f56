/*
 * Describes one claim-based permission, with its group and display text, and whether it is
 * assigned to the role or user whose id it carries.
 */
namespace Jaldezo.Shared.Models.Permissions
{
    public class PermissionModel
    {
        public string Description { get; set; }

        public string Group { get; set; }

        public string ClaimType { get; set; }

        public string ClaimValue { get; set; }

        public string ClaimDisplayName { get; set; }

        public string ClaimDescription { get; set; }

        public bool Assigned { get; set; }

        public string RoleId { get; set; }

        public string UserId { get; set; }
    }
}
