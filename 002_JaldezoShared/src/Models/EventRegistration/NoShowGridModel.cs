/*
 * Per-user summary of no-shows: counts of no-shows and missed and dropped splashes, the most
 * recent missed event, the dog names and a pre-registration-disabled flag.
 */
namespace Jaldezo.Shared.Models.EventRegistration
{
    public class NoShowGridModel
    {
        public string? UserId { get; set; }
        public string? UserName { get; set; }
        public int NoShowCount { get; set; }            
        public int MissedSplashes { get; set; }
        /// <summary>
        /// Nullable, unlike MissedSplashes, so a missing dropped count stays distinct from zero.
        /// </summary>
        public int? DroppedSplashes { get; set; }
        public string? LastMissedEventName { get; set; }
        public string? LastMissedEventId { get; set; }
        public DateOnly? LastMissedEventDate { get; set; }
        public List<string>? DogNames { get; set; }
        public bool PreRegDisabled { get; set; }
    }
}
