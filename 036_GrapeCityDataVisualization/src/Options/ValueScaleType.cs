/*
 * Scale types for IValueScaleOption; most entries are aliases of the first six, for example Log,
 * LOG, log and logarithmic all equal Logarithmic, DateTime, TIME and time equal Date, and category
 * equals Ordinal.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum ValueScaleType
    {
        Ordinal,
        Linear,
        Logarithmic,
        Percentage,
        Date,
        ExcelScale,
        DateTime = Date,
        LOG = Logarithmic,
        LinearAxis = Linear,
        Log = Logarithmic,
        Number = Linear,
        ORDINAL = Ordinal,
        TIME = Date,
        Time = Date,
        category = Ordinal,
        linear = Linear,
        log = Logarithmic,
        logarithmic = Logarithmic,
        number = Linear,
        ordinal = Ordinal,
        percent = Percentage,
        time = Date,
        Auto,
        Manual
    }
}
