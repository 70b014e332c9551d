using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted classes read by key; their text is hidden, so each holds its key.
    /// </summary>
    public static partial class _HiddenNames
    {
        public const string _primaryInterfaceName = "_primaryInterfaceName";
        public const string _secondaryInterfaceName = "_secondaryInterfaceName";
        public const string _type = "_type";
        public const string _typeMirror = "_typeMirror";
        public const string _customLegendKeySeparator = "_customLegendKeySeparator";
        public const string _cTypeNameSunburstPlot = "_cTypeNameSunburstPlot";
        public const string __validationExceptionMessagePrefix = "__validationExceptionMessagePrefix";
        public const string ILineCoordinateValuesQIName = "ILineCoordinateValuesQIName";
        public const string MagicString1 = "MagicString1";
        public const string MagicString2 = "MagicString2";
        public const string MagicChar1 = "MagicChar1";
        public const string _shapeType = "_shapeType";
    }

    /// <summary>
    /// Names the plugins read by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class Interop
    {
        public const string _Null = "_Null";
        public const string _LegendEncodingDefinitionBuilderPlugin = "_LegendEncodingDefinitionBuilderPlugin";
        public const string _LegendInitializerBuilderPlugin = "_LegendInitializerBuilderPlugin";
        public const string _PlotAreaPlugin = "_PlotAreaPlugin";
    }
}
