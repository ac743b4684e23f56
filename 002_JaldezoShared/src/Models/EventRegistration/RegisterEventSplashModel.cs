/*
 * One selectable splash in registration: its id, label, number, type, time, capacity and current
 * registration count, an error message slot, and the dog ids chosen for it.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.EventRegistration;

public class RegisterEventSplashModel
{
    public string? SplashId { get; set; }
    public string? Label { get; set; }
    public int Number { get; set; }
    public SplashType SplashType { get; set; }
    public DateTime Time { get; set; }
    public int Capacity { get; set; }   
    public int RegisteredCount { get; set; }
    public string? Error { get; set; }
    /// <summary>
    /// Starts as an empty list, so selections can be added without a null check.
    /// </summary>
    public List<string> SelectedDogIds { get; set; } = new List<string>();
}
