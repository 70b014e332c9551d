using System;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// Marks a property that a JSON form of the chart data writes (AxisDataSource.FilterLevel).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class JSonPropertyAttribute : Attribute
    {
    }
}
