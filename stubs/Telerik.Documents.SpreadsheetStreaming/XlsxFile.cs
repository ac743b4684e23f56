// Stand-in for Telerik.Documents.SpreadsheetStreaming (not served by any registry here): writes the .xlsx file a grid exports.
using System.Globalization;
using System.IO.Compression;
using System.Security;
using System.Text;

namespace Telerik.Documents.SpreadsheetStreaming;

/// <summary>
/// One worksheet in the Office Open XML form: a header row, then one row per record. Numbers are
/// written as numbers, dates as ISO text, everything else as text.
/// </summary>
internal static class XlsxFile
{
    public static byte[] Write(IReadOnlyList<string> header, IEnumerable<IReadOnlyList<object>> rows)
    {
        var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
        var number = 1;
        foreach (var row in new[] { header.Cast<object>().ToList() }.Concat(rows))
        {
            sheet.Append("<row r=\"").Append(number++).Append("\">");
            foreach (var value in row)
            {
                // Dates go out as text and no cell has a number format, unlike the library's
                // streaming writer. That writer stores a date as a serial number and can give a
                // cell a format such as the currency one.
                sheet.Append(value switch
                {
                    null => "<c/>",
                    byte or short or int or long or float or double or decimal =>
                        "<c><v>" + Convert.ToString(value, CultureInfo.InvariantCulture) + "</v></c>",
                    DateTime date => Text(date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)),
                    DateOnly date => Text(date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                    _ => Text(Convert.ToString(value, CultureInfo.InvariantCulture)),
                });
            }
            sheet.Append("</row>");
        }
        sheet.Append("</sheetData></worksheet>");

        using var output = new MemoryStream();
        using (var zip = new ZipArchive(output, ZipArchiveMode.Create, leaveOpen: true))
        {
            Add(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
            Add(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            Add(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
            Add(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            Add(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
        }
        return output.ToArray();
    }

    private static string Text(string text) =>
        "<c t=\"inlineStr\"><is><t xml:space=\"preserve\">" + SecurityElement.Escape(text) + "</t></is></c>";

    private static void Add(ZipArchive zip, string name, string xml)
    {
        using var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
        writer.Write(xml);
    }
}
