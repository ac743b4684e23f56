/*
 * Drives the facility admin features through client services against the in-process server: the
 * facilities grid, facility create, update and delete, images, judges together with the facility's
 * events, and public files mailed as a zip link. The Upload helper posts a small in-memory image
 * through UploadService and returns the stored upload, whose Id and Url later models reference.
 * The last test reads the mailed message straight from the API's DataStore, takes the link from
 * its body and downloads the zip anonymously. Several tests change facility-lakeside in the one
 * seeded store the class shares.
 */
extern alias api;
using System.IO.Compression;
using System.Net;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.FacilityImages;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.FacilityImages;
using Jaldezo.Shared.Models.Judges;
using Jaldezo.Shared.Models.Photos;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Facilities;

/// <summary>/Facilities and /facility/edit with its images, judges, events and public files.</summary>
public class FacilityTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Built anew on each read, so each filter model gets its own first-page request of 25 rows.
    /// </summary>
    private static DataSourceRequest Page => new() { Page = 1, PageSize = 25 };

    [Fact]
    public async Task The_facilities_grid_counts_the_events_of_the_chosen_season_and_narrows_by_search_and_activity()
    {
        var facilities = server.Service<FacilityService>(ServerFactory.Admin);

        var all = (await facilities.GetGrid(new FacilityGridFilterModel { DataSourceRequest = Page })).CurrentPageData;
        // Year is a string and limits EventCount to that season: splash-point counts one event for
        // 2025 but more than one unfiltered.
        var of2025 = (await facilities.GetGrid(new FacilityGridFilterModel { Year = "2025", DataSourceRequest = Page })).CurrentPageData;
        var searched = (await facilities.GetGrid(new FacilityGridFilterModel { SearchText = "lakeside", DataSourceRequest = Page })).CurrentPageData;
        // Called as the secretary, GetMyFacilities is expected to return exactly the one facility
        // that user runs.
        var mine = await server.Service<FacilityService>(ServerFactory.Secretary).GetMyFacilities();

        Assert.Equal(("Sam Carter", 1), of2025.Where(f => f.Id == "facility-splash-point").Select(f => (f.SecretaryName, f.EventCount)).Single());
        Assert.True(all.Single(f => f.Id == "facility-splash-point").EventCount > 1);
        Assert.Equal("facility-lakeside", Assert.Single(searched).Id);
        Assert.Equal("Splash Point Dock", Assert.Single(mine).Name);
    }

    [Fact]
    public async Task A_facility_is_created_edited_and_deleted_and_needs_a_name()
    {
        var facilities = server.Service<FacilityService>(ServerFactory.Admin);

        // A model without Name is expected to answer 400 with a Name key in the model-state
        // errors.
        var nameless = await facilities.Add(new FacilityEditModel { City = "Dallas" });
        // Add returns the new facility's id in Data, and every later call here uses that id.
        var id = (await facilities.Add(new FacilityEditModel { Name = "Harbor Dock", SecretaryId = ServerFactory.Secretary })).Data;
        var saved = await facilities.GetById(id);
        saved.Name = "Harbor Dock Two";
        await facilities.Update(saved);
        // The search finds the new facility only when ShowInactive is set, so a facility added
        // this way counts as inactive in the grid.
        var inactive = (await facilities.GetGrid(new FacilityGridFilterModel { SearchText = "Harbor", DataSourceRequest = Page })).CurrentPageData;
        var shown = (await facilities.GetGrid(new FacilityGridFilterModel { SearchText = "Harbor", ShowInactive = true, DataSourceRequest = Page })).CurrentPageData;
        // Removed before the assertions run; GetById on the deleted id then answers null.
        await facilities.Delete(id);

        Assert.Equal(HttpStatusCode.BadRequest, nameless.HttpResponseMessage.StatusCode);
        Assert.Contains("Name", nameless.ModelStateErrors.Keys);
        Assert.Empty(inactive);
        Assert.Equal(("Harbor Dock Two", "Sam Carter"), shown.Select(f => (f.Name, f.SecretaryName)).Single());
        Assert.Null(await facilities.GetById(id));
    }

    [Fact]
    public async Task Facility_images_are_added_made_primary_reordered_and_deleted_keeping_their_upload()
    {
        var images = server.Service<FacilityImagesService>(ServerFactory.Secretary);
        // Two separate uploads give two distinct ImageIds and Urls, so reordering and the primary
        // flag can be told apart.
        var first = await Upload(ServerFactory.Secretary, "dock.png");
        var second = await Upload(ServerFactory.Secretary, "pool.png");

        await images.AddAsync(new FacilityImageEditModel { FacilityId = "facility-lakeside", ImageId = first.Id, Url = first.Url, Order = 1, PrimaryImage = true });
        await images.AddAsync(new FacilityImageEditModel { FacilityId = "facility-lakeside", ImageId = second.Id, Url = second.Url, Order = 2 });
        // The test relies on this list coming back in Order, so added[1] is the pool upload.
        var added = await images.GetImagesForFacilityAsync("facility-lakeside");
        // The primary toggle posts no Url.
        await images.UpdateAsync(new FacilityImageEditModel { Id = added[1].Id, FacilityId = "facility-lakeside", ImageId = second.Id, Order = 2, PrimaryImage = true });
        // Swapping the two Order values and posting the whole list moves the pool image first. It
        // must still carry its Url after the reload, which shows the Url-less primary update left
        // the Url in place.
        added[0].Order = 2;
        added[1].Order = 1;
        var ordered = await images.UpdateImagesOrderAsync(added);
        var after = await images.GetImagesForFacilityAsync("facility-lakeside");
        // Deletes the image now in second place. Both the images list and the facility's
        // FacilityImages then hold the one remaining entry.
        await images.DeleteAsync(after[1].Id);

        Assert.Equal(HttpStatusCode.OK, ordered.StatusCode);
        Assert.Equal((second.Id, second.Url, true), (after[0].ImageId, after[0].Url, after[0].PrimaryImage));
        Assert.Equal(after[0].Id, Assert.Single(await images.GetImagesForFacilityAsync("facility-lakeside")).Id);
        Assert.Single((await server.Service<FacilityService>(ServerFactory.Secretary).GetById("facility-lakeside")).FacilityImages);
    }

    [Fact]
    public async Task The_ticked_judges_replace_a_facilitys_judges_and_its_events_tab_lists_its_events()
    {
        var judges = server.Service<JudgeService>(ServerFactory.Secretary);

        // JudgeIds replaces the facility's whole judge set: after ticking only judge-lee, that
        // judge is the only one listed, whatever was there before.
        await judges.UpdateJudgesForFacility(new AddJudgeToFacilityModel { FacilityId = "facility-lakeside", JudgeIds = ["judge-lee"] });
        var ticked = await judges.GetJudgesForFacility("facility-lakeside");
        // The FacilityId-filtered judge grid must list the same judges, in the same order, as
        // GetJudgesForFacility.
        var grid = (await judges.GetGrid(new JudgeGridFilterModel { FacilityId = "facility-lakeside", DataSourceRequest = Page })).CurrentPageData;
        // ShowInactive widens the list to inactive events too. Every row returned must still
        // belong to splash-point.
        var events = (await server.Service<EventService>(ServerFactory.Secretary)
            .GetGridAsync(new EventGridFilterModel { FacilityId = "facility-splash-point", ShowInactive = true, DataSourceRequest = Page })).CurrentPageData;

        Assert.Equal(["judge-lee"], ticked.Select(j => j.Id));
        Assert.Equal(ticked, grid);
        Assert.NotEmpty(events);
        Assert.All(events, e => Assert.Equal("facility-splash-point", e.FacilityId));
    }

    [Fact]
    public async Task Public_files_are_kept_per_facility_and_a_zip_of_the_chosen_ones_is_mailed_as_a_link()
    {
        var files = server.Service<FacilityFilesService>(ServerFactory.Secretary);
        var waiver = await Upload(ServerFactory.Secretary, "waiver.png");
        var map = await Upload(ServerFactory.Secretary, "map.png");

        // Two invalid adds, one missing the upload and one missing the name. Each answers a single
        // message in AdditionalErrors rather than a model-state key.
        var noUpload = await files.Add(new FacilityFileEditModel { FacilityId = "facility-lakeside", Name = "Waiver" });
        var noName = await files.Add(new FacilityFileEditModel { FacilityId = "facility-lakeside", UploadedFileId = waiver.Id });
        // Adds both files for real, flagging only the waiver as required for registration.
        foreach (var (upload, name) in new[] { (waiver, "Waiver"), (map, "Map") })
            await files.Add(new FacilityFileEditModel { FacilityId = "facility-lakeside", Name = name, UploadedFileId = upload.Id, Url = upload.Url, IsRequiredForRegistration = name == "Waiver" });
        var rows = (await files.GetGrid(new FacilityFileGridFilterModel { FacilityId = "facility-lakeside", DataSourceRequest = Page })).CurrentPageData;
        // The file row ids go in PhotoZipModel.PhotoIds. The response Data is the id of the stored
        // mail record.
        var mailed = await files.EmailZip(new PhotoZipModel { PhotoIds = rows.Select(r => r.Id).ToList() });

        Assert.Equal(["Please upload a file."], noUpload.AdditionalErrors);
        Assert.Equal(["Name is required."], noName.AdditionalErrors);
        Assert.Equal([("Map", false), ("Waiver", true)], rows.OrderBy(r => r.Name).Select(r => (r.Name, r.IsRequiredForRegistration)));
        // The message is read from the API's DataStore collection MailMessages rather than through
        // a client service; its first recipient must be the secretary's mailbox.
        var message = server.Services.GetRequiredService<api::JaldezoApi.Store.DataStore>().Get("MailMessages", mailed.Data);
        Assert.Equal("secretary@mail.example", message["Recipients"]![0]!["Email"]!.GetValue<string>());
        // The link is the last space-separated word of the body. Its leading slash is trimmed so
        // it resolves against the client's base address, and it is fetched with no sign-in.
        var link = message["Body"]!.GetValue<string>().Split(' ').Last();
        using var zip = new ZipArchive(await server.SignedIn(null).GetStreamAsync(link.TrimStart('/')));
        // Entry names come from each upload's original name plus the content type's extension. For
        // example, Upload(..., "map.png") stores "dock-map", which appears as dock-map.png. The
        // entries are sorted before they are compared.
        Assert.Equal(["dock-map.png", "dock-waiver.png"], zip.Entries.Select(e => e.FullName).Order());
        // A separate anonymous download of a seeded PDF, checked only by whether its first four
        // bytes equal "%PDF".
        Assert.Equal("%PDF"u8.ToArray(), (await server.SignedIn(null).GetByteArrayAsync("api/download/DownloadPhoto?fileName=SplashPoint-Waiver.pdf"))[..4]);
    }

    /// <summary>An image posted as the pages' cropper does (UploadService).</summary>
    private async Task<Jaldezo.Shared.Entities.UploadedFile> Upload(string userId, string name)
    {
        // The original file name gets a dock- prefix and loses its extension. The content is a
        // seven-byte in-memory stream labelled image/png.
        var helper = new DataUrlHelper { ContentType = "image/png", OriginalFileName = "dock-" + Path.GetFileNameWithoutExtension(name), FileStream = new MemoryStream([137, 80, 78, 71, 1, 2, 3]) };
        // Data holds the stored UploadedFile, whose Id and Url the callers put on image and file
        // models.
        return (await server.Service<UploadService>(userId).UploadPublicFileAsync(helper)).Data;
    }
}
