namespace Jaldezo.Shared.Models.GlobalDefaults;

/// <summary>
/// Site-wide prices and fees; US and CA amounts are kept apart. The percents are fractions
/// (0.03 is 3%) and the surcharges may be unset.
/// </summary>
public class GlobalDefaultEditModel
{
    public decimal PreRegistrationUS { get; set; }
    public decimal PreRegistrationCA { get; set; }
    public decimal OnSiteRegistrationUS { get; set; }
    public decimal OnSiteRegistrationCA { get; set; }
    public decimal PaymentPerSplashUS { get; set; }
    public decimal PaymentPerSplashCA { get; set; }
    public decimal MobilePreRegistrationExtraCharge { get; set; }
    public decimal JaldezoDailyFee { get; set; }
    public decimal DockDailyFee { get; set; }
    public decimal EventDailyFee { get; set; }
    public decimal EventLateFee { get; set; }
    public decimal JaldezoRegistrationPrice { get; set; }
    public decimal PublicEventPercent { get; set; }
    public decimal? PaypalSurchargePercent { get; set; }
    public decimal? CreditCardSurchargePercent { get; set; }
}
