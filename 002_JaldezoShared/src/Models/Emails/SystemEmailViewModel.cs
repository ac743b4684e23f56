/*
 * Display row for a system email with recipient and attachment counts. Its IsCancellable uses the
 * same rule as SystemEmailEditModel, and DisplayStatus derives the status to show from Status,
 * SentDate and the batch id.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Emails;

public class SystemEmailViewModel
{
    public string? Id { get; set; }
    public int? RecipientCount { get; set; }
    public int? AttachmentCount { get; set; }
    public string? InternalName { get; set; }
    public string? Subject { get; set; }
    public string? Body { get; set; }    
    public SystemEmailStatus? Status { get; set; }
    public DateTime? SentDate { get; set; }
    /// <summary>
    /// Cancellable only when the send is Scheduled with a batch id and SentDate is over 10 minutes
    /// ahead. For example, at 14:00 a send at 14:30 is cancellable and one at 14:05 is not.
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

    public bool IsCancelled { get; set; }
    public DateTime? CancelledDateUtc { get; set; }
    /// <summary>
    /// Both derived properties read SentDate, not SentDateUtc.
    /// </summary>
    public DateTime? SentDateUtc { get; set; }
    public string? SendgridBatchId { get; set; }          
    /// <summary>
    /// With a batch id and a Scheduled send still ahead of now, this yields Scheduled. Every other
    /// case falls through to Status.
    /// </summary>
    public SystemEmailStatus? DisplayStatus
    {
        get
        {
            if (SendgridBatchId != null)
            {
                if (Status == SystemEmailStatus.Scheduled && SentDate.HasValue && SentDate.Value > DateTime.Now)
                {
                    return SystemEmailStatus.Scheduled;
                }
            }           
            return Status;            
        }
    }    
}
