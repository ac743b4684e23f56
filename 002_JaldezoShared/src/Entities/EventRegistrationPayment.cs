/*
 * Records a payment by a user for a dog at an event, with a date, amount, order id, comments and a
 * separate Timestamp.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class EventRegistrationPayment : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    /// <summary>
    /// The payment is tied directly to the user, dog and event rather than to an EventRegistration
    /// row; each id pairs with its navigation by naming convention.
    /// </summary>
    public string UserId { get; set; }
    public ApplicationUser User { get; set; }

    public string DogId { get; set; }
    public Dog Dog { get; set; }

    public string EventId { get; set; }
    public Event Event { get; set; }

    public DateTime? PaymentDate { get; set; }
    /// <summary>
    /// Type and Status are free text, not enums.
    /// </summary>
    public string Type { get; set; }
    public decimal? Amount { get; set; }
    public string Status { get; set; }
    public string OrderId { get; set; }
    public string PaymentComments { get; set; }
    public DateTime? Timestamp { get; set; }
    // Conversion Fields 
    public int OLD_PaymentId { get; set; }
    public int? OLD_UserId { get; set; }
    public int? OLD_JaldezoId { get; set; }
    public int? OLD_EventId { get; set; }
}
