using System;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Read back through IValueOption.type, which says how to read its value.
    /// </summary>
    public enum ValueOptionType
    {
        Number,
        Date,
        Percentage,
        Pixel,
        Enum,
        Available
    }
}
