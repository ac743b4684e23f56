/*
 * Checks the member-facing dog features by calling the client's dog, height, image, splash-jump
 * and event-registration services, signed in as different users, against the in-process server,
 * and by rendering dog and profile pages with bunit. The tests share one server through the class
 * fixture, so records one test adds, such as the registered dogs, stay visible to the others. Each
 * test reads the server's prepared dogs, images, jumps and registrations by their fixed ids. One
 * test uses reflection alone, to check the route attributes of the dog pages.
 */
using System.Net;
using System.Security.Claims;
using Bunit;
using Jaldezo.Client.Services.Api.DogHeights;
using Jaldezo.Client.Services.Api.DogImages;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogImages;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Payments;
using Jaldezo.Shared.Models.SplashJumps;
using Jaldezo.Tests.Infrastructure;
using Microsoft.AspNetCore.Components;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Dogs;

/// <summary>The members' dog jobs, and the routes of the dog pages.</summary>
public class MemberDogsTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Goes through ServerFactory.Service, which builds a new provider and signs in again on every
    /// call, so each use gets a fresh signed-in client as the member.
    /// </summary>
    private T Member<T>() => server.Service<T>(ServerFactory.Member);

    [Fact]
    public async Task My_dogs_are_the_dogs_I_own()
    {
        var dogs = await Member<DogService>().GetUserDogs();

        Assert.Equal(["Nova", "Rocket"], dogs.Select(d => d.CallName));
        // The guest owns no dogs, so the same call comes back as an empty list, not as an error.
        Assert.Empty(await server.Service<DogService>(ServerFactory.Guest).GetUserDogs());
    }

    [Fact]
    public async Task Registering_a_dog_for_an_unknown_owner_answers_invalid_owner_and_a_known_one_waits_for_its_fee()
    {
        var dogs = server.Service<DogService>(ServerFactory.Admin);
        // The same model object is sent twice, and only OtherOwnerEmail changes between the calls.
        // OwnerOfDog is false, so the server has to resolve the other owner from that email.
        var model = new DogRegistrationModel { CallName = "Ripple", Sex = "F", BreedId = "breed-whippet", Height = 14m, OwnerOfDog = false, OtherOwnerEmail = "nobody@mail.example", CkcRegistrationNumber = "CKC-1" };

        // The first email matches no user, so this call is expected to fail with a 400 whose body
        // is the plain text "Invalid owner".
        var unknown = await dogs.Register(model);
        model.OtherOwnerEmail = "secretary@mail.example";
        var registered = await dogs.Register(model);
        // Registered.Data holds the new dog's id. The pending fee is created for it here, and the
        // next call must then find that same payment id by the dog.
        var payment = await server.Service<PaymentService>(ServerFactory.Admin).CreatePendingPayment(new CreatePendingPaymentModel { Amount = 35m, DogId = registered.Data, PaymentType = PaymentType.DogRegistration });
        var pending = await server.Service<PaymentService>(ServerFactory.Admin).GetDogRegistrationPendingPaymentId(registered.Data);
        var dog = await dogs.GetById(registered.Data);
        // The context is signed in as the secretary, whose email was given as the other owner.
        // Pages leaves the authorization state to the caller, so the next line sets the name claim
        // the profile page reads.
        using var ctx = server.Pages(ServerFactory.Secretary);
        ctx.AddAuthorization().SetAuthorized("Sam Carter").SetClaims(new Claim(ClaimTypes.NameIdentifier, ServerFactory.Secretary));
        var profile = ctx.Render<Jaldezo.Client.Pages.Administration.Users.MemberProfilePage>(p => p.Add(x => x.TabId, "dogs"));

        Assert.Equal(HttpStatusCode.BadRequest, unknown.HttpResponseMessage.StatusCode);
        Assert.Equal("Invalid owner", await unknown.HttpResponseMessage.Content.ReadAsStringAsync());
        // A freshly registered dog waits in PendingPayment, and a height of 14 is expected to put
        // it in the "Lap" class.
        Assert.Equal((DogStatus.PendingPayment, "Lap"), (dog.DogStatus, dog.Class));
        Assert.Equal(payment.Data, pending.Data);
        // The dog is listed both for the named owner (the secretary) and, two lines down, for the
        // admin who registered it.
        Assert.Contains(await server.Service<DogService>(ServerFactory.Secretary).GetUserDogs(), d => d.Id == registered.Data);
        // The profile loads its data asynchronously, so the markup is polled for up to ten seconds
        // instead of being read once.
        profile.WaitForAssertion(() => Assert.Contains("Ripple", profile.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains(await dogs.GetUserDogs(), d => d.Id == registered.Data);
    }

    [Fact]
    public async Task A_dog_whose_height_was_removed_still_opens_its_page()
    {
        var registered = await server.Service<DogService>(ServerFactory.Admin).Register(new DogRegistrationModel { CallName = "Skipper", Sex = "M", BreedId = "breed-whippet", Height = 17m, OwnerOfDog = true });
        var heights = server.Service<DogHeightService>(ServerFactory.Admin);
        // Single() also asserts that registration stored exactly one height for the dog. That
        // height is then deleted, so the details page must render with no height record.
        await heights.Delete((await heights.GetDogHeights(registered.Data)).Single().Id);
        using var ctx = server.Pages(ServerFactory.Admin);
        ctx.AddAuthorization().SetAuthorized("Morgan Reyes").SetClaims(new Claim(ClaimTypes.NameIdentifier, ServerFactory.Admin)).SetPolicies("Member");

        var page = ctx.Render<Jaldezo.Client.Pages.Member.Dogs.DogDetails>(p => p.Add(x => x.DogId, registered.Data));

        page.WaitForAssertion(() => Assert.Contains("About Skipper", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Photos_are_added_made_primary_reordered_and_deleted()
    {
        var images = Member<DogImagesService>();
        // Both images go on the member's dog "dog-nova" with explicit ids, so the later update,
        // reorder and delete can address them.
        await images.AddAsync(new DogImageEditModel { Id = "img-1", DogId = "dog-nova", Url = "/a.png", Order = 1 });
        await images.AddAsync(new DogImageEditModel { Id = "img-2", DogId = "dog-nova", Url = "/b.png", Order = 2 });

        await images.UpdateAsync(new DogImageEditModel { Id = "img-2", DogId = "dog-nova", Url = "/b.png", Order = 2, PrimaryImage = true });
        // The two images swap order positions in one batch call, and only its HTTP status is
        // checked.
        var order = await images.UpdateImagesOrderAsync([new() { Id = "img-2", DogId = "dog-nova", Order = 1 }, new() { Id = "img-1", DogId = "dog-nova", Order = 2 }]);
        // The card is read before the delete, so its PrimaryImageUrl shows the effect of making
        // img-2 primary.
        var card = (await Member<DogService>().GetUserDogs()).Single(d => d.CallName == "Nova");
        await images.DeleteAsync("img-1");

        Assert.Equal(HttpStatusCode.OK, order.StatusCode);
        Assert.Equal("/b.png", card.PrimaryImageUrl);
        Assert.Equal(["img-2"], (await images.GetImagesForDogAsync("dog-nova")).Select(i => i.Id));
    }

    [Fact]
    public async Task Jump_history_and_event_entries_list_the_dogs_own_records_upcoming_unless_past_ones_are_asked_for()
    {
        var jumps = await Member<SplashJumpService>().GetGrid(new SplashJumpGridFilterModel { DogId = "dog-nova" });
        var registrations = Member<EventRegistrationService>();
        // Without ShowPastEvents only upcoming registrations come back. The next call asks for the
        // past ones too, so its total must be strictly larger.
        var upcoming = await registrations.GetDogEventRegistrations(new DogEventRegistrationGridFilterModel { DogId = "dog-rocket", DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 10 } });
        var all = await registrations.GetDogEventRegistrations(new DogEventRegistrationGridFilterModel { DogId = "dog-rocket", ShowPastEvents = true, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 10 } });

        Assert.Equal(["Spring Splash 2026"], jumps.Select(j => j.EventName));
        Assert.Equal(["Winter Indoor Splash 2026"], upcoming.CurrentPageData.Select(r => r.EventName));
        Assert.True(all.TotalItemCount > upcoming.TotalItemCount);
    }

    [Fact]
    public void Each_dog_page_declares_each_route_once()
    {
        foreach (var page in new[] { typeof(Jaldezo.Client.Pages.Dogs.DogDetail), typeof(Jaldezo.Client.Pages.Member.Dogs.DogDetails), typeof(Jaldezo.Client.Pages.Member.Dogs.Index) })
        {
            // Templates are lower-cased so that two routes differing only in letter case count as
            // duplicates. Inherited attributes are included.
            var routes = page.GetCustomAttributes(typeof(RouteAttribute), true).Cast<RouteAttribute>().Select(r => r.Template.ToLowerInvariant()).ToList();
            Assert.Equal(routes.Distinct().Count(), routes.Count);
        }
    }
}
