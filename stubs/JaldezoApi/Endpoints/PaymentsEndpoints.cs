// Stand-in for the Jaldezo backend, which is not in this code base: api/Payments (Square and PayPal take no money here).
using System.Text.Json;
using System.Text.Json.Nodes;
using Agilx.Extensions;
using ClosedXML.Excel;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Payments;
using JaldezoApi.Api;
using JaldezoApi.Store;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Payments (store collection "Payments": the stored fields of PaymentViewModel plus UserId, the payer).
/// The billing services (Square card/ACH, PayPal) are stand-ins: a payment tried through them is declined
/// and stays unpaid, a refund through them is refused. No endpoint marks a payment paid.
/// </summary>
public static class PaymentsEndpoints
{
    private const string Payments = "Payments";

    public static void Map(IEndpointRouteBuilder api)
    {
        var payments = api.MapGroup("Payments");

        // The payments grid: PaymentsFilterModel (search, type, status, source, created between the dates).
        payments.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<PaymentsFilterModel>(request);
            return error ?? Grid(Filtered(store, filter), new GridFilter { DataSourceRequest = filter.DataSourceRequest });
        }).RequireAuthorization("Tenant Admin");

        // The same rows as an .xlsx workbook, sent as a JSON byte array (a base64 string).
        payments.MapPost("GetGridExcelData", async (HttpRequest request, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<PaymentsFilterModel>(request);
            if (error != null)
            {
                return error;
            }

            // The export asks for everything on one page (PageSize 1000000), without groups.
            var rows = Filtered(store, filter).ToDataSourceResult(filter.DataSourceRequest ?? new DataSourceRequest())
                .Data.Cast<PaymentViewModel>();
            return ApiResults.Json(Workbook(rows));
        }).RequireAuthorization("Tenant Admin");

        payments.MapGet("GetPayment/{paymentId}", (string paymentId, DataStore store) =>
            ApiResults.Json(View(store, store.Get(Payments, paymentId))));

        // A new unpaid payment of the signed-in user for a dog registration, event registrations or an
        // event closeout; answers its id.
        payments.MapPost("CreatePendingPayment", async (HttpRequest request, HttpContext http, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<CreatePendingPaymentModel>(request);
            if (error != null)
            {
                return error;
            }

            var errors = new Dictionary<string, string[]>();
            if (model.Amount <= 0)
            {
                errors["Amount"] = ["The amount to pay must be more than zero."];
            }
            if (model.PaymentType == PaymentType.DogRegistration && store.Get("Dogs", model.DogId) == null)
            {
                errors["DogId"] = ["A dog registration payment needs an existing dog."];
            }
            if (model.PaymentType is PaymentType.EventRegistration or PaymentType.EventCloseout
                && store.Get("Events", model.EventId) == null)
            {
                errors["EventId"] = ["An event payment needs an existing event."];
            }
            if (errors.Count > 0)
            {
                return ApiResults.FieldErrors(errors);
            }

            var now = DateTime.UtcNow;
            return ApiResults.Id(store.Add(Payments, new JsonObject
            {
                ["UserId"] = http.User.GetId(),
                ["Amount"] = model.Amount,
                ["PaymentFee"] = 0m,
                ["PaymentType"] = (int)model.PaymentType,
                ["PaymentStatus"] = (int)PaymentStatus.Unpaid,
                ["DogId"] = model.DogId,
                ["EventId"] = model.EventId,
                ["EventRegistrationIds"] = JsonSerializer.SerializeToNode(model.EventRegistrationIds ?? new List<string>()),
                ["DateCreatedUtc"] = now,
                ["DateLastModifiedUtc"] = now,
            }));
        });

        // The dog's registration payment that is still unpaid: its id as text, or an empty answer.
        payments.MapGet("GetDogRegistrationPendingPaymentId/{dogId}", (string dogId, DataStore store) =>
            ApiResults.Id(store.All<PaymentViewModel>(Payments)
                .FirstOrDefault(p => p.DogId == dogId && p.PaymentType == PaymentType.DogRegistration
                                     && p.PaymentStatus == PaymentStatus.Unpaid)?.Id));

        // Records a manual payment's source, status, check number and transfer reference.
        payments.MapPost("UpdatePayment", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<PaymentViewModel>(request);
            if (error != null)
            {
                return error;
            }

            var stored = DataStore.As<PaymentViewModel>(store.Get(Payments, model.Id));
            if (stored == null)
            {
                return ApiResults.NotFound("There is no such payment.");
            }
            if (model.PaymentStatus == PaymentStatus.Completed && stored.PaymentStatus != PaymentStatus.Completed)
            {
                return ApiResults.FieldErrors(new Dictionary<string, string[]>
                {
                    ["PaymentStatus"] = ["A payment is marked paid only by the billing service, and its stand-in takes no money."],
                });
            }

            store.Update(Payments, new JsonObject
            {
                ["Id"] = model.Id,
                ["PaymentSourceType"] = (int)model.PaymentSourceType,
                ["PaymentStatus"] = (int)model.PaymentStatus,
                ["CheckNumber"] = model.CheckNumber,
                ["ManualTransferTrackingNumber"] = model.ManualTransferTrackingNumber,
                ["DateLastModifiedUtc"] = DateTime.UtcNow,
            });
            return ApiResults.Id(model.Id);
        });

        // Square card or ACH payment: the stand-in declines it (200 with IsSuccess = false, which the
        // checkout reads); the payment stays unpaid.
        payments.MapPost("CompletePendingPayment", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<SquarePaymentTokenModel>(request);
            if (error != null)
            {
                return error;
            }

            var payment = DataStore.As<PaymentViewModel>(store.Get(Payments, model.PendingPaymentId));
            if (payment == null)
            {
                return ApiResults.NotFound("There is no such pending payment.");
            }

            var response = new PaymentResponseModel
            {
                PaymentId = payment.Id,
                Amount = model.AmountInCents / 100m,
                Currency = "USD",
                Status = PaymentStatus.Declined,
                Type = payment.PaymentType,
                IsSuccess = false,
                Message = "This payment has been declined: the billing service is a stand-in that takes no money. The payment stays unpaid.",
            };
            response.AddErrors(["GENERIC_DECLINE"]);
            return ApiResults.Json(response);
        });

        // PayPal payment: the stand-in declines it (400); the payment stays unpaid.
        payments.MapPost("CompletePaypalPayment/{paymentId}", (string paymentId, DataStore store) =>
            store.Get(Payments, paymentId) == null
                ? ApiResults.NotFound("There is no such pending payment.")
                : ApiResults.Error("This PayPal payment has been declined: the billing service is a stand-in that takes no money."));

        payments.MapPost("RefundSquarePayment", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<SquareRefundRequestModel>(request);
            return error ?? RefuseRefund(store, model.PaymentId, "Square");
        }).RequireAuthorization("Tenant Admin");

        payments.MapPost("RefundPaypalPayment", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<PaypalRefundRequestModel>(request);
            return error ?? RefuseRefund(store, model.PaymentId, "PayPal");
        }).RequireAuthorization("Tenant Admin");
    }

    /// <summary>A refund goes through the billing service, whose stand-in moves no money: refused (400 with the reason).</summary>
    private static IResult RefuseRefund(DataStore store, string paymentId, string service) =>
        store.Get(Payments, paymentId) == null
            ? ApiResults.NotFound("There is no such payment.")
            : ApiResults.Error($"The refund was refused: {service} is a stand-in here that moves no money, so nothing can be refunded through it.");

    /// <summary>A stored payment as the client shows it: payer, dog and event filled in from the store.</summary>
    public static PaymentViewModel View(DataStore store, JsonObject row)
    {
        var payment = DataStore.As<PaymentViewModel>(row);
        if (payment == null)
        {
            return null;
        }

        var user = store.Get("Users", Text(row["UserId"]));
        payment.UserDisplayName = UserName(user);
        payment.UserEmail = Text(user?["Email"]);
        var dog = store.Get("Dogs", payment.DogId);
        payment.DogName = Text(dog?["CallName"]);
        payment.JaldezoNumber = dog?["JaldezoNumber"]?.GetValue<int>();
        payment.EventName = Text(store.Get("Events", payment.EventId)?["Name"]);
        payment.Refunds ??= new List<PaymentRefundViewModel>();
        payment.RefundableAmount = payment.PaymentStatus == PaymentStatus.Completed
            ? payment.Amount - payment.Refunds.Sum(r => r.Amount ?? 0)
            : 0;
        return payment;
    }

    /// <summary>
    /// The payments that pass the filter, newest first: type, status and source as chosen, created from
    /// FromDate through the whole day of ToDate, and SearchText in the JALDEZO number, dog, event, payer,
    /// order/PayPal id or check number.
    /// </summary>
    private static List<PaymentViewModel> Filtered(DataStore store, PaymentsFilterModel filter)
    {
        var from = filter.FromDate?.ToUniversalTime();
        var to = filter.ToDate?.ToUniversalTime().AddDays(1);
        var text = filter.SearchText?.Trim();
        return store.All(Payments).Select(row => View(store, row))
            .Where(p => filter.PaymentType == null || p.PaymentType == filter.PaymentType)
            .Where(p => filter.PaymentStatus == null || p.PaymentStatus == filter.PaymentStatus)
            .Where(p => filter.PaymentSourceType == null || p.PaymentSourceType == filter.PaymentSourceType)
            .Where(p => from == null || p.DateCreatedUtc >= from)
            .Where(p => to == null || p.DateCreatedUtc < to)
            .Where(p => string.IsNullOrEmpty(text) || new[]
                {
                    p.JaldezoNumber?.ToString(), p.DogName, p.EventName, p.UserDisplayName, p.UserEmail,
                    p.SquareOrderId, p.PaypalPaymentId, p.CheckNumber, p.ManualTransferTrackingNumber,
                }.Any(value => value?.Contains(text, StringComparison.OrdinalIgnoreCase) == true))
            .OrderByDescending(p => p.DateCreatedUtc)
            .ToList();
    }

    /// <summary>The payments as a worksheet with the columns of the grid's export.</summary>
    private static byte[] Workbook(IEnumerable<PaymentViewModel> payments)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add("Payments");
        string[] titles = ["Jaldezo#", "Dog Name", "User Email", "Event Name", "Created", "Updated", "Amount", "Fee", "Total", "Type", "Status", "Source"];
        for (var column = 0; column < titles.Length; column++)
        {
            sheet.Cell(1, column + 1).Value = titles[column];
        }

        var line = 2;
        foreach (var p in payments)
        {
            sheet.Cell(line, 1).Value = p.JaldezoNumber;
            sheet.Cell(line, 2).Value = p.DogName;
            sheet.Cell(line, 3).Value = p.UserEmail;
            sheet.Cell(line, 4).Value = p.EventName;
            sheet.Cell(line, 5).Value = p.DateCreatedUtc;
            sheet.Cell(line, 6).Value = p.DateLastModifiedUtc;
            sheet.Cell(line, 7).Value = p.Amount;
            sheet.Cell(line, 8).Value = p.PaymentFee;
            sheet.Cell(line, 9).Value = p.Amount + p.PaymentFee;
            sheet.Cell(line, 10).Value = p.PaymentType.GetDisplayAttribute();
            sheet.Cell(line, 11).Value = p.PaymentStatus.GetDisplayAttribute();
            sheet.Cell(line, 12).Value = p.PaymentSourceType.GetDisplayAttribute();
            line++;
        }

        sheet.Row(1).Style.Font.Bold = true;
        sheet.Columns(5, 6).Style.NumberFormat.Format = "yyyy-mm-dd hh:mm";
        sheet.Columns(7, 9).Style.NumberFormat.Format = "$#,##0.00";
        sheet.Columns().AdjustToContents();
        using var stream = new MemoryStream();
        workbook.SaveAs(stream);
        return stream.ToArray();
    }
}
