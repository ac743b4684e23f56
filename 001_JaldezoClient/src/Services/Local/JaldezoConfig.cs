using Jaldezo.Shared.Config;

namespace Jaldezo.Client.Services.Local.JaldezoConfig;

/// <summary>Names the page titles use (Pages/Reports/Events/EventsReportPage.razor).</summary>
public static class JaldezoConfig
{
    public const string SoftwareName = ProjectConfig.ProjectNameUpper;
}
