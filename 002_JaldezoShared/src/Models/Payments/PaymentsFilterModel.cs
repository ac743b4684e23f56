/*
 * Gathers the filters for a payments grid: free search text, status, source, type, an optional
 * date range and the Telerik paging and sorting request. SpecifyDateTimeKind returns the same
 * instance, so it can be chained after the filter is bound.
 */
using Jaldezo.Shared.Constants.Enums;
using System;
using System.Numerics;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Payments
{
    public class PaymentsFilterModel
    {
        public string? SearchText { get; set; }

        public PaymentStatus? PaymentStatus { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public PaymentSourceType? PaymentSourceType { get; set; }

        public PaymentType? PaymentType { get; set; }

        public DataSourceRequest DataSourceRequest { get; set; }

        /// <summary>
        /// Marks FromDate and ToDate with the given kind and returns this filter.
        /// </summary>
        public PaymentsFilterModel SpecifyDateTimeKind(DateTimeKind kind)
        {
            // DateTime.SpecifyKind changes only the Kind flag and not the ticks, so 09:00 stays
            // 09:00 whether it is marked Utc or Local; a null date stays null.
            FromDate = FromDate.HasValue ? DateTime.SpecifyKind(FromDate.Value, kind) : null;
            ToDate = ToDate.HasValue ? DateTime.SpecifyKind(ToDate.Value, kind) : null;
            return this;
        }
    }
}
