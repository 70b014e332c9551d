/*
 * Converts report parameters, their valid-value lists and their data types in both directions
 * between the page report model and the JSON design model. Each public ConvertReportParameter
 * copies fields across and hands valid values and data types to the private overload for the same
 * direction. The page model keeps a separate DateOnly flag that the JSON model folds into its data
 * type: a DateTime with DateOnly set goes out as Date, and Date comes back as DateTime with
 * DateOnly set. When reading JSON, missing members are replaced by defaults, and flags that do not
 * fit the type or a multi-value parameter are forced off.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ReportParameterConverter
	{
		/// <summary>
		/// Page-to-JSON direction: fields are copied unchanged except that DataType absorbs
		/// DateOnly and ValidValues is rebuilt, and Type is set to the fixed tag "reportparameter".
		/// </summary>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameter ConvertReportParameter(
			GrapeCity.QuaveRen.PageReportModel.ReportParameter parameter)
		{
			return new GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameter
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
				ValidValues = ConvertValidValues(parameter.ValidValues)
			};
		}

		public static GrapeCity.QuaveRen.PageReportModel.ReportParameter ConvertReportParameter(
			GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameter parameter)
		{
			// Both values are captured first because the flag rules in the initializer below
			// depend on them.
			var isString = parameter.DataType == GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.String;
			var multiValue = parameter.MultiValue;
			// Null DefaultValue, SelectAllValue and ValidValues are replaced with empty objects.
			// DateOnly is true for every type except DateTime, so Date yields DateTime plus
			// DateOnly, and String also gets DateOnly true. Nullable survives only for
			// single-value parameters, and Multiline and AllowBlank only for single-value String
			// ones; for example, a multi-value String with AllowBlank true comes back with
			// AllowBlank false.
			return new GrapeCity.QuaveRen.PageReportModel.ReportParameter
			{
				DataType = ConvertReportParameterDataType(parameter.DataType),
				DefaultValue = parameter.DefaultValue ?? new GrapeCity.QuaveRen.PageReportModel.DefaultValue(),
				Hidden = parameter.Hidden,
				MultiValue = parameter.MultiValue,
				Name = parameter.Name,
				Prompt = parameter.Prompt,
				SelectAllValue = parameter.SelectAllValue ?? ExpressionInfo.EmptyString,
				UsedInQuery = parameter.UsedInQuery,
				ValidValues = ConvertValidValues(parameter.ValidValues ?? new GrapeCity.QuaveRen.Rdl.Json.Design.ValidValues()),
				DateOnly = parameter.DataType != GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.DateTime,
				Nullable = !multiValue && parameter.Nullable,
				Multiline = !multiValue && isString && parameter.Multiline,
				AllowBlank = !multiValue && isString && parameter.AllowBlank
			};
		}

		/// <summary>
		/// JSON-to-page direction: validValues itself must not be null, which the caller ensures,
		/// but a null ParameterValues array just leaves the list empty with only DataSetReference
		/// copied; the items are added without conversion.
		/// </summary>
		private static GrapeCity.QuaveRen.PageReportModel.ValidValues ConvertValidValues(
			GrapeCity.QuaveRen.Rdl.Json.Design.ValidValues validValues)
		{
			var pageValidValues = new GrapeCity.QuaveRen.PageReportModel.ValidValues { DataSetReference = validValues.DataSetReference };
			if (validValues.ParameterValues == null)
				return pageValidValues;

			foreach (var parameterValue in validValues.ParameterValues)
				pageValidValues.ParameterValues.Add(parameterValue);

			return pageValidValues;
		}

		/// <summary>
		/// Page-to-JSON direction: the array is sized from ParameterValues.Count, so an empty list
		/// produces a zero-length array rather than null.
		/// </summary>
		private static GrapeCity.QuaveRen.Rdl.Json.Design.ValidValues ConvertValidValues(
			GrapeCity.QuaveRen.PageReportModel.ValidValues validValues)
		{
			var jsonValidValues = new GrapeCity.QuaveRen.Rdl.Json.Design.ValidValues { DataSetReference = validValues.DataSetReference };
			jsonValidValues.ParameterValues = new GrapeCity.QuaveRen.PageReportModel.ParameterValue[validValues.ParameterValues.Count];
			for (int i = 0; i < jsonValidValues.ParameterValues.Length; i++)
				jsonValidValues.ParameterValues[i] = validValues.ParameterValues[i];

			return jsonValidValues;
		}

		/// <summary>
		/// DateTime splits on isDateOnly into Date or DateTime; String and any value not listed
		/// fall through to String.
		/// </summary>
		private static GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType ConvertReportParameterDataType(
			GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType dataType, bool isDateOnly)
		{
			switch (dataType)
			{
				case GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.Boolean:
					return GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Boolean;
				case GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.DateTime:
					return isDateOnly ? GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Date :
						GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.DateTime;
				case GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.Float:
					return GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Float;
				case GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.Integer:
					return GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Integer;
				default:
					return GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.String;
			}
		}

		/// <summary>
		/// Date and DateTime both become DateTime, so the difference survives only through the
		/// DateOnly flag the caller sets; any value not listed becomes String.
		/// </summary>
		private static GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType ConvertReportParameterDataType(
			GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType dataType)
		{
			switch (dataType)
			{
				case GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Boolean:
					return GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.Boolean;
				case GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Date:
				case GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.DateTime:
					return GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.DateTime;
				case GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Float:
					return GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.Float;
				case GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameterDataType.Integer:
					return GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.Integer;
				default:
					return GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType.String;
			}
		}
	}
}
