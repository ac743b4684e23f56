// Stand-in for Telerik.SvgIcons (not served by any registry here): an SVG icon, its name and its drawing.
namespace Telerik.SvgIcons;

public class SvgIcon
{
    public string Name { get; init; }

    /// <summary>The inner markup of a 512×512 SVG.</summary>
    public string Content { get; init; }

    public static SvgIcon InfoCircle { get; } = new()
    {
        Name = "info-circle",
        Content = "<circle cx=\"256\" cy=\"256\" r=\"224\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"32\"/>"
            + "<rect x=\"232\" y=\"224\" width=\"48\" height=\"160\" fill=\"currentColor\"/>"
            + "<circle cx=\"256\" cy=\"160\" r=\"28\" fill=\"currentColor\"/>"
    };
}
