/*
 * Checks that grid data survives the trip from server-side processing, through JSON, into the
 * client grid's read arguments. Four fixed rows are run through ToDataSourceResult and wrapped by
 * ToTelerikDataServerResult. The result is serialized and read back as TelerikDataEnvelope, then
 * applied to GridReadEventArgs by ToTelerikDataClientResult. One test checks a filtered, sorted
 * page. The other checks that groups come back as AggregateFunctionsGroup objects with nested
 * subgroups, rather than as untyped JSON.
 */
using System.Text.Json;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Xunit;

namespace Jaldezo.Tests.Shared;

public class TelerikExtensionsTests
{
    /// <summary>
    /// Plain settable properties, so the rows deserialize back into typed objects inside the
    /// envelope.
    /// </summary>
    public class Row
    {
        public string Name { get; set; }
        public string Kind { get; set; }
        public int Size { get; set; }
    }

    /// <summary>
    /// There are three Dogs (sizes 3, 2 and 5) and one Cat; the expected values in both tests are
    /// traced from these four rows.
    /// </summary>
    private static readonly List<Row> Rows =
    [
        new() { Name = "Ace", Kind = "Dog", Size = 3 },
        new() { Name = "Bo", Kind = "Cat", Size = 1 },
        new() { Name = "Cy", Kind = "Dog", Size = 2 },
        new() { Name = "Di", Kind = "Dog", Size = 5 }
    ];

    /// <summary>Server builds the envelope, it crosses the wire as JSON, the client binds it to the grid.</summary>
    private static GridReadEventArgs RoundTrip(DataSourceRequest request)
    {
        var envelope = Rows.ToDataSourceResult(request).ToTelerikDataServerResult<Row>(request);
        // The web defaults use camelCase names and case-insensitive reading, matching what an HTTP
        // JSON response would carry.
        var json = JsonSerializer.Serialize(envelope, JsonSerializerOptions.Web);
        var received = JsonSerializer.Deserialize<TelerikDataEnvelope<Row>>(json, JsonSerializerOptions.Web);
        var args = new GridReadEventArgs(request);
        // Fills the args in place instead of returning a value, which is how the grid's read
        // handler receives its data.
        received.ToTelerikDataClientResult(args);
        return args;
    }

    [Fact]
    public void Plain_page_arrives_filtered_sorted_and_paged_with_the_full_total()
    {
        var request = new DataSourceRequest
        {
            Page = 1,
            PageSize = 2,
            Sorts = [new SortDescriptor { Member = nameof(Row.Size), SortDirection = ListSortDirection.Descending }],
            Filters = [new FilterDescriptor { Member = nameof(Row.Kind), Operator = FilterOperator.IsEqualTo, Value = "Dog" }]
        };

        var args = RoundTrip(request);

        // Filtering on Kind == Dog keeps Ace 3, Cy 2 and Di 5, so Total is 3: it counts every
        // filtered row, not just the two on this page.
        Assert.Equal(3, args.Total);
        // Sorting by Size descending gives Di 5, Ace 3, Cy 2; page 1 with a page size of 2 keeps
        // only Di and Ace, in that order.
        Assert.Equal(["Di", "Ace"], args.Data.Cast<Row>().Select(r => r.Name));
    }

    [Fact]
    public void Grouped_page_arrives_as_typed_groups_and_subgroups()
    {
        var request = new DataSourceRequest
        {
            Page = 1,
            PageSize = 10,
            Groups = [new GroupDescriptor { Member = nameof(Row.Kind) }, new GroupDescriptor { Member = nameof(Row.Size) }]
        };

        // The cast only works if deserialization rebuilt typed group objects.
        var groups = RoundTrip(request).Data.Cast<AggregateFunctionsGroup>().ToList();

        // Top-level groups come back in key order, so Cat comes first and Dog is at index 1.
        Assert.Equal(["Cat", "Dog"], groups.Select(g => g.Key.ToString()));
        var dogs = groups[1];
        Assert.True(dogs.HasSubgroups);
        var sizes = dogs.Items.Cast<AggregateFunctionsGroup>().ToList();
        // Within Dog, the Size subgroups are 2, 3 and 5, so the first one holds only Cy.
        Assert.Equal(3, sizes.Count);
        Assert.Equal("Cy", Assert.IsType<Row>(Assert.Single(sizes[0].Items.Cast<object>())).Name);
    }
}
