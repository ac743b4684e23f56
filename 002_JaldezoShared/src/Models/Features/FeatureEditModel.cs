namespace Jaldezo.Shared.Models.Features;

/// <summary>
/// Feature switch form.
/// </summary>
public class FeatureEditModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public bool IsEnabled { get; set; }
}
