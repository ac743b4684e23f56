// Stand-in for the Square web payments card form (browser-side billing, not rebuilt): loads no outside script and takes no card.
// The form says card entry is not available; "Pay with Card" sends a token that names no card, which the server's billing stand-in declines.

export async function addSquareCardPayment(elementId, appId, locationId, loadingElementId, buttonId) {
    const loader = document.getElementById(loadingElementId);
    if (loader) loader.style.display = 'none';
    const form = document.getElementById(elementId);
    if (form) form.textContent = 'Card entry is not available: no card can be charged here.';
    const button = document.getElementById(buttonId);
    if (button) button.style.visibility = 'visible';
    return { available: false };
}

export async function getSquareCardToken(card) {
    return 'no-card';
}
