/*
 * Compile-time strings for the project's name in several casings, a logo location, a testing
 * mailbox with its upper-case form, and the names of blob storage containers.
 */
namespace Jaldezo.Shared.Config;

public static class ProjectConfig
{
   public const string ProjectName = "Jaldezo";
   public const string ProjectNameLower = "jaldezo";
   public const string ProjectNameUpper = "JALDEZO";
   public const string ProjectNameSpaced = "JALDEZO";
   public const string ProjectNameSpacedUpper = "JALDEZO";

   public const string ProjectLogoAzureUrl = "https://naddstorage.blob.example/public/jaldezo_HorizLockup.png";

   public const string ProjectEmailDomainName = "jaldezo";
   public const string ProjectTestingEmail = "testing.jaldezo@mail.example";
   /// <summary>
   /// Upper-case copy of ProjectTestingEmail; nothing derives one from the other, so edit both
   /// together.
   /// </summary>
   public const string ProjectTestingEmailUpper = "TESTING.JALDEZO@MAIL.EXAMPLE";
   public const string ProjectTestingPhoneNumber = "TODO";

   /// <summary>
   /// Azure Blob Storage accepts only lower-case container names, so new entries should keep this
   /// form.
   /// </summary>
   public static class AzureContainer
   {
      public const string ProfileImages = "profileimages";
      public const string TestFiles = "testing";
      public const string StaticFiles = "static";
   }
}
