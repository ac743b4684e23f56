// Stand-in for the Jaldezo backend, which is not in this code base: the generic grid/get/add/update/delete/dropdown handlers.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Generic;
using JaldezoApi.Store;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace JaldezoApi.Api;

/// <summary>
/// The body of every grid request: the filter models of the shared library all carry these three
/// (a resource with more filter fields reads them from the raw body in its <c>gridWhere</c>).
/// </summary>
public class GridFilter
{
    public string SearchText { get; set; }
    public bool ShowInactive { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}

/// <summary>
/// Maps the endpoints that resources share, on one store collection:
/// <list type="bullet">
/// <item>POST api/{Resource}/GetGrid — filter model → TelerikDataEnvelope&lt;TGrid&gt;</item>
/// <item>GET api/{Resource}/GetById?id= — TEdit, or JSON null</item>
/// <item>POST api/{Resource}/Add — TEdit → 200 with the new id (text/plain), 400 {"Field":["msg"]} when invalid</item>
/// <item>POST api/{Resource}/Update — TEdit → 200 with the id; 404 when there is no such row</item>
/// <item>DELETE api/{Resource}/Delete?id= — 200 with the id; 404 when there is no such row</item>
/// <item>GET api/{Resource}/GetDropdown — List&lt;DropdownItem&gt; {Name = row[nameField], Value = Id} of the active rows</item>
/// </list>
/// </summary>
public static class Resources
{
    /// <param name="api">the "api" route group (authorization is set there).</param>
    /// <param name="resource">the path segment after api/, e.g. "Breeds".</param>
    /// <param name="collection">the store collection; defaults to <paramref name="resource"/>.</param>
    /// <param name="nameField">the row field shown as the dropdown item's Name.</param>
    /// <param name="toGrid">builds a grid row from a store row (for computed columns); default: the row as TGrid.</param>
    /// <param name="gridWhere">extra grid filter: (raw request body, store row) → keep the row?</param>
    /// <param name="beforeSave">adjusts the row built from a posted model before Add/Update stores it
    /// (e.g. copies an edit-model field to the grid-model field of another name).</param>
    /// <param name="anonymousGetById">GetById answers guests too.</param>
    /// <returns>the api/{resource} group, to map the resource's own endpoints on.</returns>
    public static RouteGroupBuilder Resource<TGrid, TEdit>(
        IEndpointRouteBuilder api,
        string resource,
        string collection = null,
        string nameField = "Name",
        Func<DataStore, JsonObject, TGrid> toGrid = null,
        Func<JsonObject, JsonObject, bool> gridWhere = null,
        Action<DataStore, JsonObject> beforeSave = null,
        bool anonymousGetById = false)
    {
        collection ??= resource;
        toGrid ??= (_, row) => DataStore.As<TGrid>(row);
        var group = api.MapGroup(resource);

        group.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var rows = store.All(collection).Where(row => gridWhere == null || gridWhere(body, row));
            return Grid(rows.Select(row => toGrid(store, row)), filter);
        });

