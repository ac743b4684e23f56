/*
 * Defines PNG badge icons for the Havit icon system. Each static property builds a new icon naming
 * a badge image file, and CustomPngIconRenderer draws it.
 */
using Havit.Blazor.Components.Web;
using Jaldezo.Client.Components.Global;

namespace Jaldezo.Client.Icons
{
    public class CustomPngIcon : IconBase
    {
        /// <summary>
        /// Each access builds a fresh instance, so changing one returned icon's ImageName does not
        /// affect later reads.
        /// </summary>
        public static CustomPngIcon QualifiedRegionalsDistanceJump => new() { ImageName = "badge-blue-dj.png" };
        public static CustomPngIcon NationsInviteDistanceJump => new() { ImageName = "badge-red-blue-dj.png" };

        public static CustomPngIcon QualifiedRegionalsAirRetrieve => new() { ImageName = "badge-blue-ar.png" };
        public static CustomPngIcon NationsInviteAirRetrieve => new() { ImageName = "badge-red-blue-ar.png" };

        public static CustomPngIcon QualifiedRegionalsHydroDash => new() { ImageName = "badge-blue-hd.png" };
        public static CustomPngIcon NationsInviteHydroDash => new() { ImageName = "badge-red-blue-hd.png" };

        public override Type RendererComponentType => typeof(CustomPngIconRenderer);

        /// <summary>
        /// Set by every preset; a plain new instance leaves it null.
        /// </summary>
        public string? ImageName { get; set; }
    }
}
