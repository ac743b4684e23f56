using System.Net;
using System.Text.Json;
using System.Net.Http.Json;
using Jaldezo.Client.Services.Api;

namespace Jaldezo.Client.Extensions;

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// Errors are never thrown to the caller; they are collected into AdditionalErrors or
    /// ModelStateErrors, and the raw response is always attached.
    /// </summary>
    public static async Task<ApiResponse<T>> ToApiResponse<T>(this HttpResponseMessage response)
    {
        var result = new ApiResponse<T>();

        try
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    //special handling of integers.
                    if (response.Content.Headers.ContentType?.MediaType == "text/plain")
                    {
                        var val = await response.Content.ReadAsStringAsync();
                        result.Data = (T)Convert.ChangeType(val, typeof(T));
                    }
                    else
                    {
                        // A JSON parse failure leaves Data at its default instead of reporting an
                        // error.
                        result.Data = await response.Content.ReadFromJsonAsync<T>();
                    }
                }
                catch (JsonException)
                {
                    //Intentionally blank
                }
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest) // 400 bad requests should contain model state errors. If they don't contain model state errors treat them as additional errors
            {
                // Throws if no Content-Type header is present; the outer catch then records that
                // exception's message instead of the body.
                if (response.Content.Headers.ContentType.MediaType == "application/json")
                {
                    var problemJson = await response.Content.ReadFromJsonAsync<JsonElement>();
                    
                    try
                    {
                        // A validation body is expected to be a dictionary of field name to
                        // messages; any other shape falls to the catch.
                        result.ModelStateErrors = JsonSerializer.Deserialize<Dictionary<string, List<string>>>(problemJson.GetRawText());
                    }
                    catch (JsonException)
                    {
                        // We will get into this catch if it is not a model state error. in that case, try to map to a string.
                        var messageString = JsonSerializer.Deserialize<string>(problemJson.GetRawText());
                        await AddResponseToAdditionalErrors(result, null,messageString); 
                        
                    }

                }
                else
                {
                    await AddResponseToAdditionalErrors(result, response); // Clients will always handle additional errors instead of model state errors. So just add the entire response as a message. 
                }
            }

            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                await AddResponseToAdditionalErrors(result, response); // Clients will always handle additional errors instead of model state errors. So just add the entire response as a message. 
            }
            else
            {
                await AddResponseToAdditionalErrors(result, response); // Clients will always handle additional errors instead of model state errors. So just add the entire response as a message. 
            }
              
        }
        catch (Exception ex)
        {
            // Any failure while reading, including a failed nested deserialisation, ends up as a
            // single message.
            await AddResponseToAdditionalErrors(result, null, ex.Message);
        }
        // Set last so it is present even when reading the body failed.
        result.HttpResponseMessage = response;

        return result;
    }

    /// <summary>
    /// A given message is added as is; otherwise the body is read and added only when it is
    /// non-empty.
    /// </summary>
    private static async Task AddResponseToAdditionalErrors<T>(ApiResponse<T> result, HttpResponseMessage response = null,string message=null)
    {
        if (response == null && message != null)
        {
            result.AdditionalErrors.Add(message);
            return;
        }

        // Calling this with both arguments null dereferences a null response.
        var contentAsString = await response.Content.ReadAsStringAsync();
        if (!string.IsNullOrEmpty(contentAsString))
        {
            result.AdditionalErrors.Add(contentAsString);
        }
    }
}
