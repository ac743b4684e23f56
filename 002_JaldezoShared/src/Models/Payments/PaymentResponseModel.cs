/*
 * Reports the outcome of a payment attempt to callers: provider identifiers, amount, currency,
 * status, type and source, a success flag with a message, and a list of errors. AddErrors is the
 * one piece of logic. It turns raw error code strings into PaymentResponseError entries, each
 * pairing a readable code with a user-facing message. PaymentResponseError is only that code and
 * message pair.
 */
using Jaldezo.Shared.Constants.Enums;
using System;
using System.Collections.Generic;

namespace Jaldezo.Shared.Models.Payments
{
    public class PaymentResponseModel
    {
        public string? PaymentId { get; set; }

        public decimal? Amount { get; set; }

        public string? Currency { get; set; }

        public PaymentStatus? Status { get; set; }

        public PaymentType? Type { get; set; }

        public PaymentSourceType? SourceType { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public string? SquareOrderId { get; set; }

        public string? PaypalPaymentId { get; set; }

        /// <summary>
        /// Stays null until AddErrors first runs, so code reading a response with no errors added
        /// sees null rather than an empty list.
        /// </summary>
        public List<PaymentResponseError> Errors { get; set; }

        /// <summary>
        /// Appends one entry per input string, keeping input order and duplicates, and never clears
        /// entries added by earlier calls; passing a null list makes the foreach throw.
        /// </summary>
        public void AddErrors(List<string> errors)
        {
            if (Errors == null)
                Errors = new List<PaymentResponseError>();

            foreach (var e in errors)
            {
                var errorResponse = new PaymentResponseError();

                // Matching is exact and case-sensitive, so a lower-case "cvv_failure" does not hit
                // the CVV case and falls to the default branch.
                switch (e)
                {
                    case "GENERIC_DECLINE":
                        errorResponse.Code = "Generic Decline";
                        errorResponse.Message = "This payment has been declined. Please click the button below to try again.";
                        break;
                    case "CVV_FAILURE":
                        errorResponse.Code = "CVV Failure";
                        errorResponse.Message = "This payment has been declined. ERROR: CVV Failure. Please click the button below to try again.";
                        break;
                    case "ADDRESS_VERIFICATION_FAILURE":
                        errorResponse.Code = "Address Verification Failure";
                        errorResponse.Message = "This payment has been declined. ERROR: Zip/Postal code mismatch. Please click the button below to try again.";
                        break;
                    case "CARD_EXPIRED":
                        errorResponse.Code = "Card Expired";
                        errorResponse.Message = "This payment has been declined. ERROR: Card expired. Please click the button below to try again.";
                        break;
                    // INVALID_EXPIRATION and INVALID_EXPIRATION_DATE produce the same code and
                    // message.
                    case "INVALID_EXPIRATION":
                        errorResponse.Code = "Invalid Expiration Date";
                        errorResponse.Message = "This payment has been declined. ERROR: Invalid Expiration Date. Please click the button below to try again.";
                        break;
                    case "INVALID_EXPIRATION_DATE":
                        errorResponse.Code = "Invalid Expiration Date";
                        errorResponse.Message = "This payment has been declined. ERROR: Invalid Expiration Date. Please click the button below to try again.";
                        break;
                    // Any unlisted code gets the code Payment Failed and is echoed into the
                    // message; for example, OTHER yields "This payment has been declined. ERROR:
                    // OTHER. Please click the button below to try again."
                    default:
                        errorResponse.Code = $"Payment Failed";
                        errorResponse.Message = $"This payment has been declined. ERROR: {e}. Please click the button below to try again.";
                        break;
                }

                Errors.Add(errorResponse);
            }
        }
    }

    public class PaymentResponseError
    {
        public string? Code { get; set; }

        public string? Message { get; set; }
    }
}
