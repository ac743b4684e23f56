/*
 * Flat row shape for a title grid, with every field nullable except IsActive, carrying both the
 * title's own SplashType and one for its division.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Titles;

public class TitleGridModel
{
    public string? Id { get; set; }
    
    public bool IsActive { get; set; }
    public string? TitleAb { get; set; }
    public string? TitleSuffix { get; set; }
    public string? TitleName { get; set; }
    public float? TitleLegs { get; set; }
    public string? TitleAwardType { get; set; }
    public SplashType? SplashType { get; set; }
    public SplashType? DivisionSplashType { get; set; }
    public string? Division { get; set; }
    public float? Legs { get; set; }
    
}
