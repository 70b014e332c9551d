/*
 * Converts report parameters, shapes and subreports between the page report model and the JSON
 * design types, with one static method for each direction. Parameter conversion pairs each
 * direction with private helpers for valid values and data types, while shapes and subreports copy
 * their own fields and pass the shared report-item fields to ReportConverter.ConvertReportItem.
 * Going from JSON to the model, missing values are filled with empty expressions, new objects or
 * ReportDefaults2 values. The date-only flag is folded into the data type: model DateTime plus
 * DateOnly becomes JSON Date or DateTime, and the reverse derives DateOnly from the JSON type.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using RDL = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ReportParameterMapper
    {
        public static RDL.ReportParameter ConvertReportParameter(PageReportModel.ReportParameter parameter)
        {
            // A null or empty prompt is written as null. UsedInQuery becomes true only for the
            // True value, so Auto and any other value both give false.
            return new RDL.ReportParameter
            {
                Type = "reportparameter",
                AllowBlank = parameter.AllowBlank,
                DataType = ConvertDataType(parameter.DataType, parameter.DateOnly),
                DisplayFormat = parameter.DisplayFormat,
                DefaultValue = parameter.DefaultValue,
                Hidden = parameter.Hidden,
                Multiline = parameter.Multiline,
                MultiValue = parameter.MultiValue,
                Name = parameter.Name,
                Nullable = parameter.Nullable,
                Prompt = parameter.Prompt.IsNullOrEmpty() ? null : parameter.Prompt,
                SelectAllValue = parameter.SelectAllValue,
                UsedInQuery = parameter.UsedInQuery == PageReportModel.ReportParameterUsedInQuery.True,
                ValidValues = GetValidValues(parameter.ValidValues),
            };
        }

        public static PageReportModel.ReportParameter ConvertReportParameter(RDL.ReportParameter parameter)
        {
            // These two flags gate the last three assignments. Nullable needs a single-value
            // parameter, and Multiline and AllowBlank also need String. For example, a multi-value
            // String with AllowBlank true arrives with AllowBlank false.
            var isString = parameter.DataType == RDL.ReportParameterDataType.String;
            var isMulti = parameter.MultiValue;
            // Missing default value, prompt, select-all value and valid values are replaced with
            // new objects or empty expressions, so none of them stays null in the model. A false
            // UsedInQuery maps to Auto. DateOnly is true for every type except DateTime, so JSON
            // Date gives DateTime with DateOnly set.
            return new PageReportModel.ReportParameter
            {
                DataType = ConvertDataType(parameter.DataType),
                DefaultValue = parameter.DefaultValue ?? new PageReportModel.DefaultValue(),
                Hidden = parameter.Hidden,
                MultiValue = parameter.MultiValue,
                Name = parameter.Name,
                Prompt = parameter.Prompt ?? ExpressionInfo.EmptyString,
                SelectAllValue = parameter.SelectAllValue ?? ExpressionInfo.EmptyString,
                UsedInQuery = parameter.UsedInQuery ? PageReportModel.ReportParameterUsedInQuery.True : PageReportModel.ReportParameterUsedInQuery.Auto,
                ValidValues = GetValidValues(parameter.ValidValues ?? new RDL.ValidValues()),
                DateOnly = parameter.DataType != RDL.ReportParameterDataType.DateTime,
                DisplayFormat = parameter.DisplayFormat,
                Nullable = !isMulti && parameter.Nullable,
                Multiline = !isMulti && isString && parameter.Multiline,
                AllowBlank = !isMulti && isString && parameter.AllowBlank,
            };
        }

        /// <summary>
        /// Builds model valid values from JSON. The dataset reference is always copied, and the
        /// parameter values and sort order are copied only when present.
        /// </summary>
        private static PageReportModel.ValidValues GetValidValues(RDL.ValidValues json)
        {
            var validValues = new PageReportModel.ValidValues
            {
                DataSetReference = json.DataSetReference,
            };
            // With null JSON parameter values, the model list stays as the new object created it.
            if (json.ParameterValues != null)
                foreach (var paramValue in json.ParameterValues)
                    validValues.ParameterValues.Add(paramValue);
            if (json.OrderBy != null)
            {
                // OrderBy is copied field by field into the model's existing OrderBy object. When
                // the JSON has none, that object keeps its defaults.
                validValues.OrderBy.Condition = json.OrderBy.Condition;
                validValues.OrderBy.Direction = json.OrderBy.Direction;
            }

            return validValues;
        }

        /// <summary>
        /// Builds JSON valid values from the model. The array is sized to the model's count, and
        /// the model's OrderBy object is assigned directly rather than copied.
        /// </summary>
        private static RDL.ValidValues GetValidValues(PageReportModel.ValidValues valid)
        {
            var json = new RDL.ValidValues
            {
                DataSetReference = valid.DataSetReference,
                ParameterValues = new PageReportModel.ParameterValue[valid.ParameterValues.Count],
                OrderBy = valid.OrderBy,
            };
            // Fills the array by index, keeping the model's order.
            for (var i = 0; i < json.ParameterValues.Length; i++)
                json.ParameterValues[i] = valid.ParameterValues[i];
            return json;
        }

        /// <summary>
        /// Chooses the JSON type, using dateOnly only for DateTime. For example, DateTime with
        /// dateOnly true gives Date, and with false gives DateTime. Any model type not listed,
        /// String included, becomes String.
        /// </summary>
        private static RDL.ReportParameterDataType ConvertDataType(PageReportModel.ReportParameterDataType type, bool dateOnly)
        {
            switch (type)
            {
                case PageReportModel.ReportParameterDataType.Boolean:
                    return RDL.ReportParameterDataType.Boolean;

                case PageReportModel.ReportParameterDataType.DateTime:
                    return dateOnly ? RDL.ReportParameterDataType.Date : RDL.ReportParameterDataType.DateTime;

                case PageReportModel.ReportParameterDataType.Float:
                    return RDL.ReportParameterDataType.Float;

                case PageReportModel.ReportParameterDataType.Integer:
                    return RDL.ReportParameterDataType.Integer;

                default:
                    return RDL.ReportParameterDataType.String;
            }
        }

        /// <summary>
        /// Both Date and DateTime collapse to model DateTime. The distinction survives only through
        /// the DateOnly flag that the caller sets, so Date round-trips as DateTime with DateOnly
        /// true and back to Date.
        /// </summary>
        private static PageReportModel.ReportParameterDataType ConvertDataType(RDL.ReportParameterDataType type)
        {
            switch (type)
            {
                case RDL.ReportParameterDataType.Boolean:
                    return PageReportModel.ReportParameterDataType.Boolean;

                case RDL.ReportParameterDataType.Date:
                    return PageReportModel.ReportParameterDataType.DateTime;

                case RDL.ReportParameterDataType.DateTime:
                    return PageReportModel.ReportParameterDataType.DateTime;

                case RDL.ReportParameterDataType.Float:
                    return PageReportModel.ReportParameterDataType.Float;

                case RDL.ReportParameterDataType.Integer:
                    return PageReportModel.ReportParameterDataType.Integer;

                // Any JSON type not matched above, String included, falls back to String.
                default:
                    return PageReportModel.ReportParameterDataType.String;
            }
        }
    }

    internal static class ShapeMapper
    {
        /// <summary>
        /// Builds a model shape from JSON. A missing accessible description becomes an empty
        /// expression, a missing style takes the ReportDefaults2 shape style, and a missing
        /// rounding radius becomes a new default object.
        /// </summary>
        public static PageReportModel.Shape Convert(RDL.Shape shape)
        {
            var result = new PageReportModel.Shape
            {
                AccessibleDescription = shape.AccessibleDescription ?? ExpressionInfo.EmptyString
            };
            ReportConverter.ConvertReportItem(result, shape);
            result.ShapeStyle = shape.ShapeStyle ?? ReportDefaults2.ShapeStyle;
            result.RoundingRadius = shape.RoundingRadius ?? new PageReportModel.RoundingRadius();
            return result;
        }
        /// <summary>
        /// Builds a JSON shape from the model. The description and style are copied as they are,
        /// and the rounding radius goes through ReportConverter.NormalizeRoundingRadius instead of
        /// being copied directly.
        /// </summary>
        public static RDL.Shape Convert(PageReportModel.Shape shape)
        {
            var result = new RDL.Shape()
            {
                AccessibleDescription = shape.AccessibleDescription
            };
            ReportConverter.ConvertReportItem(result, shape);
            result.ShapeStyle = shape.ShapeStyle;
            result.RoundingRadius = ReportConverter.NormalizeRoundingRadius(shape.RoundingRadius);
            return result;
        }
    }

    internal static class SubReportMapper
    {
        /// <summary>
        /// Builds a JSON subreport from the model. The cast selects the ConvertParameter overload
        /// that takes model parameters, and the common report-item fields are copied after the
        /// subreport-specific ones.
        /// </summary>
        public static RDL.SubReport Convert(PageReportModel.Subreport subReport)
        {
            var result = new RDL.SubReport()
            {
                ReportName = subReport.ReportName,
                InheritStyleSheet = subReport.InheritStyleSheet,
                MergeTransactions = subReport.MergeTransactions,
                NoRowsMessage = subReport.NoRows,
                SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport,
                Parameters = ReportConverter.ConvertParameter((IEnumerable<PageReportModel.Parameter>)subReport.Parameters),
                OverflowName = subReport.OverflowName,
                PageName = subReport.PageName,
            };
            ReportConverter.ConvertReportItem(result, subReport);
            return result;
        }
        /// <summary>
        /// Builds a model subreport from JSON. Unset flags take ReportDefaults2 values, and a
        /// missing page name becomes an empty expression, while the report name, no-rows message
        /// and overflow name are copied as they are.
        /// </summary>
        public static PageReportModel.Subreport Convert(RDL.SubReport subReport)
        {
            var result = new PageReportModel.Subreport
            {
                ReportName = subReport.ReportName,
                InheritStyleSheet = subReport.InheritStyleSheet ?? ReportDefaults2.InheritStyleSheet,
                MergeTransactions = subReport.MergeTransactions ?? ReportDefaults2.MergeTransactions,
                NoRows = subReport.NoRowsMessage,
                SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport ?? ReportDefaults2.SubstituteThemeOnSubreport,
                OverflowName = subReport.OverflowName,
                PageName = subReport.PageName ?? ExpressionInfo.EmptyString,
            };
            // Converted parameters are appended to the model's existing parameter list rather than
            // assigned in its place.
            result.Parameters.AddRange(ReportConverter.ConvertParameter(subReport.Parameters));
            ReportConverter.ConvertReportItem(result, subReport);
            return result;
        }
    }
}
