using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class Interface_
    {
        public const string IHierarchicalPointModel = "IHierarchicalPointModel";
        public const string IHierarchicalPointViewLayoutPolicy = "IHierarchicalPointViewLayoutPolicy";
        public const string IHierarchicalPointViewLayoutPolicyBuilder = "IHierarchicalPointViewLayoutPolicyBuilder";
        public const string ILegendDataPointsPolicy = "ILegendDataPointsPolicy";
        public const string ILegendDataPointsPolicyBuilder = "ILegendDataPointsPolicyBuilder";
        public const string IPlugin = "IPlugin";
        public const string ITokenProxy = "ITokenProxy";
    }
}
