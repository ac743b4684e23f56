/*
 * Note kinds with explicit numbers; Doctor and Vet alias DoctorNote (1) and VetNote (0) but carry
 * shorter labels, and 3 is unassigned.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum NoteType
{
   [Display(Name = "Vet Note")]
   VetNote = 0,
   [Display(Name = "Doctor Note")]
   DoctorNote = 1,
   [Display(Name = "Other")]
   Other = 2,
   [Display(Name = "Doctor")]
   Doctor = DoctorNote,
   [Display(Name = "Dog")]
   Dog = 4,
   [Display(Name = "Handler")]
   Handler = 5,
   [Display(Name = "Vet")]
   Vet = VetNote
}
