/*
 * Drives the event check-in desk through EventRegistrationService as the secretary, plus one bUnit
 * render of the modal that registers an owner's existing dog. Desk reads an event's registration
 * grid. Each test changes registrations through the service, then reads the grid or the owner's
 * registration information back. Tests that add registrations first copy the spring event with
 * NewEvent so they work on an event of their own, while the desk and closing tests act on the
 * seeded spring event itself. The title test scores six splashes in turn and collects what each
 * update returns.
 */
using Bunit;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Services.Api.DogSplashes;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Tests.Infrastructure;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Events;

/// <summary>The check-in desk, registration on an owner's behalf, titles from scores, no-shows and closing.</summary>
public class CheckInTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    private const string Spring = "event-spring-2026";

    private EventRegistrationService Registrations => server.Service<EventRegistrationService>(ServerFactory.Secretary);

    /// <summary>
    /// Reads up to 100 registrations for one event, the spring event by default.
    /// </summary>
    private async Task<List<EventRegistrationGridModel>> Desk(string eventId = Spring) =>
        (await Registrations.GetEventRegistrationGridAsync(new EventRegFilterModel
        {
            EventId = eventId, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 100 },
        })).CurrentPageData;

    /// <summary>
    /// Copies the spring event: clearing Id makes AddAsync create a new event, and a Guid in the
    /// name keeps every copy distinct. Returns the new id.
    /// </summary>
    private async Task<string> NewEvent()
    {
        var events = server.Service<EventService>(ServerFactory.Secretary);
        var model = await events.GetByIdAsync(Spring);
        model.Id = null;
        model.Name = "Desk test " + Guid.NewGuid();
        return (await events.AddAsync(model)).Data;
    }

    [Fact]
    public async Task The_desk_checks_in_marks_a_no_show_un_checks_and_cancels_registrations()
    {
        var nova = (await Desk()).Single(r => r.Id == "ereg-spring-nova");

        // nova is the grid row itself; it is sent back with CheckedIn set, and the grid is read
        // again to see the stored value.
        nova.CheckedIn = true;
        await Registrations.UpdateEventRegistrationAsync(nova);
        var checkedIn = (await Desk()).Single(r => r.Id == nova.Id);
        // Clearing the check-in and setting NoShow in one update undoes the check-in and marks the
        // dog absent.
        nova.CheckedIn = false;
        nova.NoShow = true;
        await Registrations.UpdateEventRegistrationAsync(nova);
        var noShow = (await Desk()).Single(r => r.Id == nova.Id);
        await Registrations.DeleteAsync("ereg-spring-pip");

        Assert.Equal(("Nova", "Casey Brooks", true), (checkedIn.CallName, checkedIn.Owner, checkedIn.CheckedIn));
        Assert.True(noShow.NoShow);
        Assert.DoesNotContain(await Desk(), r => r.Id == "ereg-spring-pip");
        // Deleting the other registration leaves the Rocket registration listed once.
        Assert.Single(await Desk(), r => r.CallName == "Rocket");
    }

    [Fact]
    public async Task A_secretary_registers_and_checks_in_an_owners_dogs_and_a_full_splash_is_refused()
    {
        var eventId = await NewEvent();
        using var ctx = server.Pages(ServerFactory.Secretary);
        var addDog = ctx.Render<RegisterExistingDogModal>();
        await addDog.InvokeAsync(() => addDog.Instance.ShowRegisterDogModalAsync(eventId));
        // Typing into the modal's first input starts a search whose result must show Rocket within
        // 10 seconds.
        addDog.Find("input").Change("1001");
        addDog.WaitForAssertion(() => Assert.Contains("Rocket", addDog.Markup), TimeSpan.FromSeconds(10));
        var splashes = server.Service<EventSplashService>(ServerFactory.Secretary);
        // This splash has capacity 1, so registering two dogs into it must fail.
        var small = (await splashes.Add(new EventSplashEditModel { EventId = eventId, SplashDate = new DateTime(2026, 9, 12, 9, 0, 0), Capacity = 1 })).Data;
        var info = (await Registrations.GetOwnerEventRegistrationInformationAsync(new EventRegOwnerRequestModel { EventId = eventId, OwnerId = ServerFactory.Member })).Data;
        // Both of the member's dogs are selected for the one-place splash.
        info.Splashes.Single(s => s.SplashId == small).SelectedDogIds.AddRange(["dog-rocket", "dog-nova"]);

        var full = await Registrations.SecretaryEventRegistrationAsync(new RegisterEventModel
        {
            EventId = eventId, OwnerId = ServerFactory.Member, IsCheckIn = true, Splashes = info.Splashes, Dogs = info.Dogs,
        });
        // With one dog removed, the same request fits the capacity and is accepted.
        info.Splashes.Single(s => s.SplashId == small).SelectedDogIds.Remove("dog-nova");
        var done = await Registrations.SecretaryEventRegistrationAsync(new RegisterEventModel
        {
            EventId = eventId, OwnerId = ServerFactory.Member, IsCheckIn = true, Splashes = info.Splashes, Dogs = info.Dogs,
        });
        var after = (await Registrations.GetOwnerEventRegistrationInformationAsync(new EventRegOwnerRequestModel { EventId = eventId, OwnerId = ServerFactory.Member })).Data;

        // The refusal is keyed by the full splash's id in the model state errors.
        Assert.Contains(small, full.ModelStateErrors.Keys);
        Assert.Single(done.Data.EventRegistrationIds);
        Assert.True(after.IsCheckedIn);
        // Registering with IsCheckIn true checks the owner in and counts one on-site splash for
        // the dog.
        Assert.Equal(1, after.Dogs.Single(d => d.Id == "dog-rocket").OnSiteSplashes);
        Assert.True((await Desk(eventId)).Single().CheckedIn);

        var winter = (await Registrations.GetOwnerEventRegistrationInformationAsync(new EventRegOwnerRequestModel { EventId = "event-winter-2026", OwnerId = ServerFactory.Secretary })).Data;
        winter.Splashes.ForEach(s => s.SelectedDogIds.Add("dog-pip"));
        // Pip is pre-registered for two splashes at the winter event, and the desk row then shows
        // two pre-registered, none quick-registered and an entry fee of 50.
        winter.Dogs.Single(d => d.Id == "dog-pip").PreRegSplashes = 2;
        await Registrations.SecretaryEventRegistrationAsync(new RegisterEventModel { EventId = "event-winter-2026", OwnerId = ServerFactory.Secretary, Splashes = winter.Splashes, Dogs = winter.Dogs });
        Assert.Contains(await Desk("event-winter-2026"), r => (r.CallName, r.PreRegSplashes, r.QuickRegSplashes, r.EntryFee) == ("Pip", 2, 0, 50m));
    }

    [Fact]
    public async Task The_score_that_completes_a_titles_legs_reports_the_title_once()
    {
        var eventId = await NewEvent();
        var splashes = server.Service<EventSplashService>(ServerFactory.Secretary);
        var info = (await Registrations.GetOwnerEventRegistrationInformationAsync(new EventRegOwnerRequestModel { EventId = eventId, OwnerId = ServerFactory.Member })).Data;
        var splashIds = new List<string>();
        for (var i = 0; i < 6; i++)
        {
            // Six splashes an hour apart, numbered 1 to 6, each with Nova selected in the owner's
            // registration.
            var id = (await splashes.Add(new EventSplashEditModel { EventId = eventId, SplashNumber = i + 1, SplashDate = new DateTime(2026, 9, 12, 9 + i, 0, 0) })).Data;
            splashIds.Add(id);
            info.Splashes.Add(new RegisterEventSplashModel { SplashId = id, SelectedDogIds = ["dog-nova"] });
        }
        await Registrations.SecretaryEventRegistrationAsync(new RegisterEventModel { EventId = eventId, OwnerId = ServerFactory.Member, IsCheckIn = true, Splashes = info.Splashes });

        var grid = await splashes.GetGrid(new EventSplashGridFilterModel { EventId = eventId });
        var titles = new List<string>();
        foreach (var row in splashIds.Select(id => grid.Single(s => s.Id == id).DogSplashes.Single()))
        {
            // The same jump and score in the same division is entered on every splash, and each
            // update's Title is collected, null when there is none.
            row.Jump1Ft = 7; row.Jump1In = 6; row.Score = "7' 6"; row.Division = "Novice";
            titles.Add((await server.Service<DogSplashesService>(ServerFactory.Secretary).UpdateDogSplashAndJumps(row)).Data?.Title);
        }

        // Only the fifth score reports a title; the sixth, entered after the title is earned,
        // reports none.
        Assert.Equal([null, null, null, null, "DN", null], titles);
    }

    [Fact]
    public async Task Closing_marks_the_dogs_not_checked_in_as_no_shows_and_the_event_closed()
    {
        var events = server.Service<EventService>(ServerFactory.Secretary);
        // Read before closing: the spring event has no dogs checked out without scores.
        var unscoredCheckedOut = await events.GetCheckedOutDogsWithScoresAsync(Spring);

        // No-shows are set before the grid, the summary and the close, so the summary counts them.
        // The checks use "at least one" because other tests of the class may already have changed
        // the spring event's registrations.
        await Registrations.SetNoShowsOnEventClose(Spring);
        var noShows = await Registrations.GetNoShowGridForEvent(Spring);
        var summary = await events.GetEventSummaries(Spring);
        await events.CloseEventAsync(Spring);

        Assert.Empty(unscoredCheckedOut);
        Assert.Contains(noShows, n => n.UserName == "Casey Brooks" && n.DogNames.Contains("Nova"));
        Assert.True(summary.NoShows >= 1);
        Assert.True(summary.ScoresEntered >= 1);
        Assert.Equal(EventStatus.Closed, (await events.GetByIdAsync(Spring)).Status);
    }
}
