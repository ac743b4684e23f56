using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Explicit numbers keep stored values stable if members are reordered.
/// </summary>
public enum NoteType
{
   [Display(Name = "Vet Note")]
   VetNote = 0,
   [Display(Name = "Doctor Note")]
   DoctorNote = 1,
   [Display(Name = "Other")]
   Other = 2
}
