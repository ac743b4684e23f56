/*
 * Validates an optional email field: null, empty or non-string values pass, and any other string
 * must pass the framework's EmailAddressAttribute check.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Attributes
{
    public class EmailAddressAndEmptyString : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var email = value as string;

            if(string.IsNullOrEmpty(email))
            {
                return ValidationResult.Success;
            }

            if(!new EmailAddressAttribute().IsValid(email))
            {
                // The message is fixed, so an ErrorMessage set on this attribute is not used.
                return new ValidationResult("Invalid email address.");
            }

            return ValidationResult.Success;
        }
    }
}
