/*
 * Drives documents and photos end to end, through the client services and against the in-process
 * API. A file is first posted as multipart form data to the secure upload endpoint. The returned
 * id is then attached to a document or photo record, which is searched, edited, listed in the
 * grid, zipped and deleted. Zips are e-mailed rather than returned. The document test opens the
 * archive through the download endpoint and finds the recorded mail in the API's DataStore, which
 * it reaches through the extern alias. A separate test covers the refusal of a nameless document
 * and of a zip with no stored files.
 */
extern alias api;
using System.IO.Compression;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Jaldezo.Client.Services.Api.Documents;
using Jaldezo.Client.Services.Api.Photos;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.Documents;
using Jaldezo.Shared.Models.Photos;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;
using DataStore = api::JaldezoApi.Store.DataStore;

namespace Jaldezo.Tests.Users;

/// <summary>/documents and /photos: secure uploads, grid, content search, zip by e-mail.</summary>
public class DocumentsAndPhotosTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// A property, so every access builds a new request and no test can change one that another
    /// test uses.
    /// </summary>
    private static DataSourceRequest Page => new() { Page = 1, PageSize = 25 };

    /// <summary>
    /// The body is always UTF-8 text; only the file name and the declared content type change
    /// between calls.
    /// </summary>
    private async Task<UploadedFile> Upload(HttpClient http, string name, string text, string type = "text/plain")
    {
        var content = new ByteArrayContent(Encoding.UTF8.GetBytes(text));
        content.Headers.ContentType = new MediaTypeHeaderValue(type);
        // The form field must be named "file", and the given name becomes the upload's original
        // file name.
        var form = new MultipartFormDataContent { { content, "file", name } };
        // The response status isn't checked; the body is read as the UploadedFile whose Id and Url
        // the tests reuse.
        return await (await http.PostAsync("api/file/UploadSecureFile", form)).Content.ReadFromJsonAsync<UploadedFile>();
    }

    [Fact]
    public async Task A_user_adds_finds_by_content_edits_zips_and_deletes_a_document()
    {
        var http = server.SignedIn(ServerFactory.Member);
        var documents = server.Service<DocumentService>(ServerFactory.Member);
        var file = await Upload(http, "rules.txt", "The splash is measured at the base of the tail.");

        var id = (await documents.Add(new DocumentEditModel { Name = "Rule Book", FileServiceId = file.Id })).Data;
        // The search text differs in case from the uploaded content, so the content search has to
        // ignore case. Assert.Single requires exactly one hit.
        var found = Assert.Single(await documents.GetAzureSearchResults(new DocumentAzureSearchModel { SearchText = "base of the TAIL", Limit = 30 }));
        var document = await documents.GetById(id);
        document.Name = "Rule Book 2026";
        await documents.Update(document);
        // The grid search uses text that appears only in the new name, so a hit proves the update
        // was saved.
        var row = Assert.Single((await documents.GetGrid(new DocumentGridFilterModel { SearchText = "2026", DataSourceRequest = Page })).CurrentPageData);
        // Data is the zip's file name. It is used to download the archive and is looked for in the
        // mail body.
        var zipName = (await documents.EmailZip(new DocumentZipModel { DocumentIds = [id] })).Data;
        using var zip = new ZipArchive(await http.GetStreamAsync("api/download/DownloadPhoto?fileName=" + zipName));

        // The search hit's id, the original file name (kept through the rename) and the grid row's
        // URL must all match the upload.
        Assert.Equal((id, "rules.txt", file.Url), (found.Id, document.OriginalFileName, row.Url));
        Assert.Contains("base of the tail", found.ContentForSearchResult);
        // The archive holds one entry, named after the uploaded file rather than the document.
        Assert.Equal("rules.txt", Assert.Single(zip.Entries).Name);
        // Mail is recorded in the DataStore under MailMessages. It must mention the zip name and
        // be addressed to the member.
        Assert.Contains(server.Services.GetRequiredService<DataStore>().All("MailMessages"), m =>
            m["Body"]!.ToString().Contains(zipName) && m["Recipients"]!.ToJsonString().Contains("member@mail.example"));
        Assert.True((await documents.Delete(id)).HttpResponseMessage.IsSuccessStatusCode);
        // After deletion GetById yields null rather than throwing.
        Assert.Null(await documents.GetById(id));
    }

    [Fact]
    public async Task A_document_needs_a_name_and_a_zip_needs_stored_files()
    {
        var documents = server.Service<DocumentService>(ServerFactory.Member);

        // Name is the only model-state key expected, so a FileServiceId that doesn't exist isn't
        // reported when a document is added.
        var unnamed = await documents.Add(new DocumentEditModel { FileServiceId = "none" });
        // An unknown document id leaves nothing to zip, and the API answers 400.
        var emptyZip = await documents.EmailZip(new DocumentZipModel { DocumentIds = ["no-such-document"] });

        Assert.Equal(["Name"], unnamed.ModelStateErrors.Keys);
        Assert.Equal(HttpStatusCode.BadRequest, emptyZip.HttpResponseMessage.StatusCode);
    }

    [Fact]
    public async Task A_user_adds_lists_zips_and_deletes_a_photo()
    {
        // A Guest account is enough to manage its own photos.
        var http = server.SignedIn(ServerFactory.Guest);
        var photos = server.Service<PhotoService>(ServerFactory.Guest);
        var file = await Upload(http, "dog.png", "not really a png", "image/png");

        var id = (await photos.Add(new PhotoEditModel { FileServiceId = file.Id })).Data;
        // The grid search matches the photo's original file name.
        var row = Assert.Single((await photos.GetGrid(new PhotoGridFilterModel { SearchText = "dog.png", DataSourceRequest = Page })).CurrentPageData);
        var zipped = await photos.EmailZip(new PhotoZipModel { PhotoIds = [id] });

        Assert.Equal((id, "dog.png", file.Url), (row.Id, row.OriginalFileName, row.Url));
        Assert.True(zipped.HttpResponseMessage.IsSuccessStatusCode);
        Assert.True((await photos.Delete(id)).HttpResponseMessage.IsSuccessStatusCode);
        // An unfiltered grid is empty after the delete, so the Guest has no other visible photos.
        Assert.Empty((await photos.GetGrid(new PhotoGridFilterModel { DataSourceRequest = Page })).CurrentPageData);
    }
}
