/*
 * Holds a dog's qualifier as edited in a form, with splash type, reason and event id marked
 * required for validation. ToEntity builds a Qualifier that is always active and copies only Id,
 * DogId, Reason, EventId and SeasonId. DateEarned, SplashType and DivisionId are not carried onto
 * the entity.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;
using System;
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Qualifiers
{
    public class QualifierEditModel
    {
        public string? Id { get; set; }
        public DateTime DateEarned { get; set; }
        [Required]
        public SplashType SplashType { get; set; }
        public string? SeasonId { get; set; }
        public string? DivisionId { get; set; }
        [Required]
        public QualifierReason Reason { get; set; }
        public string? DogId { get; set; }
        [Required]
        public string EventId { get; set; }
        public Qualifier ToEntity()
        {
            return new Qualifier
            {
                Id = Id,
                IsActive = true,
                DogId = DogId,
                Reason = Reason,
                EventId = EventId,
                SeasonId = SeasonId
            };
        }
    }
}
