/*
 * Translates report parameters between the page report model and a flatter JSON shape held in the
 * nested ReportParameter class. Writing maps the model to that class and serializes it with the
 * caller's serializer; reading deserializes the class and maps it back. The two directions are not
 * symmetric. The JSON data type folds the model's DateTime plus DateOnly flag into Date or
 * DateTime. On reading, some flags are forced off for multi-value or non-string parameters, and
 * missing objects become empty ones.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    internal sealed class ReportParameterConverter : JsonConverter
    {
        /// <summary>
        /// JSON-facing shape of a parameter; Type is set to "reportparameter" on write and is not
        /// read back into the model.
        /// </summary>
        public sealed class ReportParameter
        {
            public string Type { get; set; }
            public bool AllowBlank { get; set; }
            /// <summary>
            /// When the JSON lacks a data type, this keeps the enum default, Boolean.
            /// </summary>
            public ReportParameterDataType DataType { get; set; }
            public DefaultValue DefaultValue { get; set; }
            public bool Hidden { get; set; }
            public bool Multiline { get; set; }
            public bool MultiValue { get; set; }
            public string Name { get; set; }
            public bool Nullable { get; set; }
            public string Prompt { get; set; }
            public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo SelectAllValue { get; set; }
            public ReportParameterUsedInQuery UsedInQuery { get; set; }
            public ValidValues ValidValues { get; set; }
        }

        /// <summary>
        /// Unlike the model, this splits date-only and full date-time values into Date and
        /// DateTime.
        /// </summary>
        public enum ReportParameterDataType
        {
            Boolean,
            DateTime,
            Integer,
            Float,
            String,
            Date
        }

        public sealed class ValidValues
        {
            public DataSetReference DataSetReference { get; set; }
            public ParameterValue[] ParameterValues { get; set; }
        }

        private static ReportParameter ConvertReportParameter(PageReportModel.ReportParameter parameter)
        {
            return new ReportParameter
            {
                Type = "reportparameter",
                AllowBlank = parameter.AllowBlank,
                DataType = ConvertReportParameterDataType(parameter.DataType, parameter.DateOnly),
                DefaultValue = parameter.DefaultValue,
                Hidden = parameter.Hidden,
                Multiline = parameter.Multiline,
                MultiValue = parameter.MultiValue,
                Name = parameter.Name,
                Nullable = parameter.Nullable,
                Prompt = parameter.Prompt,
                SelectAllValue = parameter.SelectAllValue,
                UsedInQuery = parameter.UsedInQuery,
                ValidValues = ConvertValidValues(parameter.ValidValues),
            };
        }

        private static PageReportModel.ReportParameter ConvertReportParameter(ReportParameter parameter)
        {
            var dataTypeIsString = parameter.DataType == ReportParameterDataType.String;
            var multiValue = parameter.MultiValue;
            return new PageReportModel.ReportParameter
            {
                Name = parameter.Name,
                DataType = ConvertReportParameterDataType(parameter.DataType),
                DefaultValue = parameter.DefaultValue ?? new DefaultValue(),
                Hidden = parameter.Hidden,
                MultiValue = parameter.MultiValue,
                Prompt = parameter.Prompt,
                SelectAllValue = parameter.SelectAllValue ?? GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString,
                UsedInQuery = parameter.UsedInQuery,
                ValidValues = ConvertValidValues(parameter.ValidValues ?? new ValidValues()),
                DateOnly = parameter.DataType != ReportParameterDataType.DateTime,
                Nullable = !multiValue && parameter.Nullable,
                Multiline = !multiValue && dataTypeIsString && parameter.Multiline,
                AllowBlank = !multiValue && dataTypeIsString && parameter.AllowBlank
            };
        }

        /// <summary>
        /// Copies the data set reference and appends each JSON parameter value in order; a null
        /// array leaves the model's list as constructed.
        /// </summary>
        private static PageReportModel.ValidValues ConvertValidValues(ValidValues validValues)
        {
            var result = new PageReportModel.ValidValues {DataSetReference = validValues.DataSetReference};
            if (validValues.ParameterValues != null)
                foreach (var pv in validValues.ParameterValues)
                    result.ParameterValues.Add(pv);
            return result;
        }

        private static ValidValues ConvertValidValues(PageReportModel.ValidValues validValues)
        {
            // Sizes the array to the model's count and copies entries by index, keeping their
            // order.
            var result = new ValidValues {DataSetReference = validValues.DataSetReference, ParameterValues = new ParameterValue[validValues.ParameterValues.Count]};
            for (var i = 0; i < result.ParameterValues.Length; i++)
                result.ParameterValues[i] = validValues.ParameterValues[i];
            return result;
        }

        /// <summary>
        /// Unlisted model types fall to String; DateTime is split by the DateOnly flag, e.g.
        /// DateTime with DateOnly true gives Date.
        /// </summary>
        private static ReportParameterDataType ConvertReportParameterDataType(PageReportModel.ReportParameterDataType dataType, bool isDateOnly)
        {
            switch (dataType)
            {
                case PageReportModel.ReportParameterDataType.Boolean:
                    return ReportParameterDataType.Boolean;
                case PageReportModel.ReportParameterDataType.DateTime:

                    return isDateOnly ? ReportParameterDataType.Date : ReportParameterDataType.DateTime;
                case PageReportModel.ReportParameterDataType.Float:
                    return ReportParameterDataType.Float;
                case PageReportModel.ReportParameterDataType.Integer:
                    return ReportParameterDataType.Integer;
                default:
                    return ReportParameterDataType.String;
            }
        }

        /// <summary>
        /// Both Date and DateTime map to the model's DateTime, as the date-only distinction is
        /// carried by DateOnly instead; unlisted values give String.
        /// </summary>
        private static PageReportModel.ReportParameterDataType ConvertReportParameterDataType(ReportParameterDataType dataType)
        {
            switch (dataType)
            {
                case ReportParameterDataType.Boolean:
                    return PageReportModel.ReportParameterDataType.Boolean;
                case ReportParameterDataType.Date:
                    return PageReportModel.ReportParameterDataType.DateTime;
                case ReportParameterDataType.DateTime:
                    return PageReportModel.ReportParameterDataType.DateTime;
                case ReportParameterDataType.Float:
                    return PageReportModel.ReportParameterDataType.Float;
                case ReportParameterDataType.Integer:
                    return PageReportModel.ReportParameterDataType.Integer;
                default:
                    return PageReportModel.ReportParameterDataType.String;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The JSON class is serialized with the caller's serializer; since CanConvert matches
            // only the model type, this converter is not invoked again for it.
            JObject.FromObject(ConvertReportParameter((PageReportModel.ReportParameter)value), serializer).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // Deserializes into the JSON shape with the caller's settings, then applies the
            // defaults and flag rules of the model conversion.
            return ConvertReportParameter(serializer.Deserialize<ReportParameter>(reader));
        }

        public override bool CanConvert(Type objectType)
        {
            // Exact type match, so derived types and the nested JSON class are not handled here.
            return typeof(PageReportModel.ReportParameter) == objectType;
        }
    }
}
