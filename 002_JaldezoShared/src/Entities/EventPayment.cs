/*
 * Records one payment amount, type and date against an Event, with all three values nullable;
 * EventId pairs with the virtual Event navigation by naming convention.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class EventPayment : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    public string EventId { get; set; }
    public virtual Event Event { get; set; }

    public decimal? EventPaymentAmount { get; set; }
    /// <summary>
    /// The payment type is free text rather than an enum, so any string is stored as given.
    /// </summary>
    public string EventPaymentType { get; set; }
    public DateTime? EventPaymentDate { get; set; }
    // Conversion Fields
    public int OLD_EventPaymentId { get; set; }
    public int? OLD_EventId { get; set; }
}
