// Stand-in for the Jaldezo backend, which is not in this code base: api/FacilityImages.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.FacilityImages;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/FacilityImages (collection "FacilityImages": FacilityImageEditModel rows): GetById, Add,
/// Update, Delete, GetImagesForFacility, UpdateImagesOrder. The client keeps one image primary itself.
/// </summary>
public static class FacilityImagesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // The primary-image toggle posts only Id, FacilityId, ImageId, Order, PrimaryImage: the
        // image's Url and file name come from its uploaded file.
        var images = Resource<FacilityImageGridModel, FacilityImageEditModel>(api, "FacilityImages",
            beforeSave: (store, row) => FillFromUpload(store, row, "ImageId", "Url", "OriginalFileName"));

        images.MapGet("GetImagesForFacility", (DataStore store, string facilityId = null) =>
            ApiResults.Json(ImagesOf(store, facilityId)));

        // The whole list in its new order: each image's Order is stored.
        images.MapPost("UpdateImagesOrder", async (HttpRequest request, DataStore store) =>
        {
            var (list, error) = await ApiResults.ReadBody<List<FacilityImageGridModel>>(request);
            if (error != null)
            {
                return error;
            }
            foreach (var image in list)
            {
                store.Update("FacilityImages", new JsonObject { ["Id"] = image.Id, ["Order"] = image.Order });
            }
            return ApiResults.Id("");
        });
    }

    /// <summary>A facility's images by Order.</summary>
    public static List<FacilityImageGridModel> ImagesOf(DataStore store, string facilityId) =>
        store.All("FacilityImages").Where(row => Text(row["FacilityId"]) == facilityId)
            .Select(DataStore.As<FacilityImageGridModel>)
            .OrderBy(image => image.Order)
            .ToList();

    /// <summary>
    /// Fills a row's empty url and file-name fields from the uploaded file its id field names
    /// (collection "UploadedFiles"); the file's size goes to a "FileSize" field when the row has one.
    /// </summary>
    public static void FillFromUpload(DataStore store, JsonObject row, string idField, string urlField, string nameField)
    {
        var uploaded = store.Get("UploadedFiles", Text(row[idField]));
        if (uploaded == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(Text(row[urlField])))
        {
            row[urlField] = Text(uploaded["Url"]);
        }
        if (string.IsNullOrEmpty(Text(row[nameField])))
        {
            row[nameField] = Text(uploaded["OriginalFileName"]);
        }
        if (row.ContainsKey("FileSize"))
        {
            row["FileSize"] = uploaded["FileSizeInBytes"]?.DeepClone();
        }
    }
}
