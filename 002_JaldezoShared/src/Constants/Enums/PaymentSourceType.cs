using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Upper-case names are kept as written; code may compare them against external text, so renaming
/// can break that matching.
/// </summary>
public enum PaymentSourceType
{
   [Display(Name = "Credit / Debit Card")]
   CARD,
   [Display(Name = "Bank Account (ACH)")]
   BANK_ACCOUNT,
   [Display(Name = "Check")]
   CHECK,
   [Display(Name = "Square Account")]
   SQUARE_ACCOUNT,
   [Display(Name = "Manual Bank Transfer")]
   MANUAL_BANK_TRANSFER,
   [Display(Name = "Paypal")]
   PAYPAL,
   [Display(Name = "ACH")]
   Ach,
   [Display(Name = "Bank Transfer")]
   BankTransfer,
   [Display(Name = "Check")]
   Check,
   [Display(Name = "Credit Card")]
   CreditCard,
   [Display(Name = "Manual Bank Transfer")]
   ManualBankTransfer,
   [Display(Name = "Manual Transfer")]
   ManualTransfer,
   [Display(Name = "PayPal")]
   PayPal,
   [Display(Name = "PayPal")]
   Paypal,
   [Display(Name = "Square Bank Account")]
   SquareBankAccount,
   [Display(Name = "Square Credit Card")]
   SquareCC,
}
