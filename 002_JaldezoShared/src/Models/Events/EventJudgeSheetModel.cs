/*
 * Data for one judge sheet: the event and splash it covers, the dogs split into checked-in and
 * not-checked-in lists, and the divisions. EventJudgeSheetItem holds one dog's line with its score
 * fields. JudgeSheetDivision gives each Class a Start value, an End value and a name.
 */
using System;
using System.Collections.Generic;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Events
{
    public class EventJudgeSheetModel
    {
        public string? EventName { get; set; }
        public DateOnly? StartDate { get; set; }
        public DateOnly? EndDate { get; set; }
        public string? JudgeName { get; set; }
        public string? SplashId { get; set; }
        public int? SplashNumber { get; set; }
        public SplashType SplashType { get; set; }
        /// <summary>
        /// All three lists start empty rather than null, so callers can add to them without a null
        /// check.
        /// </summary>
        public List<EventJudgeSheetItem> CheckedIn { get; set; } = new List<EventJudgeSheetItem>();
        public List<EventJudgeSheetItem> NotCheckedIn { get; set; } = new List<EventJudgeSheetItem>();
        public List<JudgeSheetDivision> Divisions { get; set; } = new List<JudgeSheetDivision>();
    }

    public class EventJudgeSheetItem
    {
        public string? DogName { get; set; }
        public int JaldezoId { get; set; }
        public string? Breed { get; set; }
        public string? Owner { get; set; }
        public decimal? Recent { get; set; }
        public decimal? Best { get; set; }
        /// <summary>
        /// Order is a plain int, so items that are never given an order all share 0.
        /// </summary>
        public int Order { get; set; }
        public string? Class { get; set; }
        public bool IsVerified { get; set; }
        public decimal? Splash1 { get; set; }
        public decimal? Splash2 { get; set; }
        public decimal? FirstGrab { get; set; }
        public decimal? TotalGrabs { get; set; }
        public decimal? FirstMiss { get; set; }
        public decimal? TotalMisses { get; set; }
        public decimal? HighestGrab { get; set; }
    }

    public class JudgeSheetDivision
    {
        /// <summary>
        /// Non-nullable strings with no initializers, so they are null until set.
        /// </summary>
        public string Class { get; set; }
        public decimal? Start { get; set; }
        public decimal? End { get; set; }
        public string Name { get; set; }
    }
}
