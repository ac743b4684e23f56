/*
 * One user's delivery choice: email with its address, and SMS with an optional phone number.
 */
namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistNotificationOption
{
    public string UserId { get; set; } = null!;
    
    public bool Email { get; set; }
    public string EmailAddress { get; set; } = null!;

    public bool Sms { get; set; }
    public string? PhoneNumber { get; set; }
}
