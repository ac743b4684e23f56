/*
 * Division form model; Title and Class are required, and the measurement range and order are
 * optional decimals and an int.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Divisions;

public class DivisionEditModel 
{
	public string? Id { get; set; }
	[Required]
	public string Title { get; set; }
	[Required]
	public string Class { get; set; }
	public SplashType Type { get; set; }
	public decimal? Start { get; set; }
	public decimal? End { get; set; }
	public int? Order { get; set; }
	public bool IsActive { get; set; } = true;

	/// <summary>
	/// Title is stored as the entity's Name; every other field copies by the same name.
	/// </summary>
	public Division ToEntity()
	{
		return new Division()
		{
			Id = Id,
			IsActive = IsActive,
			Name = Title,
			Class = Class,
			Type = Type,
			Start = Start,
			End= End,
			Order = Order
		};
	}
}
