using System;
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Attributes
{
    /// <summary>
    /// Makes a property required only while another property equals a given value.
    /// </summary>
    public class RequiredIfAttribute : ValidationAttribute
    {
        private RequiredAttribute _innerAttribute = new RequiredAttribute();
        /// <summary>
        /// Name of the property on the same object whose value is checked.
        /// </summary>
        public string _dependentProperty { get; set; }
        /// <summary>
        /// Matched with Equals, so the type must match too: boxed 1 does not equal 1L.
        /// </summary>
        public object _targetValue { get; set; }

        public RequiredIfAttribute(string dependentProperty, object targetValue)
        {
            this._dependentProperty = dependentProperty;
            this._targetValue = targetValue;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // get a reference to the property this validation depends upon
            var field = validationContext.ObjectType.GetProperty(this._dependentProperty);

            // If the dependent property name is not found, validation always fails.
            if (field != null)
            {
                // get the value of the dependent property
                var dependentValue = field.GetValue(validationContext.ObjectInstance, null);

                // compare the value against the target value
                if ((dependentValue == null && this._targetValue == null) || (dependentValue != null && dependentValue.Equals(this._targetValue)))
                {
                    // match => means we should try validating this field
                    if (!_innerAttribute.IsValid(value))
                    {
                        // validation failed - return an error
                        return new ValidationResult(string.IsNullOrEmpty(ErrorMessage) ? validationContext.DisplayName + " is required." : ErrorMessage, new[] { validationContext.MemberName });
                    }
                }
                // Reached both when the condition does not match and when the value is present.
                return ValidationResult.Success;
            }

            // The error message is formatted with the dependent property name as its argument.
            return new ValidationResult(FormatErrorMessage(this._dependentProperty));
        }
    }
}
