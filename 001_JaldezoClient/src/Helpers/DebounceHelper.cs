namespace Jaldezo.Client.Helpers;

// Helper class to enable search delay: waits for the provided delay duration before triggering an action
// For more info visit: https://docs.telerik.com/blazor-ui/common-features/debounce 

public class DebounceHelper : IDisposable
{
    private CancellationTokenSource _tokenSource = new CancellationTokenSource();

    /// <summary>
    /// Returns true when the caller should skip the request; empty text returns false straight away
    /// so clearing searches at once.
    /// </summary>
    public async Task<bool> DebounceAsync(string searchText, int minimumChars = 0, int debounceDelay = 300)
    {
        // Search for text and wait for the delay to pass before triggering the action
        if (!string.IsNullOrEmpty(searchText))
        {
            if (searchText.Length < minimumChars)
            {
                return true;
            }

            // Cancelling the previous token wakes any earlier waiting call, which then returns
            // true and is dropped.
            _tokenSource.Cancel();
            _tokenSource.Dispose(); 
            _tokenSource = new CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;

            try
            {
                // Only the last call within 300ms completes its delay and returns false.
                await Task.Delay(debounceDelay, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return true;
            }

            // If minimum chars are not available in the textbox return to avoid the request
            if (searchText.Length < minimumChars)
            {
                return true; 
            }
        }

        return false;
    }

    // Cleanup resources
    public void Dispose()
    {
        try
        {
            _tokenSource.Dispose();
        }
        catch
        {
            // Intentionally empty
        }
    }
}
