/*
 * Carries a list of photo id strings for a zip request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Photos
{
    public class PhotoZipModel
    {
        public List<String> PhotoIds { get; set; }
    }
}
