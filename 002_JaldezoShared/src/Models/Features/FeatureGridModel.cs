namespace Jaldezo.Shared.Models.Features;

/// <summary>
/// Row of the features grid.
/// </summary>
public class FeatureGridModel
{
    public string Id { get; set; }
    public string? Name { get; set; }
    public bool IsEnabled { get; set; }
}
