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
    }
}
