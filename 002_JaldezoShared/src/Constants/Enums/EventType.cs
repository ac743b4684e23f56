namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Stored by position: new values go after Hidden, since anything added before it renumbers it in stored rows.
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
   Agility,
   Classic,
   Herding,
   JN,
   ND,
   National,
   NationalFinals,
   NationalQualifier,
   Qualifier = Qualifying,
   RG = 18,
   RaceMeet,
   RegionalChampionship,
   RegionalFinals,
   RegionalsQualifier,
   Specialty,
}
