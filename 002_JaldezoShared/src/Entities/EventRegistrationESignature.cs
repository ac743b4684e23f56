/*
 * Holds one dog owner's typed signature for an event, with its UTC time and the signer's IP
 * address.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;
using Jaldezo.Shared.Models.EventRegistration;

namespace Jaldezo.Shared.Entities;

public class EventRegistrationESignature : IBaseEntity<string>
{
    [Key]
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    public string DogOwnerId { get; set; }
    public virtual ApplicationUser DogOwner { get; set; }

    public string EventId { get; set; }
    public virtual Event Event { get; set; }

    public DateTime? SignatureDateUtc { get; set; }
    [MaxLength(500)]
    public string Signature { get; set; }
    /// <summary>
    /// 100 characters covers the longest textual IPv6 address, which is 45 characters.
    /// </summary>
    [MaxLength(100)]
    public string SignerIpAddress { get; set; }

    /// <summary>
    /// Copies the six signature fields into an edit model. The creation and deletion times,
    /// IsActive and the DogOwner and Event navigations are not carried over.
    /// </summary>
    public EventRegistrationESigEditModel ToModel()
    {
        return new EventRegistrationESigEditModel()
        {
            DogOwnerId = this.DogOwnerId,
            EventId = this.EventId,
            Id = this.Id,
            Signature = this.Signature,
            SignatureDateUtc = this.SignatureDateUtc,
            SignerIpAddress = this.SignerIpAddress
        };
    }
}
