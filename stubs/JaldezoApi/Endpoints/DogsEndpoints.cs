// Stand-in for the Jaldezo backend, which is not in this code base: api/Dogs.
using Jaldezo.Shared.Models.Dogs;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Dogs/GetGrid over the "Dogs" collection; OwnerUserId keeps the dogs that user owns (the dog's
/// OwnerId or a "DogOwners" row with that UserId).
/// </summary>
public static class DogsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        api.MapGroup("Dogs").MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await Resources.ReadFilter(request);
            if (error != null)
            {
                return error;
            }
            var ownerId = Resources.Text(body["OwnerUserId"]);
            var owned = store.All("DogOwners").Where(o => Resources.Text(o["UserId"]) == ownerId)
                .Select(o => Resources.Text(o["DogId"])).ToHashSet();
            var rows = store.All("Dogs").Where(dog => string.IsNullOrEmpty(ownerId)
                                                      || Resources.Text(dog["OwnerId"]) == ownerId
                                                      || owned.Contains(DataStore.IdOf(dog)));
            return Resources.Grid(rows.Select(DataStore.As<DogGridModel>), filter);
        });
    }
}
