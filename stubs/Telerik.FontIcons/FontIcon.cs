// Stand-in for Telerik.FontIcons (not served by any registry here): the names of the font icons the client shows.
namespace Telerik.FontIcons;

public enum FontIcon
{
    Upload,
    Camera,
    Image,
    Clip
}
