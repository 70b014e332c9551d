/*
 * Translates report parameters between the page report model and a flat JSON shape, in both
 * directions. WriteJson maps the model into the nested ReportParameter class and serializes it,
 * folding the DateOnly flag into a separate Date data type. ReadJson deserializes the same shape
 * and maps it back, filling in defaults for missing parts and clearing flags that do not apply.
 * CanConvert matches only the model type, so serializing the nested classes does not re-enter this
 * converter.
 */
using System;
using GrapeCity.QuaveRen.Json.Converters;
using GrapeCity.QuaveRen.Diagnostics.JsonDump;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Json.Converters.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
    internal sealed class ReportParameterConverter : JsonConverter
	{
		/// <summary>
		/// Flat JSON shape of a parameter; its property names become the JSON member names under
		/// the serializer's settings.
		/// </summary>
		public sealed class ReportParameter
		{
			public string Type { get; set; }
			public bool AllowBlank { get; set; }
			public ReportParameterDataType DataType { get; set; }
			public DefaultValue DefaultValue { get; set; }
			public bool Hidden { get; set; }
			public bool Multiline { get; set; }
			public bool MultiValue { get; set; }
			public string Name { get; set; }
			public bool Nullable { get; set; }
			public string Prompt { get; set; }
			public ExpressionInfo SelectAllValue { get; set; }
			public ReportParameterUsedInQuery UsedInQuery { get; set; }
			public ValidValues ValidValues { get; set; }
		}

		public sealed class ValidValues
		{
			public DataSetReference DataSetReference { get; set; }
			public ParameterValue[] ParameterValues { get; set; }
		}

		private static ReportParameter ConvertReportParameter(PageReportModel.ReportParameter parameter)
		{
			var reportParameter = new ReportParameter();
			// Always written as this fixed marker; reading never looks at it.
			reportParameter.Type = "reportparameter";
			reportParameter.AllowBlank = parameter.AllowBlank;
			// A model DateTime with DateOnly set becomes Date, so the JSON needs no separate flag.
			reportParameter.DataType = ConvertReportParameterDataType(parameter.DataType, parameter.DateOnly);
			reportParameter.DefaultValue = parameter.DefaultValue;
			reportParameter.Hidden = parameter.Hidden;
			reportParameter.Multiline = parameter.Multiline;
			reportParameter.MultiValue = parameter.MultiValue;
			reportParameter.Name = parameter.Name;
			reportParameter.Nullable = parameter.Nullable;
			reportParameter.Prompt = parameter.Prompt;
			reportParameter.SelectAllValue = parameter.SelectAllValue;
			reportParameter.UsedInQuery = parameter.UsedInQuery;
			reportParameter.ValidValues = ConvertValidValues(parameter.ValidValues);
			return reportParameter;
		}

		private static PageReportModel.ReportParameter ConvertReportParameter(ReportParameter parameter)
		{
			var isString = parameter.DataType == ReportParameterDataType.String;
			var isMultiValue = parameter.MultiValue;

			var reportParameterDef = new PageReportModel.ReportParameter();
			reportParameterDef.DataType = ConvertReportParameterDataType(parameter.DataType);
			// Members missing from the JSON are replaced with empty objects, so the model never
			// receives null for DefaultValue, SelectAllValue or ValidValues.
			reportParameterDef.DefaultValue = parameter.DefaultValue ?? new DefaultValue();
			reportParameterDef.Hidden = parameter.Hidden;
			reportParameterDef.MultiValue = parameter.MultiValue;
			reportParameterDef.Name = parameter.Name;
			reportParameterDef.Prompt = parameter.Prompt;
			reportParameterDef.SelectAllValue = parameter.SelectAllValue ?? ExpressionInfo.EmptyString;
			reportParameterDef.UsedInQuery = parameter.UsedInQuery;
			// The fallback also keeps ConvertValidValues from reading members of a null argument.
			reportParameterDef.ValidValues = ConvertValidValues(parameter.ValidValues ?? new ValidValues());

			// Reverses the Date split: Date gives true and DateTime gives false, and every other
			// type also yields true.
			reportParameterDef.DateOnly = parameter.DataType != ReportParameterDataType.DateTime;
			// Nullable is kept only for single-value parameters, and Multiline and AllowBlank only
			// for single-value strings; for example, MultiValue true with Nullable true reads back
			// as Nullable false.
			reportParameterDef.Nullable = !isMultiValue && parameter.Nullable;
			reportParameterDef.Multiline = !isMultiValue && isString && parameter.Multiline;
			reportParameterDef.AllowBlank = !isMultiValue && isString && parameter.AllowBlank;
			return reportParameterDef;
		}

		private static PageReportModel.ValidValues ConvertValidValues(ValidValues validValues)
		{
			// A null ParameterValues array is treated as empty; items are appended to the model's
			// collection in order.
			var result = new PageReportModel.ValidValues { DataSetReference = validValues.DataSetReference };
			if (validValues.ParameterValues != null)
			{
				foreach (var pv in validValues.ParameterValues)
					result.ParameterValues.Add(pv);
			}
			return result;
		}

		private static ValidValues ConvertValidValues(PageReportModel.ValidValues validValues)
		{
			// Copies the model collection into an array of the same length, keeping the order.
			var result = new ValidValues
			{
				DataSetReference = validValues.DataSetReference,
				ParameterValues = new ParameterValue[validValues.ParameterValues.Count]
			};
			for (int i = 0; i < result.ParameterValues.Length; i++)
			{
				result.ParameterValues[i] = validValues.ParameterValues[i];
			}
			return result;
		}

		/// <summary>
		/// JSON-side data type; Date has no model counterpart and stands for DateTime with DateOnly
		/// set.
		/// </summary>
		[SmartAssembly.Attributes.DoNotObfuscateType]
		public enum ReportParameterDataType
		{
			Boolean,
			DateTime,
			Integer,
			Float,
			String,
			Date,
		}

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
				// Any other model data type, including String, is written as String.
				default:
					return ReportParameterDataType.String;
			}
		}

		private static PageReportModel.ReportParameterDataType ConvertReportParameterDataType(ReportParameterDataType dataType)
		{
			switch (dataType)
			{
				case ReportParameterDataType.Boolean:
					return PageReportModel.ReportParameterDataType.Boolean;
				// Date and DateTime both map to DateTime; ConvertReportParameter restores the
				// difference through DateOnly.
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

		#region JsonConverter members

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// The cast throws InvalidCastException for any value that is not the model type.
			var parameter = (PageReportModel.ReportParameter)value;

			var jsonParameter = ConvertReportParameter(parameter);

			// Going through the same serializer keeps its settings and converters for nested
			// members such as DefaultValue and ValidValues.
			var json = JObject.FromObject(jsonParameter, serializer);
			json.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// existingValue is ignored; a new model object is always built.
			var json = serializer.Deserialize<ReportParameter>(reader);
			return ConvertReportParameter(json);
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(PageReportModel.ReportParameter);
		}

		#endregion
	}
}
