/*
 * Opens the edit panel for a new splash on this event. It first works out a sort order and a
 * default date for the chosen splash type from the event's existing splashes. It does nothing
 * unless EventSplashEditOffCanvas is set.
 */
using Append.Blazor.WebShare;
using Blazored.LocalStorage;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Providers;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models;
using Jaldezo.Shared.Models.EventImages;
using Jaldezo.Shared.Models.EventSplashes;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using Telerik.Blazor.Components.Notification;
using Telerik.Blazor.Components.Upload;
using Telerik.Blazor.Components.Upload.Events;
using Telerik.DataSource;
using static Jaldezo.Client.Extensions.FileServiceImageSizeExtensions;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail
{
    private async Task AddEventSplash(SplashType splashType)
    {
        if (EventSplashEditOffCanvas is null)
            return;

        // Numbering continues within the type, plus a per-type offset. For example, two existing
        // Camping splashes give 3 + 100 = 103; TeamDinner adds 300 instead.
        var sortOrder = EventSplashes.Count(m => m.SplashType == splashType) + 1;
        if (splashType == SplashType.Camping)
            sortOrder = sortOrder + 100;
        if (splashType == SplashType.TeamDinner)
            sortOrder = sortOrder + 300;
        var lastSplash = EventSplashes.Where(m => m.SplashType == splashType).OrderByDescending(m => m.SplashDate)
            .FirstOrDefault();
        // Defaults to two hours after the latest splash of this type, or null if there is none.
        var splashDate = lastSplash?.SplashDate.AddHours(2);
        // StartDate must have a value whenever no splash of this type exists yet.
        if (EventEditModel.JumpCards)
        {
            var morningsplashTime = new TimeOnly(9, 0, 0);
            splashDate = EventSplashes.Where(m => m.SplashType == splashType).OrderByDescending(m => m.SplashDate)
                .FirstOrDefault()?.SplashDate ?? EventEditModel.StartDate!.Value.ToDateTime(morningsplashTime);
        }

        // This block runs after the jump-card block, so for every type except MorningBriefing its
        // result replaces both earlier dates.
        if (splashType != SplashType.MorningBriefing)
        {
            var eveningSplashTime = new TimeOnly(16, 0, 0);
            splashDate = EventSplashes.Where(m => m.SplashType == splashType).OrderByDescending(m => m.SplashDate)
                .FirstOrDefault()?.SplashDate ??
                         EventEditModel.StartDate!.Value.ToDateTime(eveningSplashTime);
        }


        await EventSplashEditOffCanvas.AddEdit(null, EventEditModel.Id, EventEditModel.HasTwoJudges, sortOrder,
            splashType, splashDate);
    }
}
