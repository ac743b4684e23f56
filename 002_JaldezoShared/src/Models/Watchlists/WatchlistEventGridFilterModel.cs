/*
 * Wraps only the Telerik paging, sorting and filter request for the watched-events grid.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistEventGridFilterModel
{
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