        var getById = group.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<TEdit>(store.Get(collection, id))));
        if (anonymousGetById)
        {
            getById.AllowAnonymous();
        }

        group.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<TEdit>(request);
            if (error != null)
            {
                return error;
            }

            beforeSave?.Invoke(store, row);
            return ApiResults.Id(store.Add(collection, row));
        });

        group.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<TEdit>(request);
            if (error != null)
            {
                return error;
            }

            beforeSave?.Invoke(store, row);
            return store.Update(collection, row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound();
        });

        group.MapDelete("Delete", (DataStore store, string id = null) =>
            store.Delete(collection, id) ? ApiResults.Id(id) : ApiResults.NotFound());

        group.MapGet("GetDropdown", (DataStore store) => ApiResults.Json(Dropdown(store.All(collection), nameField)));

        return group;
    }

    /// <summary>
    /// The grid pipeline: SearchText (any string or whole-number property contains it, case-insensitive) →
    /// ShowInactive (rows with IsActive false are dropped unless asked for) → ToDataSourceResult
    /// (filter, sort, page, group) → the envelope the client reads.
    /// </summary>
    public static IResult Grid<TGrid>(IEnumerable<TGrid> rows, GridFilter filter)
    {
        filter ??= new GridFilter();
        var request = filter.DataSourceRequest ?? new DataSourceRequest();

        // Text and whole-number columns (a year, a number) are searched.
        var stringProperties = typeof(TGrid).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => (p.PropertyType == typeof(string) || p.PropertyType == typeof(int) || p.PropertyType == typeof(int?))
                && p.CanRead && p.GetIndexParameters().Length == 0)
            .ToList();
        var isActive = typeof(TGrid).GetProperty("IsActive");
        if (isActive != null && isActive.PropertyType != typeof(bool) && isActive.PropertyType != typeof(bool?))
        {
            isActive = null;
        }

        var items = rows;
        if (!string.IsNullOrWhiteSpace(filter.SearchText))
        {
            var text = filter.SearchText.Trim();
            items = items.Where(item => stringProperties.Any(p =>
                p.GetValue(item)?.ToString()?.Contains(text, StringComparison.OrdinalIgnoreCase) == true));
        }
        if (isActive != null && !filter.ShowInactive)
        {
            items = items.Where(item => isActive.GetValue(item) as bool? != false);
        }

        var result = items.ToList().ToDataSourceResult(request);
        return ApiResults.Json(result.ToTelerikDataServerResult<TGrid>(request));
    }

    /// <summary>Dropdown items {Name = row[nameField], Value = Id} of the rows not marked inactive, by name.</summary>
    public static List<DropdownItem> Dropdown(IEnumerable<JsonObject> rows, string nameField) =>
        rows.Where(row => row["IsActive"]?.GetValue<bool>() != false)
            .Select(row => new DropdownItem { Name = Text(row[nameField]), Value = DataStore.IdOf(row) })
            .OrderBy(item => item.Name, StringComparer.OrdinalIgnoreCase)
            .ToList();

    /// <summary>"FirstName LastName" of a user row, or null when there is no row.</summary>
    public static string UserName(JsonObject user) =>
        user == null ? null : $"{Text(user["FirstName"])} {Text(user["LastName"])}".Trim();

    /// <summary>A field's value as text: a string as it is, a number or bool as written in JSON, null as null.</summary>
    public static string Text(JsonNode node) => node switch
    {
        null => null,
        JsonValue value when value.TryGetValue<string>(out var text) => text,
        _ => node.ToJsonString(),
    };

    /// <summary>
    /// Reads a posted edit model: JSON → TEdit (web defaults) → DataAnnotations validation → store row.
    /// The row holds exactly the model's properties, named as in the model.
    /// </summary>
    public static async Task<(JsonObject Row, IResult Error)> ReadEditModel<TEdit>(HttpRequest request)
    {
        var (model, error) = await ApiResults.ReadBody<TEdit>(request);
        if (error != null)
        {
            return (null, error);
        }

        var errors = ApiResults.Validate(model);
        return errors != null ? (null, ApiResults.FieldErrors(errors)) : (DataStore.ToRow(model), null);
    }

    /// <summary>
    /// Reads a grid request body: the raw JSON object (for resource-specific filter fields) and the
    /// common <see cref="GridFilter"/> part. An empty body is an empty filter.
    /// </summary>
    public static async Task<(JsonObject Body, GridFilter Filter, IResult Error)> ReadFilter(HttpRequest request)
    {
        if (request.ContentLength == 0)
        {
            return (new JsonObject(), new GridFilter(), null);
        }

        var (body, error) = await ApiResults.ReadBody<JsonObject>(request);
        if (error != null)
        {
            return (null, null, error);
        }

        try
        {
            return (body, body.Deserialize<GridFilter>(ApiResults.Web), null);
        }
        catch (Exception ex) when (ex is JsonException or NotSupportedException)
        {
            return (null, null, ApiResults.Error("The grid request could not be read: " + ex.Message));
        }
    }
}
