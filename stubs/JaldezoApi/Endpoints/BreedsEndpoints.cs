// Stand-in for the Jaldezo backend, which is not in this code base: api/Breeds.
using Jaldezo.Shared.Models.Breeds;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Breeds: GetGrid, GetById, Add, Update, Delete, GetDropdown (Name = breed name, Value = id).</summary>
public static class BreedsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // Grid column Count = the number of dogs of that breed.
        Resource<BreedGridModel, BreedEditModel>(api, "Breeds", nameField: "BreedName",
            toGrid: (store, row) =>
            {
                var breed = DataStore.As<BreedGridModel>(row);
                breed.Count = store.All("Dogs").Count(dog => Text(dog["BreedId"]) == breed.Id);
                return breed;
            });
    }
}
