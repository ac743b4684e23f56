using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Judges;

/// <summary>
/// Row of the judges grid; Types holds the names of the judge's types.
/// </summary>
public class JudgeGridModel
{
    public string Id { get; set; }
    public bool IsActive { get; set; }
    public string? Name { get; set; }
    public string Email { get; set; }
    public string State { get; set; }
    public Country Country { get; set; }
    public List<string> Types { get; set; } = new List<string>();

    // The grid keeps ticked rows by Equals: rows read again from the server are the same judges.
    public override bool Equals(object? obj) => obj is JudgeGridModel other && other.Id == Id;
    public override int GetHashCode() => Id?.GetHashCode() ?? 0;
}
