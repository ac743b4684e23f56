/*
 * Defines SVG icons whose static presets each return a new instance. Sidebar presets set
 * IsSidebarIcon, which SidebarClass turns into a CSS class, and CustomSvgRenderer draws the icon.
 */
using Havit.Blazor.Components.Web;
using Jaldezo.Client.Components.Global;

namespace Jaldezo.Client.Icons;

public class CustomSvgIcon : IconBase
{
    public static CustomSvgIcon Paw => new() { ImageName = "paw.svg", IsSidebarIcon = true };
    public static CustomSvgIcon Gavel => new() { ImageName = "gavel.svg", IsSidebarIcon = true };
    public static CustomSvgIcon Breed => new() { ImageName = "breed.svg", IsSidebarIcon = true };
    public static CustomSvgIcon Ranking => new() { ImageName = "ranking.svg", IsSidebarIcon = true };
    public static CustomSvgIcon ClassChange => new() { ImageName = "classChange.svg", IsSidebarIcon = true };

    public static CustomSvgIcon BadgeUnearned => new() { ImageName = "badge-unearned.svg" };

    public override Type RendererComponentType => typeof(CustomSvgRenderer);

    public string? ImageName { get; set; }

    public bool IsSidebarIcon { get; set; }

    /// <summary>
    /// Gives "custom-sidebar-icon" for the five sidebar presets and an empty string otherwise, such
    /// as for BadgeUnearned.
    /// </summary>
    public string SidebarClass => IsSidebarIcon ? "custom-sidebar-icon" : "";
}
