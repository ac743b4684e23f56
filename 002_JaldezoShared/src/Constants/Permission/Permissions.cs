/*
 * Defines permission strings grouped by area. Each area is a nested static class with View and
 * Edit constants and matching static properties that carry DisplayName and Description attributes.
 * PolicyConfig reflects over the nested classes' static properties and registers one policy per
 * property value. Each string here is therefore both a policy name and a Permission claim value.
 */
using System.ComponentModel;

namespace Jaldezo.Shared.Constants.Permission
{
    public static class Permissions
    {
        [DisplayName("Dogs")]
        [Description("Dog Permissions")]
        public static class Dog
        {
            /// <summary>
            /// Constants can be used where C# requires compile-time values, such as attribute
            /// arguments, which the properties below cannot.
            /// </summary>
            public const string View = "Permissions.Dog.View";
            public const string Edit = "Permissions.Dog.Edit";

            /// <summary>
            /// This is a property rather than a const so that PolicyConfig's GetProperties finds
            /// it. A new permission needs both a constant and a property, or no policy is
            /// registered for it.
            /// </summary>
            [DisplayName("View Dogs")]
            [Description("A user with this permission can view the dogs.")]
            public static string ViewPermission
            {
                // Returns "Permissions.Dog.View", a policy met by a Permission claim with that
                // value or by a System Admin account type.
                get { return View; }
            }

            [DisplayName("Edit Dogs")]
            [Description("A user with this permission can edit dogs.")]
            public static string EditPermission
            {
                get { return Edit; }
            }
        }

        /// <summary>
        /// A new public nested class like this one is found by PolicyConfig's GetNestedTypes
        /// without any other registration.
        /// </summary>
        [DisplayName("Events")]
        [Description("Event Permissions")]
        public static class Event
        {
            public const string View = "Permissions.Event.View";
            public const string Edit = "Permissions.Event.Edit";

            [DisplayName("View Events")]
            [Description("A user with this permission can view events.")]
            public static string ViewPermission
            {
                get { return View; }
            }

            [DisplayName("Edit Events")]
            [Description("A user with this permission can edit events.")]
            public static string EditPermission
            {
                get { return Edit; }
            }
        }

        [DisplayName("Facilities")]
        [Description("Facility Permissions")]
        public static class Facility
        {
            public const string View = "Permissions.Facility.View";
            public const string Edit = "Permissions.Facility.Edit";

            [DisplayName("View Facilities")]
            [Description("A user with this permission can view the facilities.")]
            public static string ViewPermission
            {
                get { return View; }
            }

            [DisplayName("Edit Facilities")]
            [Description("A user with this permission can edit the facilities.")]
            public static string EditPermission
            {
                get { return Edit; }
            }
        }
    }
}
