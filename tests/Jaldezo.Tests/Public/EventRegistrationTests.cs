/*
 * Registers seeded users' dogs for event splashes through EventRegistrationService and checks what
 * is stored, priced, refused and billed. Each test loads the registration information and lets
 * Choose tick dogs and sign. It then posts the choices and reloads or queries to see the outcome.
 * Because the class shares one seeded server, registrations made on event-newyear-2027 by one test
 * remain for the others.
 */
using System.Net;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Payments;
using Jaldezo.Tests.Infrastructure;
using Xunit;

namespace Jaldezo.Tests.Public;

/// <summary>/eventregistration/{EventId}: a member registers their dogs for an event's splashes.</summary>
public class EventRegistrationTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// A pick's splash is a zero-based index into the splashes sorted by Number, not the Number
    /// itself, so (1, "dog-nova") ticks the second splash. Dogs are added to the loaded
    /// SelectedDogIds lists in place, so already-selected dogs stay and info itself changes.
    /// SignerName and Signature are both set to name, so they match unless a caller overwrites one.
    /// </summary>
    private static RegisterEventModel Choose(EventRegistrationInformation info, string eventId, string name,
        params (int Splash, string Dog)[] picks)
    {
        foreach (var (splash, dog) in picks)
        {
            // ElementAt throws when the index is past the last splash.
            info.Splashes.OrderBy(s => s.Number).ElementAt(splash).SelectedDogIds.Add(dog);
        }
        return new RegisterEventModel
        {
            EventId = eventId, Splashes = info.Splashes, Dogs = info.Dogs,
            SignatureModel = new EventRegistrationESigEditModel
            {
                AgreeToESign = true, AcknowledgeWaiver = true, SignerName = name, Signature = name, SignerIpAddress = "127.0.0.1",
            },
        };
    }

    [Fact]
    public async Task A_member_registers_to_pay_at_check_in_and_sees_the_registration_after_a_reload()
    {
        var registrations = server.Service<EventRegistrationService>(ServerFactory.Member);
        var info = await registrations.GetUserEventRegistrationInformationAsync("event-winter-2026");
        // ToArray copies each list before Choose adds to the same lists, so this keeps the seeded
        // selections.
        var seeded = info.Splashes.OrderBy(s => s.Number).Select(s => s.SelectedDogIds.ToArray()).ToList();

        var response = await registrations.OwnerEventRegistrationAsync(
            Choose(info, "event-winter-2026", "Casey Brooks", (1, "dog-nova")));
        var reloaded = await registrations.GetUserEventRegistrationInformationAsync("event-winter-2026");

        Assert.Equal(["dog-nova", "dog-rocket"], info.Dogs.Select(d => d.Id));
        // This event has a preregistration price of 25 and does not require prepayment, which is
        // what allows paying at check-in.
        Assert.Equal((25m, false), (info.PreregistrationPrice, info.PrepaymentRequired));
        Assert.Equal([["dog-rocket"], ["dog-rocket"]], seeded);
        Assert.Equal(2, response.Data.EventRegistrationIds.Count);
        Assert.True(await registrations.IsRegisteredForEventAsync("event-winter-2026"));
        Assert.Equal([["dog-rocket"], ["dog-nova", "dog-rocket"]], reloaded.Splashes.OrderBy(s => s.Number).Select(s => s.SelectedDogIds.Order().ToArray()));
        Assert.Equal([1, 2], reloaded.Splashes.OrderBy(s => s.Number).Select(s => s.RegisteredCount));
        Assert.Equal("Casey Brooks", reloaded.ESigEditModel.Signature);
        // The admin's registration grid needs no signed-in member. Nova shows one preregistered
        // splash and no quick-registered ones.
        var desk = await server.Service<EventRegistrationService>(ServerFactory.Admin).GetEventRegistrationGridAsync(new EventRegFilterModel { EventId = "event-winter-2026", DataSourceRequest = new() { Page = 1, PageSize = 50 } });
        Assert.Contains(desk.CurrentPageData, r => (r.CallName, r.PreRegSplashes, r.QuickRegSplashes) == ("Nova", 1, 0));

        // Unticking dog-nova everywhere and posting the splashes without Dogs or a signature drops
        // that registration, so the second splash's count goes from 2 back to 1.
        reloaded.Splashes.ForEach(s => s.SelectedDogIds.Remove("dog-nova"));
        await registrations.OwnerEventRegistrationAsync(new RegisterEventModel { EventId = "event-winter-2026", Splashes = reloaded.Splashes });
        var dropped = await registrations.GetUserEventRegistrationInformationAsync("event-winter-2026");
        Assert.Equal([1, 1], dropped.Splashes.OrderBy(s => s.Number).Select(s => s.RegisteredCount));
    }

    [Fact]
    public async Task Pay_and_register_creates_a_pending_registration_payment_for_checkout()
    {
        var client = server.Client(ServerFactory.Admin);
        var registrations = server.Service<EventRegistrationService>(ServerFactory.Admin);
        var info = await registrations.GetUserEventRegistrationInformationAsync("event-newyear-2027");

        var response = await registrations.OwnerEventRegistrationAsync(Choose(info, "event-newyear-2027", "Morgan Reyes", (1, "dog-bolt")));
        // The pending payment links the amount to the registration ids the post returned. Data
        // must carry a non-empty value for checkout.
        var payment = await server.Service<PaymentService>(ServerFactory.Admin).CreatePendingPayment(new CreatePendingPaymentModel
        {
            Amount = 22m, EventId = "event-newyear-2027", PaymentType = PaymentType.Registration,
            EventRegistrationIds = response.Data.EventRegistrationIds,
        });
        // An Amount of 0 with nothing else set is refused with an Amount key in the model-state
        // errors.
        var nothingDue = await server.Service<PaymentService>(ServerFactory.Admin).CreatePendingPayment(new CreatePendingPaymentModel { Amount = 0 });

        // Unlike the winter event, this one requires prepayment and lists one facility file
        // required for registration.
        Assert.True(info.PrepaymentRequired);
        Assert.Equal(["Splash Point waiver"], info.EventFacilityRequiredFiles.Select(f => f.Name));
        Assert.Equal(HttpStatusCode.OK, payment.HttpResponseMessage.StatusCode);
        Assert.False(string.IsNullOrEmpty(payment.Data));
        Assert.Contains("Amount", nothingDue.ModelStateErrors.Keys);
    }

    [Fact]
    public async Task A_full_splash_a_dog_chosen_twice_and_a_missing_signature_are_refused()
    {
        var member = server.Service<EventRegistrationService>(ServerFactory.Member);
        var secretary = server.Service<EventRegistrationService>(ServerFactory.Secretary);
        var info = await member.GetUserEventRegistrationInformationAsync("event-newyear-2027");
        // The member fills the first splash with two dogs. The secretary's later pick on that same
        // splash is then refused as full.
        await member.OwnerEventRegistrationAsync(Choose(info, "event-newyear-2027", "Casey Brooks", (0, "dog-rocket"), (0, "dog-nova")));

        // Each attempt reloads the information, so picks start from fresh lists rather than ones
        // an earlier Choose already changed.
        var full = await secretary.OwnerEventRegistrationAsync(Choose(
            await secretary.GetUserEventRegistrationInformationAsync("event-newyear-2027"), "event-newyear-2027", "Sam Carter", (0, "dog-pip")));
        var twice = await secretary.OwnerEventRegistrationAsync(Choose(
            await secretary.GetUserEventRegistrationInformationAsync("event-newyear-2027"), "event-newyear-2027", "Sam Carter", (1, "dog-pip"), (1, "dog-pip")));
        var unsigned = Choose(await secretary.GetUserEventRegistrationInformationAsync("event-newyear-2027"), "event-newyear-2027", "Sam Carter", (1, "dog-pip"));
        // Changing only Signature leaves it different from SignerName. That is refused with one
        // general message in AdditionalErrors rather than a model-state key.
        unsigned.SignatureModel.Signature = "Someone Else";
        var wrongName = await secretary.OwnerEventRegistrationAsync(unsigned);

        // Errors are keyed by splash id, and index 0 maps to splash-newyear-2027-1 while index 1
        // maps to splash-newyear-2027-2.
        Assert.Contains("full", Assert.Single(full.ModelStateErrors["splash-newyear-2027-1"]));
        Assert.Contains("only once", Assert.Single(twice.ModelStateErrors["splash-newyear-2027-2"]));
        Assert.Contains("sign", Assert.Single(wrongName.AdditionalErrors));
        // None of the three refused posts registered the secretary for the event.
        Assert.False(await secretary.IsRegisteredForEventAsync("event-newyear-2027"));
    }
}
