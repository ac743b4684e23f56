// Stand-in for the Jaldezo backend, which is not in this code base: api/FacilityFiles.
using System.Security.Claims;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Photos;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/FacilityFiles (collection "FacilityFiles": FacilityFileEditModel rows): GetGrid (of the
/// filter's FacilityId), GetById, Add, Update, Delete, EmailZip. A file needs its upload and a Name.
/// EmailZip builds a real zip of the chosen files, keeps it as a public file and records the e-mail
/// with its link through the Mailer (nothing is sent).
/// </summary>
public static class FacilityFilesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var files = Resource<FacilityFileGridModel, FacilityFileEditModel>(api, "FacilityFiles",
            gridWhere: (body, row) => Text(row["FacilityId"]) == Text(body["FacilityId"]),
            beforeSave: (store, row) =>
            {
                FacilityImagesEndpoints.FillFromUpload(store, row, "UploadedFileId", "Url", "OriginalFileName");
                row["DateCreatedUtc"] ??= store.Get("FacilityFiles", DataStore.IdOf(row))?["DateCreatedUtc"]?.DeepClone()
                                          ?? JsonValue.Create(DateTime.UtcNow);
            });

        // Add and Update answer field errors before the generic handlers run.
        files.AddEndpointFilter(async (context, next) =>
        {
            var request = context.HttpContext.Request;
            if (request.Method != "POST" || !(request.Path.Value?.EndsWith("/Add") == true || request.Path.Value?.EndsWith("/Update") == true))
            {
                return await next(context);
            }
            request.EnableBuffering();
            var (model, error) = await ApiResults.ReadBody<FacilityFileEditModel>(request);
            request.Body.Position = 0;
            if (error != null)
            {
                return error;
            }
            if (string.IsNullOrEmpty(model.UploadedFileId))
            {
                return ApiResults.Error("Please upload a file.");
            }
            // Plain messages: the panel closes on field errors and stays open, listing these, otherwise.
            return string.IsNullOrWhiteSpace(model.Name) ? ApiResults.Error("Name is required.") : await next(context);
        });

        files.MapPost("EmailZip", async (HttpRequest request, DataStore store, FileStore fileStore) =>
        {
            var (model, error) = await ApiResults.ReadBody<PhotoZipModel>(request);
            if (error != null)
            {
                return error;
            }
            var chosen = (model.PhotoIds ?? []).Select(id => store.Get<FacilityFileEditModel>("FacilityFiles", id))
                .Where(file => file != null).ToList();
            if (chosen.Count == 0)
            {
                return ApiResults.Error("Select at least one file.");
            }
            var email = request.HttpContext.User.FindFirst(ClaimTypes.Email)?.Value;
            if (string.IsNullOrEmpty(email))
            {
                return ApiResults.Error("You have no e-mail address to send the zip to.");
            }

            var zipName = Guid.NewGuid().ToString("N") + ".zip";
            var bytes = Zip(chosen, store, fileStore);
            fileStore.Save(new StoredFile(zipName, "FacilityFiles.zip", "application/zip", bytes, true));
            var link = "/api/download/DownloadPhoto?fileName=" + zipName;
            store.Add("UploadedFiles", new UploadedFile
            {
                DateCreatedUtc = DateTime.UtcNow, Container = "public", FileName = zipName, ContentType = "application/zip",
                Url = link, OriginalFileName = "FacilityFiles.zip", FileSizeInBytes = bytes.Length,
            });

            return ApiResults.Id(Mailer.Send(store, request.HttpContext.User, $"Your facility files ({chosen.Count})",
                "Download the files you selected: " + link, email));
        });
    }

    /// <summary>A zip of the files' stored bytes, each under its original name.</summary>
    private static byte[] Zip(List<FacilityFileEditModel> chosen, DataStore store, FileStore fileStore) =>
        FileStore.Zip(chosen
            .Select(file => (file, stored: fileStore.Get(Text(store.Get("UploadedFiles", file.UploadedFileId)?["FileName"]) ?? "")))
            .Where(x => x.stored != null)
            .Select(x => (x.file.OriginalFileName ?? x.stored.OriginalFileName ?? x.stored.FileName, x.stored.Bytes)));
}
