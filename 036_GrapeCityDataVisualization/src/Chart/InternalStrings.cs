using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class InternalStrings
    {
        public const string QueryInterface_DataPointLegendItem = "QueryInterface_DataPointLegendItem";
        public const string QueryInterface_ModelProxy = "QueryInterface_ModelProxy";
        public const string QueryInterface_Point = "QueryInterface_Point";
        public const string QueryInterface_PointModel = "QueryInterface_PointModel";
        public const string QueryInterface_QueryShowTooltipModel = "QueryInterface_QueryShowTooltipModel";
        public const string QueryInterface_ShapeModel = "QueryInterface_ShapeModel";
        public const string QueryInterface_ShowTooltipModel = "QueryInterface_ShowTooltipModel";
        public const string QueryInterface_Tooltip = "QueryInterface_Tooltip";
    }
}
