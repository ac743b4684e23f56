namespace Jaldezo.Shared.Models.Events
{
    /// <summary>
    /// Close-out bill of an event: the amounts and the text lines the closing modal shows.
    /// </summary>
    public class CloseEventModel
    {
        public string EventId { get; set; }

        public decimal Subtotal { get; set; }
        public decimal? Surcharge { get; set; }
        public decimal Total { get; set; }

        public string TotalSplashesString { get; set; }
        public string JaldezoFeeString { get; set; }
        public string PublicFeeString { get; set; }
        public string SubtotalString { get; set; }
        public string LateFeeString { get; set; }
        public string SurchargeString { get; set; }
        public string TotalString { get; set; }
    }
}
