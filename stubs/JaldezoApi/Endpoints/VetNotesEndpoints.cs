// Stand-in for the Jaldezo backend, which is not in this code base: api/VetNotes.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.VetNotes;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/VetNotes (collection "VetNotes": VetNoteEditModel rows plus the UserId and DogId of the note's
/// event registration and DateCreated): GetGrid, GetById, Add, Update, Delete. The grid's IsSecretary
/// keeps the notes whose SecretaryId is the signed-in user; UserId keeps one member's notes.
/// </summary>
public static class VetNotesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var notes = api.MapGroup("VetNotes");

        notes.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var userId = request.HttpContext.User.GetId();
            var onlyMine = body["IsSecretary"]?.GetValue<bool>() == true;
            var ofUser = Text(body["UserId"]);
            var rows = store.All("VetNotes")
                .Where(row => !onlyMine || Text(row["SecretaryId"]) == userId)
                .Select(row => GridModel(store, row))
                .Where(note => string.IsNullOrEmpty(ofUser) || note.UserId == ofUser);
            return Grid(rows, filter);
        });

        notes.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<VetNoteEditModel>(store.Get("VetNotes", id))));

        notes.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadNote(request, store);
            if (error != null)
            {
                return error;
            }
            row["DateCreated"] = DateTime.UtcNow;
            row["UserId"] ??= request.HttpContext.User.GetId();
            return ApiResults.Id(store.Add("VetNotes", row));
        });

        notes.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadNote(request, store);
            return error ?? (store.Update("VetNotes", row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound());
        });

        notes.MapDelete("Delete", (DataStore store, string id = null) =>
            store.Delete("VetNotes", id) ? ApiResults.Id(id) : ApiResults.NotFound());
    }

    /// <summary>
    /// A posted note as a row (validated): the image's Url comes from its upload; the event, member
    /// and dog follow the chosen event registration.
    /// </summary>
    private static async Task<(JsonObject Row, IResult Error)> ReadNote(HttpRequest request, DataStore store)
    {
        var (row, error) = await ReadEditModel<VetNoteEditModel>(request);
        if (error != null)
        {
            return (null, error);
        }

        FacilityImagesEndpoints.FillFromUpload(store, row, "ImageId", "ImageUrl", "OriginalFileName");
        var registration = store.Get("EventRegistrations", Text(row["EventRegistrationId"]));
        if (registration != null)
        {
            row["EventId"] = Text(registration["EventId"]);
            row["UserId"] = Text(registration["UserId"]);
            row["DogId"] = Text(registration["DogId"]);
        }
        return (row, null);
    }

    /// <summary>
/// A note row as a grid row: vet, clinic, and the names of its event, member and dog (the member and
/// dog of its event registration when the row has none).
/// </summary>
    private static VetNoteGridModel GridModel(DataStore store, JsonObject row)
    {
        var note = DataStore.As<VetNoteGridModel>(row);
        var registration = store.Get("EventRegistrations", Text(row["EventRegistrationId"]));
        note.UserId ??= Text(registration?["UserId"]);
        note.DogId ??= Text(registration?["DogId"]);
        note.DateCreated ??= row["DateCreatedUtc"]?.GetValue<DateTime>();
        note.VetName = Text(row["DoctorName"]);
        note.VetClinic = Text(row["ClinicName"]);
        note.EventName = Text(store.Get("Events", Text(row["EventId"]))?["Name"]);
        note.UserName = UserName(store.Get("Users", note.UserId));
        note.DogName = Text(store.Get("Dogs", note.DogId)?["CallName"]);
        return note;
    }
}
