/*
 * Recipient groups for emails, numbered Members = 0 to ManualEntry = 5. The last five members are
 * aliases, each with the same label as the value it shares, so either name shows one label.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum EmailTargetType
{
   [Display(Name = "Members")]
   Members,
   [Display(Name = "Judges")]
   Judges,
   [Display(Name = "Event Registrants")]
   EventRegistrants,
   [Display(Name = "Secretaries")]
   Secretaries,
   [Display(Name = "Facilities")]
   Facilities,
   [Display(Name = "Manual Entry")]
   ManualEntry,
   [Display(Name = "Members")]
   AllUsers = Members,
   [Display(Name = "Event Registrants")]
   Event = EventRegistrants,
   [Display(Name = "Facilities")]
   Facility = Facilities,
   [Display(Name = "Manual Entry")]
   Manual = ManualEntry,
   [Display(Name = "Secretaries")]
   Secretary = Secretaries
}
