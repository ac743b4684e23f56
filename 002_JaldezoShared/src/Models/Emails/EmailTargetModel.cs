/*
 * A recipient's address and name parts.
 */
namespace Jaldezo.Shared.Models.Emails;

public class EmailTargetModel
{
    public string? Email { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    /// <summary>
    /// Null parts concatenate as empty strings, so a null FirstName gives " Smith".
    /// </summary>
    public string? Name => FirstName + " " + LastName;
}
