/*
 * Filter for a dog's titles grid: the dog id plus the Telerik paging and sorting request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogTitles;

public class DogTitlesFilterModel
{  
    public string? DogId { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
