/*
 * Renders the document and photo edit modals in bUnit and checks that a successful upload event
 * enables their submit buttons. Each modal is opened for a new item and its submit button's markup
 * is captured. UploadOnSuccess is then given a success event whose response text is the JSON an
 * upload returns. Because the handler is called directly, both components are re-rendered before
 * their markup is compared.
 */
using Bunit;
using Jaldezo.Client.Pages.Documents;
using Jaldezo.Client.Pages.Photos;
using Jaldezo.Tests.Infrastructure;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Xunit;

namespace Jaldezo.Tests.Users;

/// <summary>The edit panels take the uploaded file from the upload's success event (the operation it reports).</summary>
public class UploadAttachTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// The camelCase JSON an upload answers with, carrying the file's id, download URL and names.
    /// </summary>
    private const string Uploaded = """{"id":"file-1","url":"/api/download/DownloadPhoto?fileName=f.txt","fileName":"f.txt","originalFileName":"f.txt"}""";

    /// <summary>
    /// Adds an authorized user on top of the member's page context, so components that check
    /// authorization render their edit content.
    /// </summary>
    private BunitContext Context()
    {
        var ctx = server.Pages(ServerFactory.Member);
        ctx.AddAuthorization().SetAuthorized("Casey Brooks");
        return ctx;
    }

    [Fact]
    public async Task A_finished_upload_enables_saving_a_new_document_and_photo()
    {
        using var ctx = Context();
        var document = ctx.Render<DocumentsEditModal>();
        var photo = ctx.Render<PhotosEditModal>();
        // Passing null opens each panel for a new item, which has no file yet.
        await document.InvokeAsync(() => document.Instance.AddEditAsync(null));
        await photo.InvokeAsync(() => photo.Instance.AddEditAsync(null));
        // The markup is captured as strings, so the later renders can't change the "before"
        // values.
        var before = (document.Find("button[type=submit]").OuterHtml, photo.Find("button[type=submit]").OuterHtml);

        // Only ResponseText is set on the request; the panels take the uploaded file from that
        // text.
        var success = new UploadSuccessEventArgs { Operation = UploadOperationType.Upload, Request = new UploadHttpRequest { ResponseText = Uploaded } };
        await document.InvokeAsync(() => document.Instance.UploadOnSuccess(success));
        await photo.InvokeAsync(() => photo.Instance.UploadOnSuccess(success));
        // The upload's event callback re-renders the panel in the browser.
        document.Render();
        photo.Render();

        Assert.Contains("disabled", before.Item1);
        Assert.Contains("disabled", before.Item2);
        Assert.DoesNotContain("disabled", document.Find("button[type=submit]").OuterHtml);
        Assert.DoesNotContain("disabled", photo.Find("button[type=submit]").OuterHtml);
    }
}
