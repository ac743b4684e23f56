/*
 * A Telerik DataSourceRequest subclass that adds one free-form Extra string alongside the grid
 * state.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogHeights;

public class DataSourceRequestExtra : DataSourceRequest
{
	public string Extra { get; set; }

	public DataSourceRequestExtra() : base()
	{
		
	}

	/// <summary>
	/// Copies skip, page size, sorts, groups, filters, aggregates and group paging from an existing
	/// request; Extra stays null until the caller sets it.
	/// </summary>
	public DataSourceRequestExtra(DataSourceRequest request) : base() 
	{
		Skip = request.Skip;
		Sorts = request.Sorts;
		Groups = request.Groups;
		Filters = request.Filters;
		Aggregates = request.Aggregates;
		GroupPaging = request.GroupPaging;
		PageSize = request.PageSize;
	}
}
