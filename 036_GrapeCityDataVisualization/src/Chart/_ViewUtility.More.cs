using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names read by key; their text is hidden, so each holds its key.
    /// </summary>
    public partial class _ViewUtility
    {
        public const string CoordinateSystemType_Line_Parallel = "CoordinateSystemType_Line_Parallel";
        public const string CoordinateSystemType_ParallelAxis = "CoordinateSystemType_ParallelAxis";
        public const string _fx_string_bar = "_fx_string_bar";
        /// <summary>
        /// A hidden string read by number; it returns the key it was given, as text.
        /// </summary>
        public static string a(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static bool _assertAsBoolean(object value) => ObjectUtil.ToBoolean(value);
        public static DataValueType _assertAsDataValueType(object value) => _DataValueTypeUtil._createDataValueType(value);
        public static string _aggregateToString(Aggregate aggregate) => _AggregateText._of(aggregate);
    }
}
