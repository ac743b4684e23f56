/*
 * Exception type that carries only a message and adds no other data.
 */
namespace Jaldezo.Shared.Exceptions;

public class ApiException : Exception
{
    public ApiException(string message)
        : base(message)
    {
    }
}
