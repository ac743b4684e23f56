/*
 * Rebuilds grouped grid data whose items arrived as JsonElement values. Nested entries become
 * AggregateFunctionsGroup objects and leaf items become TGroupItem, and the method recurses
 * through every subgroup level.
 */
using System.Text.Json;
using Telerik.DataSource;

namespace Jaldezo.Shared.Helpers;

public static class GroupDataHelpers
{
    public static List<AggregateFunctionsGroup> DeserializeGroups<TGroupItem>(
        List<AggregateFunctionsGroup> groups)
    {
        if (groups != null)
        {
            for (int i = 0; i < groups.Count(); i++)
            {
                var item = groups[i];
                // Expects every item to still be a JsonElement; an item that is already typed
                // makes this cast throw.
                var items = item.Items.Cast<JsonElement>().ToList();
                if (item.HasSubgroups)
                {
                    var subGroups = DeserializeGroups<TGroupItem>(
                        items.Select(x => JsonSerializer.Deserialize<AggregateFunctionsGroup>(x,
                            new JsonSerializerOptions() { PropertyNameCaseInsensitive = true })).ToList()
                            .Cast<AggregateFunctionsGroup>().ToList());
                    // Groups are changed in place, so the list returned is the same list that was
                    // passed in.
                    item.Items = subGroups;
                }
                else
                {
                    var realItems = items.Select(x => JsonSerializer.Deserialize<TGroupItem>(x,
                        new JsonSerializerOptions() { PropertyNameCaseInsensitive = true })).ToList();
                    item.Items = realItems;
                }
            }
        }

        return groups;
    }
}
