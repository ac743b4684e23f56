// Stand-in for the Jaldezo backend, which is not in this code base: api/File uploads and api/download.
using Jaldezo.Shared.Entities;
using JaldezoApi.Api;
using JaldezoApi.Store;
using Microsoft.AspNetCore.StaticFiles;

namespace JaldezoApi.Endpoints;

/// <summary>
/// POST api/File/UploadPublicFile and api/File/UploadSecureFile take one file (multipart/form-data, any
/// field name; the client uses "file") and answer its UploadedFile record as JSON (Id, Url, FileName,
/// OriginalFileName ...). GET api/download/DownloadPhoto?fileName= serves the bytes again.
/// Files live in memory only (FileStore); the records are in the store's "UploadedFiles" collection.
/// </summary>
public static class FileEndpoints
{
    private static readonly FileExtensionContentTypeProvider ContentTypes = new();

    public static void Map(IEndpointRouteBuilder api)
    {
        var file = api.MapGroup("File");
        file.MapPost("UploadPublicFile", (HttpContext http, DataStore store, FileStore files) =>
            Upload(http, store, files, isPublic: true));
        file.MapPost("UploadSecureFile", (HttpContext http, DataStore store, FileStore files) =>
            Upload(http, store, files, isPublic: false));

        // Public files are served to anyone (public pages show them); secure ones to signed-in users.
        api.MapGroup("download").MapGet("DownloadPhoto", (HttpContext http, FileStore files, string fileName = null) =>
        {
            var stored = files.Get(StoredName(fileName));
            if (stored == null)
            {
                return ApiResults.NotFound("File not found.");
            }
            if (!stored.IsPublic && http.User.Identity?.IsAuthenticated != true)
            {
                return Results.Unauthorized();
            }
            return Results.File(stored.Bytes, stored.ContentType);
        }).AllowAnonymous();
    }

    private static async Task<IResult> Upload(HttpContext http, DataStore store, FileStore files, bool isPublic)
    {
        if (!http.Request.HasFormContentType)
        {
            return ApiResults.Error("Post the file as multipart/form-data.");
        }

        var form = await http.Request.ReadFormAsync();
        var posted = form.Files.FirstOrDefault();
        if (posted == null)
        {
            return ApiResults.Error("No file was posted.");
        }

        using var bytes = new MemoryStream();
        await posted.CopyToAsync(bytes);

        var originalFileName = Path.GetFileName(posted.FileName ?? "");
        var extension = Path.GetExtension(originalFileName);
        if (extension.Length > 10 || !extension.Skip(1).All(char.IsAsciiLetterOrDigit))
        {
            extension = "";
        }
        var fileName = Guid.NewGuid().ToString("N") + extension.ToLowerInvariant();

        var contentType = !string.IsNullOrEmpty(posted.ContentType) && posted.ContentType != "application/octet-stream"
            ? posted.ContentType
            : ContentTypes.TryGetContentType(fileName, out var byExtension) ? byExtension : "application/octet-stream";

        files.Save(new StoredFile(fileName, originalFileName, contentType, bytes.ToArray(), isPublic));

        var uploaded = new UploadedFile
        {
            DateCreatedUtc = DateTime.UtcNow,
            Container = isPublic ? "public" : "secure",
            FileName = fileName,
            ContentType = contentType,
            Url = "/api/download/DownloadPhoto?fileName=" + fileName,
            OriginalFileName = originalFileName,
            FileSizeInBytes = bytes.Length,
        };
        uploaded.Id = store.Add("UploadedFiles", uploaded);
        return ApiResults.Json(uploaded);
    }

    /// <summary>
    /// The stored file name asked for. Some pages take the last "/" segment of a stored Url as the
    /// file name, so "DownloadPhoto?fileName=x.png" arrives as the value: keep what follows the last "=".
    /// </summary>
    private static string StoredName(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }
        fileName = fileName[(fileName.LastIndexOf('=') + 1)..];
        return fileName[(fileName.LastIndexOf('/') + 1)..];
    }
}
