/*
 * Hand-lists six EventStatus values as dropdown items labelled with their Display attribute text
 * through GetDisplayAttribute. Users see them in this listing order, not the enum's numeric order,
 * and an EventStatus member added later stays out of the list until an entry is written here. A
 * new list is built on each read.
 */
using Jaldezo.Shared.Constants.Enums;
using System.Collections.Generic;
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class EventStatuses
{
    public static List<DropdownItem<EventStatus>> EventStatusesList =>
        [
            new()
            {
                Value = EventStatus.Pending, Name = EventStatus.Pending.GetDisplayAttribute()
            },
            new ()
            {
                Value = EventStatus.PendingUpdates, Name = EventStatus.PendingUpdates.GetDisplayAttribute()
            },
            new ()
            {
                Value = EventStatus.Submitted, Name = EventStatus.Submitted.GetDisplayAttribute()
            },
            new()
            {
                Value = EventStatus.Scheduled, Name = EventStatus.Scheduled.GetDisplayAttribute()
            },
            new ()
            {
                Value = EventStatus.Finished, Name = EventStatus.Finished.GetDisplayAttribute()
            },
            new ()
            {
                Value = EventStatus.Cancelled, Name = EventStatus.Cancelled.GetDisplayAttribute()
            }
        ];
}
