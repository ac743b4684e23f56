/*
 * One splash row for a grid. Judges appear as names rather than ids, and two nullable counts,
 * EnteredScores and PaidDogs, sit beside the splash settings.
 */
using System;
using System.Collections.Generic;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.EventSplashes
{
    public class EventSplashGridModel
    {
        public string? Id { get; set; }
        public bool IsActive { get; set; }
        public DateTime SplashDate { get; set; }
        public SplashType SplashType { get; set; }
        public int? SplashNumber { get; set; }
        public string? JudgeOneName { get; set; }
        public string? JudgeTwoName { get; set; }
        public int? Capacity { get; set; }
        public string? Label { get; set; }
        public string? Notes { get; set; }
        public bool? HideFromReg { get; set; }
        public bool? HideScores { get; set; }
        public bool? Veteran { get; set; }

        public int? EnteredScores { get; set; }
        public int? PaidDogs { get; set; }
        
        /// <summary>
        /// Nested rows for the splash, null until filled.
        /// </summary>
        public List<DogSplashes.DogSplashGridModel>? DogSplashes { get; set; }

        /// <summary>
        /// Starts true, so a new row reads as still loading until something sets it to false.
        /// </summary>
        public bool LoadingGrid { get; set; } = true;
    }
}
