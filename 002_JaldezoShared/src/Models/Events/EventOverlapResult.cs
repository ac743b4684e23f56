/*
 * Links an id to the event grid rows it overlaps with.
 */
using System.Collections.Generic;

namespace Jaldezo.Shared.Models.Events
{
    public class EventOverlapResult
    {
        public string? Id { get; set; }
        public List<EventGridModel>? Overlaps { get; set; }
    }
}
