/*
 * Entity for one named permission row that belongs to an account type and carries allow and
 * default flags.
 */
using System.ComponentModel.DataAnnotations;
using GenericRepository.CoreInterfaces;

namespace Jaldezo.Shared.Entities;

public class AccountTypePermission : ISaveable<string>
{
    public string Id { get; set; }

    [StringLength(500)]
    public string Name { get; set; }

    public bool IsAllowed { get; set; }

    public bool IsDefault { get; set; }

    /// <summary>
    /// Foreign key to the owning AccountType, marked required for validation.
    /// </summary>
    [Required]
    public string AccountTypeId { get; set; }

    public virtual AccountType AccountType { get; set; }
}
