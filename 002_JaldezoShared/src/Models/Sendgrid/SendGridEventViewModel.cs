/*
 * Presents one SendGrid email event for viewing. It carries the tenant, recipient email, the event
 * type as text, internal event and message ids, and marketing campaign details. It also carries
 * SMTP id, IP pool, the event timestamp, a TLS flag, and the id and name of the user who initiated
 * the send. The ASM group, campaign, campaign split and user ids are nullable longs, and
 * GravatarUrl and Subject add display data beside the event fields.
 */
using System;
using Jaldezo.Shared.Models.Sendgrid;

namespace Jaldezo.Shared.Models.Sendgrid
{
    public class SendGridEventViewModel
    {
        public string Id { get; set; }

        public DateTime DateCreatedUtc { get; set; }

        public DateTime? DateDeletedUtc { get; set; }

        public bool IsActive { get; set; }

        public string TenantId { get; set; }

        public long? AsmGroupId { get; set; }

        public string Categories { get; set; }

        public string Email { get; set; }

        public string EventType { get; set; }

        public string InternalEventId { get; set; }

        public string InternalMessageId { get; set; }

        public string IpPool { get; set; }

        public long? MarketingCampaignId { get; set; }

        public string MarketingCampaignName { get; set; }

        public long? MarketingCampaignSplitId { get; set; }

        public string MarketingCampaignVersion { get; set; }

        public string MessageId { get; set; }
        
        public string Newsletter { get; set; }
    
        public string SmtpId { get; set; }

        public DateTime? Timestamp { get; set; }

        public bool Tls { get; set; }
    
        public string UniqueArguments { get; set; }
    
        public long? UserId { get; set; }

        public string GravatarUrl { get; set; }

        public string Subject { get; set; }

        public string InitiatedByUserId { get; set; }

        public string InitiatedByUserName { get; set; }

    }
}
