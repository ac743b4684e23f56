/*
 * Carries a tenant's editable fields with validation rules; ToEntity builds a Tenant from Id, Name
 * and IsActive only, so DateDeletedUtc is not copied.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Tenants;

public class TenantEditModel
{
    public string? Id { get; set; }

    [Required]
    [Display(Name = "Tenant Name")]
    [StringLength(200)]
    public string? Name { get; set; }
    
    public bool IsActive { get; set; } = true;
    
    public DateTime? DateDeletedUtc { get; set; }
    
    
    public Tenant ToEntity()
    {
        return new Tenant
        {
            Id = Id,
            Name = Name,
            IsActive = IsActive,
        };
    }
}
