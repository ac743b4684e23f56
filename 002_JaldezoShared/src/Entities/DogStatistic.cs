/*
 * Holds summary figures for one dog under a StatSeason and StatType pair, such as a splash count,
 * averages and a best score. The links to Dog and CurrentDivision follow the EF naming convention
 * (DogId, CurrentDivisionId) rather than using ForeignKey attributes, and the virtual navigations
 * can be lazy-loaded if proxies are enabled.
 */
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Entities.Base;
using System.ComponentModel.DataAnnotations;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Entities;

public class DogStatistic : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    public string DogId { get; set; }
    public virtual Dog Dog { get; set; }

    public string CurrentDivisionId { get; set; }
    public virtual Division CurrentDivision { get; set; }

    /// <summary>
    /// StatSeason is plain text here, not a key to Season as it is in DogSplash.
    /// </summary>
    public string StatSeason { get; set; }
    public string StatType { get; set; }
    public int? TotalSplashes { get; set; }
    public DateTime? LastSplashDate { get; set; }
    public decimal? RecentAverage { get; set; }
    public decimal? HighScoreAverage { get; set; }
    public decimal? FullSeasonAverage { get; set; }
    public decimal? BestScore { get; set; }
    public Boolean? UpdateStat { get; set; }
    public DateTime? LastUpdated { get; set; }

    // Conversion Fields
    public int OLD_DogStatId { get; set; }
    public int? OLD_JaldezoId { get; set; }
    public string OLD_CurrentDivision { get; set; }
    public int? OLD_CurrentDivisionId { get; set; }
}
