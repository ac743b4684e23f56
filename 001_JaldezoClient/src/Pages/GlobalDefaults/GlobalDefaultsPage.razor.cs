/*
 * Admin page that loads the global default settings into an edit model when the page is
 * initialized and saves them back through the injected service on submit. A null result from the
 * service becomes a fresh empty model, both at load and when reloading after a successful save. A
 * failed save turns the server response into extra error messages, while _saving is set around the
 * update call.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.GlobalDefaults;
using Jaldezo.Shared.Models.GlobalDefaults;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;

namespace Jaldezo.Client.Pages.GlobalDefaults;

[Route("/administration/globalDefaults")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class GlobalDefaultsPage
{
  /// <summary>
  /// Replaced with a new instance on each load rather than updated in place.
  /// </summary>
  private GlobalDefaultEditModel GlobalDefaultEditModel { get; set; } = new();
  private List<string> _additionalErrors = new();
  private bool _saving = false;

  [Inject]
  private GlobalDefaultsService GlobalDefaultsService { get; set; } = default!;
  [Inject]
  protected IHxMessengerService MessengerService { get; set; } = default!;

  protected override async Task OnInitializedAsync()
  {
    _additionalErrors.Clear();

    // Get/Create the global defaults settings
    GlobalDefaultEditModel = await GlobalDefaultsService.GetGlobalDefaultsAsync() ?? new GlobalDefaultEditModel();

    StateHasChanged();
  }

  /// <summary>
  /// Validate the form and save.
  /// </summary>
  private async Task OnValidSubmit(EditContext context)
  {
    _saving = true;
    _additionalErrors.Clear();

    // Validate the inputs
    if (!context.Validate())
    {
      return;
    }

    var response = await GlobalDefaultsService.UpdateGlobalDefaultsAsync(GlobalDefaultEditModel);

    // On success the model is fetched again, so the form shows the values as stored on the server.
    if (response.HttpResponseMessage.IsSuccessStatusCode)
    {
      MessengerService.AddInformation("Global Defaults updated successfully.");
      // Reload the data
      GlobalDefaultEditModel = await GlobalDefaultsService.GetGlobalDefaultsAsync() ?? new GlobalDefaultEditModel();
    }
    else
    {
      // The list returned for the failed response replaces the one cleared at the start of the
      // submit.
      _additionalErrors = ApiResponseHelper.ProcessServerValidation(context, response);
    }


    _saving = false;
  }
}
