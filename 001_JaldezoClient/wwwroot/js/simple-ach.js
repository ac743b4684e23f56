// Stand-in for the Square web payments ACH form (browser-side billing, not rebuilt): loads no outside script and links no bank account.
// "Pay with Bank Account" hands the page a token that names no bank account, which the server's billing stand-in declines.

export async function addSquareAchPayment(appId, locationId, transactionId, idempotencyKey, redirectUri, amountInCents, dotNetRef, methodName) {
    const button = document.getElementById('ach-button');
    if (!button) return;
    button.onclick = () => dotNetRef.invokeMethodAsync(methodName, 'no-bank-account', idempotencyKey);
}
