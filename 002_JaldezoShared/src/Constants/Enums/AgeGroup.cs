namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Age bracket of a dog.
/// </summary>
public enum AgeGroup
{
   Open,
   Veteran,
   TwoAndThree
}
