/*
 * One account type row in a grid, holding only its id and name.
 */
namespace Jaldezo.Shared.Models.AccountTypes;

public class AccountTypeGridViewModel
{
	public string Id { get; set; }
	public string Name { get; set; }
}
