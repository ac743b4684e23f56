/*
 * Client for the Payments API, covering Square and PayPal completion and refunds, pending
 * payments, the payments grid with its Excel export, and the selector lists. Most writes and
 * single-item reads convert the reply with ToApiResponse. The grid and export throw unless the
 * status is exactly 200. The selector methods read the body without checking the status.
 * GetPayment, GetDogRegistrationPendingPaymentId and CompletePaypalPayment put their id in the URL
 * path, not the query string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Payments;

namespace Jaldezo.Client.Services.Api.Payments
{
    public class PaymentService
    {
        private readonly HttpClient _client;

        public PaymentService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Posts the Square token model. The result is typed as PaymentResponseModel, not a plain
        /// string like most other writes here.
        /// </summary>
        public async Task<ApiResponse<PaymentResponseModel>> CompletePendingPayment(
            SquarePaymentTokenModel tokenModel)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/CompletePendingPayment", tokenModel);
            return await response.ToApiResponse<PaymentResponseModel>();
        }

        public async Task<ApiResponse<string>> RefundSquarePayment(SquareRefundRequestModel refundRequestModel)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/RefundSquarePayment", refundRequestModel);
            return await response.ToApiResponse<string>();
        }

        public async Task<TelerikDataEnvelope<PaymentViewModel>> GetGrid(PaymentsFilterModel filter)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/GetGrid", filter);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<PaymentViewModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        /// <summary>
        /// System.Text.Json reads a byte[] from a base64 JSON string. The server must therefore
        /// send the file as a base64 string, not as raw bytes. Any status other than 200 throws.
        /// </summary>
        public async Task<byte[]> GetGridExcelData(PaymentsFilterModel filter)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/GetGridExcelData", filter);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<byte[]>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<ApiResponse<PaymentViewModel>> GetPayment(string paymentId)
        {
            // GetAsync does not throw on error statuses. The status handling is left to
            // ToApiResponse.
            var response = await _client.GetAsync($"api/Payments/GetPayment/{paymentId}");
            return await response.ToApiResponse<PaymentViewModel>();
        }

        public async Task<ApiResponse<string>> CreatePendingPayment(CreatePendingPaymentModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/CreatePendingPayment", model);
            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// The dogId becomes a path segment, and the string result is read through ToApiResponse.
        /// </summary>
        public async Task<ApiResponse<string>> GetDogRegistrationPendingPaymentId(string dogId)
        {
            var response = await _client.GetAsync($"api/Payments/GetDogRegistrationPendingPaymentId/{dogId}");
            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> UpdatePayment(PaymentViewModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/UpdatePayment", model);
            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// The paymentId goes in the route and the PayPal response model in the body. Both are
        /// needed on every call.
        /// </summary>
        public async Task<ApiResponse<string>> CompletePaypalPayment(PaypalResponseModel model, string paymentId)
        {
            var response = await _client.PostAsJsonAsync($"api/Payments/CompletePaypalPayment/{paymentId}", model);
            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<PaypalRefundResponseModel>> RefundPaypalPayment(
            PaypalRefundRequestModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Payments/RefundPaypalPayment", model);
            return await response.ToApiResponse<PaypalRefundResponseModel>();
        }

        /// <summary>
        /// There is no status check. An error reply whose body is empty or not a JSON array makes
        /// ReadFromJsonAsync throw.
        /// </summary>
        public async Task<List<DropdownItem>> GetSourceTypeSelectors()
        {
            var response = await _client.GetAsync($"api/Payments/GetSourceTypeSelectors");
            return await response.Content.ReadFromJsonAsync<List<DropdownItem>>();
        }

        public async Task<List<DropdownItem>> GetPaymentTypeSelectors()
        {
            // Same unchecked read as GetSourceTypeSelectors.
            var response = await _client.GetAsync($"api/Payments/GetPaymentTypeSelectors");
            return await response.Content.ReadFromJsonAsync<List<DropdownItem>>();
        }

        public async Task<List<DropdownItem>> GetPaymentStatusSelectors()
        {
            // Same unchecked read as the other selector methods.
            var response = await _client.GetAsync($"api/Payments/GetPaymentStatusSelectors");
            return await response.Content.ReadFromJsonAsync<List<DropdownItem>>();
        }
    }
}
