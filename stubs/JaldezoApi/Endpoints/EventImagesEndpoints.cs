// Stand-in for the Jaldezo backend, which is not in this code base: api/EventImages.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.EventImages;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventImages (store collection "EventImages": the fields of EventImageEditModel). An image's Url and
/// file name come from its uploaded file (ImageId); one image per event is primary, the first one added.
/// </summary>
public static class EventImagesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var images = api.MapGroup("EventImages");

        images.MapGet("GetImagesForEvent", (DataStore store, string eventId = null) => ApiResults.Json(ImagesFor(store, eventId)));

        images.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<EventImageEditModel>(store.Get("EventImages", id))));

        images.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EventImageEditModel>(request);
            if (error != null)
            {
                return error;
            }
            var eventId = Text(row["EventId"]);
            var siblings = store.All("EventImages").Where(i => Text(i["EventId"]) == eventId).ToList();
            row["Order"] = siblings.Count + 1;
            row["PrimaryImage"] = siblings.Count == 0 || row["PrimaryImage"]?.GetValue<bool>() == true;
            var id = store.Add("EventImages", WithFile(store, row));
            KeepOnePrimary(store, eventId, row["PrimaryImage"].GetValue<bool>() ? id : null);
            return ApiResults.Id(id);
        });

        images.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EventImageEditModel>(request);
            if (error != null)
            {
                return error;
            }
            var id = DataStore.IdOf(row);
            if (!store.Update("EventImages", WithFile(store, row)))
            {
                return ApiResults.NotFound();
            }
            KeepOnePrimary(store, Text(store.Get("EventImages", id)["EventId"]), row["PrimaryImage"]?.GetValue<bool>() == true ? id : null);
            return ApiResults.Id(id);
        });

        images.MapPost("UpdateImagesOrder", async (HttpRequest request, DataStore store) =>
        {
            var (models, error) = await ApiResults.ReadBody<List<EventImageGridModel>>(request);
            if (error != null)
            {
                return error;
            }
            foreach (var model in models)
            {
                store.Update("EventImages", new JsonObject { ["Id"] = model.Id, ["Order"] = model.Order });
            }
            return Results.Ok();
        });

        images.MapDelete("Delete", (DataStore store, string id = null) =>
        {
            var row = store.Get("EventImages", id);
            if (row == null || !store.Delete("EventImages", id))
            {
                return ApiResults.NotFound();
            }
            KeepOnePrimary(store, Text(row["EventId"]), null);
            return ApiResults.Id(id);
        });
    }

    public static List<EventImageGridModel> ImagesFor(DataStore store, string eventId) =>
        store.All<EventImageEditModel>("EventImages").Where(i => i.EventId == eventId).OrderBy(i => i.Order)
            .Select(i => new EventImageGridModel
            {
                Id = i.Id, Url = i.Url, Order = i.Order, OriginalFileName = i.OriginalFileName, PrimaryImage = i.PrimaryImage, ImageId = i.ImageId,
            })
            .ToList();

    /// <summary>Url and original file name from the uploaded file; a posted model without them keeps the stored ones.</summary>
    private static JsonObject WithFile(DataStore store, JsonObject row)
    {
        var file = store.Get("UploadedFiles", Text(row["ImageId"]));
        if (file != null)
        {
            row["Url"] = Text(file["Url"]);
            row["OriginalFileName"] = Text(file["OriginalFileName"]);
        }
        foreach (var field in new[] { "Url", "OriginalFileName", "EventId", "ImageId" })
        {
            if (row[field] == null)
            {
                row.Remove(field);
            }
        }
        return row;
    }

    /// <summary>Makes <paramref name="primaryId"/> the only primary image, or the first image when none is left.</summary>
    private static void KeepOnePrimary(DataStore store, string eventId, string primaryId)
    {
        var images = store.All("EventImages").Where(i => Text(i["EventId"]) == eventId)
            .OrderBy(i => i["Order"]?.GetValue<int>() ?? 0).ToList();
        primaryId ??= images.FirstOrDefault(i => i["PrimaryImage"]?.GetValue<bool>() == true) is { } current
            ? DataStore.IdOf(current)
            : images.Select(DataStore.IdOf).FirstOrDefault();
        foreach (var image in images)
        {
            store.Update("EventImages", new JsonObject { ["Id"] = DataStore.IdOf(image), ["PrimaryImage"] = DataStore.IdOf(image) == primaryId });
        }
    }
}
