/*
 * Shows a modal dialog that refunds one payment, either in full or in part, through PayPal or
 * Square. A caller first lets the component render so the HxModal reference is captured, then
 * calls Show with a payment; Show resets all form state and opens the dialog. The admin picks Full
 * or Partial, optionally enters a reason, and clicks Refund. RefundPayment then builds a
 * provider-specific request, calls PaymentService and either switches the body to a success view
 * and raises PaymentRefunded, or shows an error alert. All rendering is done by hand in
 * BuildRenderTree and its helper methods, which read the private fields that the event handlers
 * change.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Payments;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Jaldezo.Client.Components.Payments
{
    /// <summary>
    /// Makes the component run interactively in WebAssembly with prerendering turned off, using the
    /// private attribute class nested at the end of this class.
    /// </summary>
    [RefundPaymentModal.WebAssemblyWithoutPrerenderingAttribute]
    public class RefundPaymentModal : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture in RenderModal; Show needs it, so the component must have
        /// rendered once before Show is called.
        /// </summary>
        private HxModal _modal;
        /// <summary>
        /// While true, the loader container in RenderBody is visible over the form.
        /// </summary>
        bool _refundProcessing = false;
        /// <summary>
        /// Chooses which view RenderBody draws: the success view when true, the refund form
        /// otherwise.
        /// </summary>
        bool _refundSuccess = false;
        /// <summary>
        /// Null means no alert; any non-null value is shown in a danger alert above the buttons.
        /// </summary>
        string? _refundError;
        [Inject]
        private PaymentService PaymentService { get; set; }
        /// <summary>
        /// Raised after a refund returns 200 OK so the parent can reload its data; the modal stays
        /// open on the success view.
        /// </summary>
        [Parameter]
        public EventCallback PaymentRefunded { get; set; }
        /// <summary>
        /// Stays null until Show is called; RenderBody draws nothing while it is null.
        /// </summary>
        private PaymentViewModel _payment;

        /// <summary>
        /// Every form field is reset before the payment is assigned and the modal opens, so values
        /// from an earlier payment never carry over into the next one.
        /// </summary>
        public async Task Show(PaymentViewModel payment)
        {
            _refundProcessing = false;
            _refundSuccess = false;
            _refundError = null;
            _refundReason = string.Empty;
            _showReasonToMember = false;
            _partialRefund = false;
            _fullRefundButtonColor = ThemeColor.Primary;
            _partialRefundButtonColor = ThemeColor.Secondary;
            _partialRefundAmount = 0;
            _partialRefundError = null;
            _refundButtonEnabled = true;

            _payment = payment;
            await _modal.ShowAsync();
        }

        string _refundReason = "";
        /// <summary>
        /// Kept as a field only for the Square branch of RefundPayment; it is rebuilt on each
        /// attempt.
        /// </summary>
        SquareRefundRequestModel? _squareRefundRequestModel = null;
        bool _showReasonToMember = false;
        bool _partialRefund = false;
        ThemeColor _fullRefundButtonColor = ThemeColor.Primary;
        ThemeColor _partialRefundButtonColor = ThemeColor.Secondary;
        /// <summary>
        /// Only sent as the amount when _partialRefund is true; otherwise the server receives it
        /// but refunds the full amount.
        /// </summary>
        decimal _partialRefundAmount = 0;
        private async Task FullRefundClicked()
        {
            // Returning to a full refund leaves _partialRefundAmount as the partial input left it,
            // but clears _partialRefundError and re-enables the Refund button. _partialRefund = false
            // is what tells the server to ignore PartialAmount.
            _partialRefund = false;
            _partialRefundError = null;
            _refundButtonEnabled = true;
            _fullRefundButtonColor = ThemeColor.Primary;
            _partialRefundButtonColor = ThemeColor.Secondary;
        }
        /// <summary>
        /// Prefills the input with the full refundable amount, or 0 when that is null, so the
        /// starting value passes the check in CheckRefundAmount. For example, a payment with 80
        /// refundable opens the input at 80. Unlike the setter, this does not run the check, so the
        /// error text and the button state stay as they were.
        /// </summary>
        private async Task PartialRefundClicked()
        {
            _partialRefund = true;
            _partialRefundAmount = _payment.RefundableAmount ?? 0;
            _fullRefundButtonColor = ThemeColor.Secondary;
            _partialRefundButtonColor = ThemeColor.Primary;
        }
        /// <summary>
        /// Null means there is no amount error to show; CheckRefundAmount sets it from the entered
        /// amount.
        /// </summary>
        string _partialRefundError = "Partial refund cannot exceed initial payment amount.";
        /// <summary>
        /// Bound to the number input in RenderRefundForm, so every edit goes through this setter
        /// and is checked at once.
        /// </summary>
        public decimal PartialRefundAmount
        {
            get { return _partialRefundAmount; }
            set
            {
                _partialRefundAmount = value;
                CheckRefundAmount();
            }
        }

        /// <summary>
        /// Passed to the Refund button's Enabled parameter; it is only turned off by an amount that
        /// fails the check.
        /// </summary>
        bool _refundButtonEnabled = true;
        /// <summary>
        /// With RefundableAmount 50, an entry of 60 sets the message, with 50 formatted in the
        /// current culture's currency format, and disables Refund. An entry of 50 or less clears
        /// the message and enables it. If RefundableAmount is null, both lifted comparisons are
        /// false: no message is shown, but the button is disabled.
        /// </summary>
        private async Task CheckRefundAmount()
        {
            _partialRefundError = _partialRefundAmount > _payment.RefundableAmount ? "Partial refund cannot exceed initial payment amount of " + (_payment.RefundableAmount?.ToString("C")) + "." : null;
            _refundButtonEnabled = _partialRefundAmount <= _payment.RefundableAmount;
            // Asks for a re-render so the error text and the button state match the new amount.
            StateHasChanged();
        }
        /// <summary>
        /// Runs from the Refund button. Any payment source other than PayPal, SquareCC or
        /// SquareBankAccount matches neither branch, so the loader just turns off and the form
        /// stays as it was, with no error.
        /// </summary>
        public async Task RefundPayment()
        {
            if (_payment == null)
            {
                return;
            }

            // _refundError is not cleared here, so a message from an earlier failed attempt stays
            // visible until a new result replaces it.
            _refundProcessing = true;
            _refundSuccess = false;

            try
            {
                if (_payment.PaymentSourceType == PaymentSourceType.PayPal)
                {
                    // PayPal refunds are identified by the capture id as well as the payment id.
                    var refundResponse = await PaymentService.RefundPaypalPayment(new PaypalRefundRequestModel()
                    {
                        CaptureId = _payment.PaypalCaptureId,
                        PaymentId = _payment.Id,
                        Reason = _refundReason,
                        ShowReasonToMember = _showReasonToMember,
                        IsPartialRefund = _partialRefund,
                        PartialAmount = _partialRefundAmount
                    });

                    // Only an exact 200 OK counts as success; any other status, including other
                    // 2xx codes, goes to the error branch.
                    if (refundResponse.HttpResponseMessage.StatusCode is System.Net.HttpStatusCode.OK)
                    {
                        _refundSuccess = true;
                        // The success flag is set before the callback, so the success view shows
                        // even if the parent re-renders during the callback.
                        await PaymentRefunded.InvokeAsync();
                    }
                    else
                    {
                        // A non-OK response carries no Data: the server's reason is in AdditionalErrors.
                        _refundError = string.Join(" ", refundResponse.AdditionalErrors);
                    }
                }
                else if (_payment.PaymentSourceType == PaymentSourceType.SquareCC || _payment.PaymentSourceType == PaymentSourceType.SquareBankAccount)
                {
                    // Square refunds need no capture id; the payment id is enough. Card and bank
                    // account payments share the same request.
                    _squareRefundRequestModel = new SquareRefundRequestModel()
                    {
                        PaymentId = _payment.Id,
                        Reason = _refundReason,
                        ShowReasonToMember = _showReasonToMember,
                        IsPartialRefund = _partialRefund,
                        PartialAmount = _partialRefundAmount
                    };

                    var response = await PaymentService.RefundSquarePayment(_squareRefundRequestModel);

                    if (response.HttpResponseMessage.StatusCode is System.Net.HttpStatusCode.OK)
                    {
                        _refundSuccess = true;
                        await PaymentRefunded.InvokeAsync();
                    }
                    else
                    {
                        _refundError = string.Join(" ", response.AdditionalErrors);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a failed request, is turned into one generic message. The admin can then retry from the same form.
                _refundError = "An error occurred while processing the refund. Please try again later.";
            }
            finally
            {
                // Hides the loader on success, on failure and on exception alike.
                _refundProcessing = false;
            }

        }

        [Inject]
        NavigationManager NavigationManager { get; set; } = default!;

        /// <summary>
        /// The modal is hosted as the ChildContent of TelerikLayout.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLayout>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)RenderModal);
            builder.CloseComponent();
        }

        /// <summary>
        /// The static backdrop, the disabled Escape key and the hidden close button mean that only
        /// the Cancel and Close buttons can dismiss the dialog.
        /// </summary>
        private void RenderModal(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxModal>(0);
            builder.AddComponentParameter(1, "Centered", true);
            builder.AddComponentParameter(2, "ShowCloseButton", false);
            builder.AddComponentParameter(3, "Backdrop", ModalBackdrop.Static);
            builder.AddComponentParameter(4, "CloseOnEscape", false);
            builder.AddComponentParameter(5, "BodyTemplate", (RenderFragment)RenderBody);
            // Assigns _modal after each render, which Show and the Cancel and Close buttons depend
            // on.
            builder.AddComponentReferenceCapture(6, value => _modal = (HxModal)value);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            if (_payment == null)
            {
                return;
            }

            // The loader sits above the body content and is shown by its Visible parameter, not by
            // removing the form, so the form keeps its state during the request.
            builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(0);
            builder.AddComponentParameter(1, "Visible", _refundProcessing);
            builder.AddComponentParameter(2, "Template", (RenderFragment)RenderLoader);
            builder.CloseComponent();

            // The region gives the success view and the form their own sequence numbering, so both
            // can start at 0 without clashing with the loader's sequence numbers.
            builder.OpenRegion(3);
            if (_refundSuccess)
            {
                RenderSuccess(builder);
            }
            else
            {
                RenderRefundForm(builder);
            }
            builder.CloseRegion();
        }

        private void RenderLoader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "text-align: center;");
            builder.AddAttribute(2, "class", "w-100");
            builder.OpenComponent<HxSpinner>(3);
            builder.AddComponentParameter(4, "Color", ThemeColor.Primary);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Drawn instead of the form once a refund succeeds; a new Show call resets the flag and
        /// brings the form back.
        /// </summary>
        private void RenderSuccess(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "text-align: center; maring-top: 20px;");
            builder.AddMarkupContent(2, "<h5 class=\"fw-bold text-success\">REFUND SUCCESSFUL</h5>");
            builder.AddMarkupContent(3, "<div style=\"text-align: center;\"><img src=\"/images/green-check-large.png\" alt=\"success\"></div>");
            builder.AddMarkupContent(4, "<p>This payment was refunded successfully. Depending on the original payment method, please allow 5-10 business days for the refund to be reflected on the original payment account. Please click the button below to close this window.</p>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "style", "text-align: center;");
            builder.OpenComponent<HxButton>(7);
            builder.AddComponentParameter(8, "Color", ThemeColor.Success);
            builder.AddComponentParameter(9, "Text", "Close");
            // Only hides the modal; the success state remains until the next Show.
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _modal.HideAsync()));
            builder.AddComponentParameter(11, "Size", ButtonSize.Small);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The colours set by FullRefundClicked and PartialRefundClicked mark the active mode, with
        /// Primary for the selected one and Secondary for the other.
        /// </summary>
        private void RenderRefundTypeButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxButton>(0);
            builder.AddComponentParameter(1, "Text", "Full Refund");
            builder.AddComponentParameter(2, "Color", _fullRefundButtonColor);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, FullRefundClicked));
            builder.AddComponentParameter(4, "Size", ButtonSize.Small);
            builder.CloseComponent();

            builder.OpenComponent<HxButton>(5);
            builder.AddComponentParameter(6, "Text", "Partial Refund");
            builder.AddComponentParameter(7, "Color", _partialRefundButtonColor);
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PartialRefundClicked));
            builder.AddComponentParameter(9, "Size", ButtonSize.Small);
            builder.CloseComponent();
        }

        private void RenderRefundForm(RenderTreeBuilder builder)
        {
            // May be null; in full mode the amount span is then empty.
            var refundableAmount = _payment.RefundableAmount;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "text-align: center; margin-top: 20px;");
            builder.OpenComponent<HxButtonGroup>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderRefundTypeButtons);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "style", "text-align: center; margin-top: 20px;");
            builder.AddAttribute(6, "class", "mb-2");
            builder.AddMarkupContent(7, "<h5 class=\"mb-2\">Are you sure you wish to refund this payment?</h5>");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "style", "min-height: 80px;");
            builder.AddMarkupContent(10, "<div class=\"row\"><div class=\"col-3\"></div><div class=\"col-6\"><label class=\"h5 text-muted\">Refund Amount</label></div><div class=\"col-3\"></div></div>");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "row");
            builder.AddMarkupContent(13, "<div class=\"col-4\"></div>");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col-4");
            // Partial mode shows an editable amount, while full mode shows only the refundable
            // amount as text.
            if (_partialRefund)
            {
                builder.OpenComponent<HxInputNumber<decimal>>(16);
                // Binding through the PartialRefundAmount property, not the field, is what makes
                // each edit run CheckRefundAmount.
                builder.AddComponentParameter(17, "Value", PartialRefundAmount);
                builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => { PartialRefundAmount = value; }));
                builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<decimal>>)(() => PartialRefundAmount));
                builder.AddComponentParameter(20, "InputCssClass", "w-100 text-center fw-bold text-primary");
                // Limits the input to two decimal places, matching currency amounts.
                builder.AddComponentParameter(21, "Decimals", (int?)2);
                builder.AddComponentParameter(22, "style", "width: 100px; font-size: 1.4em;");
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(23, "span");
                builder.AddAttribute(24, "class", "fw-bold text-primary");
                builder.AddAttribute(25, "style", "font-size: 1.4em");
                builder.AddContent(26, refundableAmount?.ToString("C"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(27, "<div class=\"col-4\"></div>");
            builder.CloseElement();

            // Switching back to full mode resets the partial error text to null. Show also resets
            // it to null when the modal opens.
            if (_partialRefundError != null)
            {
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "row");
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "col text-center");
                builder.OpenElement(32, "p");
                builder.AddAttribute(33, "class", "text-danger small");
                builder.AddContent(34, _partialRefundError);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Only the last four digits are shown, with a fixed mask in front; PayPal payments get
            // no account line.
            if (_payment.PaymentSourceType == PaymentSourceType.SquareCC)
            {
                builder.OpenElement(35, "p");
                builder.AddContent(36, "Card: ");
                builder.OpenElement(37, "span");
                builder.AddAttribute(38, "class", "fw-bold");
                builder.AddContent(39, "xxxx-xxxx-xxxx-" + _payment.SquareCCLastFour);
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (_payment.PaymentSourceType == PaymentSourceType.SquareBankAccount)
            {
                builder.OpenElement(40, "p");
                builder.AddContent(41, "Bank Account: ");
                builder.OpenElement(42, "span");
                builder.AddAttribute(43, "class", "fw-bold");
                builder.AddContent(44, "xxxx-" + _payment.SquareBankAccountLastFour);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "style", "padding: 10px;");
            builder.OpenComponent<HxInputTextArea>(47);
            builder.AddComponentParameter(48, "rows", "2");
            builder.AddComponentParameter(49, "Label", "Refund reason (optional)");
            builder.AddComponentParameter(50, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(51, "Value", _refundReason);
            // The reason is stored as typed, with no length limit or trimming; an empty reason is
            // sent as is.
            builder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { _refundReason = value; }));
            builder.AddComponentParameter(53, "ValueExpression", (Expression<Func<string>>)(() => _refundReason));
            builder.CloseComponent();
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "style", "margin-top: 10px;");
            builder.OpenComponent<HxSwitch>(56);
            builder.AddComponentParameter(57, "Text", "Include reason in refund email");
            builder.AddComponentParameter(58, "TextCssClass", "small text-muted");
            builder.AddComponentParameter(59, "Value", _showReasonToMember);
            // Maps to ShowReasonToMember in both request types.
            builder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { _showReasonToMember = value; }));
            builder.AddComponentParameter(61, "ValueExpression", (Expression<Func<bool>>)(() => _showReasonToMember));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Shows the most recent failure; because RefundPayment does not clear it, it stays
            // visible during a retry until a new result arrives.
            if (_refundError != null)
            {
                builder.OpenComponent<HxAlert>(62);
                builder.AddComponentParameter(63, "Color", ThemeColor.Danger);
                builder.AddComponentParameter(64, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.OpenElement(0, "span");
                    alert.AddContent(1, _refundError);
                    alert.CloseElement();
                }));
                builder.CloseComponent();
            }

            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "style", "text-align: center;");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "row");

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "col-6");
            builder.OpenComponent<HxButton>(71);
            builder.AddComponentParameter(72, "CssClass", "w-100");
            builder.AddComponentParameter(73, "Color", ThemeColor.Secondary);
            builder.AddComponentParameter(74, "Text", "Cancel");
            builder.AddComponentParameter(75, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _modal.HideAsync()));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "col-6");
            builder.OpenComponent<HxButton>(78);
            builder.AddComponentParameter(79, "CssClass", "w-100");
            builder.AddComponentParameter(80, "Color", ThemeColor.Primary);
            // Driven only by the amount check; it is not turned off while a request is in
            // progress.
            builder.AddComponentParameter(81, "Enabled", _refundButtonEnabled);
            builder.AddComponentParameter(82, "Text", _partialRefund ? "Partially Refund" : "Refund");
            builder.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RefundPayment));
            // The button's own spinner is off because the loader container over the body shows
            // progress instead.
            builder.AddComponentParameter(84, "Spinner", false);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private sealed class WebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Builds a WebAssembly interactive mode with prerendering disabled each time Mode is
            /// read.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
        }
    }
}
