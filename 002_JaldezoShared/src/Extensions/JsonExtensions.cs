/*
 * Deserializes the raw JSON text of the element into type T and returns it as object, so callers
 * must cast the result.
 */
using System.Text.Json;

namespace Jaldezo.Shared.Extensions;

public static class JsonExtensions
{
    public static object Deserialize<T>(this JsonElement element, JsonSerializerOptions options = null)
    {
        return JsonSerializer.Deserialize(element.GetRawText(), typeof(T), options);
    }
}
