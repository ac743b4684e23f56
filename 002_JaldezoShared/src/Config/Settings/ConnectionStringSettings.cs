/*
 * Holds the DefaultConnection string from the ConnectionStrings section of AppSettings.
 */
namespace Jaldezo.Shared.Config.Settings
{
    public class ConnectionStringSettings
    {
        public string DefaultConnection { get; set; }
    }
}
