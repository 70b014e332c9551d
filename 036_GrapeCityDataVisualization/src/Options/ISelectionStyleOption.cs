namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// A data-point style used for selection states, adding an adorners flag.
    /// </summary>
    public interface ISelectionStyleOption : IDataPointStyleOption ,IOption
    {
        //是否启用拓展标记显示
        bool adorners { get; set; }
    }
}
