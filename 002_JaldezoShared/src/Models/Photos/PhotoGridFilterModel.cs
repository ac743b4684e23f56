/*
 * Carries a photo grid's search text, a flag for showing inactive photos, and the Telerik paging
 * and sorting request.
 */
using System.ComponentModel.DataAnnotations;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Photos
{
    public class PhotoGridFilterModel
    {
        public string SearchText { get; set; }

        public bool ShowInactive { get; set; }

        public DataSourceRequest DataSourceRequest { get; set; }
    }
}
