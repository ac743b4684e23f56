// Stand-in for the Jaldezo backend, which is not in this code base: api/Dogs.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Dogs (store collection "Dogs": the fields of DogEditModel and DogGridModel; the records hung on a
/// dog — DogOwners, DogHeights, DogRegistrations, Qualifiers, DogInvites, DogImages, DogTitles,
/// SplashJumps, EventRegistrations, Payments — carry its "DogId").
/// </summary>
public static class DogsEndpoints
{
    /// <summary>The collections whose rows belong to a dog through "DogId" (moved by MergeDogs).</summary>
    public static readonly string[] DogRecords =
    [
        "DogOwners", "DogHeights", "DogRegistrations", "Qualifiers", "DogInvites", "DogImages", "DogTitles",
        "SplashJumps", "EventRegistrations", "Payments", "ClassChanges",
    ];

    public static void Map(IEndpointRouteBuilder api)
    {
        var dogs = api.MapGroup("Dogs");

        // Grid: SearchText also matches the JALDEZO number; OwnerUserId = the dogs that user owns or handles.
        dogs.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var ownerUserId = Text(body["OwnerUserId"]);
            var rows = store.All("Dogs").Where(dog => string.IsNullOrEmpty(ownerUserId) || OwnerIds(store, dog).Contains(ownerUserId));
            if (int.TryParse(filter.SearchText?.Trim(), out var number))
            {
                rows = rows.Where(dog => Text(dog["JaldezoNumber"]) == number.ToString());
                filter.SearchText = null;
            }
            return Grid(rows.Select(dog => ToGrid<DogGridModel>(store, dog)), filter);
        });

        dogs.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<DogEditModel>(store.Get("Dogs", id))));

        // A new dog gets the next JALDEZO number.
        dogs.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<DogEditModel>(request);
            if (error != null)
            {
                return error;
            }

            row["JaldezoId"] = NextJaldezoNumber(store);
            row["JaldezoNumber"] = row["JaldezoId"].DeepClone();
            return ApiResults.Id(store.Add("Dogs", Denormalize(store, row)));
        });

        dogs.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<DogEditModel>(request);
            if (error != null)
            {
                return error;
            }

            row.Remove("JaldezoId");
            return store.Update("Dogs", Denormalize(store, row)) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound();
        });

        dogs.MapDelete("Delete", (DataStore store, string id = null) =>
        {
            if (!store.Delete("Dogs", id))
            {
                return ApiResults.NotFound();
            }
            foreach (var owner in store.All("DogOwners").Where(o => Text(o["DogId"]) == id))
            {
                store.Delete("DogOwners", DataStore.IdOf(owner));
            }
            return ApiResults.Id(id);
        });

        // The /Dogs filter, saved per user (collection "DogFilters", one row per user id).
        dogs.MapPost("SaveFilter", async (HttpRequest request, HttpContext http, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<DogGridFilterModel>(request);
            if (error != null)
            {
                return error;
            }

            var userId = DataStore.IdOf(store.CurrentUser(http.User));
            var row = new JsonObject { ["Id"] = userId, ["SearchText"] = filter.SearchText, ["ShowInactive"] = filter.ShowInactive };
            if (!store.Update("DogFilters", row))
            {
                store.Add("DogFilters", row);
            }
            return ApiResults.Id(userId);
        });

        dogs.MapGet("GetFilter", (HttpContext http, DataStore store) =>
            ApiResults.Json(DataStore.As<DogGridFilterModel>(store.Get("DogFilters", DataStore.IdOf(store.CurrentUser(http.User))))));

        // The signed-in user's dogs as cards, with the primary photo.
        dogs.MapGet("GetUserDogs", (HttpContext http, DataStore store) =>
        {
            var userId = DataStore.IdOf(store.CurrentUser(http.User));
            return ApiResults.Json(store.All("Dogs")
                .Where(dog => OwnerIds(store, dog).Contains(userId))
                .Select(dog =>
                {
                    var card = ToGrid<DogCardViewModel>(store, dog);
                    card.PrimaryImageUrl = store.All("DogImages")
                        .Where(image => Text(image["DogId"]) == card.Id)
                        .OrderByDescending(image => image["PrimaryImage"]?.GetValue<bool>() == true)
                        .ThenBy(image => image["Order"]?.GetValue<int>() ?? 0)
                        .Select(image => Text(image["Url"])).FirstOrDefault();
                    return card;
                })
                .OrderBy(card => card.CallName).ToList());
        });

        // Member registration: the signed-in user (or the user with OtherOwnerEmail, the signed-in user then being
        // its handler) owns the new dog, which waits for its fee (PendingPayment) with its height (unverified) and
        // kennel-club numbers.
        dogs.MapPost("Register", async (HttpRequest request, HttpContext http, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<DogRegistrationModel>(request);
            if (error != null)
            {
                return error;
            }
            var errors = ApiResults.Validate(model);
            if (errors != null)
            {
                return ApiResults.FieldErrors(errors);
            }

            var owner = model.OwnerOfDog
                ? store.CurrentUser(http.User)
                : store.All("Users").FirstOrDefault(u => string.Equals(Text(u["Email"]), model.OtherOwnerEmail?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (owner == null)
            {
                return Results.Text("Invalid owner", "text/plain", statusCode: StatusCodes.Status400BadRequest);
            }

            var dog = new JsonObject
            {
                ["CallName"] = model.CallName, ["FullName"] = model.FullName, ["Dob"] = model.Dob.ToString("yyyy-MM-dd"),
                ["Sex"] = model.Sex, ["BreedId"] = model.BreedId, ["DogStatus"] = (int)DogStatus.PendingPayment,
                ["Class"] = ((decimal?)model.Height) < 16 ? "Lap" : "Open",
            };
            dog["JaldezoId"] = NextJaldezoNumber(store);
            dog["JaldezoNumber"] = dog["JaldezoId"].DeepClone();
            var dogId = store.Add("Dogs", Denormalize(store, dog));
            foreach (var user in new[] { owner, store.CurrentUser(http.User) }.DistinctBy(DataStore.IdOf))
            {
                store.Add("DogOwners", new JsonObject
                {
                    ["DogId"] = dogId, ["UserId"] = DataStore.IdOf(user), ["FirstName"] = Text(user["FirstName"]),
                    ["LastName"] = Text(user["LastName"]), ["Name"] = UserName(user), ["OwnerName"] = UserName(user),
                    ["Email"] = Text(user["Email"]), ["OwnerType"] = (int)(user == owner ? DogOwnerType.Owner : DogOwnerType.Handler),
                });
            }
            store.Add("DogHeights", new JsonObject
            {
                ["DogId"] = dogId, ["IsActive"] = true, ["Height"] = model.Height, ["Verified"] = false,
                ["DateCreatedUtc"] = DateTime.UtcNow, ["LastModifiedBy"] = UserName(store.CurrentUser(http.User)),
            });
            foreach (var (number, type) in new[] { (model.AkcRegistrationNumber, RegistrationType.AKC), (model.CkcRegistrationNumber, RegistrationType.CKC) })
            {
                if (!string.IsNullOrWhiteSpace(number))
                {
                    store.Add("DogRegistrations", new JsonObject { ["DogId"] = dogId, ["IsActive"] = true, ["RegistrationNumber"] = number, ["RegistrationType"] = (int)type });
                }
            }
            return ApiResults.Id(dogId);
        });

        // Combine two JALDEZO IDs: the records of the dog to remove move to the dog to keep, then it goes.
        dogs.MapPost("MergeDogs", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<MergeDogsModel>(request);
            if (error != null)
            {
                return error;
            }
            var errors = ApiResults.Validate(model);
            if (errors != null)
            {
                return ApiResults.FieldErrors(errors);
            }

            var keep = ByNumber(store, model.JaldezoIdToKeep);
            var remove = ByNumber(store, model.JaldezoIdToRemove);
            if (keep == null || remove == null || keep == remove)
            {
                return ApiResults.Error("Both JALDEZO IDs must name two different dogs.");
            }
            foreach (var collection in DogRecords)
            {
                foreach (var row in store.All(collection).Where(r => Text(r["DogId"]) == remove))
                {
                    store.Update(collection, new JsonObject { ["Id"] = DataStore.IdOf(row), ["DogId"] = keep });
                }
            }
            store.Delete("Dogs", remove);
            return ApiResults.Id(keep);
        });
    }

    /// <summary>The user ids of a dog's owners and handlers.</summary>
    public static List<string> OwnerIds(DataStore store, JsonObject dog) =>
        store.All("DogOwners").Where(o => Text(o["DogId"]) == DataStore.IdOf(dog)).Select(o => Text(o["UserId"]))
            .Append(Text(dog["OwnerId"])).Where(id => id != null).ToList();

    private static int NextJaldezoNumber(DataStore store) =>
        store.All("Dogs").Select(dog => int.TryParse(Text(dog["JaldezoNumber"]), out var n) ? n : 0).DefaultIfEmpty(1000).Max() + 1;

    private static string ByNumber(DataStore store, int? number) =>
        DataStore.IdOf(store.All("Dogs").FirstOrDefault(dog => Text(dog["JaldezoNumber"]) == number?.ToString()));

    /// <summary>Copies what the grid shows under other names: the breed name and the status.</summary>
    private static JsonObject Denormalize(DataStore store, JsonObject row)
    {
        row["Breed"] = Text(store.Get("Breeds", Text(row["BreedId"]))?["BreedName"]);
        row["Status"] = row["DogStatus"]?.DeepClone();
        return row;
    }

    /// <summary>
    /// A dog row as a grid row or card: owner (the first owner), verified height, and the current season's
    /// qualifiers and national invites per splash type.
    /// </summary>
    public static T ToGrid<T>(DataStore store, JsonObject dog)
    {
        var id = DataStore.IdOf(dog);
        var row = (JsonObject)dog.DeepClone();
        var owner = store.All("DogOwners").Where(o => Text(o["DogId"]) == id)
            .OrderBy(o => o["OwnerType"]?.GetValue<int>() ?? 0).FirstOrDefault();
        if (owner != null)
        {
            row["Owner"] = Text(owner["OwnerName"]) ?? Text(owner["Name"]);
            row["OwnerId"] = Text(owner["UserId"]);
        }
        row["VerifiedHeight"] = store.All("DogHeights").Any(h => Text(h["DogId"]) == id && h["Verified"]?.GetValue<bool>() == true);
        var season = store.All("Seasons").FirstOrDefault(s => s["CurrentSeason"]?.GetValue<bool>() == true);
        row["Season"] = season?["SeasonYear"]?.DeepClone();
        var qualified = store.All("Qualifiers").Where(q => Text(q["DogId"]) == id && Text(q["SeasonId"]) == DataStore.IdOf(season))
            .Select(q => q["SplashType"]?.GetValue<int>()).ToList();
        var invited = store.All("DogInvites").Where(i => Text(i["DogId"]) == id)
            .Select(i => i["SplashType"]?.GetValue<int>()).ToList();
        foreach (var (type, name) in new[] { (SplashType.DistanceJump, "DistanceJump"), (SplashType.AirRetrieve, "AirRetrieve"), (SplashType.HydroDash, "HydroDash") })
        {
            row["Qualified" + name] = qualified.Contains((int)type);
            row["NationalsInvite" + name] = invited.Contains((int)type);
        }
        row["Qualified"] = qualified.Count > 0;
        return DataStore.As<T>(row);
    }
}
