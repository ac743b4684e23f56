/*
 * Names one event by id and one SplashType, and holds no other state.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.EventSplashes
{
    public class EventSplashCountModel
    {
        public SplashType SplashType { get; set; }
        public string EventId { get; set; }
    }
}
