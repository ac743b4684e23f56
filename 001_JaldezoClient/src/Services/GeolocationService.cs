/*
 * Declares an empty class, which the namespace scan in ServiceConfig registers as a scoped
 * service.
 */
namespace Jaldezo.Client.Services
{
    public class GeolocationService
    {

    }
}
