/*
 * Stores one dog's splash result at an event. It ties the dog to the event, its registration, the
 * event splash and a division, and holds the scores that go with it. Besides the id, the creation
 * and deletion times and the active flag, it carries two Season links, per-splash scores, grab and
 * miss counts, and the titles that point back to this row through DogTitle.DogSplash. The class
 * has no logic, so every value is set by whoever builds or loads it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class DogSplash : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    [ForeignKey("Event")]
    public string EventId { get; set; }
    public Event Event { get; set; }

    [ForeignKey("Dog")]
    public string DogId { get; set; }
    public Dog Dog { get; set; }

    [ForeignKey("EventRegistration")]
    public string EventRegistrationId { get; set; }
    public EventRegistration EventRegistration { get; set; }

    [ForeignKey("EventSplash")]
    public string EventSplashId { get; set; }
    public EventSplash EventSplash { get; set; }


    [ForeignKey("SplashDivision")]
    public string SplashDivisionId { get; set; }
    /// <summary>
    /// SplashDivision is typed Division, and SplashDivisionName below is a separate string; neither
    /// property updates the other.
    /// </summary>
    public Division SplashDivision { get; set; }

    public EventRegistrationType RegType { get; set; }
    public int? ScoreFt { get; set; }
    public int? ScoreIn { get; set; }

    [Column(TypeName = "decimal(18, 3)")]
    public decimal? FinalScore { get; set; }

    public bool SplashCompleted { get; set; }
    public bool PaidNoJump { get; set; }
    public bool NonQualifying { get; set; }

    public string SplashDivisionName { get; set; }
    public SplashType DogSplashType { get; set; }

    /// <summary>
    /// This type has two Season navigations, and each ForeignKey attribute binds one id to its own
    /// navigation, so the two seasons are stored and loaded independently.
    /// </summary>
    [ForeignKey("DogSplashSeason")]
    public string DogSplashSeasonId { get; set; }
    public Season DogSplashSeason { get; set; }

    [ForeignKey("DogSplashStatSeason")]
    public string DogSplashStatSeasonId { get; set; }
    public Season DogSplashStatSeason { get; set; }

    /// <summary>
    /// decimal(18, 3) keeps three digits after the point and up to fifteen before it; for example,
    /// 21.125 fits exactly.
    /// </summary>
    [Column(TypeName = "decimal(18, 3)")]
    public decimal? Splash1Score { get; set; }
    [Column(TypeName = "decimal(18, 3)")]
    public decimal? Splash2Score { get; set; }
    [Column(TypeName = "decimal(18, 3)")]
    public decimal? Splash3Score { get; set; }
    [Column(TypeName = "decimal(18, 3)")]
    public decimal? Splash4Score { get; set; }
    public int? FirstGrab { get; set; }
    public int? HighestGrab { get; set; }
    public int? FirstMiss { get; set; }
    public int? TotalMisses { get; set; }
    public int? TotalGrabs { get; set; }

    public bool Vw { get; set; }

    public ICollection<DogTitle> DogTitles { get; set; }

    // Conversion Fields
    public int OLD_DogSplashId { get; set; }
    public int? OLD_EventId { get; set; }
    public int? OLD_JaldezoId { get; set; }
    public int? OLD_EventRegId { get; set; }
    public int? OLD_EventSplashId { get; set; }
    public int? OLD_SplashDivisionId { get; set; }
}
