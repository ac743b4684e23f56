/*
 * Copies server validation onto a Blazor form. For a 400 response with model state errors, each
 * message is attached to its named field. The response's additional errors are always returned for
 * the caller to show.
 */
using System.Net;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Services.Api;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Helpers;

public static class ApiResponseHelper
{
    public static List<string> ProcessServerValidation<T>(EditContext editContext, ApiResponse<T> response)
    {
        // Process any Model State errors
        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.BadRequest
            && response.ModelStateErrors !=null
            && response.ModelStateErrors.Any())
        {
            var messageStore = new ValidationMessageStore(editContext);

            foreach (var error in response.ModelStateErrors)
            {
                error.Value.ForEach(x => messageStore.Add(editContext.Field(error.Key), x));
            }

            // Server messages clear on the next validation request, or per field once that field
            // is edited.
            editContext.OnValidationRequested += (s, e) => messageStore.Clear();
            editContext.OnFieldChanged += (s, e) => messageStore.Clear(e.FieldIdentifier);
            editContext.NotifyValidationStateChanged();
        }

        return response.AdditionalErrors;
    }
}
