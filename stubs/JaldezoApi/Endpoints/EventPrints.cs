// Stand-in for the Jaldezo backend, which is not in this code base: the event's printouts (PDF, PdfPig) and splash export (xlsx, ClosedXML).
using System.Text.Json.Nodes;
using ClosedXML.Excel;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogSplashes;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using JaldezoApi.Store;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// Jump cards (one card per dog and splash: the dog, the splash and blank jump lines), ribbon labels
/// (one label per scored dog and splash: dog, score, division) and the judge sheet of a splash, built
/// from the event's "DogSplashes" entries. An empty splash id means every splash of the event.
/// </summary>
public static class EventPrints
{
    /// <summary>(splash, its dogs) of the event or of one splash, by date.</summary>
    private static List<EventSplashGridModel> Splashes(DataStore store, string eventId, string splashId) =>
        store.All("EventSplashes")
            .Where(s => Text(s["EventId"]) == eventId && (string.IsNullOrEmpty(splashId) || DataStore.IdOf(s) == splashId))
            .Select(s => EventSplashesEndpoints.GridRow(store, s, true))
            .OrderBy(s => s.SplashDate).ToList();

    public static byte[] JumpCards(DataStore store, string eventId, string splashId)
    {
        var eventName = Text(store.Get("Events", eventId)?["Name"]) ?? "";
        var cards = Splashes(store, eventId, splashId)
            .SelectMany(s => s.DogSplashes.Select(d => new[]
            {
                eventName,
                $"{s.SplashType} splash #{s.SplashNumber} {s.Label} - {s.SplashDate:g}",
                $"{d.CallName} (JALDEZO #{d.JaldezoNumber})",
                $"{d.Breed} - {d.Class} - Owner: {d.OwnerName}",
                "Jump 1: ________   Jump 2: ________   Jump 3: ________",
            }))
            .ToList();
        return Pdf(cards, 4, "No dogs are entered in this event's splashes.");
    }

    public static byte[] RibbonLabels(DataStore store, string eventId, string splashId)
    {
        var eventName = Text(store.Get("Events", eventId)?["Name"]) ?? "";
        var labels = Splashes(store, eventId, splashId)
            .SelectMany(s => s.DogSplashes.Where(d => !string.IsNullOrEmpty(d.Score)).Select(d => new[]
            {
                eventName,
                $"{d.CallName} (JALDEZO #{d.JaldezoNumber})",
                $"{s.SplashType} #{s.SplashNumber} - {s.SplashDate:d}",
                $"Score: {d.Score}   Division: {d.Division}",
            }))
            .ToList();
        return Pdf(labels, 10, "No scores have been entered yet.");
    }

