using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class GcChartCore
    {
        public const string IID_ICCHierarchicalPointViewLayoutPolicy = "IID_ICCHierarchicalPointViewLayoutPolicy";
        public const string IID_ICCHierarchicalPointViewLayoutPolicyBuilder = "IID_ICCHierarchicalPointViewLayoutPolicyBuilder";
        public const string IID_ICCPlotDefinitionBuilder = "IID_ICCPlotDefinitionBuilder";
        public const string IID_ICCPlotPlugin = "IID_ICCPlotPlugin";
        public const string IID_ICCPlugin = "IID_ICCPlugin";
        public const string IID_ICCPointVisibilityPolicy = "IID_ICCPointVisibilityPolicy";
        public const string IID_ICCPointVisibilityPolicyBuilder = "IID_ICCPointVisibilityPolicyBuilder";
    }
}
