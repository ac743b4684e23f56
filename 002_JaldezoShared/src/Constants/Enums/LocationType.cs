/*
 * Outdoors = 0 and Indoors = 1; Indoor is an alias of Indoors.
 */
namespace Jaldezo.Shared.Constants.Enums;

public enum LocationType
{
   Outdoors,
   Indoors,
   Indoor = Indoors,
}
