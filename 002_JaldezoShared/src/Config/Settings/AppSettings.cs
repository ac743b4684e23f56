using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace Jaldezo.Shared.Config.Settings
{
    /// <summary>
    /// Settings bound from configuration, with one section per service.
    /// </summary>
    public class AppSettings
    {
        public ConnectionStringSettings ConnectionStrings { get; set; }
        public AppSpecificSettings App { get; set; }
        public TwilioSettings Twilio { get; set; }
        public SendgridSettings Sendgrid { get; set; }
        public FileServiceSettings FileService { get; set; }
        public SquareSettings Square { get; set; }
        public StripeSettings Stripe { get; set; }
        public AzureMapSettings AzureMap { get; set; }
        public AzureSearchIndexSettings AzureSearchIndex { get; set; }
        public PaypalSettings Paypal { get; set; }
        
        /// <summary>
        /// Loads appsettings.json, then the file for the environment, then environment variables; a
        /// later source overrides an earlier one.
        /// </summary>
        public static AppSettings Create(bool? useApiDirectory = null)
        {
            // When ASPNETCORE_ENVIRONMENT is unset, the environment is taken to be "Development".
            var env = System.Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Development";
            var builder = new ConfigurationBuilder();

            // An explicit argument wins; otherwise the directory search runs in Development only.
            if (useApiDirectory ?? env == "Development")
            {
                /* You need to do this because even though the json is there
                 * https://stackoverflow.com/questions/41251716/the-configuration-file-appsettings-json-was-not-found-and-is-not-optional
                 */
                var searchDir = "Jaldezo.Server";
                // Starts from the working directory and climbs up until a directory is found that
                // contains "Jaldezo.Server".
                var directory = new DirectoryInfo(Directory.GetCurrentDirectory());
                
                //climb up directories until the parent we are looking for is found
                while (directory != null && !directory.GetDirectories().Any(m => m.Name == searchDir))
                {
                    directory = directory.Parent;
                }

                // If no such directory is found, the base path is left unchanged.
                if (directory != null)
                {
                    var path = Path.Combine(directory.FullName, searchDir);
                    builder.SetBasePath(path);
                }
            }

            // Both JSON files are optional, so a missing file gives empty settings instead of an
            // exception.
            var configuration = builder
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"appsettings.{env}.json", optional: true)
                /* This is used for Azure Web Apps because they don't have json files. */
                .AddEnvironmentVariables()
                .Build();
            
            // Can return null when no configuration values are found.
            return configuration.Get<AppSettings>();
        }
    }
}
