/*
 * Form model for registering a dog. DataAnnotations require call name, sex, breed and height, and
 * the custom RequiredIf rule requires another owner's email only when OwnerOfDog is false.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Attributes;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Dogs;

public class DogRegistrationModel
{
    public string? Id { get; set; }
    [Required(ErrorMessage = "Call Name is required")]
    [Display(Name = "Call Name")]
    public string? CallName { get; set; }
    public string? FullName { get; set; }
    public DateOnly Dob { get; set; }
    [Required(ErrorMessage = "Required")]
    public string? Sex { get; set; }
    [Required(ErrorMessage = "Breed is required")]
    [Display(Name = "Breed")]
    public string? BreedId { get; set; }
    public DogStatus DogStatus { get; set; }
    /// <summary>
    /// Nullable, so Required rejects a blank height. A non-nullable decimal would always pass with
    /// 0.
    /// </summary>
    [Required]
    public decimal? Height { get; set; } //Must have height to compete.
    public string? AkcRegistrationNumber { get; set; }
    public string? CkcRegistrationNumber { get; set; }

    /// <summary>
    /// Defaults to true, so OtherOwnerEmail stays optional until this is set to false.
    /// </summary>
    public bool OwnerOfDog { get; set; } = true;
    [RequiredIf(nameof(OwnerOfDog), false, ErrorMessage = "Owner email is required")]
    public string? OtherOwnerEmail { get; set; }
}
