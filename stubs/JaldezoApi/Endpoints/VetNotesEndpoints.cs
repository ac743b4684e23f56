// Stand-in for the Jaldezo backend, which is not in this code base: api/VetNotes.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.VetNotes;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/VetNotes: excuse notes ("VetNotes" collection, the VetNoteEditModel fields) for an event
/// registration ("EventRegistrations"). Grid rows name the event, member and dog of the registration;
/// UserId keeps one member's notes, IsSecretary the notes addressed to the signed-in secretary.
/// </summary>
public static class VetNotesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var notes = api.MapGroup("VetNotes");

        notes.MapPost("GetGrid", async (HttpContext http, DataStore store) =>
        {
            var (body, filter, error) = await Resources.ReadFilter(http.Request);
            if (error != null)
            {
                return error;
            }
            var userId = Resources.Text(body["UserId"]);
            var forSecretary = body["IsSecretary"]?.GetValue<bool>() == true;
            var rows = store.All("VetNotes")
                .Where(row => !forSecretary || Resources.Text(row["SecretaryId"]) == http.User.GetId())
                .Select(row => GridRow(store, row))
                .Where(row => string.IsNullOrEmpty(userId) || row.UserId == userId);
            return Resources.Grid(rows, filter);
        });

        notes.MapGet("GetById", (DataStore store, string id = null) =>
        {
            var note = store.Get<VetNoteEditModel>("VetNotes", id);
            if (note != null)
            {
                note.EventId ??= Resources.Text(store.Get("EventRegistrations", note.EventRegistrationId)?["EventId"]);
            }
            return ApiResults.Json(note);
        });

        notes.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await Resources.ReadEditModel<VetNoteEditModel>(request);
            if (error != null)
            {
                return error;
            }
            row["DateCreatedUtc"] = DateTime.UtcNow;
            return ApiResults.Id(store.Add("VetNotes", row));
        });

        notes.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await Resources.ReadEditModel<VetNoteEditModel>(request);
            if (error != null)
            {
                return error;
            }
            return store.Update("VetNotes", row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound();
        });

        notes.MapDelete("Delete", (DataStore store, string id = null) =>
            store.Delete("VetNotes", id) ? ApiResults.Id(id) : ApiResults.NotFound());
    }

    private static VetNoteGridModel GridRow(DataStore store, JsonObject row)
    {
        var note = DataStore.As<VetNoteEditModel>(row);
        var registration = store.Get("EventRegistrations", note.EventRegistrationId);
        var user = store.Get("Users", Resources.Text(registration?["UserId"]));
        var dog = store.Get("Dogs", Resources.Text(registration?["DogId"]));
        return new VetNoteGridModel
        {
            Id = note.Id,
            IsActive = note.IsActive,
            VetName = note.DoctorName,
            VetClinic = note.ClinicName,
            EventName = Resources.Text(store.Get("Events", Resources.Text(registration?["EventId"]))?["Name"]),
            DateCreated = row["DateCreatedUtc"]?.GetValue<DateTime>(),
            UserName = user == null ? null : UserEndpoints.FullName(user),
            UserId = DataStore.IdOf(user),
            DogName = Resources.Text(dog?["CallName"]),
            DogId = DataStore.IdOf(dog),
            Status = note.Status,
            Type = note.Type,
        };
    }
}
