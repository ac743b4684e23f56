/*
 * Holds the editable fields of one splash of an event and turns them into an EventSplash entity.
 * ToEntity copies each of the model's properties onto a new entity one to one, with no checks or
 * conversions. Any validation therefore has to run before ToEntity is called. The nullable Id
 * passes through unchanged, including when it is null, and the OLD_ integer fields are carried
 * along beside the string ids.
 */
using System;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.EventSplashes
{
    public class EventSplashEditModel
    {
        public string? Id { get; set; }
        public string EventId { get; set; }
        /// <summary>
        /// Defaults to true, so a newly built model maps to an active splash unless a caller clears
        /// it.
        /// </summary>
        public bool IsActive { get; set; } = true;

        public string? JudgeOneId { get; set; }
        public string? JudgeTwoId { get; set; }
        public DateTime SplashDate { get; set; }
        public SplashType SplashType { get; set; }
        public int? SplashNumber { get; set; }
        public int? Capacity { get; set; }
        public string? Label { get; set; }
        public string? Notes { get; set; }
        public bool? HideFromReg { get; set; }


        public bool? HideScores { get; set; }
        public string? AdditionalEventSplashId { get; set; }
        public string? DivisionId { get; set; }
        public string? ParentSplashId { get; set; }
        public bool? Veteran { get; set; }


        /// <summary>
        /// Unlike the other OLD_ fields this one is a plain int, so it maps as 0 when it is never
        /// set.
        /// </summary>
        public int OLD_EventSplashId { get; set; }
        public int? OLD_EventId { get; set; }
        public int? OLD_JudgeId { get; set; }
        public int? OLD_Judge2Id { get; set; }
        public int? OLD_ParentSplashId { get; set; }
        public int? OLD_DivisionId { get; set; }

        /// <summary>
        /// Returns a new EventSplash on each call rather than updating an existing one.
        /// </summary>
        public EventSplash ToEntity()
        {
            return new EventSplash()
            {
                Id = Id,
                IsActive = IsActive,
                EventId = EventId,
                JudgeOneId = JudgeOneId,
                JudgeTwoId = JudgeTwoId,
                SplashDate = SplashDate,
                SplashNumber = SplashNumber,
                SplashType = SplashType,
                Capacity = Capacity,
                Label = Label,
                Notes = Notes,
                HideFromReg = HideFromReg,
                HideScores = HideScores,
                AdditionalEventSplashId = AdditionalEventSplashId,
                DivisionId = DivisionId,
                ParentSplashId = ParentSplashId,
                Veteran = Veteran,
                OLD_EventSplashId = OLD_EventSplashId,
                OLD_EventId = OLD_EventId,
                OLD_JudgeId = OLD_JudgeId,
                OLD_Judge2Id = OLD_Judge2Id,
                OLD_ParentSplashId = OLD_ParentSplashId,
                OLD_DivisionId = OLD_DivisionId,
            };
        }
    }
}
