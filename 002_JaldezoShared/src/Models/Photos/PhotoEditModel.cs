/*
 * Holds a photo's id, original file name, file-service id and URL for editing. ToEntity copies
 * only the id and file-service id onto a new Photo.
 */
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Photos
{
    public class PhotoEditModel
    {
        public string? Id { get; set; }
        public string OriginalFileName { get; set; }
        public string FileServiceId { get; set; }
        public string Url { get; set; }

        public Photo ToEntity()
        {
            return new Photo
            {
                Id = Id,
                FileServiceId = FileServiceId
            };
        }
    }
}
