/*
 * Attribute that records how an email template field is presented: its control type, display
 * order, whether its value comes from the database, and whether it must be filled.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Emails
{
    public class EmailTemplateFieldTypeAttribute : Attribute
    {
        /// <summary>
        /// All four values come from the constructor, and the public setters also allow
        /// named-argument overrides.
        /// </summary>
        public EmailTemplateFieldTypeAttribute(TemplateControlType controlType, int displayOrder, 
            bool generatedFromDatabase, bool required)
        {           
            ControlType = controlType;
            DisplayOrder = displayOrder;
            GeneratedFromDatabase = generatedFromDatabase;
            Required = required;
        }
        
        public TemplateControlType ControlType { get; set; }
        public int DisplayOrder { get; set; }
        public bool GeneratedFromDatabase { get; set; }
        /// <summary>
        /// A plain flag for code that reads the attribute. It is unrelated to the DataAnnotations
        /// Required validation.
        /// </summary>
        public bool Required { get; set; }
    }
}
