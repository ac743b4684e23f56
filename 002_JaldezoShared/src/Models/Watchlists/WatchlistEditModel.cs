/*
 * Holds a watchlist entry linking a user to a target event or facility, with the list type and
 * target type kept as plain strings.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;


namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistEditModel
{
    public string? Id { get; set; }
    
    public string? UserId { get; set; }

    public string? TargetEventId { get; set; }

    public string? TargetFacilityId { get; set; }

    public string? TargetType { get; set; }

    public string? ListType { get; set; }
    
    public bool? ListEmail { get; set; }

    
    /// <summary>
    /// Copies all seven properties one to one into a new Watchlist, including a null ListEmail.
    /// </summary>
    public Watchlist ToEntity()
    {
        return new Watchlist
        {
            Id = Id,
            UserId = UserId,
            TargetEventId = TargetEventId,
            TargetFacilityId = TargetFacilityId,
            TargetType = TargetType,
            ListType = ListType,
            ListEmail = ListEmail
        };
    }
}
