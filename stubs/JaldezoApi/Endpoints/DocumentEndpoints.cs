// Stand-in for the Jaldezo backend, which is not in this code base: api/Document.
using System.Text;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Documents;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Document: shared documents over the "Documents" collection. A saved document takes its file
/// name and Url from the secure upload named by FileServiceId. The content search looks through the
/// names and the text of the stored files; EmailZip zips the chosen files into a secure file and
/// records an e-mail with its link (Mailer: nothing is sent).
/// </summary>
public static class DocumentEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = Resources.Resource<DocumentGridModel, DocumentEditModel>(api, "Document", "Documents",
            beforeSave: (store, row) => AttachUpload(store, row));

        group.MapPost("GetAzureSearchResults", async (HttpRequest request, DataStore store, FileStore files) =>
        {
            var (search, error) = await ApiResults.ReadBody<DocumentAzureSearchModel>(request);
            if (error != null)
            {
                return error;
            }

            var text = search.SearchText?.Trim() ?? "";
            var found = new List<DocumentEditModel>();
            foreach (var document in store.All<DocumentEditModel>("Documents").Where(d => text.Length > 0 && d.IsActive))
            {
                var content = FileText(files.Get(StoredName(document.Url)));
                var at = content.IndexOf(text, StringComparison.OrdinalIgnoreCase);
                if (at < 0 && document.Name?.Contains(text, StringComparison.OrdinalIgnoreCase) != true)
                {
                    continue;
                }
                document.ContentForSearchResult = at < 0 ? null : Snippet(content, at);
                found.Add(document);
            }
            return ApiResults.Json(found.Take(search.Limit > 0 ? search.Limit : 30).ToList());
        });

        group.MapPost("EmailZip", async (HttpContext http, DataStore store, FileStore files) =>
        {
            var (zip, error) = await ApiResults.ReadBody<DocumentZipModel>(http.Request);
            return error ?? EmailZip(http, store, files, "Documents", zip.DocumentIds, "documents");
        });
    }

    /// <summary>Copies OriginalFileName and Url of the upload named by the row's FileServiceId into the row.</summary>
    public static void AttachUpload(DataStore store, JsonObject row)
    {
        var upload = store.Get("UploadedFiles", Resources.Text(row["FileServiceId"]));
        if (upload != null)
        {
            row["OriginalFileName"] = Resources.Text(upload["OriginalFileName"]);
            row["Url"] = Resources.Text(upload["Url"]);
        }
    }

    /// <summary>
    /// Zips the stored files of the given rows of a collection into one secure file and records an
    /// e-mail to the signed-in user with its download link. Answers the zip's file name.
    /// </summary>
    public static IResult EmailZip(HttpContext http, DataStore store, FileStore files, string collection, List<string> ids, string what)
    {
        var chosen = (ids ?? new List<string>())
            .Select(id => store.Get(collection, id))
            .Select(row => files.Get(StoredName(Resources.Text(row?["Url"]))))
            .Where(file => file != null)
            .ToList();
        if (chosen.Count == 0)
        {
            return ApiResults.Error("None of the chosen " + what + " has a stored file.");
        }

        var bytes = FileStore.Zip(chosen.Select(file => (file.OriginalFileName ?? file.FileName, file.Bytes)));
        var zipName = Guid.NewGuid().ToString("N") + ".zip";
        files.Save(new StoredFile(zipName, what + ".zip", "application/zip", bytes, false));
        var link = $"{http.Request.Scheme}://{http.Request.Host}/api/download/DownloadPhoto?fileName={zipName}";

        var user = store.CurrentUser(http.User);
        Mailer.Send(store, http.User, "Your " + what + " download",
            $"The {chosen.Count} {what} you asked for are ready: {link}", Resources.Text(user?["Email"]));
        return ApiResults.Id(zipName);
    }

    /// <summary>The stored file name at the end of a download Url ("...DownloadPhoto?fileName=x").</summary>
    public static string StoredName(string url) =>
        string.IsNullOrEmpty(url) ? null : url[(Math.Max(url.LastIndexOf('='), url.LastIndexOf('/')) + 1)..];

    /// <summary>The text of a stored file that holds text (text/*, JSON, XML, CSV); "" for any other.</summary>
    private static string FileText(StoredFile file)
    {
        if (file == null)
        {
            return "";
        }
        var type = file.ContentType ?? "";
        return type.StartsWith("text/") || type.Contains("json") || type.Contains("xml") || type.Contains("csv")
            ? Encoding.UTF8.GetString(file.Bytes)
            : "";
    }

    private static string Snippet(string content, int at)
    {
        var start = Math.Max(0, at - 60);
        var snippet = content.Substring(start, Math.Min(200, content.Length - start)).ReplaceLineEndings(" ");
        return snippet.Length > 200 ? snippet[..200] : snippet;
    }
}
