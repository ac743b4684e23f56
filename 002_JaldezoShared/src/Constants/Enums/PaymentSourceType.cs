/*
 * Payment sources with six distinct values, CARD = 0 to PAYPAL = 5, followed only by aliases.
 * Several aliases carry labels unlike their base value; value 1, for instance, is labelled "Bank
 * Account (ACH)", "ACH" or "Square Bank Account" depending on which name the lookup resolves.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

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
   Ach = BANK_ACCOUNT,
   [Display(Name = "Bank Transfer")]
   BankTransfer = MANUAL_BANK_TRANSFER,
   [Display(Name = "Check")]
   Check = CHECK,
   [Display(Name = "Credit Card")]
   CreditCard = CARD,
   [Display(Name = "Manual Bank Transfer")]
   ManualBankTransfer = MANUAL_BANK_TRANSFER,
   [Display(Name = "Manual Transfer")]
   ManualTransfer = MANUAL_BANK_TRANSFER,
   [Display(Name = "PayPal")]
   PayPal = PAYPAL,
   [Display(Name = "PayPal")]
   Paypal = PAYPAL,
   [Display(Name = "Square Bank Account")]
   SquareBankAccount = BANK_ACCOUNT,
   /// <summary>
   /// The last member equals CARD (0), so a member added after it without an explicit value becomes
   /// 1 and aliases BANK_ACCOUNT instead of being new.
   /// </summary>
   [Display(Name = "Square Credit Card")]
   SquareCC = CARD,
}
