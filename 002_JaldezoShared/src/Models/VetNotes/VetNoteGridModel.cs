/*
 * Flat row shape for the vet note grid, joining the note's vet, clinic, status and type with the
 * names and ids of its event, user and dog.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.VetNotes;

public class VetNoteGridModel
{
    public string? Id { get; set; }
    
    public bool IsActive { get; set; }
    public string? VetName { get; set; }
    public string? VetClinic { get; set; }
    public string? EventName { get; set; }
    public DateTime? DateCreated { get; set; }

    public string? UserName { get; set; }
    public string? UserId { get; set; }

    public string? DogName { get; set; }
    public string? DogId { get; set; }

    public VetNoteStatus Status { get; set; }
    
    public NoteType Type { get; set; }
}
