namespace Jaldezo.Shared.Models.Generic;

/// <summary>
/// Text and value of one dropdown choice.
/// </summary>
public class DropdownItem
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public class DropdownItem<T>
{
    public string Name { get; set; }
    public T Value { get; set; }
}
