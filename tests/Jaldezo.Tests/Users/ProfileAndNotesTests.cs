/*
 * Covers profile edits, the no-shows of a user's dogs, and excuse (vet) notes, through client
 * services and one rendered component. The tests rely on seeded records: the member's dogs, a
 * registration with a missed splash, and an existing vet note on another dog. The main flow adds a
 * note for the no-show and then updates the registration. After that the registration leaves the
 * no-show list, and the note appears in the member's note grid with the dog, event and vet names
 * filled in. The component test renders the excuse-note modal and waits for its asynchronous load.
 */
using Bunit;
using Jaldezo.Client.Components.Users;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.VetNotes;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Users;

/// <summary>/profile and a user's dogs, no-shows and excuse notes (UploadExcuseNote, VetNoteEditModal).</summary>
public class ProfileAndNotesTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Builds a fresh request on every access.
    /// </summary>
    private static DataSourceRequest Page => new() { Page = 1, PageSize = 25 };

    [Fact]
    public async Task A_member_edits_their_profile_but_not_their_account_type()
    {
        var profile = server.Service<ProfileService>(ServerFactory.Member);
        var me = await profile.Get();
        me.City = "Leander";
        // Both changes are sent together. Only City should persist; the account type must stay
        // Member.
        me.AccountType = "Admin";

        Assert.True((await profile.Update(me)).HttpResponseMessage.IsSuccessStatusCode);
        var saved = await profile.Get();
        // The saved model is reused with a blank first name, which must come back as a model-state
        // error keyed FirstName.
        me.FirstName = "";
        var invalid = await profile.Update(me);

        Assert.Equal(("Leander", "Member"), (saved.City, saved.AccountType));
        Assert.Contains("FirstName", invalid.ModelStateErrors.Keys);
    }

    [Fact]
    public async Task A_members_excuse_note_clears_the_no_show_and_joins_their_notes()
    {
        var client = server.Client(ServerFactory.Member);
        var registrations = client.GetRequiredService<EventRegistrationService>();
        var notes = client.GetRequiredService<VetNoteService>();

        // The grid is filtered by owner. Call names are sorted and de-duplicated before they are
        // compared.
        var dogs = await client.GetRequiredService<DogService>().GetGrid(new DogGridFilterModel { OwnerUserId = ServerFactory.Member, DataSourceRequest = Page });
        var missed = await registrations.GetMemberEventNoShows(ServerFactory.Member);
        // Single throws unless exactly one no-show row has this registration id.
        var noShow = (await registrations.GetMemberRegistrationNoShows(ServerFactory.Member)).Single(r => r.EventRegistrationId == "reg-nova-fall-2025");
        // SecretaryId is copied from the no-show row, so the note is tied to the secretary who
        // handled that registration.
        var note = new VetNoteEditModel { EventRegistrationId = noShow.EventRegistrationId, SecretaryId = noShow.SecretaryId, DoctorName = "Dr. Kim", ClinicName = "Hill Country Vets", ImageId = "img", Status = VetNoteStatus.Approved };
        var added = await notes.Add(note);
        // After this call the registration must drop out of the member's no-show list, as asserted
        // below.
        await registrations.SetNoShowAndVetNoteForEventReg(noShow.EventRegistrationId, false, true);

        Assert.Equal(["Nova", "Rocket"], dogs.CurrentPageData.Select(d => d.CallName).Order().Distinct().ToArray());
        Assert.Contains(missed, m => m.EventName == "Fall Splash 2025" && m.CallName == "Nova" && m.EventSplashNumber == 1);
        // MissedSplashes is 1, matching the single missed splash number seen in the event
        // no-shows.
        Assert.Equal(("Casey Brooks", "user-secretary", 1), (noShow.UserName, noShow.SecretaryId, noShow.MissedSplashes));
        Assert.DoesNotContain(await registrations.GetMemberRegistrationNoShows(ServerFactory.Member), r => r.EventRegistrationId == noShow.EventRegistrationId);
        // The row is located by the id that Add returned in Data.
        var row = (await notes.GetGrid(new VetNoteGridFilterModel { UserId = ServerFactory.Member, DataSourceRequest = Page })).CurrentPageData.Single(n => n.Id == added.Data);
        // The dog and event names are filled from the registration, although the edit model
        // carried only ids; VetName comes from DoctorName.
        Assert.Equal(("Nova", "Fall Splash 2025", "Dr. Kim"), (row.DogName, row.EventName, row.VetName));
    }

    [Fact]
    public async Task Add_excuse_note_for_a_user_with_nothing_to_excuse_opens_the_empty_list()
    {
        // The admin context can open the modal for another user; here it is opened for the Guest,
        // who has no no-shows.
        using var ctx = server.Pages(ServerFactory.Admin);
        var modal = ctx.Render<UploadExcuseNote>();

        // InvokeAsync runs the call on the renderer's dispatcher, as a UI event would.
        await modal.InvokeAsync(() => modal.Instance.OpenExcuseNoteModalAsync(ServerFactory.Guest));

        // Retries until the heading appears or 10 seconds pass, because the modal loads its list
        // asynchronously.
        modal.WaitForAssertion(() => Assert.Contains("No Shows for", modal.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task An_admin_edits_a_users_excuse_note_and_a_note_without_a_vet_is_refused()
    {
        var notes = server.Service<VetNoteService>(ServerFactory.Admin);

        // Loads a note that is already in the seed data.
        var note = await notes.GetById("vetnote-rocket-fall-2025");
        note.ClinicName = "Riverside Vet Hospital";
        await notes.Update(note);
        // A note of type VetNote with no DoctorName must be refused with an error on that field.
        var noVet = await notes.Add(new VetNoteEditModel { EventRegistrationId = "reg-rocket-fall-2025", Type = NoteType.VetNote });

        // EventId comes filled in on the loaded note. ClinicName is read back after the update to
        // prove it was saved.
        Assert.Equal(("event-fall-2025", "Riverside Vet Hospital"), (note.EventId, (await notes.GetById(note.Id)).ClinicName));
        Assert.Contains("DoctorName", noVet.ModelStateErrors.Keys);
        // The Guest has no notes, so the admin's grid filtered to that user is empty.
        Assert.Empty((await server.Service<VetNoteService>(ServerFactory.Admin).GetGrid(new VetNoteGridFilterModel { UserId = ServerFactory.Guest, DataSourceRequest = Page })).CurrentPageData);
    }
}
