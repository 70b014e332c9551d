/*
 * Builds default data encodings for plot chart values. Range and financial chart types get a
 * complex field of named subfields, and all other types get a simple field with one or two
 * expressions. Missing expressions become placeholders named Value plus an index derived from
 * start and the number of slots the type needs, so fields for consecutive starts do not collide.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Common;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal static class EncodingFieldExtensions
    {
        private static ExpressionInfo DefaultValue(ExpressionInfo field, int index)
        {
            // A null or empty expression becomes a placeholder, e.g. index 5 yields Value5.
            return field == null || field.IsEmptyString ? ExpressionInfo.FromString($"Value{index}") : field;
        }

        /// <summary>
        /// Returns null for every type except Gantt, Candlestick, HighLowOpenClose and
        /// HighLowClose. Only the first subfield uses the given field, e.g. Candlestick with start
        /// 1 gives high = field or Value4, then Value5, Value6 and Value7.
        /// </summary>
        internal static ComplexField CreateComplexValue(PlotChartType type, ExpressionInfo field, int start)
        {
            Dictionary<string, ExpressionInfo> subFields = null;
            if (type == PlotChartType.Gantt)
            {
                subFields = new Dictionary<string, ExpressionInfo>
                {
                    {"lower", DefaultValue(field, start*2)},
                    {"upper", DefaultValue(null, start*2 + 1)},
                };
            }
            if(type == PlotChartType.Candlestick || type == PlotChartType.HighLowOpenClose)
            {
                subFields = new Dictionary<string, ExpressionInfo>
                {
                    {"high", DefaultValue(field, start*4)},
                    {"low", DefaultValue(null, start*4 + 1)},
                    {"open", DefaultValue(null, start*4 + 2)},
                    {"close", DefaultValue(null, start*4 + 3)},
                };
            }
            if (type == PlotChartType.HighLowClose)
            {
                subFields = new Dictionary<string, ExpressionInfo>
                {
                    {"high", DefaultValue(field, start*3)},
                    {"low", DefaultValue(null, start*3 + 1)},
                    {"close", DefaultValue(null, start*3 + 2)},
                };
            }

            return subFields == null? null : new ComplexField {Subfields = subFields};
        }

        internal static SimpleField CreateSimpleValue(PlotChartType type, ExpressionInfo field, int start)
        {
            // Bubble and Scatter take two expressions, e.g. start 2 gives Value4 and Value5; other
            // types take the single index start.
            return new SimpleField { Value = type == PlotChartType.Bubble || type == PlotChartType.Scatter
                ? new ExpressionInfoCollection{DefaultValue(field, start*2), DefaultValue(null, start*2 + 1) }
                : new ExpressionInfoCollection{ DefaultValue(field, start) } };
        }

        internal static EncodingField CreateEncodingField(PlotChartType type, ExpressionInfo field, int start)
        {
            // The complex form is tried first, and the simple form is used only when the type has
            // no subfields.
            EncodingField result = CreateComplexValue(type, field, start);

            if (result == null)
            {
                result = CreateSimpleValue(type, field, start);
            }

            return result;
        }
    }
}
