// Stand-in for the Jaldezo backend, which is not in this code base: api/Payments.
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Payments;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Payments (store collection "Payments": the fields of CreatePendingPaymentModel plus
/// PaymentStatus and DateCreatedUtc). Nothing here takes money: a payment is created Pending and only
/// the checkout (with its billing stand-ins) can change it.
/// </summary>
public static class PaymentsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var payments = api.MapGroup("Payments");

        // A pending payment of the signed-in user → 200 with its id; 400 {"Amount":[...]} when not positive.
        payments.MapPost("CreatePendingPayment", (HttpContext http, DataStore store, CreatePendingPaymentModel model) =>
        {
            if (model.Amount <= 0)
            {
                return ApiResults.FieldErrors(new Dictionary<string, string[]> { ["Amount"] = ["The amount to pay must be more than zero."] });
            }

            model.UserId = http.User.GetId();
            model.PaymentId = null;
            model.PaymentStatus = PaymentStatus.Pending;
            var row = DataStore.ToRow(model);
            row.Remove("PaymentId");
            row["DateCreatedUtc"] = DateTime.UtcNow.ToString("O");
            return ApiResults.Id(store.Add("Payments", row));
        });
    }
}
