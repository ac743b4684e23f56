// Stand-in for Telerik.DataSource.Extensions (not served by any registry here): filters, sorts, pages and groups rows by a DataSourceRequest.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace Telerik.DataSource.Extensions;

public static class QueryableExtensions
{
    /// <summary>
    /// Unlike the library, which builds the filter, sort and page into the query so a provider such
    /// as Entity Framework runs them, this stub loads every row into memory first and does all the
    /// work there.
    /// </summary>
    public static DataSourceResult ToDataSourceResult<T>(this IQueryable<T> source, DataSourceRequest request)
        => source.AsEnumerable().ToDataSourceResult(request);

    /// <summary>
    /// Request.Aggregates is ignored here and the result carries no aggregate values, whereas the
    /// library computes them into the result's AggregateResults.
    /// </summary>
    public static DataSourceResult ToDataSourceResult<T>(this IEnumerable<T> source, DataSourceRequest request)
    {
        request ??= new DataSourceRequest();
        IEnumerable<T> rows = source.Where(row => (request.Filters ?? []).All(f => Matches(row, f))).ToList();
        var total = rows.Count();

        // Groups sort first, so that a page holds whole runs of each group.
        var orders = (request.Groups ?? []).Cast<SortDescriptor>().Concat(request.Sorts ?? []).ToList();
        IOrderedEnumerable<T> ordered = null;
        foreach (var order in orders)
        {
            Func<T, object> key = row => GetValue(row, order.Member);
            var descending = order.SortDirection == ListSortDirection.Descending;
            ordered = ordered == null
                ? (descending ? rows.OrderByDescending(key, ValueComparer.Instance) : rows.OrderBy(key, ValueComparer.Instance))
                : (descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
        }
        if (ordered != null)
            rows = ordered;

        var skip = request.Skip > 0 ? request.Skip : Math.Max(request.Page - 1, 0) * request.PageSize;
        if (request.PageSize > 0)
            rows = rows.Skip(skip).Take(request.PageSize);
        var page = rows.ToList();

        var groups = request.Groups ?? [];
        return new DataSourceResult
        {
            Data = groups.Count > 0 ? Group(page, groups, 0) : page,
            Total = total
        };
    }

    private static List<AggregateFunctionsGroup> Group<T>(List<T> rows, IList<GroupDescriptor> groups, int level)
    {
        var member = groups[level].Member;
        var last = level == groups.Count - 1;
        return rows.GroupBy(row => GetValue(row, member))
            .Select(g => new AggregateFunctionsGroup
            {
                Member = member,
                Key = g.Key,
                HasSubgroups = !last,
                ItemCount = g.Count(),
                Items = last ? g.ToList() : Group(g.ToList(), groups, level + 1)
            }).ToList();
    }

    private static bool Matches(object row, IFilterDescriptor filter)
    {
        if (filter is CompositeFilterDescriptor composite)
        {
            var children = composite.FilterDescriptors ?? [];
            return composite.LogicalOperator == FilterCompositionLogicalOperator.Or
                ? children.Count == 0 || children.Any(c => Matches(row, c))
                : children.All(c => Matches(row, c));
        }
        if (filter is not FilterDescriptor f)
            return true;

        var value = GetValue(row, f.Member);
        var target = Convert(f.Value, value?.GetType() ?? MemberType(row, f.Member));
        var text = value?.ToString() ?? "";
        var targetText = target?.ToString() ?? "";
        var cmp = StringComparison.OrdinalIgnoreCase;
        return f.Operator switch
        {
            FilterOperator.IsEqualTo => ValueComparer.Instance.Compare(value, target) == 0,
            FilterOperator.IsNotEqualTo => ValueComparer.Instance.Compare(value, target) != 0,
            FilterOperator.IsLessThan => value != null && ValueComparer.Instance.Compare(value, target) < 0,
            FilterOperator.IsLessThanOrEqualTo => value != null && ValueComparer.Instance.Compare(value, target) <= 0,
            FilterOperator.IsGreaterThan => value != null && ValueComparer.Instance.Compare(value, target) > 0,
            FilterOperator.IsGreaterThanOrEqualTo => value != null && ValueComparer.Instance.Compare(value, target) >= 0,
            FilterOperator.StartsWith => text.StartsWith(targetText, cmp),
            FilterOperator.EndsWith => text.EndsWith(targetText, cmp),
            FilterOperator.Contains => text.Contains(targetText, cmp),
            FilterOperator.DoesNotContain => !text.Contains(targetText, cmp),
            FilterOperator.IsNull => value == null,
            FilterOperator.IsNotNull => value != null,
            FilterOperator.IsEmpty => text.Length == 0,
            FilterOperator.IsNotEmpty => text.Length > 0,
            _ => true
        };
    }

    /// <summary>Reads a member, or a dotted path of members, of a row; null where any step is missing.</summary>
    private static object GetValue(object row, string member)
    {
        object current = row;
        foreach (var name in (member ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
        {
            if (current == null)
                return null;
            var prop = current.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (prop == null)
                return null;
            current = prop.GetValue(current);
        }
        return current;
    }

    private static Type MemberType(object row, string member)
    {
        var type = row?.GetType();
        foreach (var name in (member ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
            type = type?.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.PropertyType;
        return type;
    }

    /// <summary>Brings a filter value (often a JsonElement after the trip over the wire) to the member's type.</summary>
    private static object Convert(object value, Type type)
    {
        if (value == null || type == null)
            return value;
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (value is JsonElement e)
        {
            if (e.ValueKind is JsonValueKind.Null or JsonValueKind.Undefined)
                return null;
            value = e.ValueKind switch
            {
                JsonValueKind.String => e.GetString(),
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                JsonValueKind.Number => e.GetDecimal(),
                _ => e.GetRawText()
            };
        }
        if (type.IsInstanceOfType(value))
            return value;
        try
        {
            if (type.IsEnum)
                return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, System.Convert.ToInt32(value));
            if (type == typeof(DateTime) && value is string d)
                return DateTime.Parse(d, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(Guid))
                return Guid.Parse(value.ToString());
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            return value;
        }
    }

    private sealed class ValueComparer : IComparer<object>
    {
        public static readonly ValueComparer Instance = new();

        public int Compare(object x, object y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            if (x is string a && y is string b)
                return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            if (x.GetType() == y.GetType() && x is IComparable c)
                return c.CompareTo(y);
            return string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
