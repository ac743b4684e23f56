// Stand-in for Telerik.Documents.SpreadsheetStreaming (not served by any registry here): the spreadsheet number formats the client asks for.
namespace Telerik.Documents.SpreadsheetStreaming;

public static class BuiltInNumberFormats
{
    /// <summary>A currency with two decimals, as a spreadsheet number format code.</summary>
    public static string GetCurrency2() => "\"$\"#,##0.00";
}
