using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _DataValueTypeUtility
    {
        public static bool isDate(object value) => value is Date || value is System.DateTime || (value is DataValueType d && _DataValueTypeUtil._isDate(d));
        public static bool isTrue(object value) => ObjectUtil.ToBoolean(value is DataValueType d ? d.Value : value);
        public static bool isNullOrUndefined(object value) => value == null || (value is DataValueType d && d.isNull);
        public static bool isBoolean(object value) => ObjectUtil.IsBoolean(value is DataValueType d ? d.Value : value);
        public static bool isNumber(object value) => ObjectUtil.IsNumber(value is DataValueType d ? d.Value : value);
        public static double toNumber(object value) => ObjectUtil.ToDouble(value is DataValueType d ? d.Value : value);
    }
}
