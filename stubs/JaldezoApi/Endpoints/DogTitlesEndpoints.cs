// Stand-in for the Jaldezo backend, which is not in this code base: a dog's titles, jumps, photos, event entries and registration fee.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogImages;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Payments;
using Jaldezo.Shared.Models.SplashJumps;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/DogTitles (GetTitlesWithProgress, GetTitlePdf), api/SplashJumps/GetGrid, api/DogImages,
/// api/EventRegistration/GetDogEventRegistrations. Collections: "SplashJumps" (a dog's scored
/// splashes: DogId, JumpType, Splash1..4Score, EventName, Division, Date, Splash), "DogTitles" (awarded
/// titles: DogId, TitleId, DateEarned, DateAwarded), "DogImages", "Payments".
/// </summary>
public static class DogTitlesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        api.MapPost("DogTitles/GetTitlesWithProgress", async (HttpRequest request, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<JsonObject>(request);
            return error ?? ApiResults.Json(TitlesWithProgress(store, Text(filter["DogId"])));
        });

        // The title certificate: a one-page PDF naming the dog, the title and the date it was awarded.
        api.MapGet("DogTitles/GetTitlePdf", (DataStore store, string id = null) =>
        {
            var dogTitle = store.Get("DogTitles", id);
            if (dogTitle == null)
            {
                return ApiResults.NotFound();
            }
            var dog = store.Get("Dogs", Text(dogTitle["DogId"]));
            var title = store.Get("Titles", Text(dogTitle["TitleId"]));
            return Results.File(CertificatePdf(
                $"{Text(dog?["CallName"])} ({Text(dog?["FullName"])})",
                $"{Text(title?["TitleName"])} ({Text(title?["TitleAb"])})",
                Text(dogTitle["DateAwarded"]) ?? Text(dogTitle["DateEarned"])), "application/pdf", $"title-{id}.pdf");
        });

        api.MapPost("SplashJumps/GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<SplashJumpGridFilterModel>(request);
            return error ?? ApiResults.Json(Jumps(store, filter.DogId).Select(DataStore.As<SplashJumpGridModel>).ToList());
        });

        // Photos of a dog, in their order.
        var images = api.MapGroup("DogImages");
        images.MapGet("GetImagesForDog/{dogId}", (DataStore store, string dogId) =>
            ApiResults.Json(store.All<DogImageEditModel>("DogImages").Where(i => i.DogId == dogId).OrderBy(i => i.Order).ToList()));
        images.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<DogImageEditModel>(request);
            return error ?? ApiResults.Id(store.Add("DogImages", row));
        });
        images.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<DogImageEditModel>(request);
            return error ?? (store.Update("DogImages", row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound());
        });
        images.MapPost("UpdateImagesOrder", async (HttpRequest request, DataStore store) =>
        {
            var (list, error) = await ApiResults.ReadBody<List<DogImageEditModel>>(request);
            if (error != null)
            {
                return error;
            }
            foreach (var image in list)
            {
                store.Update("DogImages", new JsonObject { ["Id"] = image.Id, ["Order"] = image.Order });
            }
            return ApiResults.Id("");
        });
        images.MapDelete("Delete/{id}", (DataStore store, string id) =>
            store.Delete("DogImages", id) ? ApiResults.Id(id) : ApiResults.NotFound());

        // A dog's event entries: upcoming ones, or all with ShowPastEvents.
        api.MapPost("EventRegistration/GetDogEventRegistrations", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }
            var showPast = body["ShowPastEvents"]?.GetValue<bool>() == true;
            var today = DateOnly.FromDateTime(DateTime.Today);
            var rows = store.All("EventRegistrations").Where(r => Text(r["DogId"]) == Text(body["DogId"]))
                .Select(r =>
                {
                    var ev = store.Get("Events", Text(r["EventId"]));
                    var facility = store.Get("Facilities", Text(ev?["FacilityId"]));
                    return new DogEventRegistrationViewModel
                    {
                        EventRegistrationId = DataStore.IdOf(r), EventId = DataStore.IdOf(ev), EventName = Text(ev?["Name"]),
                        FacilityId = DataStore.IdOf(facility), FacilityName = Text(facility?["Name"]),
                        FacilityAddress = Text(facility?["Address1"]), FacilityCity = Text(facility?["City"]),
                        FacilityState = Text(facility?["State"]), FacilityZip = Text(facility?["Zip"]), DogId = Text(r["DogId"]),
                        EventDate = DateOnly.TryParse(Text(ev?["StartDate"]), out var date) ? date : null,
                        PreRegSplashes = r["PreRegSplashes"]?.GetValue<int>(),
                    };
                })
                .Where(r => showPast || r.EventDate >= today)
                .OrderByDescending(r => r.EventDate);
            return Grid(rows, filter);
        });
    }

    private static List<JsonObject> Jumps(DataStore store, string dogId) =>
        store.All("SplashJumps").Where(j => Text(j["DogId"]) == dogId).ToList();

    /// <summary>The best of a jump's scores.</summary>
    private static decimal Best(JsonObject jump) =>
        new[] { "Splash1Score", "Splash2Score", "Splash3Score", "Splash4Score" }
            .Select(f => decimal.TryParse(Text(jump[f]), System.Globalization.CultureInfo.InvariantCulture, out var score) ? score : 0).Max();

    /// <summary>
    /// Every active title with a leg requirement, for the dog's class: a leg is a jump of the title's splash type
    /// whose best score falls in the range of the title's division. Earned = the date of the leg that met the
    /// requirement; Awarded (and Id, for the certificate) = the dog's recorded title.
    /// </summary>
    public static List<DogTitleTableItemModel> TitlesWithProgress(DataStore store, string dogId)
    {
        var dog = store.Get("Dogs", dogId);
        var jumps = Jumps(store, dogId);
        var awarded = store.All("DogTitles").Where(t => Text(t["DogId"]) == dogId).ToList();
        var result = new List<DogTitleTableItemModel>();
        foreach (var title in store.All("Titles").Where(t => t["IsActive"]?.GetValue<bool>() != false))
        {
            var legs = (int)(title["TitleLegs"]?.GetValue<double>() ?? title["Legs"]?.GetValue<double>() ?? 0);
            var splashType = title["SplashType"]?.GetValue<int>() ?? 0;
            var division = store.All("Divisions").FirstOrDefault(d => Text(d["Name"]) == Text(title["Division"])
                && (d["Type"]?.GetValue<int>() ?? 0) == splashType && (Text(d["Class"]) ?? Text(dog?["Class"])) == Text(dog?["Class"]));
            if (legs <= 0 || division == null)
            {
                continue;
            }
            var start = division["Start"]?.GetValue<decimal>();
            var end = division["End"]?.GetValue<decimal>();
            var legJumps = jumps.Where(j => (j["JumpType"]?.GetValue<int>() ?? 0) == splashType
                    && Best(j) >= (start ?? 0) && (end == null || Best(j) <= end))
                .OrderBy(j => Text(j["Date"])).ToList();
            var record = awarded.FirstOrDefault(t => Text(t["TitleId"]) == DataStore.IdOf(title));
            result.Add(new DogTitleTableItemModel
            {
                Id = DataStore.IdOf(record), SplashType = (SplashType)splashType, Division = Text(division["Name"]),
                StartMeasurement = start, EndMeasurement = end, Title = Text(title["TitleAb"]), Name = Text(title["TitleName"]),
                RequiredLegs = legs, CurrentLegs = legJumps.Count,
                DateEarned = legJumps.Count >= legs ? DateOnly.FromDateTime(DateTime.Parse(Text(legJumps[legs - 1]["Date"]))) : null,
                DateAwarded = DateOnly.TryParse(Text(record?["DateAwarded"]), out var date) ? date : null,
            });
        }
        return result;
    }

    /// <summary>A one-page certificate in the PDF's built-in Helvetica.</summary>
    public static byte[] CertificatePdf(string dog, string title, string date)
    {
        var builder = new PdfDocumentBuilder();
        var bold = builder.AddStandard14Font(Standard14Font.HelveticaBold);
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var page = builder.AddPage(PageSize.Letter, false);
        page.AddText("JALDEZO Title Certificate", 28, new PdfPoint(110, 650), bold);
        page.AddText("This certifies that", 16, new PdfPoint(110, 580), font);
        page.AddText(dog, 22, new PdfPoint(110, 545), bold);
        page.AddText("has earned the title", 16, new PdfPoint(110, 500), font);
        page.AddText(title, 22, new PdfPoint(110, 465), bold);
        page.AddText("Awarded " + date, 16, new PdfPoint(110, 420), font);
        return builder.Build();
    }
}
