/*
 * One dog's row for a single event splash: identity, class, division and season, invite and
 * qualification flags, and up to four attempts. Distance attempts are feet and inches, timed ones
 * are numbers and strings, and grab counts are also kept. DecimalRangeAttribute, declared below,
 * validates the string time inputs.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogTitles;

namespace Jaldezo.Shared.Models.DogSplashes;

public class DogSplashGridModel
{
	public string? Id { get; set; }
	public int JaldezoNumber { get; set; }
	public string CallName { get; set; }
	public string DogId { get; set; }
	public string Breed { get; set; }
	public string Class { get; set; }
	public int EventSplashNumber { get; set; }
	public string? EventSplashLabel { get; set; }
	public string? EventSplashId { get; set; }
	public SplashType JumpType { get; set; }
	public string OwnerName { get; set; }
	public string Score { get; set; }
	public string Division { get; set; }
	public int Season { get; set; }
	public bool NationalsInviteDistanceJump { get; set; }
	public bool NationalsInviteAirRetrieve { get; set; }
	public bool NationalsInviteHydroDash { get; set; }
	public bool QualifiedDistanceJump { get; set; }
	public bool QualifiedAirRetrieve { get; set; }
	public bool QualifiedHydroDash { get; set; }
	public bool PaidNoJump { get; set; } = false;
	public bool NotScoredYet { get; set; } = false;
	public bool NonQualifying { get; set; } = false;
	/// <summary>
	/// RangeAttribute bounds are inclusive, so 0 to 50 feet pass here; a null value is treated as
	/// valid.
	/// </summary>
	[Range(0, 50, ErrorMessage = "Jump Ft must be less than 50")]
	public int? Jump1Ft { get; set; }
	/// <summary>
	/// Inches accept 0 to 11 inclusive, so 12 inches fails; values of a foot or more belong in the
	/// feet field.
	/// </summary>
	[Range(0, 11, ErrorMessage = "Jump In must be less than 11")]
	public int? Jump1In { get; set; }
	[Range(0, 50, ErrorMessage = "Jump Ft must be less than 50")]
	public int? Jump2Ft { get; set; }
	[Range(0, 11, ErrorMessage = "Jump In must be less than 11")]
	public int? Jump2In { get; set; }
	[Range(0, 50, ErrorMessage = "Jump Ft must be less than 50")]
	public int? Jump3Ft { get; set; }
	[Range(0, 11, ErrorMessage = "Jump In must be less than 11")]
	public int? Jump3In { get; set; }
	[Range(0, 50, ErrorMessage = "Jump Ft must be less than 50")]
	public int? Jump4Ft { get; set; }
	[Range(0, 11, ErrorMessage = "Jump In must be less than 11")]
	public int? Jump4In { get; set; }
	/// <summary>
	/// Numeric times sit beside the Time1String to Time4String fields, which carry the validated
	/// text.
	/// </summary>
	public decimal? Time1 { get; set; }
	public decimal? Time2 { get; set; }
	public decimal? Time3 { get; set; }
	public decimal? Time4 { get; set; }

	/// <summary>
	/// Text times must parse to a value from 10 to 99 inclusive; for example, "12.5" passes, "9.5"
	/// fails, and an empty string passes.
	/// </summary>
	[DecimalRange(Minimum = 10, Maximum = 99, ErrorMessage = "Time is Invalid")]
	public string? Time1String { get; set; }

	[DecimalRange(Minimum = 10, Maximum = 99, ErrorMessage = "Time is Invalid")]
	public string? Time2String { get; set; }

	[DecimalRange(Minimum = 10, Maximum = 99, ErrorMessage = "Time is Invalid")]
	public string? Time3String { get; set; }

	[DecimalRange(Minimum = 10, Maximum = 99, ErrorMessage = "Time is Invalid")]
	public string? Time4String { get; set; }

	public int? HighestGrab { get; set; }
	public int? FirstGrab { get; set; }
	public int? FirstMiss { get; set; }
	public int? TotalGrabs { get; set; }
	public int? TotalMisses { get; set; }
	public bool Vw { get; set; }
	public DogTitleGridModel? Title { get; set; }
	
	/* for grid display only*/
	public bool IsSaving { get; set; } = false;
	public bool IsCheckedIn { get; set; } = false;
}

/// <summary>
/// Validates a string holding a decimal against integer bounds. Non-string and empty values count
/// as valid, so the attribute only constrains text that was entered.
/// </summary>
public class DecimalRangeAttribute : ValidationAttribute
{
	public int Minimum { get; set; }
	public int Maximum { get; set; }

	/// <summary>
	/// Defaults allow 0 to int.MaxValue until the attribute's named arguments set other bounds.
	/// </summary>
	public DecimalRangeAttribute() : base()
	{
		Minimum = 0;
		Maximum = int.MaxValue;
	}

	public override bool IsValid(object? value)
	{
		var decimalString = value as string;
		if (!string.IsNullOrEmpty(decimalString))
		{
			// Parsing uses decimal.TryParse with the current culture; unparseable text such as
			// "abc" is invalid.
			if (!decimal.TryParse(decimalString, out var decimalValue))
				return false;
			// The bounds are inclusive, and the exact value 0.001 is accepted even though it lies
			// below any minimum of 10.
			if ((decimalValue >= Minimum && decimalValue <= Maximum) || decimalValue == 0.001M)
				return true;
			else
				return false;
		}
		else
		{
			return true;
		}
	}
}
