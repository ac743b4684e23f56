/*
 * Fixed identity of a built-in system admin user: a GUID string id, display and split names, and a
 * user name with its normalized form.
 */
namespace Jaldezo.Shared.Constants.Authentication;

public static class DefaultUsers
{
   public static class SystemAdminUser
   {
      public const string Id = "f5ace74b-0bb7-43a6-a016-705d787c4da1";
      public const string Name = "Default Admin";
      public const string FirstName = "Default";
      public const string LastName = "Admin";
      public const string UserName = "testing.jaldezo@mail.example";
      /// <summary>
      /// Upper-case form of UserName, which is the same text as ProjectConfig.ProjectTestingEmail;
      /// change all three together.
      /// </summary>
      public const string NormalizedUserName = "TESTING.JALDEZO@MAIL.EXAMPLE";
   }
}
