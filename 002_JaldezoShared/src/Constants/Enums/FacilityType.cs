/*
 * Three facility kinds, Regular = 0, Mobile = 1 and MobileDock = 2, without labels.
 */
namespace Jaldezo.Shared.Constants.Enums;

public enum FacilityType
{
   Regular,
   Mobile,
   MobileDock,
}
