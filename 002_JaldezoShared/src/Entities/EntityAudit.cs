/*
 * Audit row that stores old and new data as text, with a reason, tied to the user who created it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;

namespace Jaldezo.Shared.Entities;

public class EntityAudit : ISaveable<string>,
    ISaveableCreate,
    ISaveableUserCreateTracking<string>
{
    /// <summary>
    /// The initializers give each new instance a GUID string id and the current UTC time, so
    /// callers need not set either one.
    /// </summary>
    [Required]
    [Key] public string Id { get; set; } = Guid.NewGuid().ToString();
    [Required]
    public DateTime DateCreatedUtc { get; set; } = DateTime.UtcNow;

    [Required]
    [ForeignKey("CreatedBy")]
    public string CreatedById { get; set; }
    public string OldData { get; set; }
    public string NewData { get; set; }
    [MaxLength(500)]
    public string ChangeReason { get; set; }

    public ApplicationUser CreatedBy { get; set; }
}
