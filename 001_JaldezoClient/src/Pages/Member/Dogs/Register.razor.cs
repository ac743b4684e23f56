/*
 * Registers a dog for a signed-in member. On start it loads the breed dropdown and builds the
 * form's EditContext. On save it validates the form, sends the model to DogService, then creates a
 * pending payment for the new dog and sends the browser to the checkout route with an encoded
 * return address. Failures either mark the owner email as invalid or show a messenger error. The
 * Square fields at the end hold per-instance card-element state.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Config.Settings;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Payments;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Square;

namespace Jaldezo.Client.Pages.Member.Dogs;

[Authorize]
[Microsoft.AspNetCore.Components.Layout(typeof(MainLayout))]
public partial class Register {
    [Inject]
    private ClientAppSettings? appSettings { get; set; }
    
    [Inject]
    private PaymentService? PaymentService { get; set; }
    
    [Inject]
    private DogService? DogService { get; set; }
    
    [Inject]
    private BreedService? BreedService { get; set; } 
    
    [Inject]
    private NavigationManager? NavigationManager { get; set; }
    
    [Inject]
    private IHxMessengerService? MessengerService { get; set; } 
    
    [Inject]
    private IHxMessageBoxService? MessageBoxService { get; set; }
    
    [Inject]
    private ClientAppSettings? AppSettings { get; set; } 

    private IEnumerable<DropdownItem>? _breeds;
    
    private HxModal? _infoModal;
    
    private DogRegistrationModel _editModel { get; set; } = new();
    
    private EditContext? _editContext;
    
    /// <summary>
    /// Breeds load first. The EditContext then wraps the same _editModel instance that
    /// SaveRegistration validates and sends.
    /// </summary>
    protected override async Task OnInitializedAsync() {
        await LoadSelectors();

        _editContext = new EditContext(_editModel!);
    }

    private async Task LoadSelectors()
    {
        _breeds = await BreedService!.GetDropdownAsync();
    }

    /// <summary>
    /// Name and Value are the same single letter, so the shown letter is the value that is stored.
    /// </summary>
    private List<DropdownItem> Sexes { get; set; } = new List<DropdownItem>
    {
        new DropdownItem
        {
            Name = "M",
            Value = "M"
        },
        new DropdownItem
        {
            Name = "F",
            Value = "F"
        },
    };

    private decimal _registrationFee = 35m;

    /// <summary>
    /// Set only by a 400 "Invalid owner" reply. It is cleared after each successful validation, so
    /// a retry starts without the old flag.
    /// </summary>
    private bool _invalidOwnerEmail = false;
    
    private async Task SaveRegistration()
    {
        if (_editModel == null)
        {
            return;
        }
        
        // Needs OnInitializedAsync to have finished; a null _editContext throws here.
        if (!_editContext!.Validate())
        {
            return;
        }
        _invalidOwnerEmail = false;
        
        var response = await DogService!.Register(_editModel);

        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
        {
            // On OK, Data is the new dog's id. It is kept on the model and becomes the payment's
            // DogId.
            _editModel.Id = response.Data!;

            var paymentModel = new CreatePendingPaymentModel
            {
                Amount = 35m, 
                DogId = response.Data!, 
                PaymentType = PaymentType.DogRegistration
            };
            var paymentResponse = await PaymentService!.CreatePendingPayment(paymentModel);
            if (paymentResponse.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
            {
                var paymentId = paymentResponse.Data!;
                var returnUrl = NavigationManager!.BaseUri + "member/dogs";
                // Base64url keeps the slashes and colon of, say, BaseUri plus "member/dogs" inside
                // one path segment. The forceLoad argument makes the checkout a full page load.
                var b64 = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(returnUrl));
                
                NavigationManager!.NavigateTo($"/checkout/{paymentId}/{b64}", true);
            }
            else
            {
                MessengerService!.AddError("Error creating payment");
            }
        }
        else if (response.HttpResponseMessage.StatusCode == HttpStatusCode.BadRequest && response.HttpResponseMessage.Content.ReadAsStringAsync().Result == "Invalid owner")
        {
            _invalidOwnerEmail = true;
        }
        else
        {
            MessengerService!.AddError("Error registering dog");
        }
    }

    // SQUARE
    private readonly Square.Environment _environment = Square.Environment.Sandbox;
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, so each component instance gets a
    /// distinct element id.
    /// </summary>
    private readonly string _elementId = "SquareCardPayment" + Guid.NewGuid().ToString("N");
    
    private SquareClient? client;
    
    public List<string> Msgs { get; set; } = new List<string>() { "Loading...." };

    public long Amount { get; set; } = 99;
    string _message = "";
    
    Microsoft.JSInterop.IJSObjectReference? _squareJs;
    Microsoft.JSInterop.IJSObjectReference? _squareCard;

    bool _payEnabled = false;

    private bool WindowVisible;
}
