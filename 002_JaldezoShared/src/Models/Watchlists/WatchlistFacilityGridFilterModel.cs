/*
 * Wraps only the Telerik data request for the watched-facilities grid.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistFacilityGridFilterModel
{
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
