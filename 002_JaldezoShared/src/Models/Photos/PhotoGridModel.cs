/*
 * Holds one photo row for a grid. Url starts as an empty string rather than null, so binding code
 * sees an empty string when no URL is set.
 */
using Jaldezo.Shared.Constants.Enums;
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Photos
{
    public class PhotoGridModel
    {
        public string? Id { get; set; }

        public string FileServiceId { get; set; }

        public string OriginalFileName { get; set; }

        public string Url { get; set; } = string.Empty;
    }
}
