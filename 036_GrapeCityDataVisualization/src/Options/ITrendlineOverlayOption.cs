/*
 * Base trendline overlay settings: style, label, source fields, detail level and keys, a text
 * option and an optional density. The weighted moving average option extends it.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Options
{
    public interface ITrendlineOverlayOption : IOverlayOption, IOption
    {
        IStyleOption style { get; set; }
        string label { get; set; }
        List<string> field { get; set; }
        DetailLevel detailLevel { get; set; }
        List<DataValueType> detailKey { get; set; }
        ITrendlineTextOption text { get; set; }
        double? density { get; set; }
    }
}
