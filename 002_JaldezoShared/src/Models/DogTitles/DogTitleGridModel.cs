/*
 * Flat row for a grid of earned dog titles that joins the title's details with the identity of the
 * dog and its owner.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogTitles;

public class DogTitleGridModel
{
    public string? Id { get; set; } 
    public string? Title { get; set; }    
    public string? Description { get; set; }        
    /// <summary>
    /// Non-nullable, so a row with no date set carries DateOnly's default value.
    /// </summary>
    public DateOnly DateEarned { get; set; }     
    public SplashType Type { get; set; }
    public string? Division { get; set; }       
    public int TotalJumps { get; set; }  
    public string? CallName { get; set; }
    public string? FullName { get; set; }
    public string? OwnerName { get; set; }
    /// <summary>
    /// Nullable here, unlike the int JaldezoNumber on the dog models.
    /// </summary>
    public int? JaldezoNumber { get; set; }
}
