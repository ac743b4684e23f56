/*
 * Grid query for one event's splashes: one list of column names for each of the three splash
 * kinds, free search text, and a ShowNotCheckedIn switch.
 */
using System.Collections.Generic;

namespace Jaldezo.Shared.Models.EventSplashes
{
    public class EventSplashGridFilterModel
    {
        public string? EventId { get; set; }
        public List<string>? DistanceJumpColumns { get; set; }
        public List<string>? AirRetrieveColumns { get; set; }
        public List<string>? HydroDashColumns { get; set; }
        public string? SearchText { get; set; }
        public bool ShowNotCheckedIn { get; set; }
    }
}
