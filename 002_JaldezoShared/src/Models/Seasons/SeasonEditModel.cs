/*
 * Covers seasons from editing to listing. SeasonEditModel holds a season's year, dates,
 * championship and junior championship event ids, legacy integer ids, and the minimum jump counts
 * per splash type for a nationals invite. ToEntity copies every one of those fields onto a new
 * Season. SeasonGridFilterModel carries grid search text, an inactive toggle and the Telerik
 * request. SeasonGridModel is the displayed row, which shows championship event names in place of
 * ids.
 */
using Jaldezo.Shared.Entities;
using System;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Seasons
{
    public class SeasonEditModel
    {
        public string? Id { get; set; }

        public bool IsActive { get; set; }

        public int SeasonYear { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string? ChampionshipEventId { get; set; }

        public string? JrChampionshipEventId { get; set; }

        public bool CurrentSeason { get; set; }

        public int OLD_SeasonId { get; set; }

        public int? OLD_ChampionshipEventId { get; set; }

        public int? OLD_JrChampionshipEventId { get; set; }

        public int DistanceJumpMinimumJumpCountForNationalsInvite { get; set; }

        public int HydroDashMinimumJumpCountForNationalsInvite { get; set; }

        public int AirRetrieveMinimumJumpCountForNationalsInvite { get; set; }

        /// <summary>
        /// Builds a fresh Season on each call and passes a null Id through as null. The three
        /// minimum jump counts are non-nullable ints, so any count never set on the model maps
        /// across as 0.
        /// </summary>
        public Season ToEntity()
        {
            return new Season
            {
                Id = Id,
                IsActive = IsActive,
                SeasonYear = SeasonYear,
                StartDate = StartDate,
                EndDate = EndDate,
                ChampionshipEventId = ChampionshipEventId,
                JrChampionshipEventId = JrChampionshipEventId,
                CurrentSeason = CurrentSeason,
                OLD_SeasonId = OLD_SeasonId,
                OLD_ChampionshipEventId = OLD_ChampionshipEventId,
                OLD_JrChampionshipEventId = OLD_JrChampionshipEventId,
                AirRetrieveMinimumJumpCountForNationalsInvite = AirRetrieveMinimumJumpCountForNationalsInvite,
                HydroDashMinimumJumpCountForNationalsInvite = HydroDashMinimumJumpCountForNationalsInvite,
                DistanceJumpMinimumJumpCountForNationalsInvite = DistanceJumpMinimumJumpCountForNationalsInvite
            };
        }
    }

    public class SeasonGridFilterModel
    {
        public string SearchText { get; set; }

        public bool ShowInactive { get; set; }

        public DataSourceRequest DataSourceRequest { get; set; }
    }

    public class SeasonGridModel
    {
        public string Id { get; set; }

        public bool IsActive { get; set; }

        public int SeasonYear { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string? ChampionshipName { get; set; }

        public string? JrChampionshipEventName { get; set; }

        public bool CurrentSeason { get; set; }
    }
}
