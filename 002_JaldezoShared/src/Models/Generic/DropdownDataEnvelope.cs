namespace Jaldezo.Shared.Models.Generic;

/// <summary>
/// One page of dropdown items with the total count; a new envelope holds no items.
/// </summary>
public class DropdownDataEnvelope<T>
{
    public List<T> Data { get; set; } = new List<T>();
    public int Total { get; set; }
}
