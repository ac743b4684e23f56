/*
 * Distinguishes whether a watchlist confirmation modal concerns an event or a facility.
 */
namespace Jaldezo.Client.Components.Watchlist;

public enum WatchlistOptionsConfirmModalType
{
    Event,
    Facility
}
