// Stand-in for Havit.Blazor (not served by any registry here): a number input that shows a fraction as percent (0.035 shows as 3.5 %).
using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace Havit.Blazor.Components.Web.Bootstrap;

public class HxInputPercent<TValue> : HxInputNumber<TValue>
{
    protected override string Suffix => "%";

    protected override string Format(TValue value) => value == null ? ""
        : (Convert.ToDecimal(value, CultureInfo.InvariantCulture) * 100).ToString(Places is { } places ? "F" + places : "G", CultureInfo.InvariantCulture);

    protected override bool TryParse(string text, out TValue value)
    {
        if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var percent))
        {
            text = (percent / 100).ToString(CultureInfo.InvariantCulture);
        }
        return BindConverter.TryConvertTo(text, CultureInfo.InvariantCulture, out value);
    }
}
