/*
 * Vet note entity tied optionally to an uploaded image, an event registration and a secretary
 * user; each foreign key is nullable, so a note can exist without any of them. Status and Type
 * hold enum values, and the text fields carry length limits from 50 to 1024.
 */
using GenericRepository.CoreInterfaces;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;
using Jaldezo.Shared.Models.VetNotes;

namespace Jaldezo.Shared.Entities;

public class VetNote : IBaseEntity<string>
{
    public string           Id             { get; set; }
    public DateTime         DateCreatedUtc { get; set; }
    public DateTime?        DateDeletedUtc { get; set; }
    public bool             IsActive       { get; set; }

    /// <summary>
    /// ForeignKey uses nameof, so renaming a navigation property keeps the key linked to it.
    /// </summary>
    [ForeignKey(nameof(Image))]
    public string? ImageId { get; set; }
    public UploadedFile? Image { get; set; }

    [ForeignKey(nameof(EventRegistration))]
    public string? EventRegistrationId { get; set; }
    public EventRegistration? EventRegistration { get; set; }

    [StringLength(100)]
    public string? DoctorName { get; set; }

    [StringLength(200)]
    public string? ClinicName { get; set; }

    [StringLength(50)]
    public string? VetPhone { get; set; }

    [StringLength(100)]
    public string? VetEmail { get; set; }

    [StringLength(1024)]
    public string? Description { get; set; }

    [StringLength(1024)]
    public string? DenialReason { get; set; }

    public VetNoteStatus Status { get; set; }

    [ForeignKey(nameof(Secretary))]
    public string? SecretaryId { get; set; }
    public ApplicationUser? Secretary { get; set; }

    public NoteType Type { get; set; }

    /// <summary>
    /// Copies every editable field from the model, mapping model.Phone to VetPhone and model.Email
    /// to VetEmail; DateCreatedUtc and DateDeletedUtc are not touched, so creation and deletion
    /// times survive an edit.
    /// </summary>
    public void ApplyChangesFrom(VetNoteEditModel model)
    {
        Id = model.Id;
        IsActive = model.IsActive;
        ImageId = model.ImageId;
        EventRegistrationId = model.EventRegistrationId;
        DoctorName = model.DoctorName;
        ClinicName = model.ClinicName;
        VetPhone = model.Phone;
        VetEmail = model.Email;
        DenialReason = model.DenialReason;
        Description = model.Description;
        SecretaryId = model.SecretaryId;
        Status = model.Status;
        Type = model.Type;
    }
}
