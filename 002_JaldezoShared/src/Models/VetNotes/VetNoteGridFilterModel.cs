/*
 * Vet note grid filters: search text, the viewing user and whether they act as secretary, an
 * inactive toggle, and the Telerik request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.VetNotes;

public class VetNoteGridFilterModel
{
    public string? SearchText { get; set; }
    
    public string? UserId { get; set; }
    public bool IsSecretary { get; set; }
    public bool ShowInactive { get; set; }
    
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
