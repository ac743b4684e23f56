using Jaldezo.Shared.Constants.Enums;
using System;
using System.Numerics;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Payments
{
    /// <summary>
    /// Every filter is nullable, and null sets no limit on that field.
    /// </summary>
    public class PaymentsFilterModel
    {
        public string? SearchText { get; set; }

        public PaymentStatus? PaymentStatus { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public PaymentSourceType? PaymentSourceType { get; set; }

        public PaymentType? PaymentType { get; set; }

        public DataSourceRequest DataSourceRequest { get; set; }
    }
}
