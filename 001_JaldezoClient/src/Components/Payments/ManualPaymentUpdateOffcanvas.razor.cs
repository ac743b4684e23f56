/*
 * Offcanvas panel for editing one payment's status and source type. A caller passes a payment view
 * model to Show, which keeps it and opens the panel. The two enablement checks decide which
 * selectors can be changed, and Save sends the edited model through the payment service. The panel
 * closes and OnSave fires only when the reply is HTTP 200. Both dropdown option lists are filled
 * once, when the component initializes.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Payments;
using System.Net;

namespace Jaldezo.Client.Components.Payments;

public partial class ManualPaymentUpdateOffcanvas : ComponentBase
{
    [Inject] private IHxMessengerService MessengerService { get; set; } = null!;
    [Inject] private PaymentService PaymentService { get; set; } = null!;

    [Parameter] public EventCallback OnSave { get; set; }

    private HxOffcanvas _offcanvas = null!;
    /// <summary>
    /// Null until Show is first called, so every check and Save treat null as nothing to edit.
    /// </summary>
    private PaymentViewModel? _paymentModel { get; set; }

    private List<DropdownItem<PaymentStatus>> _paymentStatuses = [];
    private List<DropdownItem<PaymentSourceType>> _paymentSourceTypes = [];

    protected override async Task OnInitializedAsync()
    {
        await LoadSelectors();
    }

    private async Task LoadSelectors()
    {
        // Runs synchronously despite being async; it only assigns the shared option lists.
        _paymentStatuses = PaymentStatuses.EventStatusesList;
        _paymentSourceTypes = PaymentSourceTypes.PaymentSourceTypesList;
    }

    public async Task Show(PaymentViewModel paymentModel)
    {
        _paymentModel = paymentModel;

        await _offcanvas.ShowAsync();
    }

    /// <summary>
    /// True only when the payment is not Paid, Refunded or PendingRefund and its source is Check or
    /// ManualTransfer. For example, an unpaid Check payment gives true, while a Paid Check payment
    /// or an unpaid card-type source gives false.
    /// </summary>
    private bool PaymentSourceTypeSelectorEnabled()
    {
        if (_paymentModel == null)
            return false;

        if (_paymentModel.PaymentStatus == PaymentStatus.Paid ||
            _paymentModel.PaymentStatus == PaymentStatus.Refunded ||
            _paymentModel.PaymentStatus == PaymentStatus.PendingRefund)
        {
            return false;
        }

        if (_paymentModel.PaymentSourceType != PaymentSourceType.Check &&
            _paymentModel.PaymentSourceType != PaymentSourceType.ManualTransfer)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike the source check, the source type does not matter here; only the three settled or
    /// refund statuses lock the status.
    /// </summary>
    private bool PaymentStatusSelectorEnabled()
    {
        if (_paymentModel == null)
            return false;

        if (_paymentModel.PaymentStatus == PaymentStatus.Paid ||
            _paymentModel.PaymentStatus == PaymentStatus.Refunded ||
            _paymentModel.PaymentStatus == PaymentStatus.PendingRefund)
        {
            return false;
        }

        return true;
    }

    private async Task Save()
    {
        if (_paymentModel == null) return;

        var response = await PaymentService.UpdatePayment(_paymentModel);

        // Any other status code, including other 2xx codes such as 204, is reported as an error
        // and leaves the panel open.
        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
        {
            // The panel is hidden before OnSave runs, so the parent's handler sees it already
            // closed.
            await _offcanvas.HideAsync();
            await OnSave.InvokeAsync();

            MessengerService.AddInformation("Payment updated successfully.");
        }
        else
        {
            MessengerService.AddError("An error occurred while updating the payment.");
        }
    }
}
