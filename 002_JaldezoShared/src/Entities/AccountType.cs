/*
 * Entity for an account type with a length-limited name and its permission rows. ApplyChangesFrom
 * copies only Id and Name from the edit model and leaves the permissions untouched.
 */
using System.ComponentModel.DataAnnotations;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Models.AccountTypes;

namespace Jaldezo.Shared.Entities;

public class AccountType : ISaveable<string>
{

    public string Id { get; set; }

    [StringLength(150)]
    public string Name { get; set; }

    public void ApplyChangesFrom(AccountTypeEditModel model)
    {
        Id = model.Id;
        Name = model.Name;
    }

    /// <summary>
    /// Starts as an empty set, so permissions can be added without a null check.
    /// </summary>
    public ICollection<AccountTypePermission> AccountTypePermissions { get; set; } = new HashSet<AccountTypePermission>();
}
