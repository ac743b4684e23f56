/*
 * Account type form model with a required name of up to 150 characters. ToEntity copies only Id
 * and Name, so neither permission list reaches the entity.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.AccountTypes;

public class AccountTypeEditModel
{
	public string Id { get; set; }

	[Required(ErrorMessage = "Name is required")]
	[StringLength(150)]
	public string Name { get; set; }

	public List<string> PermissionsAllowed { get; set; }
	public List<string> PermissionsDefaulted { get; set; }

	public AccountType ToEntity()
	{
		return new AccountType()
		{
			Id = this.Id,
			Name = this.Name
		};
	}
}
