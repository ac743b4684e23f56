// Stand-in for Agilx.Extensions (not served by any registry here): the two extension methods the code calls.
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Agilx.Extensions;

public static class Extensions
{
    /// <summary>
    /// The [Display(Name)] of an enum value, else its name. A value with several names (an appended
    /// alias) is shown by the name declared first.
    /// </summary>
    public static string GetDisplayAttribute(this Enum value)
    {
        if (value == null)
            return string.Empty;
        var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => value.Equals(f.GetValue(null)));
        return field?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
    }

    /// <summary>Marks every DateTime (and DateTime?) property of the object with the given kind; returns the same object.</summary>
    public static T SpecifyDateTimeKind<T>(this T obj, DateTimeKind kind) where T : class
    {
        if (obj == null)
            return obj;
        foreach (var prop in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!prop.CanRead || !prop.CanWrite || prop.GetIndexParameters().Length > 0)
                continue;
            if (prop.PropertyType == typeof(DateTime))
                prop.SetValue(obj, DateTime.SpecifyKind((DateTime)prop.GetValue(obj), kind));
            else if (prop.PropertyType == typeof(DateTime?) && prop.GetValue(obj) is DateTime d)
                prop.SetValue(obj, DateTime.SpecifyKind(d, kind));
        }
        return obj;
    }
}
