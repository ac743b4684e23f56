using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.EventRegistration;

/// <summary>
/// Waiver e-signature form for one owner and event.
/// </summary>
public class EventRegistrationESigEditModel
{
    public string? Id { get; set; }
    public string? DogOwnerId { get; set; }
    public string? EventId { get; set; }
    public DateTime? SignatureDateUtc { get; set; }
    public bool AgreeToESign { get; set; }
    public bool AcknowledgeWaiver { get; set; }
    private string? _signature;

    /// <summary>
    /// Any assignment, including null or an unchanged value, clears SignatureErrors, so errors
    /// found earlier disappear as soon as the user edits.
    /// </summary>
    [Required(ErrorMessage = "Please provide your full name.")]
    public string? Signature
    {
        get
        {
            return _signature;
        }
        set
        {
            SignatureErrors.Clear();
            _signature = value;
        }
    }

    public string? SignerName { get; set; } // Signer's printed Full Name
    public List<string> SignatureErrors { get; set; } = new List<string>(); // SignatureErrors list with a default of an empty list
    public string? SignerIpAddress { get; set; } // Signer's IP address
    /// <summary>
    /// Exact, case-sensitive comparison. A null signature matches only a null signer name.
    /// </summary>
    public bool SignatureMatch => Signature == SignerName; // Checks if the signature matches the signer's name    
    /// <summary>
    /// True only when the signature is non-empty and both checkboxes are ticked. It does not depend
    /// on SignatureMatch.
    /// </summary>
    public bool IsSigned
    {
        get
        {
            return !String.IsNullOrEmpty(Signature) && this.AgreeToESign && this.AcknowledgeWaiver;
        }

    } // Checks if the signature is filled in and the user has agreed to e-sign and acknowledged the waiver
}
