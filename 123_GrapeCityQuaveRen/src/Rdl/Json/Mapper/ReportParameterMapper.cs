/*
 * Converts report parameters between the page-report model and the Design JSON model in both
 * directions, together with their valid-value lists and data types. Each public
 * ConvertReportParameter overload builds a new target object and calls the matching private
 * ConvertValidValues and ConvertReportParameterDataType overloads. The model keeps a DateTime type
 * plus a DateOnly flag, while the Design side has a separate Date type, so the two type converters
 * translate between these forms. Going to the model, missing Design values are filled with empty
 * expressions or new objects, and flags that only suit single-value or string parameters are
 * cleared.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class ReportParameterMapper
    {
        /// <summary>
        /// Maps a model parameter to its Design form; an empty Prompt expression becomes null,
        /// while the reverse overload turns a null Prompt back into an empty expression.
        /// </summary>
        public static Design.ReportParameter ConvertReportParameter(ReportParameter parameter)
        {
            return new Design.ReportParameter
            {
                Type = "reportparameter",
                AllowBlank = parameter.AllowBlank,
                DataType = ConvertReportParameterDataType(parameter.DataType, parameter.DateOnly),
                DisplayFormat = parameter.DisplayFormat,
                DefaultValue = parameter.DefaultValue,
                Hidden = parameter.Hidden,
                Multiline = parameter.Multiline,
                MultiValue = parameter.MultiValue,
                Name = parameter.Name,
                Nullable = parameter.Nullable,
                Prompt = ExpressionExtensions.IsNullOrEmpty(parameter.Prompt) ? null : parameter.Prompt,
                SelectAllValue = parameter.SelectAllValue,
                UsedInQuery = parameter.UsedInQuery,
                ValidValues = ConvertValidValues(parameter.ValidValues)
            };
        }

        /// <summary>
        /// Maps a Design parameter to the model, replacing a missing DefaultValue, Prompt,
        /// SelectAllValue or ValidValues with an empty value. Nullable is kept only for
        /// single-value parameters, and Multiline and AllowBlank only for single-value String
        /// parameters; for example a multi-value String with Multiline true ends up with Multiline
        /// false.
        /// </summary>
        public static ReportParameter ConvertReportParameter(Design.ReportParameter parameter)
        {
            var isString = parameter.DataType == Design.ReportParameterDataType.String;
            var isMultiValue = parameter.MultiValue;
            // DateOnly is true for every type except DateTime, so Date maps to the model's
            // DateTime with DateOnly true and converts back to Date; non-date types also carry
            // DateOnly true.
            return new ReportParameter
            {
                DataType = ConvertReportParameterDataType(parameter.DataType),
                DefaultValue = parameter.DefaultValue ?? new DefaultValue(),
                Hidden = parameter.Hidden,
                MultiValue = parameter.MultiValue,
                Name = parameter.Name,
                Prompt = parameter.Prompt ?? ExpressionInfo.EmptyString,
                SelectAllValue = parameter.SelectAllValue ?? ExpressionInfo.EmptyString,
                UsedInQuery = parameter.UsedInQuery,
                ValidValues = ConvertValidValues(parameter.ValidValues ?? new Design.ValidValues()),
                DateOnly = parameter.DataType != Design.ReportParameterDataType.DateTime,
                DisplayFormat = parameter.DisplayFormat,
                Nullable = !isMultiValue && parameter.Nullable,
                Multiline = !isMultiValue & isString && parameter.Multiline,
                AllowBlank = !isMultiValue & isString && parameter.AllowBlank
            };
        }

        /// <summary>
        /// Copies Design valid values into a new model object; a Design object with no
        /// ParameterValues adds no values, and with no OrderBy it leaves the target's own OrderBy
        /// untouched.
        /// </summary>
        private static ValidValues ConvertValidValues(Design.ValidValues validValues)
        {
            var converted = new ValidValues
            {
                DataSetReference = validValues.DataSetReference,
            };

            if (validValues.ParameterValues != null)
            {
                foreach (var parameterValue in validValues.ParameterValues)
                {
                    converted.ParameterValues.Add(parameterValue);
                }
            }
            if (validValues.OrderBy != null)
            {
                converted.OrderBy.Condition = validValues.OrderBy.Condition;
                converted.OrderBy.Direction = validValues.OrderBy.Direction;
            }
            return converted;
        }
        
        /// <summary>
        /// Builds the Design form with an array sized to the model's ParameterValues count and
        /// filled in the same order; OrderBy is assigned directly rather than copied field by field
        /// as in the reverse direction.
        /// </summary>
        private static Design.ValidValues ConvertValidValues(ValidValues validValues)
        {
            var converted = new Design.ValidValues
            {
                DataSetReference = validValues.DataSetReference,
                ParameterValues = new ParameterValue[validValues.ParameterValues.Count],
                OrderBy = validValues.OrderBy
            };
            for (int i = 0; i < converted.ParameterValues.Length; i++)
            {
                converted.ParameterValues[i] = validValues.ParameterValues[i];
            }
            return converted;
        }

        /// <summary>
        /// Any model type not listed, including String, becomes Design String; DateTime splits into
        /// Date or DateTime by the DateOnly flag.
        /// </summary>
        private static Design.ReportParameterDataType ConvertReportParameterDataType(ReportParameterDataType dataType, bool isDateOnly)
        {
            switch (dataType)
            {
                case ReportParameterDataType.Boolean:
                    return Design.ReportParameterDataType.Boolean;
               case ReportParameterDataType.DateTime:
                    if (isDateOnly)
                        return Design.ReportParameterDataType.Date;
                    return Design.ReportParameterDataType.DateTime;
               case ReportParameterDataType.Float:
                    return Design.ReportParameterDataType.Float;
               case ReportParameterDataType.Integer:
                    return Design.ReportParameterDataType.Integer;
                default:
                    return Design.ReportParameterDataType.String;
            }
        }

        /// <summary>
        /// Both Date and DateTime collapse to the model's DateTime; the date-only part is carried
        /// by the DateOnly assignment in ConvertReportParameter.
        /// </summary>
        private static ReportParameterDataType ConvertReportParameterDataType(Design.ReportParameterDataType dataType)
        {
            switch (dataType)
            {
                case Design.ReportParameterDataType.Boolean:
                    return ReportParameterDataType.Boolean;
                case Design.ReportParameterDataType.Date:
                    return ReportParameterDataType.DateTime;
                case Design.ReportParameterDataType.DateTime:
                    return ReportParameterDataType.DateTime;
                case Design.ReportParameterDataType.Float:
                    return ReportParameterDataType.Float;
                case Design.ReportParameterDataType.Integer:
                    return ReportParameterDataType.Integer;
                default:
                    return ReportParameterDataType.String;
            }
        }
    }
}
