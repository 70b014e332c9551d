/*
 * Builds placeholder encodings for a plot according to its chart type. Custom plots keep their own
 * encodings. For other types, values are replaced by generated expressions named from the plot
 * name. Category, details, color, shape or size are filled with default names only when the plot's
 * encoding has no field expressions, and otherwise passed through. Each chart type chooses which
 * encodings it sets and whether values are a simple field or a complex field with named subfields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CategoryEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.CategoryEncoding;
using DetailEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding;
using AggregateEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.AggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    internal static class PlotEncodingStub
    {
        /// <summary>
        /// Default field names used when an encoding is empty. DefaultValueName is instead the stem
        /// appended to the plot name for generated values.
        /// </summary>
        private const string DefaultValueName = "Value";
        private const string DefaultCategoryName = "Category";
        private const string DefaultDetailName = "Detail";
        private const string DefaultSizeName = "Size";
        private const string DefaultColorName = "Color";
        private const string DefaultShapeName = "Shape";

        /// <summary>
        /// The method stabs data on the basis of the current chart type.
        /// </summary>
        /// <param name="plot">Plot for which you want to stub.</param>
        public static PlotEncodings MakeStabEncodings(Plot plot)
        {
            // Stacked subtypes stack the details; every other subtype leaves them ungrouped.
            var groupType = plot.PlotChartSubtype == PlotChartSubtype.Stacked
                ? DetailEncoding.GroupType.Stack
                : DetailEncoding.GroupType.None;
            // Encodings a case leaves unassigned keep whatever a new PlotEncodings holds.
            var result = new PlotEncodings();
            switch (plot.PlotChartType)
            {
                case PlotChartType.Custom:
                    // Custom charts take the plot's encodings unchanged.
                    result = plot.Encodings;
                    break;
                case PlotChartType.Column:
                case PlotChartType.Bar:
                case PlotChartType.Area:
                case PlotChartType.PolarColumn:
                case PlotChartType.PolarBar:
                    // These types get one generated value and defaulted category and details.
                    // Color is defaulted with a List aggregate.
                    result.Values = MakeSimpleStubValue(plot);
                    result.Category = MakeStubCategory(plot.Encodings.Category);
                    result.Details = MakeStubDetails(plot.Encodings.Details, groupType);
                    result.Color = MakeStubAggregateEncoding(plot.Encodings.Color, DefaultColorName,
                        AggregateType.List);
                    break;
                case PlotChartType.Line:
                    result.Values = MakeSimpleStubValue(plot);
                    result.Category = MakeStubCategory(plot.Encodings.Category);
                    result.Details = MakeStubDetails(plot.Encodings.Details, groupType);
                    result.Color = MakeStubAggregateEncoding(plot.Encodings.Color, DefaultColorName,
                        AggregateType.List);
                    // Line keeps the plot's shape and size as they are, with no defaults.
                    result.Shape = plot.Encodings.Shape;
                    result.Size = plot.Encodings.Size;
                    break;
                // Pie has no category encoding.
                case PlotChartType.Pie:
                    result.Values = MakeSimpleStubValue(plot);
                    result.Details = MakeStubDetails(plot.Encodings.Details, groupType);
                    result.Color = MakeStubAggregateEncoding(plot.Encodings.Color, DefaultColorName,
                        AggregateType.List);
                    break;
                case PlotChartType.Pyramid:
                    result.Values = MakeSimpleStubValue(plot);
                    // Pyramid gives the stub detail ascending sort and Funnel descending; an
                    // existing detail list is returned untouched.
                    result.Details = MakeStubDetails(plot.Encodings.Details, groupType, SortType.Ascending);
                    result.Color = MakeStubAggregateEncoding(plot.Encodings.Color, DefaultColorName,
                        AggregateType.List);
                    break;
                case PlotChartType.Funnel:
                    result.Values = MakeSimpleStubValue(plot);
                    result.Details = MakeStubDetails(plot.Encodings.Details, groupType, SortType.Descending);
                    result.Color = MakeStubAggregateEncoding(plot.Encodings.Color, DefaultColorName,
                        AggregateType.List);
                    break;
                case PlotChartType.Scatter:
                    // Scatter generates two values, keeps category, details and color from the
                    // plot, and defaults only shape.
                    result.Values = MakeSimpleStubValue(plot, 2);
                    result.Category = plot.Encodings.Category;
                    result.Details = plot.Encodings.Details;
                    result.Color = plot.Encodings.Color;
                    result.Shape = MakeStubAggregateEncoding(plot.Encodings.Shape, DefaultShapeName,
                        AggregateType.List);
                    break;
                case PlotChartType.Bubble:
                    result.Values = MakeSimpleStubValue(plot, 2);
                    result.Category = plot.Encodings.Category;
                    result.Details = plot.Encodings.Details;
                    result.Color = plot.Encodings.Color;
                    // The bubble size stub uses aggregate None.
                    result.Size = MakeStubAggregateEncoding(plot.Encodings.Size, DefaultSizeName);
                    break;
                case PlotChartType.Gantt:
                    // Gantt values are one complex field whose subfields are keyed "lower" and
                    // "upper".
                    result.Values = MakeComplexStubValue(plot, new[] { "lower", "upper" });
                    result.Category = MakeStubCategory(plot.Encodings.Category);
                    result.Details = MakeStubDetails(plot.Encodings.Details, groupType);
                    result.Color = MakeStubAggregateEncoding(plot.Encodings.Color, DefaultColorName,
                        AggregateType.List);
                    break;
                // The financial types set only values and category.
                case PlotChartType.Candlestick:
                    result.Values = MakeComplexStubValue(plot, new[] { "high", "low", "open", "close" });
                    result.Category = MakeStubCategory(plot.Encodings.Category);
                    break;
                case PlotChartType.HighLowClose:
                    result.Values = MakeComplexStubValue(plot, new[] { "high", "low", "close" });
                    result.Category = MakeStubCategory(plot.Encodings.Category);
                    break;
                case PlotChartType.HighLowOpenClose:
                    result.Values = MakeComplexStubValue(plot, new[] { "high", "low", "open", "close" });
                    result.Category = MakeStubCategory(plot.Encodings.Category);
                    break;
                default:
                    // Chart types not listed here throw.
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }

        #region Private Methods

        /// <summary>
        /// Wraps count generated expressions in one simple field inside a single-element
        /// collection.
        /// </summary>
        private static Collection<ValueAggregateEncoding> MakeSimpleStubValue(Plot plot, int count = 1)
        {
            var defaultValues = CreateDefaultValues(plot, count);
            var valueAggregateEncoding = new ValueAggregateEncoding
            {
                Field = new SimpleField
                {
                    Value = defaultValues.ToExpressionInfoCollection()
                }
            };
            return new Collection<ValueAggregateEncoding> { valueAggregateEncoding };
        }

        private static CategoryEncoding MakeStubCategory(CategoryEncoding category)
        {
            // A category with any field expression is kept; otherwise a new category with one
            // "Category" expression is made.
            if (category.Field.Value.Count > 0)
            {
                return category;
            }

            // The nested initializer adds to the Field.Value collection the new encoding already
            // holds. It relies on the string-to-ExpressionInfo conversion also used in
            // CreateDefaultValues.
            return new CategoryEncoding { Field = { Value = { DefaultCategoryName } } };
        }

        private static Collection<DetailEncoding> MakeStubDetails(Collection<DetailEncoding> details,
            DetailEncoding.GroupType groupType = DetailEncoding.GroupType.None, SortType sortType = SortType.None)
        {
            // A non-empty list is returned as-is, so groupType and sortType affect only the stub.
            if (details.Count > 0)
            {
                return details;
            }

            // The stub detail parses "Detail" as its expression and uses no sorting aggregate.
            var detailEncoding = new DetailEncoding
            {
                Field = new SimpleField
                {
                    Value = new ExpressionInfoCollection
                    {
                        ExpressionInfo.Parse(DefaultDetailName),
                    }
                },
                Group = groupType,
                Sort = sortType,
                SortingAggregate = AggregateType.None
            };
            return new Collection<DetailEncoding> { detailEncoding };
        }

        private static Collection<ValueAggregateEncoding> MakeComplexStubValue(Plot plot,
            string[] fieldKeys)
        {
            // One expression per key, in key order. For "high", "low", "close" on plot P, the
            // results are P + "Value0".."Value2" mapped to high, low, close.
            var expressions = CreateDefaultValues(plot, fieldKeys.Length);
            var subfields = CreateComplexValues(expressions, fieldKeys);
            var valueAggregateEncoding = new ValueAggregateEncoding
            {
                Field = new ComplexField
                {
                    Subfields = subfields
                }
            };
            return new Collection<ValueAggregateEncoding> { valueAggregateEncoding };
        }

        private static AggregateEncoding MakeStubAggregateEncoding(AggregateEncoding encoding, string defaultName,
            AggregateType defaultAggregate = AggregateType.None)
        {
            // Same keep-if-set rule as categories; defaultAggregate applies only to the stub.
            if (encoding.Field.Value.Count > 0)
            {
                return encoding;
            }

            return new AggregateEncoding
            {
                Aggregate = defaultAggregate,
                Field = { Value = { defaultName } }
            };
        }

        /// <summary>
        /// Pairs keys with expressions by position, so fields needs at least as many entries as
        /// keys. Dictionary.Add throws on a repeated key.
        /// </summary>
        private static Dictionary<string, ExpressionInfo> CreateComplexValues(List<ExpressionInfo> fields,
            string[] fieldKeys)
        {
            var dictionary = new Dictionary<string, ExpressionInfo>();
            for (int i = 0; i < fieldKeys.Length; i++)
            {
                var key = fieldKeys[i];
                dictionary.Add(key, fields[i]);
            }

            return dictionary;
        }

        /// <summary>
        /// Names are plot name + "Value" + index. For example, plot "Plot1" with count 2 gives
        /// "Plot1Value0" and "Plot1Value1".
        /// </summary>
        private static List<ExpressionInfo> CreateDefaultValues(Plot plot, int count)
        {
            var defaultValues = new List<ExpressionInfo>();
            for (int i = 0; i < count; i++)
            {
                defaultValues.Add(plot.Name + DefaultValueName + i.ToString());
            }

            return defaultValues;
        }

        /// <summary>
        /// Copies the list into an ExpressionInfoCollection in the same order.
        /// </summary>
        private static ExpressionInfoCollection ToExpressionInfoCollection(this List<ExpressionInfo> values)
        {
            ExpressionInfoCollection result = new ExpressionInfoCollection();
            values.ForEach(v => result.Add(v));
            return result;
        }

        #endregion
    }
}
