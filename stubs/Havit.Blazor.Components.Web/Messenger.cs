// Stand-in for Havit.Blazor (not served by any registry here): the messenger service that collects toasts for HxMessenger.
namespace Havit.Blazor.Components.Web;

public class MessengerMessage
{
    public string Title { get; set; }
    public string Text { get; set; }
    public string CssClass { get; set; }
    public IconBase Icon { get; set; }
    /// <summary>Milliseconds until the message hides itself; null or 0 keeps it until closed.</summary>
    public int? AutohideDelay { get; set; }
}

public interface IHxMessengerService
{
    event Action<MessengerMessage> OnMessage;

    void AddMessage(MessengerMessage message);

    void AddInformation(string text) => AddMessage(new MessengerMessage { Text = text, CssClass = "text-bg-info", AutohideDelay = 5000 });

    void AddError(string text) => AddMessage(new MessengerMessage { Title = "Error", Text = text, CssClass = "text-bg-danger" });
}

internal class HxMessengerService : IHxMessengerService
{
    public event Action<MessengerMessage> OnMessage;

    public void AddMessage(MessengerMessage message) => OnMessage?.Invoke(message);
}
