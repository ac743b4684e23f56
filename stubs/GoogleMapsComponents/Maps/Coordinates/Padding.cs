// Stand-in for GoogleMapsComponents (not served by any registry here): padding around fitted bounds (only named in a type argument).
namespace GoogleMapsComponents.Maps.Coordinates;

public class Padding
{
}
