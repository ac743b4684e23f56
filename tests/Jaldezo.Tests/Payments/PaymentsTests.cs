/*
 * Drives checkout, the ACH pending page, the refund modal and the manual-update offcanvas through
 * bunit, and the payment service directly, against the in-process server. Outcomes are checked by
 * reading the server's own DataStore, and paid payments are written straight into it, because no
 * endpoint sets that state. Page builds each rendering context with filled-in Square and PayPal
 * settings and the authorization claims and policies of the chosen account type. Most tests work
 * on payments the server already holds under fixed ids. The check test moves one of them to
 * Pending, and the fixture shares that state.
 */
extern alias api;
using System.Net;
using System.Security.Claims;
using System.Text.Json.Nodes;
using api::JaldezoApi.Store;
using Bunit;
using ClosedXML.Excel;
using Jaldezo.Client.Components.Payments;
using Jaldezo.Client.Pages.Member.Dogs;
using Jaldezo.Client.Pages.Payments;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Config.Settings;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Payments;
using Jaldezo.Tests.Infrastructure;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Payments;

/// <summary>Checkout, the ACH pending page and the admin payments grid, against the stand-in server.</summary>
public class PaymentsTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Ids of payments the server already holds: an unpaid dog registration for Nova, an event
    /// registration for Rocket, and an event closeout.
    /// </summary>
    private const string DogPayment = "payment-dog-nova";
    private const string RegistrationPayment = "payment-reg-rocket-spring-2026";
    private const string CloseoutPayment = "payment-closeout-fall-2025";

    /// <summary>
    /// Taken from the host's service provider, so reads through it see what the endpoints saved
    /// during a test.
    /// </summary>
    private DataStore Store => server.Services.GetRequiredService<DataStore>();

    /// <summary>
    /// Turns the stored JSON record into the shared view model for assertions. The collection name
    /// "Payments" must match the one PaidPayment writes to.
    /// </summary>
    private PaymentViewModel Stored(string id) => DataStore.As<PaymentViewModel>(Store.Get("Payments", id));

    /// <summary>A payment marked paid by the test's own call on the store (no endpoint can do it).</summary>
    private string PaidPayment(PaymentSourceType source) => Store.Add("Payments", new JsonObject
    {
        ["UserId"] = ServerFactory.Member, ["Amount"] = 35m, ["PaymentType"] = (int)PaymentType.DogRegistration,
        ["PaymentStatus"] = (int)PaymentStatus.Paid, ["PaymentSourceType"] = (int)source, ["DogId"] = "dog-rocket",
        ["DateCreatedUtc"] = DateTime.UtcNow,
    });

    private BunitContext Page(string userId, string accountType)
    {
        // Non-empty Square and PayPal settings replace the default ClientAppSettings that Pages
        // would otherwise use.
        var ctx = server.Pages(userId, new ClientAppSettings
        {
            Square = new SquareSettings { ApplicationId = "app", LocationId = "loc", SquareEnvironment = "sandbox" },
            Paypal = new PaypalSettings { ClientId = "paypal", Environment = "sandbox" },
        });
        // The display name is just the user id. Only the "Admin" account type gets the "Tenant
        // Admin" policy as well as "Member", and every other type gets "Member" alone.
        ctx.AddAuthorization().SetAuthorized(userId).SetClaims(new Claim("AccountType", accountType),
            new Claim(ClaimTypes.NameIdentifier, userId)).SetPolicies(accountType == "Admin" ? ["Tenant Admin", "Member"] : ["Member"]);
        return ctx;
    }

    [Fact]
    public async Task Checkout_shows_the_pending_payment_and_mailing_a_check_records_it_pending_then_returns()
    {
        using var ctx = Page(ServerFactory.Secretary, "Secretary");
        // Checkout takes its return address base64url-encoded. The test's last step checks that
        // Continue navigates to exactly this decoded URL.
        var callback = Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlEncode("http://localhost/Payments"u8.ToArray());
        var cut = ctx.Render<Checkout>(p => p.Add(c => c.PaymentId, CloseoutPayment).Add(c => c.CallbackUrl, callback));
        cut.WaitForAssertion(() => Assert.Contains("Fall Splash 2025", cut.Markup), TimeSpan.FromSeconds(10));
        // The closeout payment's amount, 150, is shown with two decimals.
        Assert.Contains("150.00", cut.Markup);

        cut.FindAll(".accordion-button")[3].Click();   // Check
        // Both checkboxes inside the opened Check panel are ticked before its first button is
        // pressed.
        cut.FindAll(".accordion-body input[type=checkbox]")[0].Change(true);
        cut.FindAll(".accordion-body input[type=checkbox]")[1].Change(true);
        cut.Find(".accordion-body button").Click();    // Save Payment
        cut.WaitForAssertion(() => Assert.Contains("Please send a check", cut.Markup), TimeSpan.FromSeconds(10));

        // The record is read back from the store, so this checks what was persisted, not what the
        // page shows.
        var payment = Stored(CloseoutPayment);
        Assert.Equal(PaymentStatus.Pending, payment.PaymentStatus);
        Assert.Equal(PaymentSourceType.CHECK, payment.PaymentSourceType);
        cut.FindAll("button").Single(b => b.TextContent == "Continue").Click();
        cut.WaitForAssertion(() => Assert.Equal("http://localhost/Payments", ctx.Services.GetRequiredService<NavigationManager>().Uri));
    }

    [Fact]
    public async Task PayPal_charges_the_amount_and_its_fee_once_also_after_ACH_was_opened()
    {
        // Uses a fresh 150 closeout payment instead of the shared one, which the check test moves
        // to Pending.
        var closeout = await server.Service<PaymentService>(ServerFactory.Secretary).CreatePendingPayment(new CreatePendingPaymentModel { Amount = 150m, EventId = "event-fall-2025", PaymentType = PaymentType.EventCloseout });
        using var ctx = Page(ServerFactory.Secretary, "Secretary");
        // Registering the module lets the test inspect calls into the PayPal script. Other JS
        // calls pass because Pages puts interop in loose mode.
        var paypal = ctx.JSInterop.SetupModule("/js/simple-paypal.js");
        var cut = ctx.Render<Checkout>(p => p.Add(c => c.PaymentId, closeout.Data));
        cut.WaitForAssertion(() => Assert.Contains("Fall Splash 2025", cut.Markup), TimeSpan.FromSeconds(10));

        cut.FindAll(".accordion-button")[2].Click();   // ACH
        cut.FindAll(".accordion-button")[1].Click();   // PayPal

        // 155.25 is the 150 amount plus a 5.25 fee. VerifyInvoke's default call count of one makes
        // this fail if opening ACH first caused a second or a different PayPal call.
        cut.WaitForAssertion(() => Assert.Equal(155.25m, paypal.VerifyInvoke("addPaypalPayment").Arguments[0]));
    }

    [Fact]
    public async Task Card_bank_and_paypal_payments_are_declined_and_stay_unpaid()
    {
        var payments = server.Service<PaymentService>(ServerFactory.Member);

        // The token "no-card" is expected to be declined. AmountInCents 3500 is the 35.00 dog
        // registration fee.
        var card = await payments.CompletePendingPayment(new SquarePaymentTokenModel
        {
            Token = "no-card", IdempotencyKey = "k", AmountInCents = 3500, PendingPaymentId = DogPayment, DogId = "dog-nova",
        });
        var paypal = await payments.CompletePaypalPayment(new PaypalResponseModel(), DogPayment);

        // A declined card still answers 200, and the failure is carried in the body: IsSuccess
        // false, and a message plus exactly one error that mention the decline.
        Assert.Equal(HttpStatusCode.OK, card.HttpResponseMessage.StatusCode);
        Assert.False(card.Data.IsSuccess);
        Assert.Contains("declined", card.Data.Message);
        Assert.Contains("declined", Assert.Single(card.Data.Errors).Message);
        Assert.False(paypal.HttpResponseMessage.IsSuccessStatusCode);
        // Neither attempt may move the payment off Unpaid.
        Assert.Equal(PaymentStatus.Unpaid, (await payments.GetPayment(DogPayment)).Data.PaymentStatus);
    }

    [Fact]
    public async Task Checkout_of_an_event_registration_lists_each_registered_dog_and_its_splashes()
    {
        using var ctx = Page(ServerFactory.Member, "Member");
        var cut = ctx.Render<Checkout>(p => p.Add(c => c.PaymentId, RegistrationPayment));

        // The registered dog is shown as its call name followed by its number in parentheses.
        cut.WaitForAssertion(() => Assert.Contains("Rocket (1001)", cut.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("Spring Splash 2026", cut.Markup);
        Assert.Contains("Saturday AM: Distance Jump #1", cut.Markup);
    }

    [Fact]
    public void The_ach_pending_page_tells_the_member_the_payment_is_scheduled()
    {
        using var ctx = Page(ServerFactory.Member, "Member");

        // Rendered without waiting, because the scheduled message does not depend on a server
        // reply.
        Assert.Contains("ACH payment scheduled", ctx.Render<PaymentPending>().Markup);
    }

    [Fact]
    public async Task A_pending_payment_is_created_unpaid_for_each_payment_type_and_checked_first()
    {
        var payments = server.Service<PaymentService>(ServerFactory.Member);

        var dog = await payments.CreatePendingPayment(new CreatePendingPaymentModel { Amount = 35m, DogId = "dog-rocket", PaymentType = PaymentType.DogRegistration });
        // This is requested as PaymentType.Event, and the assertion below expects it back as
        // EventCloseout, named after its event.
        var closeout = await payments.CreatePendingPayment(new CreatePendingPaymentModel { Amount = 90m, EventId = "event-fall-2025", PaymentType = PaymentType.Event });
        // An unknown dog id and, on the next line, a zero amount are refused with model-state
        // errors keyed by the offending field.
        var noDog = await payments.CreatePendingPayment(new CreatePendingPaymentModel { Amount = 35m, DogId = "no-dog", PaymentType = PaymentType.DogRegistration });
        var nothing = await payments.CreatePendingPayment(new CreatePendingPaymentModel { Amount = 0, EventId = "event-fall-2025", PaymentType = PaymentType.Registration });

        var created = (await payments.GetPayment(dog.Data)).Data;
        Assert.Equal((PaymentStatus.Unpaid, "Rocket", "Casey Brooks"), (created.PaymentStatus, created.DogName, created.UserDisplayName));
        Assert.Equal(dog.Data, (await payments.GetDogRegistrationPendingPaymentId("dog-rocket")).Data);
        var eventPayment = (await payments.GetPayment(closeout.Data)).Data;
        Assert.Equal((PaymentType.EventCloseout, "Fall Splash 2025"), (eventPayment.PaymentType, eventPayment.EventName));
        Assert.Contains("DogId", noDog.ModelStateErrors.Keys);
        Assert.Contains("Amount", nothing.ModelStateErrors.Keys);
        // An unknown payment id gives null Data, not an exception.
        Assert.Null((await payments.GetPayment("no-payment")).Data);
    }

    [Fact]
    public async Task The_admin_grid_filters_by_type_status_source_dates_and_search_and_exports_the_rows()
    {
        var payments = server.Service<PaymentService>(ServerFactory.Admin);
        // Every query asks for page 1 of 25 rows and reduces the result to ids, so each assertion
        // compares id lists only.
        async Task<List<string>> Ids(PaymentsFilterModel filter)
        {
            filter.DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 };
            return (await payments.GetGrid(filter)).CurrentPageData.Select(p => p.Id).ToList();
        }

        Assert.Equal([DogPayment], await Ids(new PaymentsFilterModel { PaymentType = PaymentType.DogRegistration, SearchText = "Nova" }));
        Assert.Equal([RegistrationPayment], await Ids(new PaymentsFilterModel { SearchText = "spring splash" }));
        // A range whose start and end are the same day matches only the closeout payment.
        Assert.Equal([CloseoutPayment], await Ids(new PaymentsFilterModel { FromDate = new DateTime(2025, 10, 6), ToDate = new DateTime(2025, 10, 6) }));
        Assert.DoesNotContain(DogPayment, await Ids(new PaymentsFilterModel { PaymentStatus = PaymentStatus.Pending }));
        Assert.DoesNotContain(DogPayment, await Ids(new PaymentsFilterModel { PaymentSourceType = PaymentSourceType.Check }));

        var xlsx = await payments.GetGridExcelData(new PaymentsFilterModel
        {
            PaymentType = PaymentType.DogRegistration, SearchText = "Nova", DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 1000000 },
        });
        using var sheet = new XLWorkbook(new MemoryStream(xlsx));
        var rows = sheet.Worksheet(1).RowsUsed().ToList();
        // Two used rows: the row before the data, and the single Nova row. In that row, column 2
        // holds the call name and column 7 the 35 amount.
        Assert.Equal(2, rows.Count);
        Assert.Equal(("Nova", 35m), (rows[1].Cell(2).GetString(), rows[1].Cell(7).GetValue<decimal>()));
        // The admin grid is refused to a member, and the client surfaces that as an exception of
        // some type.
        await Assert.ThrowsAnyAsync<Exception>(() => server.Service<PaymentService>(ServerFactory.Member).GetGrid(new PaymentsFilterModel()));
    }

    [Fact]
    public async Task A_refund_is_refused_by_the_billing_stand_in_and_the_modal_shows_why()
    {
        var paid = PaidPayment(PaymentSourceType.CreditCard);
        using var ctx = Page(ServerFactory.Admin, "Admin");
        var cut = ctx.Render<RefundPaymentModal>();

        // The modal is given a view built by the endpoint's own mapping, so it receives the same
        // shape the API returns.
        await cut.InvokeAsync(() => cut.Instance.Show(View(paid)));
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Refund").Click();

        cut.WaitForAssertion(() => Assert.Contains("The refund was refused", cut.Find(".alert").TextContent), TimeSpan.FromSeconds(10));
        Assert.Equal(PaymentStatus.Completed, Stored(paid).PaymentStatus);
        // A second paid payment, this one from PayPal, is created inline. Its refund is refused
        // too, with one additional error mentioning the refusal.
        var paypal = await server.Service<PaymentService>(ServerFactory.Admin).RefundPaypalPayment(new PaypalRefundRequestModel { PaymentId = PaidPayment(PaymentSourceType.PayPal) });
        Assert.Contains("refused", Assert.Single(paypal.AdditionalErrors));
    }

    /// <summary>
    /// Calls the API's static PaymentsEndpoints.View on the stored record, so the test builds views
    /// the way the server does.
    /// </summary>
    private PaymentViewModel View(string id) => api::JaldezoApi.Endpoints.PaymentsEndpoints.View(Store, Store.Get("Payments", id));

    [Fact]
    public async Task A_manual_payment_update_needs_its_number_then_changes_the_store_and_the_grid()
    {
        var manual = await server.Service<PaymentService>(ServerFactory.Member).CreatePendingPayment(
            new CreatePendingPaymentModel { Amount = 60m, EventId = "event-summer-2026", PaymentType = PaymentType.EventCloseout });
        using var ctx = Page(ServerFactory.Admin, "Admin");
        var cut = ctx.Render<ManualPaymentUpdateOffcanvas>();
        var payment = View(manual.Data);
        // Only the local copy is changed. The store is untouched until the form saves.
        payment.PaymentStatus = PaymentStatus.Pending;
        payment.PaymentSourceType = PaymentSourceType.ManualTransfer;
        await cut.InvokeAsync(() => cut.Instance.Show(payment));

        // Submitting with the reference field empty must show the validation message and leave the
        // stored status at Unpaid.
        cut.Find("form").Submit();
        Assert.Contains("Ref number is required.", cut.Markup);
        Assert.Equal(PaymentStatus.Unpaid, Stored(manual.Data).PaymentStatus);

        cut.Find(".offcanvas input[type=text]").Change("WIRE-77");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Equal("WIRE-77", Stored(manual.Data).ManualTransferTrackingNumber), TimeSpan.FromSeconds(10));
        // The payment was sent with ManualTransfer, and the stored source is expected as
        // MANUAL_BANK_TRANSFER.
        Assert.Equal((PaymentStatus.Pending, PaymentSourceType.MANUAL_BANK_TRANSFER), (Stored(manual.Data).PaymentStatus, Stored(manual.Data).PaymentSourceType));
        // Searching the grid by the new reference finds exactly this payment.
        var grid = await server.Service<PaymentService>(ServerFactory.Admin).GetGrid(new PaymentsFilterModel { SearchText = "WIRE-77" });
        Assert.Equal(manual.Data, Assert.Single(grid.CurrentPageData).Id);
    }

    [Fact]
    public async Task No_update_marks_a_payment_paid()
    {
        var payments = server.Service<PaymentService>(ServerFactory.Admin);
        var payment = (await payments.GetPayment(DogPayment)).Data;
        payment.PaymentStatus = PaymentStatus.Completed;

        // Setting Completed through the update endpoint is refused with a model-state error on
        // PaymentStatus, and the stored status stays Unpaid.
        var result = await payments.UpdatePayment(payment);

        Assert.Equal(HttpStatusCode.BadRequest, result.HttpResponseMessage.StatusCode);
        Assert.Contains("PaymentStatus", result.ModelStateErrors.Keys);
        Assert.Equal(PaymentStatus.Unpaid, Stored(DogPayment).PaymentStatus);
    }
}
