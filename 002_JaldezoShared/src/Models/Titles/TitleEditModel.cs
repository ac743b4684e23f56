/*
 * Holds a title's form fields, marking the abbreviation, name and award type as required for
 * validation, and turns them into a Title entity.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Titles;

public class TitleEditModel
{
    public string? Id { get; set; }
    public bool IsActive { get; set; } = true;

    [Required]
    [Display(Name = "Title Ab")]
    public string TitleAb { get; set; } = null!;
    public string? TitleSuffix { get; set; }
    
    [Required]
    [Display(Name = "Title Name")]
    public string TitleName { get; set; } = null!;

    public float? TitleLegs { get; set; }

    [Required]
    [Display(Name = "Title Award Type")]
    public string TitleAwardType { get; set; } = null!;
    
    public SplashType? SplashType { get; set; }
    
    public string? Division { get; set; }

    /// <summary>
    /// Copies each of the nine properties one to one into a new Title; the data annotations are not
    /// checked here, so an invalid model still converts.
    /// </summary>
    public Title ToEntity()
    {
        return new Title
        {
            Id = Id,
            IsActive = IsActive,
            TitleAb = TitleAb,
            TitleSuffix = TitleSuffix,
            TitleName = TitleName,
            TitleLegs = TitleLegs,
            TitleAwardType = TitleAwardType,
            SplashType = SplashType,
            Division = Division,
        };
    }
}
