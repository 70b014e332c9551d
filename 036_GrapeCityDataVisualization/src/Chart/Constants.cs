using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key. The
    /// numbers are hidden as well; TwoNumberTimes is the two its name says, the others are 0.
    /// </summary>
    public static class Constants
    {
        public const string CARTESIAN = "CARTESIAN";
        public const string CategoryValueIdentifier = "CategoryValueIdentifier";
        public const string ContextIdentifier = "ContextIdentifier";
        public const string DataIdentifier = "DataIdentifier";
        public const string DataValueProxyIdentifier = "DataValueProxyIdentifier";
        public const string MaxText = "MaxText";
        public const string QueryTokenProxyIdentifier = "QueryTokenProxyIdentifier";
        public const string TREEMAP = "TREEMAP";
        public const string TemplateProxyIdentifier = "TemplateProxyIdentifier";
        public const string ValueIdentifier = "ValueIdentifier";
        public const double TwoNumberTimes = 2;
        public const double LegendColorHeightRatio = 0;
        public const double LegendLineWidthRatio = 0;
        public const double PIECEWISE_COLOR = 0;
        public const double TRANSFORM_PRIORITY_AGGREGATE = 0;
    }
}
