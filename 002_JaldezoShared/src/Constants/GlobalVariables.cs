namespace Jaldezo.Shared.Constants;

public static class GlobalVariables
{
    /// <summary>
    /// Site name shown in page titles.
    /// </summary>
    public const string PageTitlePrefix = "JALDEZO";
}
