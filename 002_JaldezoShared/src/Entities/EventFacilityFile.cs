/*
 * Join row linking one Event to one FacilityFile; both keys are required, and the row carries only
 * an id and a creation time, with no active flag or deletion date.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;

namespace Jaldezo.Shared.Entities;

public class EventFacilityFile : ISaveable<string>, ISaveableCreate
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }

    [Required]
    [ForeignKey("FacilityFile")]
    public string FacilityFileId { get; set; }

    [Required]
    [ForeignKey("Event")]
    public string EventId { get; set; }

    public FacilityFile FacilityFile { get; set; }
    public Event Event { get; set; }
}
