// The template-token part of ChartRenderer (the fields a text or tooltip template names), moved unchanged out of
// ChartRenderer.cs: the data builder (ReportBuilder DVChart) reads it without the chart renderer.
using DataVisualization;
using DataVisualization.core;
using DataVisualization.Financial.models;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.plugins;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FontStyle = DataVisualization.FontStyle;
using Group = DataVisualization.Group;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    public static partial class ChartRenderer
    {
        private static string GetDisplayExpression(ExpressionInfo exp)
        {
            // Commas and '>' act as separators in joined field lists (',' for simple fields, '>'
            // for category levels). Escaping them inside a display name keeps one name from being
            // split.
            return Regex.Replace(exp.GetDisplayName(), @"[,>]", match => @"\" + match.Value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ExpressionInfo[] TemplateExpressions(string template, PlotEncodings encodings)
        {
            if (string.IsNullOrEmpty(template))
            {
                return new ExpressionInfo[0];
            }

            var fields = template.ObtainTokens()
                .Where(x => !PredefinedNames.Contains(x, StringComparer.InvariantCultureIgnoreCase));

            var encodingFields = GetAggregateEncoding(encodings);

            var expressionList = new List<ExpressionInfo>();
            foreach (var name in fields)
            {
                var first = encodingFields.FirstOrDefault(y => string.Compare(name, y.field, StringComparison.InvariantCultureIgnoreCase) == 0);
                // Each remaining token becomes a Fields!name.Value expression. A matched encoding
                // supplies the spelling of the name. An empty template gives an empty array.
                var expression = $"= Fields!{first?.field ?? name}.Value";
                expressionList.Add(ExpressionInfo.FromString(expression));
            }
            return expressionList.ToArray();
        }

        /// <summary>
        /// This gathers every field a template token can refer to: values with their aggregates,
        /// details and category without aggregates, then color, shape and size. Non-simple value
        /// and detail fields are kept as empty names, so tokens never match them.
        /// </summary>
        private static List<_AggregateEncodingOption> GetAggregateEncoding(PlotEncodings encodings)
        {
            var fields = new List<_AggregateEncodingOption>();
            if (encodings.Values != null)
            {
                fields.AddRange(encodings.Values.Select(t =>
                {
                    var option = new _AggregateEncodingOption();
                    if (t.Field is SimpleField simpleField)
                    {
                        option.field = GetSimpleFieldEncoding(simpleField);
                    }
                    else
                    {
                        option.field = string.Empty;
                    }
                    option.aggregate = GetAggregateValue(t.Aggregate);
                    return option;
                }));
            }

            if (encodings.Details != null)
            {
                fields.AddRange(encodings.Details.Select(t =>
                {
                    var option = new _AggregateEncodingOption();
                    if (t.Field is SimpleField simpleField)
                    {
                        option.field = GetSimpleFieldEncoding(simpleField);
                    }
                    else
                    {
                        option.field = string.Empty;
                    }
                    return option;
                }));
            }
    
            if (encodings.Category != null)
            {
                fields.Add(new _AggregateEncodingOption()
                {
                    field = GetSimpleFieldEncoding(encodings.Category?.Field),
                });
            }

            var extra = GetAggregateEncoding(encodings.Color);
            if (extra != null)
            {
                fields.Add(extra);
            }
                
            extra = GetAggregateEncoding(encodings.Shape);
            if (extra != null)
            {
                fields.Add(extra);
            }
                
            extra = GetAggregateEncoding(encodings.Size);
            if (extra != null)
            {
                fields.Add(extra);
            }

            return fields;
        }

        private static _AggregateEncodingOption GetAggregateEncoding(ValueAggregateEncoding.AggregateEncoding e)
        {
            // Color, shape and size are added only when they have a non-blank simple field, and
            // this returns null otherwise.
            var field = e?.Field is SimpleField simpleField ? GetSimpleFieldEncoding(simpleField) : null;
            if (string.IsNullOrWhiteSpace(field))
            {
                return null;
            }

            return new _AggregateEncodingOption
            {
                field = field,
                aggregate = GetAggregateValue(e?.Aggregate)
            };
        }

        private static IEnumerable<string> ObtainTokens(this string originalString)
        {
            foreach (Match match in RegExp.Matches(originalString))
            {
                yield return match.Groups[1].Value;
            }
        }

        private static string GetSimpleFieldEncoding(SimpleField field)
        {
            if (field != null)
                return string.Join(",", field.Items.Select(i => GetDisplayExpression(i.Value)));
            return string.Empty;
        }

        /// <summary>
        /// A missing aggregate, or one whose name has no counterpart in the engine enum, falls back
        /// to SUM.
        /// </summary>
        private static Aggregate? GetAggregateValue(AggregateType? aggregate)
        {
            var value = Aggregate.Sum;
            if (!aggregate.HasValue) return value;
            if (!Enum.TryParse<Aggregate>(aggregate.ToString(), true, out Aggregate x)) return value;
            return x;
        }

        private static readonly string[] PredefinedNames =
        {
            "xField",
            "valueField",
            "categoryField",
            "detailFields",
            "colorField",
            "sizeField",
            "shapeField"
        };

        /// <summary>
        /// This matches "{name}" tokens. The name may contain inner spaces and may carry an
        /// [index], member suffixes and a ":format" part. Group 1 captures only the name, for
        /// example "{Sales Amount[0]:n2}" yields "Sales Amount".
        /// </summary>
        private static readonly Regex RegExp =
            new Regex(@"\{\s*((\w+\s+)*\w+)(\[(\d+)\])?(\.\w*)*\s*(\:\s*.+?)*\s*\}");
    }
}
