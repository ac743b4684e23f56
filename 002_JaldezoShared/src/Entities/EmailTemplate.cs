using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// A reusable email made of a subject, a body and an optional call-to-action button.
/// </summary>
public class EmailTemplate : IBaseEntity<string>
{
    [Key]
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    [StringLength(200)]
    public string Name { get; set; }

    [StringLength(200)]
    public string Subject { get; set; }

    public string Body { get; set; }

    /// <summary>
    /// Optional call-to-action button label.
    /// </summary>
    [MaxLength(100)]
    public string ActionText { get; set; }

    /// <summary>
    /// Optional call-to-action URL.
    /// </summary>
    [MaxLength(300)]
    public string ActionUrl { get; set; }

    /// <summary>
    /// User Id of the user who created this email template.
    /// </summary>
    public string CreatedByUserId { get; set; }

    /// <summary>
    /// Navigation for CreatedByUserId; EF Core pairs the two by naming convention because neither
    /// carries a ForeignKey attribute.
    /// </summary>
    public virtual ApplicationUser CreatedByUser { get; set; }
}
