/*
 * One row of a title progress table: the title's splash type, division and measurement range, the
 * legs it requires against the legs completed so far, and its earned and awarded dates.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogTitles;

public class DogTitleTableItemModel
{
    public string? Id { get; set; }
    public SplashType SplashType { get; set; }
    public string? Division { get; set; }
    public decimal? StartMeasurement { get; set; }
    public decimal? EndMeasurement { get; set; }  
    public string? Title { get; set; }   
    public string? Name { get; set; }     
    public int RequiredLegs { get; set; }
    public int CurrentLegs { get; set; }
    /// <summary>
    /// Both dates are nullable, so a title not yet earned or awarded can hold null.
    /// </summary>
    public DateOnly? DateEarned { get; set; }
    public DateOnly? DateAwarded { get; set; }
}
