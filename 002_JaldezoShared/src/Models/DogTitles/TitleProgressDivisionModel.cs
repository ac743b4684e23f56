/*
 * Groups title rows under one division and its measurement range for the title progress view.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogTitles;

public class TitleProgressDivisionModel
{
    public string? Division { get; set; }
    public decimal? StartMeasurement { get; set; }
    public decimal? EndMeasurement { get; set; }
    /// <summary>
    /// Has no initializer, so it stays null until a caller assigns a list.
    /// </summary>
    public List<DogTitleTableItemModel> Titles { get; set; }
}
