// Stand-in for Append.Blazor.WebShare (not served by any registry here): the browser's share sheet, which is not available here.
namespace Append.Blazor.WebShare;

/// <summary>
/// The code only imports this namespace; nothing from it is called. Sharing is reported as not supported.
/// </summary>
public interface IWebShareService
{
    Task<bool> IsSupportedAsync() => Task.FromResult(false);
}
