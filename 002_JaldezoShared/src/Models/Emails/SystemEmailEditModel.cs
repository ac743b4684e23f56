/*
 * Form model for a system email: required internal name, subject and body, a recipient list, and
 * SendGrid batch data. Two derived flags read Status and SentDate. IsEditable allows only drafts.
 * IsCancellable allows only scheduled sends that are still well in the future.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Emails;

public class SystemEmailEditModel
{        
    public string? Id { get; set; }
    [Required(ErrorMessage = "Internal Name is required")]
    public string? InternalName { get; set; }
    [Required(ErrorMessage = "Subject is required")]
    public string? Subject { get; set; }
    [Required(ErrorMessage = "Body is required")]
    public string? Body { get; set; }  
    public bool SendImmediately { get; set; }
    public SystemEmailStatus? Status { get; set; }
    /// <summary>
    /// True only when Status is Scheduled, SentDate is set, a SendGrid batch id exists, and
    /// SentDate is more than 10 minutes past the local clock. For example, at 9:00 a send at 9:15
    /// qualifies and one at 9:08 does not. A null Status gives false.
    /// </summary>
    public bool IsCancellable
    {
        get
        {           
            if (Status == SystemEmailStatus.Sent) return false;
            if (Status == SystemEmailStatus.Scheduled && SentDate.HasValue 
                && SentDate.Value > DateTime.Now.AddMinutes(10) // reject if within 10 minutes of now
                && SendgridBatchId != null )
            {
               return true ;
            }                      
            return false;
        }
    }

    public bool IsEditable
    {
        get
        {            
            // Only the Draft status allows editing, and a null Status yields false.
            return (Status == SystemEmailStatus.Draft);          
        }
    }
    public DateTime? SentDate { get; set; }
    public string? TemplateId { get; set; }
    public DateTime? CancelledDateUtc { get; set; }       
    public string? SendgridBatchId { get; set; }
    public List<SystemEmailTargetEditModel>? EmailTargets { get; set; }
}
