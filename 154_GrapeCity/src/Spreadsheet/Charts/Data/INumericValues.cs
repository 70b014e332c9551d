namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>A read-only list of chart numbers (a level, a sorted view, a series' values).</summary>
    internal interface INumericValues
    {
        int Count { get; }

        NumberValue GetValue(int index);

        double GetDoubleValue(int index);
    }
}
