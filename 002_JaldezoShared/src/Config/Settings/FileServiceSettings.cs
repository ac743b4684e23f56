/*
 * Holds the Azure Storage connection string read into AppSettings.FileService.
 */
namespace Jaldezo.Shared.Config.Settings
{
    public class FileServiceSettings
    {
        public string AzureStorageConnection { get; set; }
    }
}
