/*
 * Links an Event to an uploaded image, with a display order and a primary flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;

namespace Jaldezo.Shared.Entities;

public class EventImage : ISaveable<string>,
    ISaveableCreate
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }

    [ForeignKey("Event")]
    public string EventId { get; set; }
    public Event Event { get; set; }

    [ForeignKey("Image")]
    public string ImageId { get; set; }
    public UploadedFile Image { get; set; }

    /// <summary>
    /// Range(1, 10) is a validation rule, not a column constraint, and nothing here keeps Order or
    /// PrimaryImage unique per event.
    /// </summary>
    [Required]
    [Range(1, 10)]
    public int Order { get; set; }
    public bool PrimaryImage { get; set; }
}
