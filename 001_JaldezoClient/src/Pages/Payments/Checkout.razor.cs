/*
 * Runs a checkout page for one pending payment, paid by Square card, Square ACH, PayPal, check or
 * bank transfer. On initialization it loads global defaults, then the payment named by the route,
 * then the Square and PayPal credentials. These credentials come from app settings unless the
 * payment's event has a facility that overrides them. Choosing a payment type loads the matching
 * JavaScript helper. The helper calls back into the invokable methods here, which send the result
 * to the payment service. Every outcome ends in the shared success or error modal, and
 * ReturnToPreviousPage leaves the page after success.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Models.Payments;
using Square;
using System.Threading.Tasks;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.GlobalDefaults;
using Jaldezo.Shared.Config.Settings;
using Jaldezo.Shared.Models.EventRegistration;
using System.Text.Json;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.GlobalDefaults;

namespace Jaldezo.Client.Pages.Payments;

public partial class Checkout
{
    // injections
    [Inject] private ClientAppSettings AppSettings { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private FacilityService FacilityService { get; set; }
    [Inject] private EventService EventService { get; set; }
    [Inject] private PaymentService PaymentService { get; set; }    

    // route params
    [Parameter] public string? PaymentId { get; set; }
    [Parameter] public string? CallbackUrl { get; set; }

    // variables
    public List<string> Msgs { get; set; } = new() { "Loading...." };
    /// <summary>
    /// Drives the full-page loader; LoadPendingPayment and ProcessCardPayment switch it on while
    /// they wait on the server and off again afterwards.
    /// </summary>
    private bool _mainLoaderVisible;
    private string _mainLoaderText = "Loading Checkout...";
    private PaymentViewModel? _paymentModel;
    private SquareClient client;
    private IJSObjectReference? _squareJs;
    private IJSObjectReference? _squareCard;
    /// <summary>
    /// The DOM id handed to the Square card helper; the random suffix gives each component instance
    /// its own element id.
    /// </summary>
    private readonly string _elementId = $"SquareCardPayment{Guid.NewGuid():N}";
    private readonly string ccLoadingElement = "loader";
    private readonly string ccPaymentButton = "card-button";
    private bool _payEnabled = false;
    /// <summary>
    /// Regenerated before each Square setup and each card charge, so a new card attempt never
    /// reuses the key of an earlier one.
    /// </summary>
    private string? IdemmpotencyKey;
    private string? TransactionID;
    private string? RedirectUri;
    private bool _sendCheck;
    /// <summary>
    /// Placeholder until LoadPendingPayment or SetupSquareACHPayment overwrites it from the payment
    /// model.
    /// </summary>
    private long? AmountInCents = 99;

    private string _message = "";
    private string appId;
    private string locationId;
    private string paypalClientId;
    /// <summary>
    /// Set only after the Square card form mounted without error; SetupSquareCCPayment checks it so
    /// that switching back to the card option does not mount the form a second time.
    /// </summary>
    private bool _ccFormLoaded;
    private bool _processingCCPayment;
    private bool _termsAccepted;
    private string _paymentSuccessMessage = "Your payment was successful!";
    private string _paymentErrorMessage = "There was an error processing your payment. Please try again or contact us for assistance.";
    private HxModal _successModal;
    private HxModal _errorModal;
    private GlobalDefaultEditModel? GlobalDefaultEditModel { get; set; } = new GlobalDefaultEditModel();
    
    HxAccordionItem _ccPaymentItem;
    HxAccordionItem _paypalPaymentItem;
    private IJSObjectReference? _paypalJs;
    private bool _manualBankTransfer;
    private List<EventRegistrationCheckoutViewModel>? _eventRegistrations = new();
    private IJSObjectReference? _squareAchJs;
    private IJSObjectReference? _squareAch;

    // injections
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private EventRegistrationService EventRegistrationService { get; set; }
    [Inject] private DogService DogService { get; set; }
    [Inject] private ProfileService ProfileService { get; set; }
    [Inject] private GlobalDefaultsService GlobalDefaultsService { get; set; }
    
    /// <summary>
    /// CallbackUrl arrives as Base64Url text and is decoded here into the UTF-8 path that
    /// ReturnToPreviousPage later validates and navigates to.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (CallbackUrl != null)
        {
            CallbackUrl = System.Text.Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(CallbackUrl));
        }
    }

    /// <summary>
    /// The order matters, because SetPaymentCredentials reads _paymentModel, which
    /// LoadPendingPayment fills; without a loaded payment only the default credentials apply.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadGlobalDefaults();
        await LoadPendingPayment();
        await SetPaymentCredentials();        
    }
    
    private async Task LoadGlobalDefaults()
    {
        GlobalDefaultEditModel = await GlobalDefaultsService.GetGlobalDefaultsAsync();
    }

    /// <summary>
    /// With no PaymentId nothing loads and the page keeps its defaults. If the service returns no
    /// payment, the user is sent to the home page before any state is set.
    /// </summary>
    private async Task LoadPendingPayment()
    {
        if (PaymentId == null) return;
        _mainLoaderVisible = true;

        var result = await PaymentService.GetPayment(PaymentId);
        // populate model
        var paymentModel = result.Data; // if payment model is null, navigate to '/'
        if (paymentModel == null)
        {
            NavigationManager.NavigateTo("/");
            return;
        }

        // Stores the base amount only, without the fee, in cents; for example an Amount of 25.50
        // gives 2550.
        AmountInCents = Convert.ToInt64(paymentModel.Amount * 100);
        _paymentModel = paymentModel;

        // For event registration payments, each registration id is resolved to its checkout
        // details; ids whose lookup returns no data are skipped rather than failing the load.
        if (_paymentModel.PaymentType == PaymentType.EventRegistration && _paymentModel.EventRegistrationIds is not null)
        {
            _eventRegistrations = new List<EventRegistrationCheckoutViewModel>();
            foreach (var erId in _paymentModel.EventRegistrationIds)
            {
                // get checkout details for each event registration
                var regResult = await EventRegistrationService.GetEventRegistrationCheckoutViewModel(erId);
                // add them to the list
                if(regResult.Data is not null)
                {
                    _eventRegistrations.Add(regResult.Data);
                }
            }
        }
        _mainLoaderVisible = false;
        StateHasChanged();
    }

    /// <summary>
    /// Loads the PayPal helper and passes it Amount plus PaymentFee, a description, the payment id,
    /// and a .NET reference. The helper uses that reference to call PaypalPaymentCompleted on
    /// success or HandlePaypalError on failure.
    /// </summary>
    private async Task SetupPaypalPayment()
    {
        if (_paymentModel == null) return;
        // make sure we have the right file
        _paypalJs = await JS.InvokeAsync<IJSObjectReference>("import", "/js/simple-paypal.js");
        var description = "";
        // The description depends on the payment type, and any type not listed gets an empty
        // description.
        switch (_paymentModel.PaymentType)
        {
            case PaymentType.DogRegistration:
                description = $"JALDEZO Dog Registration ({_paymentModel.UserEmail} - Jaldezo #{_paymentModel.JaldezoNumber} - {_paymentModel.DogName})";
                break;
            case PaymentType.EventRegistration:
                description = $"JALDEZO Event Registration ({_paymentModel.UserEmail} - Jaldezo #{_paymentModel.JaldezoNumber}) - {_paymentModel.EventName}";
                break;
            case PaymentType.EventCloseout:
                description = $"JALDEZO Event Closeout ({_paymentModel.UserEmail} - {_paymentModel.EventName})";
                break;
            default:
                description = "";
                break;
        }
        // initialize paypal payment
        await _paypalJs.InvokeVoidAsync("addPaypalPayment", _paymentModel.Amount + _paymentModel.PaymentFee, description, _paymentModel.Id, DotNetObjectReference.Create(this), nameof(PaypalPaymentCompleted), nameof(HandlePaypalError));
    }

    /// <summary>
    /// Square and PayPal credentials start from app settings. Only an event registration payment
    /// for an Agility or Herding event whose facility is found can override them. A missing
    /// payment, event id, event or facility at any step keeps the defaults.
    /// </summary>
    private async Task SetPaymentCredentials()
    {
        // default settings if not overridden
        appId = AppSettings.Square.ApplicationId;
        locationId = AppSettings.Square.LocationId;
        paypalClientId = AppSettings.Paypal.ClientId;
        
        // if not event payment, then just use normal settings
        if (_paymentModel == null) return;
        if (_paymentModel.PaymentType != PaymentType.EventRegistration) return;
        if(_paymentModel.EventId == null) return;

        // get event to check if facility id is available
        var eventModel = await EventService.GetByIdAsync(_paymentModel.EventId);
        // if no event model, then just return and use default settings
        if (eventModel == null) return;
        if (eventModel.Type != EventType.Agility && eventModel.Type != EventType.Herding) return;
        if(eventModel?.FacilityId == null) return;

        // get facility to see if it has alternate payment credentials
        var facilityModel = await FacilityService.GetById(eventModel.FacilityId);
        // if no facility then just return
        if (facilityModel == null) return;
        // if we have both then set it to the facility credentials
        if(facilityModel.LocId != null && facilityModel.AppId != null)
        {
            // The Square pair is replaced only when the facility has both a location and an
            // application id, so the two never come from different accounts.
            locationId = facilityModel.LocId;
            appId = facilityModel.AppId;
        }
        // set paypal client id if applicable
        if(facilityModel.PaypalClientId != null)
        {   
            paypalClientId = facilityModel.PaypalClientId;
        }
    }

    /// <summary>
    /// Maps the selected option string to a PaymentSourceType; card, ACH and PayPal also load their
    /// Square or PayPal forms, while check and bank transfer only change state, and an unknown
    /// string changes nothing.
    /// </summary>
    private async Task PaymentTypeChanged(string paymentType)
    {
        if (_paymentModel == null) return;

        if (paymentType == "creditcard")
        {
            _paymentModel.PaymentSourceType = PaymentSourceType.CreditCard;
            await SetupSquareCCPayment();
        }
        else if (paymentType == "ach")
        {
            _paymentModel.PaymentSourceType = PaymentSourceType.Ach;
            await SetupSquareACHPayment();
        }
        else if (paymentType == "check")
        {
            // A check or bank transfer choice clears any earlier terms acceptance, so the terms
            // must be accepted again for the new method.
            _termsAccepted = false; // reset terms accepted
            _paymentModel.PaymentSourceType = PaymentSourceType.Check;

        }
        else if (paymentType == "banktransfer")
        {
            _termsAccepted = false; // reset terms accepted
            _paymentModel.PaymentSourceType = PaymentSourceType.BankTransfer;
        }
        else if (paymentType == "paypal")
        {
            _paymentModel.PaymentSourceType = PaymentSourceType.PayPal;
            await SetupPaypalPayment();
        }
    }

    /// <summary>
    /// Prepares the Square ACH flow with fresh idempotency and transaction ids. The helper receives
    /// the redirect to the pending-payment page and the charge amount, and it calls AchTokenized
    /// once the bank account is tokenized.
    /// </summary>
    private async Task SetupSquareACHPayment()
    {
        if (_paymentModel == null) return;       
        
        IdemmpotencyKey = Guid.NewGuid().ToString();
        TransactionID = Guid.NewGuid().ToString();
        RedirectUri = NavigationManager.BaseUri + "member/dogs/paymentpending";
        // Unlike LoadPendingPayment, this adds the fee: Amount 25.50 plus PaymentFee 1.25 gives
        // 26.75, which becomes 2675 cents.
        AmountInCents = Convert.ToInt64((_paymentModel.Amount + _paymentModel.PaymentFee) * 100);
        // make sure we have the right file
        var jsFile = AppSettings.Square.SquareEnvironment == "sandbox" ? "https://sandbox.web.squarecdn.com/v1/square.js" : "https://web.squarecdn.com/v1/square.js";

        // The Square SDK for the configured environment is imported before the local helper, which
        // builds on it.
        await JS.InvokeAsync<IJSObjectReference>("import", jsFile);

        _squareAchJs = await JS.InvokeAsync<IJSObjectReference>("import", "/js/simple-ach.js");

        await _squareAchJs.InvokeVoidAsync("addSquareAchPayment", appId, locationId, TransactionID, IdemmpotencyKey, RedirectUri, AmountInCents, DotNetObjectReference.Create(this), nameof(AchTokenized));
    }

    /// <summary>
    /// Called by the PayPal helper with the JSON of a completed PayPal order, which is forwarded to
    /// the server against the route's PaymentId; a response that does not deserialize, or a missing
    /// payment, ends silently with no modal.
    /// </summary>
    [JSInvokable]
    public async Task PaypalPaymentCompleted(string responseString)
    {
        var response = JsonSerializer.Deserialize<PaypalResponseModel>(responseString);

        // force paypal fee
        if (response == null || PaymentId == null || _paymentModel == null) return;
        
        // The fee recorded on the server is taken from the loaded payment model, not from the
        // value the browser sent back.
        response.PaymentFee = _paymentModel.PaymentFee;

        var result = await PaymentService.CompletePaypalPayment(response, PaymentId);

        if (result.HttpResponseMessage.IsSuccessStatusCode)
        {
            // show success modal
            _paymentSuccessMessage = "Your payment was successful and has been applied to your account! Please click the button below to continue.";
            await _successModal.ShowAsync();

        }
        else
        {
            _paymentErrorMessage = $"There was an error processing your payment. Please try again or contact us for assistance.";
            await _errorModal.ShowAsync();
        }
    }

    [JSInvokable]
    public async Task HandlePaypalError(string error)
    {        
        Console.WriteLine(error);
        await _errorModal.ShowAsync();
    }

    /// <summary>
    /// Called by the ACH helper with the bank token and the idempotency key it used. The token goes
    /// to the same CompletePendingPayment endpoint as card payments, and the success text tells the
    /// user that ACH settles over several days.
    /// </summary>
    [JSInvokable]
    public async Task AchTokenized(string token, string idempotencyKey)
    {
        //continue if view model not null
        if (_paymentModel == null) return;

        // create token model from response 
        var tokenModel = new SquarePaymentTokenModel
        {
            Token = token,
            IdempotencyKey = idempotencyKey,
            // calculate amount in cents before sending
            AmountInCents = Convert.ToInt64(_paymentModel.Amount * 100),
            DogId = _paymentModel.DogId,
            EventId = _paymentModel.EventId,
            EventRegistrationIds = _paymentModel.EventRegistrationIds,
            PendingPaymentId = _paymentModel.Id,
            PaymentFee = _paymentModel.PaymentFee
        };

        //send token response to server
        var result = await PaymentService.CompletePendingPayment(tokenModel);
        var paymentResponse = result.Data;
        // Success requires a success status code, a response body, and IsSuccess set in that body;
        // any one missing falls through to the error modal.
        if (result.HttpResponseMessage.IsSuccessStatusCode && paymentResponse != null && paymentResponse.IsSuccess)
        {
            // show success modal
            _paymentSuccessMessage = "Your ACH payment was successfully submitted. Please allow 3-5 business days for processing. Please click the button below to continue.";
            await _successModal.ShowAsync();

        }
        else
        {
            // The server's message, or a generic one when there is none, is HTML-encoded before it
            // becomes the error text.
            _paymentErrorMessage = System.Net.WebUtility.HtmlEncode(paymentResponse?.Message ?? "There was an error processing your payment. Please try again or contact us for assistance.");
            await _errorModal.ShowAsync();
        }
    }

    /// <summary>
    /// Mounts the Square card form into _elementId, with the loader and button element ids, and
    /// keeps the returned card object for tokenizing later. A failure at any step is shown in Msgs
    /// instead of being thrown, and the form is then left unmounted.
    /// </summary>
    private async Task SetupSquareCCPayment()
    {
        IdemmpotencyKey = Guid.NewGuid().ToString();
        // The key is renewed even when the form is already loaded, so each return to the card
        // option starts a new idempotency key.
        if (_ccFormLoaded) return;

        Msgs.Clear();
        try
        {
            // make sure we have the right file
            var jsFile = AppSettings.Square.SquareEnvironment == "sandbox" ? "https://sandbox.web.squarecdn.com/v1/square.js" : "https://web.squarecdn.com/v1/square.js";
            await JS.InvokeAsync<IJSObjectReference>("import", jsFile);

            _squareJs = await JS.InvokeAsync<IJSObjectReference>("import", "/js/simple-pay.js");
            // initialize card payment methods
            _squareCard = await _squareJs.InvokeAsync<IJSObjectReference>("addSquareCardPayment", _elementId, appId,locationId, ccLoadingElement, ccPaymentButton);
            // verify that payment is ready
            _payEnabled = true;               
            // Msgs holds one status line, either Ready or the exception text, so it is cleared
            // before each new entry.
            Msgs.Clear();
            Msgs.Add("Ready");               
            _ccFormLoaded = true;
            StateHasChanged();

        }
        catch (Exception ex)
        {
            Msgs.Clear();
            Msgs.Add($"Exception ({ex.GetType().Name}): {ex.Message}");
            StateHasChanged();            
        }
    }
    
    /// <summary>
    /// Requires SetupSquareCCPayment to have run, since the card token comes from _squareJs and
    /// _squareCard. The payment is charged as Amount plus PaymentFee in cents, and the fee is also
    /// sent on its own.
    /// </summary>
    private async Task ProcessCardPayment()
    {
        if (_paymentModel == null)
            return;

        _mainLoaderText = "Processing Payment...";
        _mainLoaderVisible = true;

        // A new key for every submission, so a retry after an error is a separate request to
        // Square.
        IdemmpotencyKey = Guid.NewGuid().ToString();

        // get token
        var token = await _squareJs.InvokeAsync<string>("getSquareCardToken", _squareCard);

        // create token model from response 
        var tokenModel = new SquarePaymentTokenModel
        {
            Token = token,
            IdempotencyKey = IdemmpotencyKey,
            DogId = _paymentModel.DogId,
            EventId = _paymentModel.EventId,
            EventRegistrationIds = _paymentModel.EventRegistrationIds,
            // calculate amount in cents before sending
            AmountInCents = Convert.ToInt64((_paymentModel.Amount + _paymentModel.PaymentFee) * 100),
            PendingPaymentId = _paymentModel.Id,            
            PaymentFee = _paymentModel.PaymentFee
        };

        //send token response to server
        var result = await PaymentService.CompletePendingPayment(tokenModel);
        var paymentResponse = result.Data;
        if (result.HttpResponseMessage.IsSuccessStatusCode && paymentResponse != null && paymentResponse.IsSuccess)
        {
            _mainLoaderVisible = false;
            // show success modal
            _paymentSuccessMessage = "Your payment was successful and has been applied to your account! Please click the button below to continue.";
            await _successModal.ShowAsync();

        }
        else
        {
            // The error text is built as HTML: a bold heading, then one paragraph for each
            // returned error, each message HTML-encoded so that server text shows as plain text.
            _paymentErrorMessage = "<p class='text-danger fw-bold'>Payment Error:</p>";
            Console.WriteLine(paymentResponse?.Message);
            if (paymentResponse?.Errors != null)
            {
                foreach (var paymentError in paymentResponse.Errors)
                {
                    _paymentErrorMessage += $"<p class='text-danger'>{System.Net.WebUtility.HtmlEncode(paymentError.Message)}</p>";
                }
            }
            _mainLoaderVisible = false;
            await _errorModal.ShowAsync();
        }
    }

    /// <summary>
    /// Only follows CallbackUrl when its absolute form starts with this app's base URI, which keeps
    /// navigation inside the app; otherwise, or with no callback, it goes to the home page.
    /// </summary>
    private async Task ReturnToPreviousPage()
    {
        if (CallbackUrl != null && NavigationManager.ToAbsoluteUri(CallbackUrl).ToString().StartsWith(NavigationManager.BaseUri, StringComparison.OrdinalIgnoreCase))
        {
            // if callback url contains event, then close the event before redirecting back
            if (CallbackUrl.Contains("event"))
            {
                // close event
                var eventId = CallbackUrl.Split("/").Last();
                // For a callback path containing event, the last path segment is taken as the
                // event id; for example events/close/42 closes event 42 before navigating back.
                await EventService.CloseEventAsync(eventId);
            }
            NavigationManager.NavigateTo($"{CallbackUrl}");
        }
        else
        {
            NavigationManager.NavigateTo("/");
        }
    }

    /// <summary>
    /// Only hides the error modal; the page and its loaded payment form stay as they were, so the
    /// user can try again.
    /// </summary>
    private async Task ReloadCheckoutPage()
    {
        await _errorModal.HideAsync();
    }

    /// <summary>
    /// Records a check or bank transfer choice by marking the payment Pending and saving it. If
    /// both flags are set the check wins; if neither is set, the current source type is kept.
    /// </summary>
    private async Task SaveManualPayment()
    {
        if (_paymentModel == null) return;

        // update payment type to check if selected
        if (_sendCheck)
        {
            _paymentModel.PaymentSourceType = PaymentSourceType.Check;
        }
        else if (_manualBankTransfer)
        {
            _paymentModel.PaymentSourceType = PaymentSourceType.BankTransfer;
        }
        
        // set payment status to pending
        _paymentModel.PaymentStatus = PaymentStatus.Pending;

        // update the payment
        var updatePaymentResult = await PaymentService.UpdatePayment(_paymentModel);

        // A success status picks the message that matches the chosen method; with neither flag set
        // the success modal keeps its earlier text.
        if (updatePaymentResult.HttpResponseMessage.IsSuccessStatusCode)
        {

            if (_sendCheck)
            {
                _paymentSuccessMessage = "Your payment method was successfully updated. Please send a check for payment as soon as is convenient. Please click the button below to continue.";
            }
            else if (_manualBankTransfer)
            {
                _paymentSuccessMessage = "Your payment method was successfully updated. Please visit your bank or your bank web site to initiate the manual transfer. Please click the button below to continue.";
            }               
            
            // show success modal
            await _successModal.ShowAsync();
        }
        else
        {
            _paymentErrorMessage = $"There was an error processing your payment. Please try again or contact us for assistance.";
            await _errorModal.ShowAsync();
        }
    }
}
