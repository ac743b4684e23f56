/*
 * Two validation attributes make a payment string field required only when the payment source
 * matches: a check number for CHECK and a reference number for MANUAL_BANK_TRANSFER. Each one
 * reads the owning model from the validation context. It passes any other source type and reports
 * its error against the validated member's name.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Extensions.Attributes.Payments;

public class RequiredIfCheckAttribute : ValidationAttribute
{
    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // This is a direct cast, so putting the attribute on a property of any other model type
        // throws InvalidCastException.
        var model = (Models.Payments.PaymentViewModel)validationContext.ObjectInstance;

        if (model.PaymentSourceType != PaymentSourceType.CHECK)
            return ValidationResult.Success;

        var stringValue = value as string;
        if (!string.IsNullOrWhiteSpace(stringValue))
            return ValidationResult.Success;

        return new ValidationResult(
            "Check number is required.",
            new[] { validationContext.MemberName }
        );
    }
}

public class RequiredIfManualTransferAttribute : ValidationAttribute
{
    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        var model = (Models.Payments.PaymentViewModel)validationContext.ObjectInstance;

        if (model.PaymentSourceType != PaymentSourceType.MANUAL_BANK_TRANSFER)
            return ValidationResult.Success;

        var stringValue = value as string;
        if (!string.IsNullOrWhiteSpace(stringValue))
            return ValidationResult.Success;

        return new ValidationResult(
            "Ref number is required.",
            new[] { validationContext.MemberName }
        );
    }
}
