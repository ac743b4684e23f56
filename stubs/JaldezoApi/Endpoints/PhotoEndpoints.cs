// Stand-in for the Jaldezo backend, which is not in this code base: api/Photo.
using Jaldezo.Shared.Models.Photos;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Photo: shared photos over the "Photos" collection. A saved photo takes its file name and Url
/// from the secure upload named by FileServiceId; EmailZip works as for documents.
/// </summary>
public static class PhotoEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = Resources.Resource<PhotoGridModel, PhotoEditModel>(api, "Photo", "Photos",
            nameField: "OriginalFileName", beforeSave: DocumentEndpoints.AttachUpload);

        group.MapPost("EmailZip", async (HttpContext http, DataStore store, FileStore files) =>
        {
            var (zip, error) = await ApiResults.ReadBody<PhotoZipModel>(http.Request);
            return error ?? DocumentEndpoints.EmailZip(http, store, files, "Photos", zip.PhotoIds, "photos");
        });
    }
}
