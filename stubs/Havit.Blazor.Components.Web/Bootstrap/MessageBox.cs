// Stand-in for Havit.Blazor (not served by any registry here): the message box service; HxMessageBoxHost shows each request and answers with the button clicked.
namespace Havit.Blazor.Components.Web.Bootstrap;

public class MessageBoxRequest
{
    public string Title { get; set; }
    public string Text { get; set; }
    public MessageBoxButtons Buttons { get; set; } = MessageBoxButtons.Ok;
    public MessageBoxButtons? PrimaryButton { get; set; }
    public string CustomButtonText { get; set; }
}

public interface IHxMessageBoxService
{
    Task<MessageBoxButtons> ShowAsync(MessageBoxRequest request);
}

public static class MessageBoxServiceExtensions
{
    public static Task<MessageBoxButtons> ShowAsync(this IHxMessageBoxService service, string title, string text,
        MessageBoxButtons buttons = MessageBoxButtons.Ok, MessageBoxButtons? primaryButton = null, string customButtonText = null)
        => service.ShowAsync(new MessageBoxRequest { Title = title, Text = text, Buttons = buttons, PrimaryButton = primaryButton, CustomButtonText = customButtonText });

    /// <summary>Asks with OK and Cancel; true when OK was clicked.</summary>
    public static async Task<bool> ConfirmAsync(this IHxMessageBoxService service, string title, string text)
        => await service.ShowAsync(title, text, MessageBoxButtons.OkCancel) == MessageBoxButtons.Ok;
}

internal class HxMessageBoxService : IHxMessageBoxService
{
    /// <summary>Set by the HxMessageBoxHost that shows the requests.</summary>
    internal Func<MessageBoxRequest, Task<MessageBoxButtons>> Host { get; set; }

    public Task<MessageBoxButtons> ShowAsync(MessageBoxRequest request)
        => Host?.Invoke(request) ?? throw new InvalidOperationException("No HxMessageBoxHost is rendered to show the message box.");
}
