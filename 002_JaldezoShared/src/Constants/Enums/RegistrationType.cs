/*
 * Registration types as bare codes, numbered by order from ANKC = 0 to Other = 15, without labels.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum RegistrationType
{
   ANKC,
   BSR,
   NAVHDA,
   BRN,
   AKC,
   ABCA,
   ASDR,
   ASCA,
   CBCA,
   UKU,
   CKC,
   JRTCA,
   UKC,
   MASCA,
   FCI,
   Other,
}
