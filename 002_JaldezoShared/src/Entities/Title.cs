/*
 * Title entity with abbreviation, suffix and name of up to 256 characters each, a nullable
 * TitleLegs and SplashType, an award type, and a required Division of at most 64 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;
using Jaldezo.Shared.Models.Titles;

namespace Jaldezo.Shared.Entities;

public class Title : IBaseEntity<string>
{
	public string Id { get; set; }

	public DateTime DateCreatedUtc { get; set; }

	public DateTime? DateDeletedUtc { get; set; }
	public bool      IsActive       { get; set; }


	[StringLength(256)]
	public string TitleAb { get; set; }

	[StringLength(256)]
	public string TitleSuffix { get; set; }

	[StringLength(256)]
	public string TitleName { get; set; }

	public float? TitleLegs { get; set; }

	public SplashType? SplashType { get; set; }

	public string TitleAwardType { get; set; }

	[StringLength(64)]
	[Required]
	public string Division { get; set; }

	public ICollection<DogTitle> DogTitles { get; set; }


	public int    OLD_TitleId    { get; set; }
	public string OLD_Division   { get; set; }
	public int?   OLD_DivisionId { get; set; }

	/// <summary>
	/// Copies Id, IsActive, the three name parts, TitleLegs, TitleAwardType and SplashType;
	/// Division, the dates and the OLD_ fields are left unchanged, so a changed Division must be
	/// set separately.
	/// </summary>
	public void ApplyChangesFrom(TitleEditModel model)
	{
		Id            = model.Id;
		IsActive      = model.IsActive;
		TitleAb       = model.TitleAb;
		TitleSuffix   = model.TitleSuffix;
		TitleName     = model.TitleName;
		TitleLegs     = model.TitleLegs;
		TitleAwardType = model.TitleAwardType;
		SplashType = model.SplashType;
	}
}
