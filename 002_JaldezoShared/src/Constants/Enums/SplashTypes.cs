/*
 * Gives SplashType dropdown items with display names in a fixed order. GetAbbreviation maps each
 * of the four listed types to a short code.
 */
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using Agilx.Extensions;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class SplashTypes
    {
        /// <summary>
        /// Built anew on each read; a SplashType member not written here has no dropdown entry.
        /// </summary>
        public static List<DropdownItem<SplashType>> SplashTypesList => new List<DropdownItem<SplashType>>
        {
            { new DropdownItem<SplashType> { Value = SplashType.DistanceJump, Name = SplashType.DistanceJump.GetDisplayAttribute() } },
            { new DropdownItem<SplashType> { Value = SplashType.AirRetrieve, Name = SplashType.AirRetrieve.GetDisplayAttribute() } },
            { new DropdownItem<SplashType> { Value = SplashType.HydroDash, Name = SplashType.HydroDash.GetDisplayAttribute() } },
            { new DropdownItem<SplashType> { Value = SplashType.Vertical, Name = SplashType.Vertical.GetDisplayAttribute() } },
        };

        /// <summary>
        /// Returns null both for a null input and for any value outside the four cases. For
        /// example, HydroDash gives "HD", Vertical gives "V" and null gives null, so callers must
        /// handle null.
        /// </summary>
        public static String GetAbbreviation(SplashType? type)
        {
            if (type.HasValue)
            {
                switch (type.Value)
                {
                    case SplashType.DistanceJump: return "DJ";
                    case SplashType.AirRetrieve: return "AR";
                    case SplashType.HydroDash: return "HD";
                    case SplashType.Vertical: return "V";
                }
            }

            return null;
        }
    }
}
