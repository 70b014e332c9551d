/*
 * Builds default value encodings for a plot chart series. Gantt, candlestick, high-low-open-close
 * and high-low-close charts get a complex field with named subfields, scatter and bubble get two
 * values, and all other types get one. Only the first value uses the supplied expression; the
 * others, and a missing or empty first one, become placeholder names "Value" plus a number. That
 * number is start times the count of values for the type, plus the value's position, so
 * consecutive start indexes produce non-overlapping names.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
internal static class EncodingFieldExtensions
{
        /// <summary>
        /// For example, a null field at index 5 yields the expression "Value5".
        /// </summary>
        static ExpressionInfo DefaultValue(ExpressionInfo field, int index) => field != null && !field.IsEmptyString ? field : ExpressionInfo.FromString($"Value{index}");
        internal static ComplexField CreateComplexValue(PlotChartType type, ExpressionInfo field, int start)
        {
            Dictionary<string, ExpressionInfo> fields = null;
            // For Gantt with start 1, lower is the field or Value2 and upper is Value3.
            if (type == PlotChartType.Gantt)
            {
                fields = new Dictionary<string, ExpressionInfo>
                {
                    ["lower"] = DefaultValue(field, start * 2),
                    ["upper"] = DefaultValue(null, start * 2+ 1),
                };
            }
            // With start 2, high, low, open and close default to Value8 through Value11.
            if (type == PlotChartType.Candlestick || type == PlotChartType.HighLowOpenClose)
            {
                fields = new Dictionary<string, ExpressionInfo>
                {
                    ["high"] = DefaultValue(field, start * 4),
                    ["low"] = DefaultValue(null, start * 4 + 1),
                    ["open"] = DefaultValue(null, start * 4 + 2),
                    ["close"] = DefaultValue(null, start * 4 + 3),
                };
            }            
            // With start 1, high, low and close default to Value3, Value4 and Value5.
            if(type == PlotChartType.HighLowClose)
            {
                fields = new Dictionary<string, ExpressionInfo>
                {
                    ["high"] = DefaultValue(field, start * 3),
                    ["low"] = DefaultValue(null, start * 3 + 1),
                    ["close"] = DefaultValue(null, start * 3 + 2),
                };
            }
            // Null means the type needs no subfields, which lets CreateEncodingField fall back to
            // a simple value.
            if (fields == null)
            {
                return null;
            }
            return new ComplexField() { Subfields = fields };
        }

        internal static SimpleField CreateSimpleValue(PlotChartType type, ExpressionInfo field, int start)
        {
            var result = new SimpleField();
            // Bubble and Scatter at start 0 give Value0 and Value1; any other type at start 3
            // gives Value3.
            result.Value = (type == PlotChartType.Bubble || type == PlotChartType.Scatter) ?
                new ExpressionInfoCollection { DefaultValue(field, start * 2), DefaultValue(null, start * 2 + 1) } :
                new ExpressionInfoCollection { DefaultValue(field, start) };
            return result;
        }

        internal static EncodingField CreateEncodingField(PlotChartType type, ExpressionInfo field, int start)
        {
            return CreateComplexValue(type, field, start) ?? (EncodingField) CreateSimpleValue(type, field, start);
        }
    }
}
