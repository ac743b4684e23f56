/*
 * Declares an event that carries an Exception; the event is nullable, so it is null when it has no
 * subscribers.
 */
namespace Jaldezo.Client.Services;

public interface IUnhandledExceptionSender
{
    public event EventHandler<Exception>? UnhandledExceptionThrown;
}
