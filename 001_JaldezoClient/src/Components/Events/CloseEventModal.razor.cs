/*
 * Lets a user close an event by paying its total. A caller passes a model to CloseEventAsync,
 * which shows the modal. On valid submit, a pending event payment is created. On success, the page
 * fully reloads at a checkout route that carries the payment id and an encoded return address to
 * the event's edit page.
 */
using System.Net;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Payments;

namespace Jaldezo.Client.Components.Events;

public partial class CloseEventModal : ComponentBase
{
    /// <summary>
    /// Null until the modal reference is bound, and CloseEventAsync does nothing while it is.
    /// </summary>
    private HxModal? _closeEventModal;
    private List<string> _additionalErrors = new();
    private CloseEventModel CloseEventModel = new();
    private bool _saving;
    
    [Parameter]
    public EventCallback ModalClosed { get; set; }
    
    [Inject]
    public PaymentService PaymentService { get; set; } = default!;
    
    [Inject]
    private IHxMessengerService MessengerService { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    private async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear();
        editContext.Validate();
        var createPaymentModel = new CreatePendingPaymentModel()
        {
            Amount = CloseEventModel.Total,
            EventId = CloseEventModel.EventId,
            PaymentType = PaymentType.Event
        };
        var response = await PaymentService.CreatePendingPayment(createPaymentModel);
        // Only status 200 counts as success, and any other status shows a generic error.
        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
        {
            var paymentId = response.Data;
            var url = NavigationManager.BaseUri + "event/edit/" + CloseEventModel.EventId;
            // Base64Url encoding keeps the slashes and colon of the return URL from splitting the
            // checkout route into extra segments.
            var base64Url = Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlEncode(System.Text.Encoding.UTF8.GetBytes(url));
            NavigationManager.NavigateTo($"/checkout/{paymentId}/{base64Url}", forceLoad: true);
        }
        else
        {
            MessengerService.AddError("Error creating payment");
        }
        _saving = false;
    }

    public async Task CloseEventAsync(CloseEventModel closeEventModel)
    {
        if (_closeEventModal is null)
        {
            return;
        }
        _additionalErrors.Clear();
        // Replaces the whole model, so the form edits the caller's instance.
        CloseEventModel = closeEventModel;
        await _closeEventModal.ShowAsync();
    }
}
