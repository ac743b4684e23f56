/*
 * Three judge-type names kept as compile-time string constants.
 */
namespace Jaldezo.Shared.Constants.Enums;

public class JudgeTypes
{
    public const string Height = "Height";
    public const string Regular = "Regular";
    public const string Senior = "Senior";
}
