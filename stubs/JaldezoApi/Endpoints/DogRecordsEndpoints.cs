// Stand-in for the Jaldezo backend, which is not in this code base: the records hung on a dog (heights, registrations, qualifiers, invites, owners).
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.DogOwners;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Qualifiers;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/DogHeights, api/DogRegistrations, api/Qualifiers, api/DogInvites, api/DogOwners (each a store collection
/// of that name whose rows carry "DogId"; grids list the rows of the posted DogId), and the dropdowns their
/// modals read: Judges/GetHeightJudgesDropdown, Events/GetDropdown, Events/EventsForQualifier/{seasonId}.
/// </summary>
public static class DogRecordsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // Heights: judge and event names copied for the grid; verified when a certified judge measured it.
        var heights = Resource<DogHeightGridModel, DogHeightEditModel>(api, "DogHeights", gridWhere: OfDog,
            beforeSave: (store, row) =>
            {
                row["JudgeName"] = Text(store.Get("Judges", Text(row["JudgeId"]))?["Name"]);
                row["EventName"] = Text(store.Get("Events", Text(row["EventId"]))?["Name"]);
                row["Verified"] = !string.IsNullOrEmpty(Text(row["JudgeId"]));
                if (string.IsNullOrEmpty(DataStore.IdOf(row)))
                {
                    row["DateCreatedUtc"] = DateTime.UtcNow;
                }
            });
        heights.MapGet("GetDogHeights/{dogId}", (DataStore store, string dogId) =>
            ApiResults.Json(store.All("DogHeights").Where(h => Text(h["DogId"]) == dogId)
                .Select(DataStore.As<DogHeightGridModel>).OrderByDescending(h => h.DateCreatedUtc).ToList()));

        // The edit model's DateEarned is a date and time, the grid's a date.
        Resource<QualifierGridModel, QualifierEditModel>(api, "Qualifiers", gridWhere: OfDog,
            toGrid: (_, row) =>
            {
                row["DateEarned"] = Text(row["DateEarned"])?[..10];
                return DataStore.As<QualifierGridModel>(row);
            },
            beforeSave: (store, row) => NameEventSeasonDivision(store, row));

        // Invites: InviteId is the national event invited to; "send the invitation" records an e-mail (SendInvite is not stored).
        var inviteResource = Resource<DogInvitesGridModel, DogInviteEditModel>(api, "DogInvites", gridWhere: OfDog,
            beforeSave: (store, row) =>
            {
                row["EventId"] = row["InviteId"]?.DeepClone();
                NameEventSeasonDivision(store, row);
                if (row["SendInvite"]?.GetValue<bool>() == true)
                {
                    var dog = store.Get("Dogs", Text(row["DogId"]));
                    foreach (var owner in store.All("DogOwners").Where(o => Text(o["DogId"]) == Text(row["DogId"])))
                    {
                        RecordEmail(store, Text(owner["Email"]), $"National invitation: {Text(dog?["CallName"])} to {Text(row["EventName"])}");
                    }
                }
                row.Remove("SendInvite");
            });
        inviteResource.MapGet("GetInvitesDropdown", (DataStore store) =>
            ApiResults.Json(Dropdown(store.All("Events").Where(e => (e["Type"]?.GetValue<int>() ?? 0) is 3 or 4 or 5 or 6), "Name")));

        // Owners: the user with that e-mail (if any) is linked; "Save & Send Invite" records an e-mail (SendInvite is not stored).
        Resource<DogOwnerGridModel, DogOwnerEditModel>(api, "DogOwners", gridWhere: OfDog,
            beforeSave: (store, row) =>
            {
                var user = store.All("Users").FirstOrDefault(u => !string.IsNullOrEmpty(Text(row["Email"]))
                    && string.Equals(Text(u["Email"]), Text(row["Email"]), StringComparison.OrdinalIgnoreCase));
                row["UserId"] = DataStore.IdOf(user);
                var name = UserName(row);
                var ownerName = name.Length > 0 ? name : Text(row["OwnerName"]);
                row["Name"] = ownerName;
                row["OwnerName"] = ownerName;
                if (row["SendInvite"]?.GetValue<bool>() == true)
                {
                    RecordEmail(store, Text(row["Email"]), $"You have been added to {Text(store.Get("Dogs", Text(row["DogId"]))?["CallName"])}");
                }
                row.Remove("SendInvite");
                foreach (var field in new[] { "FirstName", "LastName", "Email", "Name", "OwnerName", "UserId" })
                {
                    if (row[field] == null)
                    {
                        row.Remove(field);
                    }
                }
            });

        // Registrations: Add/Update answer {Id, BreedHasChanged} (the breed never changes here).
        var registrations = api.MapGroup("DogRegistrations");
        registrations.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            filter.ShowInactive = true;
            return error ?? Grid(store.All("DogRegistrations").Where(r => OfDog(body, r)).Select(DataStore.As<DogRegistrationGridModel>), filter);
        });
        registrations.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<DogRegistrationEditModel>(store.Get("DogRegistrations", id))));
        registrations.MapPost("Add", (HttpRequest request, DataStore store) => SaveRegistration(request, store, add: true));
        registrations.MapPost("Update", (HttpRequest request, DataStore store) => SaveRegistration(request, store, add: false));
        registrations.MapDelete("Delete", (DataStore store, string id = null) =>
            store.Delete("DogRegistrations", id) ? ApiResults.Id(id) : ApiResults.NotFound());

        // Judges who may measure heights (type "Height"); the selected one (Extra) is always listed.
        api.MapPost("Judges/GetHeightJudgesDropdown", async (HttpRequest request, DataStore store) =>
        {
            var (extra, error) = await ApiResults.ReadBody<DataSourceRequestExtra>(request);
            return error ?? DropdownEnvelope(store.All("Judges").Where(j =>
                DataStore.IdOf(j) == extra.Extra || (j["IsActive"]?.GetValue<bool>() != false
                    && (j["Types"] as JsonArray)?.Any(t => Text(t) == "Height") == true)), "Name", extra);
        });

        // All events, newest first; the selected one (Extra) is always listed.
        api.MapPost("Events/GetDropdown", async (HttpRequest request, DataStore store) =>
        {
            var (extra, error) = await ApiResults.ReadBody<DataSourceRequestExtra>(request);
            return error ?? DropdownEnvelope(store.All("Events").OrderByDescending(e => Text(e["StartDate"])), "Name", extra);
        });

        api.MapGet("Events/EventsForQualifier/{seasonId}", (DataStore store, string seasonId) =>
            ApiResults.Json(Dropdown(store.All("Events").Where(e => Text(e["SeasonId"]) == seasonId), "Name")));
    }

    /// <summary>A grid row of the dog posted as "DogId".</summary>
    public static bool OfDog(JsonObject body, JsonObject row) => Text(row["DogId"]) == Text(body["DogId"]);

    /// <summary>A dropdown page ({Data, Total}) filtered and paged by the request; the selected row (Extra) is always on it.</summary>
    public static IResult DropdownEnvelope(IEnumerable<JsonObject> rows, string nameField, DataSourceRequestExtra request)
    {
        var items = rows.Select(row => new DropdownItem { Name = Text(row[nameField]), Value = DataStore.IdOf(row) }).ToList();
        var result = items.ToDataSourceResult(new DataSourceRequest { Filters = request.Filters, Page = request.Page, PageSize = request.PageSize, Skip = request.Skip });
        var data = result.Data.Cast<DropdownItem>().ToList();
        data.AddRange(items.Where(item => item.Value == request.Extra && !data.Any(d => d.Value == item.Value)));
        return ApiResults.Json(new DropdownDataEnvelope<DropdownItem> { Data = data, Total = result.Total });
    }

    /// <summary>Names and numbers the qualifier/invite grids show: event, season year, division (posted by its name) and class.</summary>
    private static void NameEventSeasonDivision(DataStore store, JsonObject row)
    {
        var ev = store.Get("Events", Text(row["EventId"]));
        row["EventName"] = Text(ev?["Name"]);
        row["SeasonId"] ??= ev?["SeasonId"]?.DeepClone();
        var season = store.Get("Seasons", Text(row["SeasonId"]));
        row["Season"] = season?["SeasonYear"]?.DeepClone();
        var division = store.All("Divisions").FirstOrDefault(d => Text(d["Name"]) == Text(row["DivisionId"]));
        row["DivisionName"] = Text(division?["Name"]);
        row["Class"] = Text(division?["Class"]) ?? Text(store.Get("Dogs", Text(row["DogId"]))?["Class"]);
    }

    private static async Task<IResult> SaveRegistration(HttpRequest request, DataStore store, bool add)
    {
        var (row, error) = await ReadEditModel<DogRegistrationEditModel>(request);
        if (error != null)
        {
            return error;
        }
        var id = add ? store.Add("DogRegistrations", row) : store.Update("DogRegistrations", row) ? DataStore.IdOf(row) : null;
        return id == null ? ApiResults.NotFound() : ApiResults.Json(new DogRegistrationResponseModel { Id = id, BreedHasChanged = false });
    }

    /// <summary>Records an e-mail the real system would send (Mailer: the message and its delivery event); nothing is sent.</summary>
    public static void RecordEmail(DataStore store, string email, string subject)
    {
        if (!string.IsNullOrWhiteSpace(email))
        {
            Mailer.Send(store, null, subject, subject, email);
        }
    }
}
