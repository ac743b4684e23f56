// Stand-in for the PayPal buttons (browser-side billing, not rebuilt): loads no outside script and approves no payment.
// The button hands the page a PayPal result that approves nothing; the server's billing stand-in declines it.

export async function addPaypalPayment(amount, description, paymentId, dotNetRef, completedMethod, errorMethod) {
    const container = document.getElementById('paypal-button-container');
    if (!container) return;
    container.innerHTML = '';
    const button = document.createElement('button');
    button.type = 'button';
    button.className = 'btn btn-warning w-50';
    button.textContent = 'Pay with PayPal';
    button.onclick = () => dotNetRef.invokeMethodAsync(completedMethod, JSON.stringify({ id: null, status: 'NOT_APPROVED' }));
    container.appendChild(button);
}
