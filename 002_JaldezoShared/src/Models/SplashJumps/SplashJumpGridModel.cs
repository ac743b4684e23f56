/*
 * Holds one splash jump row for a dog's grid, with up to four splash scores, grab and miss counts,
 * division, date and splash number. It also defines the filter that picks those rows by an
 * optional dog id.
 */
using Jaldezo.Shared.Constants.Enums;
using System;

namespace Jaldezo.Shared.Models.SplashJumps
{
    public class SplashJumpGridModel
    {
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public SplashType JumpType { get; set; }
        public decimal? Splash1Score { get; set; }
        public decimal? Splash2Score { get; set; }
        public decimal? Splash3Score { get; set; }
        public decimal? Splash4Score { get; set; }
        public string EventName { get; set; }
        public int? FirstGrab { get; set; }
        public int? HighestGrab { get; set; }
        public int? FirstMiss { get; set; }
        public int? TotalMisses { get; set; }
        public int? TotalGrabs { get; set; }
        public bool? Vw { get; set; }
        public string Division { get; set; }
        /// <summary>
        /// Date is non-nullable, so a row always carries a date; it is DateTime.MinValue if nothing
        /// sets it.
        /// </summary>
        public DateTime Date { get; set; }
        public int Splash { get; set; }
    }

    public class SplashJumpGridFilterModel 
    {
        public string? DogId { get; set; }
    }
}
