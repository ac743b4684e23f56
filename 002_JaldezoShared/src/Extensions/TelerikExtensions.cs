/*
 * The server side turns a Telerik DataSourceResult into an envelope that can be serialized. The
 * client side unpacks that envelope into grid read arguments. Grouped requests carry lists of
 * AggregateFunctionsGroup, ungrouped ones carry the current page as typed items, and both carry
 * the total count.
 */
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace Jaldezo.Shared.Extensions;

public static class TelerikExtensions
{
    public static TelerikDataEnvelope<T> ToTelerikDataServerResult<T>(this DataSourceResult result,
        DataSourceRequest request)
    {
        // With groups, Data holds group objects instead of T items, so they are stored in
        // GroupedData.
        if (request.Groups.Count > 0)
        {
            var finalResult = new TelerikDataEnvelope<T>()
            {
                GroupedData = result.Data.Cast<AggregateFunctionsGroup>().ToList(),
                TotalItemCount = result.Total
            };
            return finalResult;
        }
        else
        {
            var finalResult =
                new TelerikDataEnvelope<T>()
                {
                    CurrentPageData = result.Data.Cast<T>().ToList(),
                    TotalItemCount = result.Total
                };
            return finalResult;
        }
    }

    public static TelerikDataEnvelope<T> ToTelerikDataClientResult<T>(this TelerikDataEnvelope<T> result,
        GridReadEventArgs args)
    {
        // A null envelope leaves args unchanged and is returned as it is.
        if (result != null)
        {
            if (args.Request.Groups.Count > 0)
            {
                // After transport, the group items arrive as JsonElement values, and
                // DeserializeGroups turns them back into T.
                var r = GroupDataHelpers.DeserializeGroups<T>(result.GroupedData);
                args.Data = r.Cast<object>().ToList();
            }
            else
            {
                args.Data = result.CurrentPageData.Cast<object>().ToList();
            }

            args.Total = result.TotalItemCount;
        }

        return result;
    }
}
