/*
 * Provides the SendGrid events grid filter, which holds optional search text and the Telerik
 * request. It also provides SendgridEventView, a row that keeps the raw event JSON string beside
 * fields pulled out for display. Those fields are the event type, email, timestamp, internal ids
 * and campaign details.
 */
using System;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Sendgrid
{
    public class SendgridEventsGridFilterModel 
    {
        public string? SearchText { get; set; }

        public DataSourceRequest DataSourceRequest { get; set; }
    }

    public class SendgridEventView
    {
        public string Id { get; set; }

        public DateTime DateCreatedUtc { get; set; }

        public string Json { get; set; }

        public EventType EventType { get; set; }

        public string Email { get; set; }

        public DateTime Timestamp { get; set; }

        public string InternalEventId { get; set; }

        public string InternalMessageId { get; set; }

        public long? MarketingCampaignId { get; set; }

        public string? MarketingCampaignName { get; set; }

        public long? UserId { get; set; }

        public string? MarketingCampaignVersion { get; set; }

        public long? MarketingCampaignSplitId { get; set; }
    }
}
