/*
 * Filter criteria for a dog splash grid query: optional dog, event and splash ids, search text,
 * and the Telerik paging and sorting request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogSplashes;

public class DogSplashGridFilterModel
{
    public string? DogId { get; set; }
    public string? EventId { get; set; }
    public string? EventSplashId { get; set; }
    public string? SearchText { get; set; }
    /// <summary>
    /// Initialized with null! only to quiet the compiler, so a caller must assign a request before
    /// the model is used.
    /// </summary>
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
