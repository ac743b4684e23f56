// Stand-in for Havit.Blazor (not served by any registry here): the base of every icon HxIcon can show.
namespace Havit.Blazor.Components.Web;

public abstract class IconBase
{
    /// <summary>The component HxIcon renders for this icon; it gets the icon as its <c>Icon</c> parameter.</summary>
    public abstract Type RendererComponentType { get; }
}
