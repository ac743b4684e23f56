/*
 * Holds a vet or doctor note attached to an event registration, requires the doctor and clinic
 * names only for the note types that need them, and turns the form into a VetNote entity. The
 * nested RequiredIfAttribute reads another property of the same object through reflection, so the
 * string "Type" must match a property name on the validated class.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.VetNotes;

public class VetNoteEditModel
{
    public string? Id { get; set; }

    public string? ImageId { get; set; }
    public string? ImageUrl { get; set; }
    

    public string? OriginalFileName { get; set; }
    public bool IsActive { get; set; } = true;

    public string? EventRegistrationId { get; set; }

    [Display(Name = "Doctor Name")]
    [RequiredIf("Type", NoteType.VetNote, NoteType.DoctorNote, ErrorMessage = "Vet/Doctor Name is required")]
    public string? DoctorName { get; set; }

    [Display(Name = "Clinic")]
    [RequiredIf("Type", NoteType.VetNote, NoteType.DoctorNote, ErrorMessage = "Clinic Name is required")]
    public string? ClinicName { get; set; }
    

    public string? Phone { get; set; }

    
    public string? Email { get; set; }

  
    public string? Description { get; set; }
    
    public string? DenialReason { get; set; }

    public string? SecretaryId { get; set; }
    public string? EventId { get; set; }

    public VetNoteStatus Status { get; set; }
    
    public NoteType Type { get; set; }

    /// <summary>
    /// Phone and Email map to VetPhone and VetEmail; ImageUrl, OriginalFileName and EventId are not
    /// copied.
    /// </summary>
    public VetNote ToEntity()
    {
        return new VetNote
        {
            Id = Id,
            IsActive = IsActive,
            ImageId = ImageId,
            EventRegistrationId = EventRegistrationId,
            DoctorName = DoctorName,
            ClinicName = ClinicName,
            VetPhone = Phone,
            VetEmail = Email,
            Description = Description,
            SecretaryId = SecretaryId,
            Status = Status,
            DenialReason = DenialReason,
            Type = Type
        };
    }

    
    /// <summary>
    /// Applies RequiredAttribute's check only when a named sibling property equals one of two
    /// target values; otherwise any value, including null, passes.
    /// </summary>
    public class RequiredIfAttribute : ValidationAttribute
    {
        public string _dependentProperty { get; set; }
        public object _targetValue { get; set; }
        public object _targetValue2 { get; set; }


        /// <summary>
        /// Reused for every check; RequiredAttribute fails on null and, by default, on empty or
        /// whitespace-only strings.
        /// </summary>
        private RequiredAttribute _innerAttribute = new RequiredAttribute();

        

        public RequiredIfAttribute(string dependentProperty, object targetValue, object targetValue2)
        {
            _dependentProperty = dependentProperty;
            _targetValue = targetValue;
            _targetValue2 = targetValue2;
        }
        

        
        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            // The property is looked up on the runtime type of the object being validated, so the
            // attribute works on any class that has the named property.
            var field = validationContext.ObjectType.GetProperty(_dependentProperty);
            if (field != null)
            {
                var dependentValue = field.GetValue(validationContext.ObjectInstance, null);

                // Example: with Type set to NoteType.DoctorNote and DoctorName empty, the second
                // comparison matches and the inner check fails, so the custom message is returned
                // tied to DoctorName. With any other Type, the field passes.
                if (((dependentValue == null && _targetValue == null) || 
                     dependentValue!.Equals(_targetValue) || 
                     dependentValue.Equals(_targetValue2)))
                {
                    if (!_innerAttribute.IsValid(value))
                    {
                        return new ValidationResult(string.IsNullOrEmpty(ErrorMessage) ? validationContext.DisplayName + " is required." : ErrorMessage, new[] { validationContext.MemberName! });
                    }
                }

                return ValidationResult.Success;
            }

            // If no property with the dependent name exists, validation always fails, using the
            // base message formatted with that name.
            return new ValidationResult(FormatErrorMessage(_dependentProperty));
        }
    }
}