    /// <summary>Blocks of lines, <paramref name="perPage"/> to a letter page, in Helvetica.</summary>
    private static byte[] Pdf(List<string[]> blocks, int perPage, string whenEmpty)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        if (blocks.Count == 0)
        {
            blocks.Add([whenEmpty]);
        }
        foreach (var page in blocks.Chunk(perPage))
        {
            var pdfPage = builder.AddPage(PageSize.Letter);
            var top = 750.0;
            var height = 720.0 / perPage;
            for (var b = 0; b < page.Length; b++)
            {
                var y = top - b * height;
                for (var l = 0; l < page[b].Length; l++)
                {
                    pdfPage.AddText(page[b][l], l == 0 ? 11 : 10, new PdfPoint(40, y - l * 13), font);
                }
            }
        }
        return builder.Build();
    }

    public static byte[] SplashWorkbook(EventSplashGridModel splash)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("Splash");
        string[] header = ["JALDEZO #", "Call Name", "Breed", "Class", "Owner", "Checked In", "Jump 1", "Jump 2", "Jump 3", "Score", "Division", "Paid No Jump", "Non Qualifying"];
        for (var c = 0; c < header.Length; c++)
        {
            sheet.Cell(1, c + 1).Value = header[c];
        }
        static string Jump(int? ft, int? inches) => ft == null ? "" : $"{ft}' {inches ?? 0}\"";
        var row = 2;
        foreach (DogSplashGridModel d in splash.DogSplashes)
        {
            XLCellValue[] values =
            [
                d.JaldezoNumber, d.CallName, d.Breed, d.Class, d.OwnerName, d.IsCheckedIn ? "Yes" : "No",
                Jump(d.Jump1Ft, d.Jump1In), Jump(d.Jump2Ft, d.Jump2In), Jump(d.Jump3Ft, d.Jump3In),
                d.Score, d.Division, d.PaidNoJump ? "Yes" : "No", d.NonQualifying ? "Yes" : "No",
            ];
            for (var c = 0; c < values.Length; c++)
            {
                sheet.Cell(row, c + 1).Value = values[c];
            }
            row++;
        }
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }

    /// <summary>The judge sheet of a splash: its dogs, checked in or not, with their best and latest scores, and the divisions.</summary>
    public static EventJudgeSheetModel JudgeSheet(DataStore store, string eventId, string splashId)
    {
        var ev = DataStore.As<EventEditModel>(store.Get("Events", eventId));
        var splashRow = store.Get("EventSplashes", splashId);
        if (ev == null || splashRow == null)
        {
            return null;
        }
        var splash = EventSplashesEndpoints.GridRow(store, splashRow, true);
        var all = store.All("DogSplashes");
        decimal? Inches(JsonObject d) => d["Jump1Ft"] == null ? null
            : new[] { (d["Jump1Ft"], d["Jump1In"]), (d["Jump2Ft"], d["Jump2In"]), (d["Jump3Ft"], d["Jump3In"]) }
                .Where(j => j.Item1 != null).Max(j => j.Item1.GetValue<int>() * 12m + (j.Item2?.GetValue<int>() ?? 0));
        var items = splash.DogSplashes.Select((d, i) =>
        {
            var history = all.Where(h => Text(h["DogId"]) == d.DogId && Inches(h) != null).ToList();
            return (d.IsCheckedIn, Item: new EventJudgeSheetItem
            {
                DogName = d.CallName, JaldezoId = d.JaldezoNumber, Breed = d.Breed, Owner = d.OwnerName, Class = d.Class,
                Order = i + 1, IsVerified = d.IsCheckedIn,
                Best = history.Select(Inches).Max(), Recent = history.Select(Inches).LastOrDefault(),
                Splash1 = d.Jump1Ft == null ? null : d.Jump1Ft * 12m + (d.Jump1In ?? 0),
                Splash2 = d.Jump2Ft == null ? null : d.Jump2Ft * 12m + (d.Jump2In ?? 0),
                FirstGrab = d.FirstGrab, TotalGrabs = d.TotalGrabs, FirstMiss = d.FirstMiss, TotalMisses = d.TotalMisses, HighestGrab = d.HighestGrab,
            });
        }).ToList();
        var judges = new[] { splash.JudgeOneName, splash.JudgeTwoName }.Where(n => !string.IsNullOrEmpty(n));
        return new EventJudgeSheetModel
        {
            EventName = ev.Name, StartDate = ev.StartDate, EndDate = ev.EndDate, JudgeName = string.Join(", ", judges),
            SplashId = splashId, SplashNumber = splash.SplashNumber, SplashType = splash.SplashType,
            CheckedIn = items.Where(i => i.IsCheckedIn).Select(i => i.Item).ToList(),
            NotCheckedIn = items.Where(i => !i.IsCheckedIn).Select(i => i.Item).ToList(),
            Divisions = store.All("Divisions").Where(d => d["IsActive"]?.GetValue<bool>() != false && (d["Type"]?.GetValue<int>() ?? 0) == (int)splash.SplashType)
                .OrderBy(d => d["Order"]?.GetValue<int>() ?? 0)
                .Select(d => new JudgeSheetDivision
                {
                    Name = Text(d["Name"]), Class = Text(d["Class"]),
                    Start = d["Start"]?.GetValue<decimal>(), End = d["End"]?.GetValue<decimal>(),
                })
                .ToList(),
        };
    }
}
