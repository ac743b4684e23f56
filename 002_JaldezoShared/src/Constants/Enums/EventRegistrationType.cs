/*
 * Two registration kinds, OnSite = 0 and PreReg = 1, each labelled with its member name.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum EventRegistrationType
{
   [Display(Name = "OnSite")]
   OnSite,
   [Display(Name = "PreReg")]
   PreReg,
}
