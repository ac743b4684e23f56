// Stand-in for the Jaldezo backend, which is not in this code base: answers in the shapes the client reads.
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace JaldezoApi.Api;

/// <summary>
/// The few kinds of answer the client's services read:
/// JSON with web defaults (camelCase out, case-insensitive in, enums as integers), an id as text/plain,
/// and 400 with field errors <c>{"Field":["message"]}</c> or a JSON string.
/// </summary>
public static class ApiResults
{
    /// <summary>The client's System.Net.Http.Json defaults.</summary>
    public static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);

    /// <summary>200 with the value as JSON; a null value is written as the JSON literal <c>null</c> (never an empty body).</summary>
    public static IResult Json(object value) =>
        value == null
            ? Results.Text("null", "application/json")
            : Results.Json(value, Web);

    /// <summary>200 with the id as text/plain: what Add/Update/Delete answer (read as ApiResponse&lt;string&gt;).</summary>
    public static IResult Id(string id) => Results.Text(id ?? "", "text/plain");

    /// <summary>400 with field errors: <c>{"Field":["message", ...]}</c>.</summary>
    public static IResult FieldErrors(IDictionary<string, string[]> errors) =>
        Results.Json(errors, Web, statusCode: StatusCodes.Status400BadRequest);

    /// <summary>400 with a JSON string; the client shows it as an error message.</summary>
    public static IResult Error(string message) =>
        Results.Json(message, Web, statusCode: StatusCodes.Status400BadRequest);

    /// <summary>404 with a plain-text message; the client shows the text as an error message.</summary>
    public static IResult NotFound(string message = "Record not found.") =>
        Results.Text(message, "text/plain", statusCode: StatusCodes.Status404NotFound);

    /// <summary>
    /// Reads the request body as T with the web defaults. Returns (default, error result) when the body
    /// is not JSON of that shape.
    /// </summary>
    public static async Task<(T Value, IResult Error)> ReadBody<T>(HttpRequest request)
    {
        try
        {
            var value = await request.ReadFromJsonAsync<T>(Web);
            return value == null ? (default, Error("The request body is empty.")) : (value, null);
        }
        catch (Exception ex) when (ex is JsonException or InvalidOperationException or NotSupportedException)
        {
            return (default, Error("The request body could not be read: " + ex.Message));
        }
    }

    /// <summary>
    /// Runs the DataAnnotations validation of a model (attributes, then IValidatableObject).
    /// Returns the errors keyed by top-level property name, or null when the model is valid.
    /// </summary>
    public static Dictionary<string, string[]> Validate(object model)
    {
        var results = new List<ValidationResult>();
        if (Validator.TryValidateObject(model, new ValidationContext(model), results, validateAllProperties: true))
        {
            return null;
        }

        return results
            .SelectMany(r => (r.MemberNames.Any() ? r.MemberNames : new[] { "" })
                .Select(member => (member, message: r.ErrorMessage ?? "Invalid value.")))
            .GroupBy(e => e.member)
            .ToDictionary(g => g.Key, g => g.Select(e => e.message).ToArray());
    }
}
