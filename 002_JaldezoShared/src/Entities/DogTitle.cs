/*
 * Records a title a dog has earned, linked to the dog and the title and optionally to the event,
 * event splash and dog splash where it was earned. DogId is the only link marked [Required], so
 * the other links may stay null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class DogTitle : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    [ForeignKey("Dog")]
    [Required]
    public string DogId { get; set; }
    public Dog Dog { get; set; }

    [ForeignKey("Title")]
    public string TitleId { get; set; }
    public Title Title { get; set; }

    [ForeignKey("Event")]
    public string EventId { get; set; }
    public Event Event { get; set; }

    [ForeignKey("EventSplash")]
    public string EventSplashId { get; set; }
    public EventSplash EventSplash { get; set; }

    [ForeignKey("DogSplash")]
    public string DogSplashId { get; set; }
    public DogSplash DogSplash { get; set; }

    /// <summary>
    /// DateEarned always holds a value, while DateAwarded stays null until it is set, so a row can
    /// exist for an earned title that has no award date yet.
    /// </summary>
    public DateOnly DateEarned { get; set; }
    public DateOnly? DateAwarded { get; set; }

    /// <summary>
    /// Both strings are optional and capped at 128 characters.
    /// </summary>
    [StringLength(128)]
    public string? DogTitleAb { get; set; }
    [StringLength(128)]
    public string? DogTitleClass { get; set; }

    public bool TitlePending { get; set; }
    public bool TitlePrinting { get; set; }
    public bool Ribbon { get; set; }

    // Conversion Fields
    public int OLD_DogTitleId { get; set; }
    public int? OLD_TitleId { get; set; }
    public int? OLD_JaldezoId { get; set; }
    public int? OLD_EventId { get; set; }
    public int? OLD_EventSplashId { get; set; }
    public int? OLD_DogSplashId { get; set; }
}
