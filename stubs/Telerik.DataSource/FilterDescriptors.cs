// Stand-in for Telerik.DataSource (not served by any registry here): grid filters, sent as JSON between client and server.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Telerik.DataSource;

[JsonConverter(typeof(FilterDescriptorJsonConverter))]
public interface IFilterDescriptor
{
}

/// <summary>
/// The library's enum also has IsContainedIn, IsNullOrEmpty and IsNotNullOrEmpty, and this stub has
/// none of them.
/// </summary>
public enum FilterOperator
{
    IsEqualTo,
    IsNotEqualTo,
    IsLessThan,
    IsLessThanOrEqualTo,
    IsGreaterThan,
    IsGreaterThanOrEqualTo,
    StartsWith,
    EndsWith,
    Contains,
    DoesNotContain,
    IsNull,
    IsNotNull,
    IsEmpty,
    IsNotEmpty
}

public enum FilterCompositionLogicalOperator
{
    And,
    Or
}

public class FilterDescriptor : IFilterDescriptor
{
    public string Member { get; set; }
    public FilterOperator Operator { get; set; }
    public object Value { get; set; }
}

public class CompositeFilterDescriptor : IFilterDescriptor
{
    public FilterCompositionLogicalOperator LogicalOperator { get; set; }
    public IList<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
}

/// <summary>
/// Writes a filter with its concrete members and reads it back as a composite when it has
/// "filterDescriptors", else as a single filter whose Value stays a JsonElement until compared.
/// </summary>
public class FilterDescriptorJsonConverter : JsonConverter<IFilterDescriptor>
{
    public override IFilterDescriptor Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;
        JsonElement Prop(string name) => root.EnumerateObject()
            .FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Value;

        var children = Prop("FilterDescriptors");
        if (children.ValueKind == JsonValueKind.Array)
        {
            var composite = new CompositeFilterDescriptor
            {
                LogicalOperator = (FilterCompositionLogicalOperator)ReadInt(Prop("LogicalOperator"))
            };
            foreach (var child in children.EnumerateArray())
                composite.FilterDescriptors.Add(child.Deserialize<IFilterDescriptor>(options));
            return composite;
        }

        var value = Prop("Value");
        return new FilterDescriptor
        {
            Member = Prop("Member").ValueKind == JsonValueKind.String ? Prop("Member").GetString() : null,
            Operator = (FilterOperator)ReadInt(Prop("Operator")),
            Value = value.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null ? null : value.Clone()
        };
    }

    private static int ReadInt(JsonElement e) => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0;

    public override void Write(Utf8JsonWriter writer, IFilterDescriptor value, JsonSerializerOptions options)
        => JsonSerializer.Serialize(writer, value, value.GetType(), options);
}
