/*
 * Stores a pre-registration splash count for one registration, dog and event, stamped with AsOf.
 */
using System.ComponentModel.DataAnnotations;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class EventSnapshot : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    public string DogId { get; set; }
    public virtual Dog Dog { get; set; }

    public string EventId { get; set; }
    public virtual Event Event { get; set; }

    public string EventRegistrationId { get; set; }
    public virtual EventRegistration EventRegistration { get; set; }

    /// <summary>
    /// Unlike EventRegistration.PreRegSplashes, this count is nullable, and neither class copies
    /// one into the other, so the two can differ. AsOf is nullable too, so a row may carry no time.
    /// </summary>
    public int? PreRegSplashes { get; set; }
    public DateTime? AsOf { get; set; }
    // Conversion Fields
    public int OLD_EventSnapshotId { get; set; }
    public int? OLD_EventRegId { get; set; }
    public int? OLD_EventId { get; set; }
    public int? OLD_JaldezoId { get; set; }
}
