/*
 * Input model for creating or editing an event and turning it into an Event entity. ToEntity
 * copies the core fields, fees, flags, coordinates and OLD_ ids one to one onto a new Event and
 * checks nothing itself. The validation attributes, including RequiredIf on PublicAmount,
 * therefore have to be checked before that call. Display members such as Location, FacilityName,
 * PrimaryPhotoUrl, HasVerticalEventSplashes, EntryCount and the image and file lists are not
 * copied. EventFacilityFileEditModel describes one facility file linked to an event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Attributes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.EventImages;

namespace Jaldezo.Shared.Models.Events
{
    public class EventEditModel
    {
        /// <summary>
        /// Nullable; ToEntity passes it through as it is, null included.
        /// </summary>
        public string? Id { get; set; }
        [Required, Display(Name = "Secretary")]
        public string SecretaryUserId { get; set; }
        [Required, Display(Name = "Facility")]
        public string FacilityId { get; set; }
        [Required]
        public string Name { get; set; }

        [Required, Display(Name = "Start Date")]
        public DateOnly? StartDate { get; set; }

        [Required, Display(Name = "End Date")]
        public DateOnly? EndDate { get; set; }

        [Required, Display(Name = "Registration Start Date/Time")]
        public DateTime? RegistrationOpenDate { get; set; }

        [Required, Display(Name = "Registration Deadline")]
        public DateTime? RegistrationDeadline { get; set; }
        
        public string? Description { get; set; }

        [Required, Display(Name = "Season")]
        public string SeasonId { get; set; }

        [Required, Display(Name = "Stat Season")]
        public string StatSeasonId { get; set; }
        public string? LocationName { get; set; }

        /// <summary>
        /// Unlike the copy model, every address part except Address2 is required here. Country is
        /// an enum, so its Required always passes.
        /// </summary>
        [Required, Display(Name = "Address")]
        public string Address1 { get; set; }
        public string? Address2 { get; set; }
        [Required]
        public string City { get; set; }
        [Required]
        public string State { get; set; }
        [Required]
        public Country Country { get; set; }
        [Required]
        public string Zip { get; set; }
        public bool MobileDockFacility { get; set; }
        public DateTime? CloseDate { get; set; }
        public bool PaymentReceived { get; set; }
        public bool PrePayRequired { get; set; }
        /// <summary>
        /// Fees are nullable so that Required can reject a blank field; 0 counts as a value and
        /// passes.
        /// </summary>
        [Required, Display(Name = "Payment Fee (Per Splash)")]
        public decimal? PricePerSplash { get; set; }
        [Required, Display(Name = "Pre-Registration Fee (Per Splash)")]
        public decimal? PreRegPrice { get; set; }
        [Required, Display(Name =  "On-Site Entry Fee (Per Splash)")]
        public decimal? SplashFee { get; set; }
        public bool JumpCards { get; set; }
        public bool TryIts { get; set; }
        public bool IndependentEventFinals { get; set; }
        /// <summary>
        /// Defaults to true, so a new model maps to an active event unless a caller clears it.
        /// </summary>
        public bool IsActive { get; set; } = true;
        public bool Indoors { get; set; }
        public bool Public { get; set; }
        public bool HasTwoJudges { get; set; }
        /// <summary>
        /// RequiredIf is given the Public property name and true, and its message ties the
        /// requirement to public events.
        /// </summary>
        [RequiredIf("Public", true, ErrorMessage = "The Public Event Total Amount is required on Public Events"), Display(Name = "Public Event Total Amount")]
        public decimal? PublicAmount { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string? TrialEventId { get; set; }
        
        /// <summary>
        /// ToEntity does not set Type, Status, InviteOption or Country, so the new Event has
        /// whatever its own initializer gives them.
        /// </summary>
        public EventType Type { get; set; }
        public EventStatus Status { get; set; } 
        public InviteOption InviteOption { get; set; }
        
        public List<EventImageGridModel>? EventImages { get; set; }
        public List<EventFacilityFileEditModel>? EventFacilityFiles { get; set; }
        
        /// <summary>
        /// OLD_EventId is a plain int and maps as 0 when it is never set; the other OLD_ ids are
        /// nullable.
        /// </summary>
        public int OLD_EventId { get; set; }
        public int? OLD_TrialEventId { get; set; }
        public int? OLD_SecretaryId { get; set; }
        public int? OLD_FacilityId { get; set; }
        /// <summary>
        /// null! only quiets nullable warnings; the value stays null until assigned, and ToEntity
        /// does not read it.
        /// </summary>
        public string Location { get; set; } = null!;


        public string FacilityName { get; set; } = null!;
        public string? PrimaryPhotoUrl { get; set; }
        public bool HasVerticalEventSplashes { get; set; }
        /// <summary>
        /// ToEntity reads neither this count nor HasVerticalEventSplashes.
        /// </summary>
        public int EntryCount { get; set; }

        /// <summary>
        /// Returns a new Event on each call. Collections are not mapped, so images and facility
        /// files do not travel with the entity.
        /// </summary>
        public Event ToEntity() 
        {
            return new Event()
            {
                Id = Id,
                IsActive = IsActive,
                SecretaryUserId = SecretaryUserId,
                FacilityId = FacilityId,
                Name = Name,
                StartDate = StartDate,
                EndDate = EndDate,
                RegistrationOpenDate = RegistrationOpenDate,
                RegistrationDeadline = RegistrationDeadline,
                Description = Description,
                SeasonId = SeasonId,
                StatSeasonId = StatSeasonId,
                LocationName = LocationName,
                Address1 = Address1,
                Address2 = Address2,
                City = City,
                State = State,
                Zip = Zip,
                MobileDockFacility = MobileDockFacility,
                JumpsPerSplash = JumpsPerSplash,
                CloseDate = CloseDate,
                PaymentReceived = PaymentReceived,
                PrePayRequired = PrePayRequired,
                PricePerSplash = PricePerSplash,
                PreRegPrice = PreRegPrice,
                SplashFee = SplashFee,
                JumpCards = JumpCards,
                HasTwoJudges = HasTwoJudges,
                TryIts = TryIts,
                IndependentEventFinals = IndependentEventFinals,
                Indoors = Indoors,
                Public = Public,
                PublicAmount = PublicAmount,
                Latitude = Latitude,
                Longitude = Longitude,
                TrialEventId = TrialEventId,
                OLD_EventId = OLD_EventId,
                OLD_TrialEventId = OLD_TrialEventId,
                OLD_SecretaryId = OLD_SecretaryId,
                OLD_FacilityId = OLD_FacilityId,
            };
        }

        /// <summary>
        /// Declared after ToEntity but read by it. It defaults to 2, so a model built without
        /// setting it maps JumpsPerSplash as 2.
        /// </summary>
        [Required, Display(Name = "Jumps Per Splash")]
        public int? JumpsPerSplash { get; set; } = 2;
    }
    /// <summary>
    /// One facility file as listed for an event, with upload metadata and a flag for whether
    /// registration requires it.
    /// </summary>
    public class EventFacilityFileEditModel
    {
        public string? Id { get; set; }
        public string? EventId { get; set; }
        public string? FacilityId { get; set; }
        public string? FacilityFileId { get; set; }
        public bool IsRequiredForRegistration { get; set; }
        public string? OriginalFileName { get; set; }
        public string? Url { get; set; }
        public long? FileSize { get; set; }
        public DateTime? DateCreatedUtc { get; set; }
        public string? Name { get; set; }
        public string? UploadedFileId { get; set; }
    }
}
