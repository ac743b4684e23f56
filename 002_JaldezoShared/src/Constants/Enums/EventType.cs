namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Hidden sits last; anything added before it renumbers it in stored rows.
/// </summary>
public enum EventType
{
   Regular,
   Qualifying,
   ShowcaseQualifying,
   Regional,
   JuniorRegional,
   NationalChampionship,
   JuniorNationalChampionship,
   SpecialtyEvent,
   Hidden,
}
