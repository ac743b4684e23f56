/*
 * Two codes, US = 0 and CA = 1; UnitedStates and Canada are aliases of them.
 */
namespace Jaldezo.Shared.Constants.Enums;

public enum Country
{
   US,
   CA,
   Canada = CA,
   UnitedStates = US
}
