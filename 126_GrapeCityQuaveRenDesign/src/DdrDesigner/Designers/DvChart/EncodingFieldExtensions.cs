/*
 * Builds the value encoding for a plot chart. Types that need several named values get a keyed set
 * of fields, and all other types get a list of one or two fields. The given expression fills the
 * first slot, and the other slots get placeholder names ValueN, numbered from the start index
 * scaled by the slot count. CreateEncodingField tries the keyed form first and falls back to the
 * list form.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal static class EncodingFieldExtensions
    {
        /// <summary>
        /// A null or empty expression becomes a placeholder named Value plus the index, so index 3
        /// gives Value3.
        /// </summary>
        private static FieldItem DefaultValue(ExpressionInfo field, int index)
            => field is null ||
                field.IsEmptyString ?
                new FieldItem(ExpressionInfo.FromString($"Value{index}")) :
                new FieldItem(field);

        internal static ComplexField CreateComplexValue(PlotChartType type, ExpressionInfo field, int start)
        {
            // With start 1, a Range chart reserves indexes 2 and 3: lower takes the field, or
            // Value2 if the field is empty, and upper becomes Value3.
            Dictionary<string, FieldItem> items =
                type is PlotChartType.Range or PlotChartType.Gantt or PlotChartType.RangeArea or PlotChartType.RangeColumn
                ? new ()
                {
                    ["lower"] = DefaultValue(field, start * 2),
                    ["upper"] = DefaultValue(null, start * 2 + 1)
                }
                : null;
            if (type is PlotChartType.CandleStick || type is PlotChartType.HiloOpenClose)
                items = new ()
                {
                    ["high"] = DefaultValue(field, start * 4),
                    ["low"] = DefaultValue(null, start * 4 + 1),
                    ["open"] = DefaultValue(null, start * 4 + 2),
                    ["close"] = DefaultValue(null, start * 4 + 3)
                };
            if (type is PlotChartType.Hilo)
                items = new ()
                {
                    ["high"] = DefaultValue(field, start * 3),
                    ["low"] = DefaultValue(null, start * 3 + 1),
                    ["close"] = DefaultValue(null, start * 3 + 2)
                };

            // Null marks a type without named slots, and CreateEncodingField relies on this to
            // fall back to the simple form.
            return items is null ? null : new ()
            {
                Items = items
            };

        }

        internal static SimpleField CreateSimpleValue(PlotChartType type, ExpressionInfo field, int start)
        {
            var value = new SimpleField();
            // BoxPlot, ErrorBar, Funnel and Pyramid take two slots at start*2 and start*2+1, and
            // every other type takes one slot at start.
            value.Items = type is PlotChartType.BoxPlot or PlotChartType.ErrorBar or PlotChartType.Funnel or PlotChartType.Pyramid
                ? new () { DefaultValue(field, start * 2), DefaultValue(null, start * 2 + 1) }
                : new () { DefaultValue(field, start) };
            return value;
        }

        internal static EncodingField CreateEncodingField(PlotChartType type, ExpressionInfo field, int start)
        {
            var value = CreateComplexValue(type, field, start) as EncodingField;
            if (value is null)
            {
                value = CreateSimpleValue(type, field, start);
            }
            return value;
        }
    }
}
