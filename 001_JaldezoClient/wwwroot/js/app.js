// The global functions the client calls by name through IJSRuntime.
window.BlazorPWA = {
    isPWAInstalled: () => window.matchMedia('(display-mode: standalone)').matches,
    installPWA: () => { }
};

// Starts the browser download of a stored file under its original name.
window.DownloadFile = (fileName, url) => {
    const a = document.createElement('a');
    a.href = url;
    a.download = fileName || '';
    document.body.appendChild(a);
    a.click();
    a.remove();
};

window.scrollToRow = selector => document.querySelector(selector)?.scrollIntoView({ behavior: 'smooth', block: 'center' });
window.printPage = () => window.print();
window.openWindow = url => window.open(url, '_blank');
window.copyText = text => navigator.clipboard?.writeText(text);
// No outside service is asked for the address: the client records none.
window.getIpAddress = () => '';
// Error reporting is not sent anywhere from the browser.
window.load = () => { };
