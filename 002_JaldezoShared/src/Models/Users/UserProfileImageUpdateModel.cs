/*
 * Pairs a user id with a stored image's service id and URL.
 */
namespace Jaldezo.Shared.Models.Users;

public class UserProfileImageUpdateModel
{
    public string? UserId { get; set; }
    
    public string? ImageFileServiceId { get; set; }

    public string? ImageUrl { get; set; }
}
