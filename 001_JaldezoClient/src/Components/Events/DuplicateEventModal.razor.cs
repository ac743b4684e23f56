/*
 * Runs a Blazor modal wizard that copies an existing event into a new pending event.
 * DuplicateEventAsync loads the source event, its splashes and the season list, and builds
 * NewEventModel with all dates cleared and per-splash-type schedule values taken from the old
 * splashes. It then shows the modal. Date edits fill in default registration dates and splash
 * start times and rebuild the per-day date lists. Step moves and field edits redraw a help
 * sentence and a per-date summary from those values. OnValidSubmit posts the model and opens the
 * new event's edit page on success, or collects server validation messages on failure.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using System.Linq.Expressions;

namespace Jaldezo.Client.Components.Events;

public partial class DuplicateEventModal : ComponentBase
{
    /// <summary>
    /// Messages returned by ApiResponseHelper.ProcessServerValidation after a failed save; replaced
    /// on each failure and cleared before every submit and every opening of the modal.
    /// </summary>
    private List<string> _additionalErrors = [];
    /// <summary>
    /// One line per date for the splash type of the current step, rebuilt by SetHelpText and
    /// emptied on steps other than 1 to 3.
    /// </summary>
    private List<string> _dateSummary = [];
    /// <summary>
    /// Component reference to the modal; DuplicateEventAsync does nothing while it is still null.
    /// </summary>
    private HxModal? _duplicateEventModal;
    /// <summary>
    /// True while OnValidSubmit awaits the save call, set back to false after either outcome.
    /// </summary>
    private bool _saving = false;
    /// <summary>
    /// Summary sentence for the current splash type, or null on steps other than 1 to 3.
    /// </summary>
    private string? _helpText;

    [Inject]
    private EventService EventsService { get; set; } = null!;

    [Inject]
    private EventSplashService EventSplashService { get; set; } = null!;

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private SeasonService SeasonService { get; set; } = null!;

    /// <summary>
    /// Source event fetched by id; its settings are copied into NewEventModel.
    /// </summary>
    private EventEditModel OldEventModel { get; set; } = new();

    /// <summary>
    /// The model edited by the wizard and posted on save, replaced by each LoadDataAsync call.
    /// </summary>
    private DuplicateEventModel NewEventModel { get; set; } = new();

    private List<DropdownItem> Seasons { get; set; } = [];

    /// <summary>
    /// One dropdown entry per day from StartDate through EndDate inclusive, rebuilt in
    /// UpdateEventDate.
    /// </summary>
    private List<DropdownItem<DateOnly>> Dates { get; set; } = [];

    [Parameter]
    public EventCallback ModalClosed { get; set; }

    private string Title
    {
        get
        {
            return "Duplicate Event";
        }
    }

    /// <summary>
    /// Built around NewEventModel in LoadDataAsync; NextStep and ValidateContext validate through
    /// it, so data must be loaded before they run.
    /// </summary>
    private EditContext EditContext { get; set; } = null!;

    /// <summary>
    /// Steps 1, 2 and 3 select DistanceJump, AirRetrieve and HydroDash help text; any other value,
    /// including below zero, clears the help text and summary.
    /// </summary>
    private int CurrentStepIndex { get; set; } = 0;

    /// <summary>
    /// StartDate must be set by now, because the ! dereferences below throw
    /// InvalidOperationException on a null StartDate.
    /// </summary>
    private async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear();
        editContext.Validate();

        var startTime = new TimeOnly(0, 0, 0);

        // An empty open date defaults to 70 days, and an empty deadline to 14 days, before
        // midnight of the start date: a start on day 100 gives day 30 and day 86.
        if (NewEventModel.RegistrationOpenDate == null)
        {
            NewEventModel.RegistrationOpenDate = NewEventModel.StartDate!.Value.ToDateTime(startTime).AddDays(-70);
        }

        if (NewEventModel.RegistrationDeadline == null)
        {
            NewEventModel.RegistrationDeadline = NewEventModel.StartDate!.Value.ToDateTime(startTime).AddDays(-14);
        }

        var response = await EventsService.AddDuplicateEventAsync(NewEventModel);
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            // On success response.Data is used as the new event's id in the edit route; the modal
            // is hidden before navigating away.
            await _duplicateEventModal!.HideAsync();
            NavigationManager.NavigateTo($"/event/edit/{response.Data}", false, false);
        }
        else
        {
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, response);
        }

        _saving = false;
    }

    /// <summary>
    /// Returns with nothing changed when the id is null or no event is found, which leaves the
    /// previous NewEventModel and EditContext in place.
    /// </summary>
    protected async Task LoadDataAsync(string? eventId)
    {
        if (eventId == null)
        {
            return;
        }

        OldEventModel = await EventsService.GetByIdAsync(eventId);

        if (OldEventModel == null)
        {
            return;
        }

        // A null splash list is treated as empty, so every count below becomes zero.
        var eventSplashes = await EventSplashService.GetByEventId(eventId) ?? [];

        // Each type is sorted by time so that index 0 and index 1 are its two earliest splashes,
        // which the derived schedule fields below depend on.
        var distanceJumps = eventSplashes.Where(m => m.SplashType == SplashType.DistanceJump)
            .OrderBy(m => m.SplashDate)
            .ToList() ?? [];

        var airRetrieves = eventSplashes.Where(m => m.SplashType == SplashType.AirRetrieve)
            .OrderBy(m => m.SplashDate)
            .ToList() ?? [];

        var hydroDashes = eventSplashes.Where(m => m.SplashType == SplashType.HydroDash)
            .OrderBy(m => m.SplashDate)
            .ToList() ?? [];

        // Copies the event settings but clears every date and CloseDate, resets PaymentReceived
        // and forces Pending status. For each splash type: the count is the number of old
        // splashes; capacity and start time come from the earliest one; per-day is how many share
        // the earliest one's calendar date; the interval is the gap between the first two splashes
        // in decimal hours. Only hour and minute are compared, not the date, so 9:00 and 10:30
        // give 10.5 minus 9, which is 1.5. Fewer than two splashes give an interval of 0.
        NewEventModel = new DuplicateEventModel
        {
            SecretaryUserId = OldEventModel.SecretaryUserId,
            FacilityId = OldEventModel.FacilityId,
            Name = OldEventModel.Name,
            StartDate = null,
            EndDate = null,
            RegistrationOpenDate = null,
            RegistrationDeadline = null,
            Description = OldEventModel.Description,
            SeasonId = OldEventModel.SeasonId,
            StatSeasonId = OldEventModel.StatSeasonId,
            Address1 = OldEventModel.Address1,
            Address2 = OldEventModel.Address2,
            City = OldEventModel.City,
            State = OldEventModel.State,
            Country = OldEventModel.Country,
            Zip = OldEventModel.Zip,
            MobileDockFacility = OldEventModel.MobileDockFacility,
            JumpsPerSplash = OldEventModel.JumpsPerSplash,
            CloseDate = null,
            PaymentReceived = false,
            PrePayRequired = OldEventModel.PrePayRequired,
            PricePerSplash = OldEventModel.PricePerSplash,
            PreRegPrice = OldEventModel.PreRegPrice,
            SplashFee = OldEventModel.SplashFee,
            JumpCards = OldEventModel.JumpCards,
            TryIts = OldEventModel.TryIts,
            IndependentEventFinals = OldEventModel.IndependentEventFinals,
            Indoors = OldEventModel.Indoors,
            Public = OldEventModel.Public,
            HasTwoJudges = OldEventModel.HasTwoJudges,
            PublicAmount = OldEventModel.PublicAmount,
            Latitude = OldEventModel.Latitude,
            Longitude = OldEventModel.Longitude,
            TrialEventId = OldEventModel.TrialEventId,
            Type = OldEventModel.Type,
            Status = EventStatus.Pending,
            InviteOption = OldEventModel.InviteOption,
            EventImages = OldEventModel.EventImages,
            Location = OldEventModel.Location,
            FacilityName = OldEventModel.FacilityName,
            PrimaryPhotoUrl = OldEventModel.PrimaryPhotoUrl,
            EventSplashes = eventSplashes,
            DistanceJumpCount = distanceJumps.Count(),
            DistanceJumpCapacity = distanceJumps.FirstOrDefault()?.Capacity ?? 0,
            DistanceJumpStartTime = distanceJumps.FirstOrDefault()?.SplashDate,
            DistanceJumpsPerDay = distanceJumps.Where(m => m.SplashDate.Date == ((distanceJumps.FirstOrDefault())?.SplashDate)?.Date).Count(),
            DistanceJumpInterval = (distanceJumps.Count() > 1) ? (distanceJumps[1].SplashDate.Hour + distanceJumps[1].SplashDate.Minute / 60m) - (distanceJumps[0].SplashDate.Hour + distanceJumps[0].SplashDate.Minute / 60m) : 0M,
            AirRetrieveCount = airRetrieves.Count(),
            AirRetrieveCapacity = airRetrieves.FirstOrDefault()?.Capacity ?? 0,
            AirRetrieveStartTime = airRetrieves.FirstOrDefault()?.SplashDate,
            AirRetrievesPerDay = airRetrieves.Where(m => m.SplashDate.Date == ((airRetrieves.FirstOrDefault())?.SplashDate)?.Date).Count(),
            AirRetrieveInterval = (airRetrieves.Count() > 1) ? (airRetrieves[1].SplashDate.Hour + airRetrieves[1].SplashDate.Minute / 60m) - (airRetrieves[0].SplashDate.Hour + airRetrieves[0].SplashDate.Minute / 60m) : 0M,
            HydroDashCount = hydroDashes.Count(),
            HydroDashCapacity = hydroDashes.FirstOrDefault()?.Capacity ?? 0,
            HydroDashStartTime = hydroDashes.FirstOrDefault()?.SplashDate,
            HydroDashesPerDay = hydroDashes.Where(m => m.SplashDate.Date == ((hydroDashes.FirstOrDefault())?.SplashDate)?.Date).Count(),
            HydroDashInterval = (hydroDashes.Count() > 1) ? (hydroDashes[1].SplashDate.Hour + hydroDashes[1].SplashDate.Minute / 60m) - (hydroDashes[0].SplashDate.Hour + hydroDashes[0].SplashDate.Minute / 60m) : 0M,
        };

        // A null season list becomes empty.
        var seasons = await SeasonService.GetDropdownAsync();
        Seasons = seasons ?? [];

        // A fresh EditContext means validation messages from an earlier duplicate aren't carried
        // over.
        EditContext = new EditContext(NewEventModel);

        StateHasChanged();
    }

    /// <summary>
    /// A null date is ignored entirely. Defaults count back from whichever date was given, so
    /// picking the end date first bases the registration dates on the end date.
    /// </summary>
    private async Task UpdateEventDate(DateOnly? date, bool isStartDate)
    {
        if (date.HasValue)
        {
            if (isStartDate)
            {
                NewEventModel.StartDate = date;
            }
            else
            {
                NewEventModel.EndDate = date;
            }

            var startTime = new TimeOnly(0, 0, 0);
            if (NewEventModel.RegistrationOpenDate == null)
            {
                NewEventModel.RegistrationOpenDate = date.Value.ToDateTime(startTime).AddDays(-70);
            }

            if (NewEventModel.RegistrationDeadline == null)
            {
                NewEventModel.RegistrationDeadline = date.Value.ToDateTime(startTime).AddDays(-14);
            }

            // Empty splash start times default to midnight of the given date.
            if (NewEventModel.DistanceJumpStartTime == null)
            {
                NewEventModel.DistanceJumpStartTime = date.Value.ToDateTime(startTime);
            }

            if (NewEventModel.AirRetrieveStartTime == null)
            {
                NewEventModel.AirRetrieveStartTime = date.Value.ToDateTime(startTime);
            }

            if (NewEventModel.HydroDashStartTime == null)
            {
                NewEventModel.HydroDashStartTime = date.Value.ToDateTime(startTime);
            }

            // Days from each start time's date to the event's first day, or to the given date
            // while StartDate is unset. Adding that offset moves the start time onto that day and
            // keeps its time of day: 09:00 on day 10 with StartDate day 40 gives an offset of 30
            // and 09:00 on day 40.
            var dateTimeChanges = (NewEventModel.StartDate ?? date.Value).ToDateTime(startTime).Subtract(NewEventModel.DistanceJumpStartTime!.Value.Date).Days;
            var airRetrieveOffset = (NewEventModel.StartDate ?? date.Value).ToDateTime(startTime).Subtract(NewEventModel.AirRetrieveStartTime!.Value.Date).Days;
            var hydroDashOffset = (NewEventModel.StartDate ?? date.Value).ToDateTime(startTime).Subtract(NewEventModel.HydroDashStartTime!.Value.Date).Days;

            NewEventModel.DistanceJumpStartTime = NewEventModel.DistanceJumpStartTime.Value.AddDays(dateTimeChanges);
            NewEventModel.AirRetrieveStartTime = NewEventModel.AirRetrieveStartTime.Value.AddDays(airRetrieveOffset);
            NewEventModel.HydroDashStartTime = NewEventModel.HydroDashStartTime.Value.AddDays(hydroDashOffset);

            // All three date lists and Dates are rebuilt from scratch. They stay empty when either
            // bound is missing, or when EndDate is before StartDate, because the loop then never
            // runs.
            NewEventModel.DistanceJumpDates = [];
            NewEventModel.AirRetrieveDates = [];
            NewEventModel.HydroDashDates = [];
            Dates = [];

            if (NewEventModel.StartDate != null && NewEventModel.EndDate != null)
            {
                // Inclusive of both ends; a three-day span adds three entries to each list.
                var dateIndicator = NewEventModel.StartDate.Value.ToDateTime(startTime);
                while (dateIndicator <= NewEventModel.EndDate.Value.ToDateTime(startTime))
                {
                    NewEventModel.AirRetrieveDates.Add(DateOnly.FromDateTime(dateIndicator));
                    NewEventModel.DistanceJumpDates.Add(DateOnly.FromDateTime(dateIndicator));
                    NewEventModel.HydroDashDates.Add(DateOnly.FromDateTime(dateIndicator));
                    Dates.Add(new DropdownItem<DateOnly>()
                    {
                        Name = dateIndicator.ToShortDateString(),
                        Value = DateOnly.FromDateTime(dateIndicator)
                    });
                    dateIndicator = dateIndicator.AddDays(1);
                }
            }

            StateHasChanged();
        }
    }

    /// <summary>
    /// The modal must be rendered so the reference exists. Errors are cleared and data loaded
    /// before the modal is shown, so it opens with the new values.
    /// </summary>
    public async Task DuplicateEventAsync(string eventId)
    {
        if (_duplicateEventModal == null)
        {
            return;
        }

        _additionalErrors.Clear();

        await LoadDataAsync(eventId);

        await _duplicateEventModal.ShowAsync();
    }

    /// <summary>
    /// Moving back skips validation and has no lower bound.
    /// </summary>
    public async Task PreviousStep()
    {
        CurrentStepIndex -= 1;

        if (CurrentStepIndex == 1)
        {
            await UpdateHelpText(SplashType.DistanceJump);
        }
        else if (CurrentStepIndex == 2)
        {
            await UpdateHelpText(SplashType.AirRetrieve);
        }
        else if (CurrentStepIndex == 3)
        {
            await UpdateHelpText(SplashType.HydroDash);
        }
        else
        {
            _helpText = null;
            _dateSummary = [];
        }

        StateHasChanged();
    }

    /// <summary>
    /// Advances only when the model passes validation, so an invalid step keeps its index and help
    /// text.
    /// </summary>
    public async Task NextStep()
    {
        if (!EditContext.Validate())
        {
            return;
        }

        CurrentStepIndex += 1;

        if (CurrentStepIndex == 1)
        {
            await UpdateHelpText(SplashType.DistanceJump);
        }
        else if (CurrentStepIndex == 2)
        {
            await UpdateHelpText(SplashType.AirRetrieve);
        }
        else if (CurrentStepIndex == 3)
        {
            await UpdateHelpText(SplashType.HydroDash);
        }
        else
        {
            _helpText = null;
            _dateSummary = [];
        }

        StateHasChanged();
    }

    /// <summary>
    /// Same as NextStep, but it neither moves the step nor forces a re-render itself.
    /// </summary>
    public async Task ValidateContext()
    {
        if (!EditContext.Validate())
        {
            return;
        }

        if (CurrentStepIndex == 1)
        {
            await UpdateHelpText(SplashType.DistanceJump);
        }
        else if (CurrentStepIndex == 2)
        {
            await UpdateHelpText(SplashType.AirRetrieve);
        }
        else if (CurrentStepIndex == 3)
        {
            await UpdateHelpText(SplashType.HydroDash);
        }
        else
        {
            _helpText = null;
            _dateSummary = [];
        }
    }

    /// <summary>
    /// Passes the chosen type's start time, per-day, interval, count, capacity and date list to
    /// SetHelpText. An unmatched type leaves the text as it was but still re-renders.
    /// </summary>
    public async Task UpdateHelpText(SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            SetHelpText(NewEventModel.DistanceJumpStartTime, NewEventModel.DistanceJumpsPerDay, NewEventModel.DistanceJumpInterval, NewEventModel.DistanceJumpCount, NewEventModel.DistanceJumpCapacity, splashType, NewEventModel.DistanceJumpDates);
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            SetHelpText(NewEventModel.AirRetrieveStartTime, NewEventModel.AirRetrievesPerDay, NewEventModel.AirRetrieveInterval, NewEventModel.AirRetrieveCount, NewEventModel.AirRetrieveCapacity, splashType, NewEventModel.AirRetrieveDates);
        }
        else if (splashType == SplashType.HydroDash)
        {
            SetHelpText(NewEventModel.HydroDashStartTime, NewEventModel.HydroDashesPerDay, NewEventModel.HydroDashInterval, NewEventModel.HydroDashCount, NewEventModel.HydroDashCapacity, splashType, NewEventModel.HydroDashDates);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Builds one day's list of times: the start time, then each later splash i times the interval
    /// in hours after it. For 9:00, an interval of 1.5 and 3 per day, this gives 9:00, 10:30 and
    /// 12:00, in the current culture's short format. Every entry after the first carries a leading
    /// comma, so entries are joined directly.
    /// </summary>
    private void SetHelpText(DateTime? startTime, int jumpsPerDay, decimal interval, int jumpCount, int? jumpCapacity, SplashType splashType, List<DateOnly> dates)
    {
        var startDate = new TimeOnly(0, 0, 0);
        int dateCount = 0;
        bool reachedMaxJumps = false;

        _dateSummary = [];

        // Uses the full date and time text, unlike the short times in the list.
        var start = startTime.HasValue ? startTime.Value.ToString() : "";

        // Without a start time, the message text above and the listed times fall back to empty
        // strings.
        var startTimes = new List<string>
        {
            startTime?.ToShortTimeString() ?? ""
        };

        for (int i = 1; i < jumpsPerDay; i++)
        {
            startTimes.Add(", " + startTime?.AddHours(i * (double)interval).ToShortTimeString());
        }

        _helpText = $"There will be {jumpCount} {splashType} splashes created for this event, each one with a capacity of {jumpCapacity}. " +
            $"There will be {jumpsPerDay} splash(es) per day, starting on {start} with {interval} hour(s) between each splash.";

        // Each date gets jumpsPerDay splashes until the running total would pass jumpCount. That
        // date gets the remainder and every later date gets 0. With 10 splashes, 4 per day and
        // four dates: 4, 4, then 12 > 10 gives 10 % 4 = 2, then 0. With 8 splashes the third date
        // gets 8 % 4 = 0.
        foreach (var item in dates)
        {
            dateCount++;

            var remainingJumpsPerDay = reachedMaxJumps ? 0 : jumpsPerDay;
            if (remainingJumpsPerDay * dateCount > jumpCount)
            {
                remainingJumpsPerDay = jumpCount % jumpsPerDay;
                reachedMaxJumps = true;
            }

            // Stays null for a zero-splash date, so that line ends after "0 Splashes".
            string? splashTimes = null;
            if (remainingJumpsPerDay > 0)
            {
                splashTimes = "(";
                // Takes the first remainingJumpsPerDay times, which never exceeds the list built
                // above, because the list has jumpsPerDay entries when jumpsPerDay is at least 1.
                for (int i = 0; i < remainingJumpsPerDay; i++)
                {
                    splashTimes += startTimes[i];
                }
                splashTimes += ")";
            }

            _dateSummary.Add($"{item.ToDateTime(startDate).ToShortDateString()}: {remainingJumpsPerDay} Splashes {splashTimes}");
        }
    }

    /// <summary>
    /// Stores the count for the given type and redraws that type's help text; an unmatched type
    /// changes nothing.
    /// </summary>
    private async Task UpdateSplashCount(int splashCount, SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            NewEventModel.DistanceJumpCount = splashCount;
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            NewEventModel.AirRetrieveCount = splashCount;
        }
        else if (splashType == SplashType.HydroDash)
        {
            NewEventModel.HydroDashCount = splashCount;
        }

        await UpdateHelpText(splashType);
    }

    /// <summary>
    /// Same pattern for capacity, where null is allowed and shown as blank in the text.
    /// </summary>
    private async Task UpdateSplashCapacity(int? splashCapacity, SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            NewEventModel.DistanceJumpCapacity = splashCapacity;
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            NewEventModel.AirRetrieveCapacity = splashCapacity;
        }
        else if (splashType == SplashType.HydroDash)
        {
            NewEventModel.HydroDashCapacity = splashCapacity;
        }

        await UpdateHelpText(splashType);
    }

    /// <summary>
    /// Same pattern for the decimal hour interval used to space the listed times.
    /// </summary>
    private async Task UpdateSplashInterval(decimal splashInterval, SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            NewEventModel.DistanceJumpInterval = splashInterval;
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            NewEventModel.AirRetrieveInterval = splashInterval;
        }
        else if (splashType == SplashType.HydroDash)
        {
            NewEventModel.HydroDashInterval = splashInterval;
        }

        await UpdateHelpText(splashType);
    }

    /// <summary>
    /// Same pattern for splashes per day, which sets both the listed times and the per-date
    /// allocation.
    /// </summary>
    private async Task UpdateSplashesPerDay(int splashesPerDay, SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            NewEventModel.DistanceJumpsPerDay = splashesPerDay;
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            NewEventModel.AirRetrievesPerDay = splashesPerDay;
        }
        else if (splashType == SplashType.HydroDash)
        {
            NewEventModel.HydroDashesPerDay = splashesPerDay;
        }

        await UpdateHelpText(splashType);
    }

    /// <summary>
    /// Same pattern for the start time; a null start time leaves the listed times blank.
    /// </summary>
    private async Task UpdateSplashStartTime(DateTime? splashStartTime, SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            NewEventModel.DistanceJumpStartTime = splashStartTime;
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            NewEventModel.AirRetrieveStartTime = splashStartTime;
        }
        else if (splashType == SplashType.HydroDash)
        {
            NewEventModel.HydroDashStartTime = splashStartTime;
        }

        await UpdateHelpText(splashType);
    }

    /// <summary>
    /// Same pattern for the date list; a null list is stored as empty, so the summary then has no
    /// lines.
    /// </summary>
    private async Task UpdateSplashDates(List<DateOnly> splashDates, SplashType splashType)
    {
        if (splashType == SplashType.DistanceJump)
        {
            NewEventModel.DistanceJumpDates = splashDates ?? [];
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            NewEventModel.AirRetrieveDates = splashDates ?? [];
        }
        else if (splashType == SplashType.HydroDash)
        {
            NewEventModel.HydroDashDates = splashDates ?? [];
        }

        await UpdateHelpText(splashType);
    }
}
