using Jaldezo.Shared.Config;

namespace Jaldezo.Client;

/// <summary>
/// Names shown by the pages.
/// </summary>
public static class Constants
{
    /// <summary>The suffix of page titles.</summary>
    public const string PlatformName = ProjectConfig.ProjectNameUpper;
}
