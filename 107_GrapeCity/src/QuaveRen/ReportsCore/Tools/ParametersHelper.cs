/*
 * Converts report-model parameters into a core ParameterCollection wrapped in a Parameters object.
 * CreateParameters first gathers the query parameters of every data set once. For each report
 * parameter it then maps the data type and works out a state from the default and valid values. It
 * also checks whether any default-value expression references a name that matches a query
 * parameter, and copies the evaluated defaults in as values. All helpers are static and share no
 * state beyond what is passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.ReportParameters;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.AstNodes;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using Parameter = GrapeCity.QuaveRen.Core.Rendering.ReportParameters.Parameter;
using ParameterCollection = GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ParameterCollection;
using ParameterValue = GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ParameterValue;

namespace GrapeCity.QuaveRen.ReportsCore.Tools {
	/// <summary>
	/// Provides handlers for report parameters, converts parameters information from an object model to Core collection
	/// </summary>
	public static class ParametersHelper {
		/// <summary>
		/// Constructs a ParameterCollection instance and populates it with Parameters converted from GrapeCity.QuaveRen.PageReportModel.ReportParameters
		/// </summary>
		/// <param name="parameters">Collection of report prepared parameters for conversion</param>
		/// <param name="dataSets">Collection of report dataSets prepared for validation</param>
		public static Parameters CreateParameters(IEnumerable<ReportParameter> parameters,
			DataSetCollection dataSets
		) {
			var coreParameters = new ParameterCollection();

			// With no parameters the result is an empty collection, and the data sets are not even
			// read.
			if (parameters == null)
				return new Parameters(coreParameters);

			var queryParameters = GetQueryParameters(dataSets);

			foreach (var parameter in parameters) {
				// The core parameter gets a null Report. Parameters are added in input order, so
				// the core collection keeps the model's order.
				var reportParameter = Parameter.Create(parameter.Name, parameter.Prompt, GetParameterType(parameter.DataType),
					GetParameterState(parameter), parameter.Nullable, parameter.AllowBlank, parameter.Hidden,
					parameter.MultiValue, IsUsedInQuery(queryParameters, parameter?.DefaultValue?.Values), parameter.Multiline, parameter.DateOnly,
					parameter.ValidValues?.OrderBy?.Condition ?? default,
					parameter.ValidValues?.OrderBy?.Direction ?? default, parameter.DisplayFormat, (Report)null
				);
				// Each default expression is evaluated as a constant and added in its original
				// order. A parameter without defaults ends up with no values.
				foreach (var value in parameter.DefaultValue?.Values ?? Enumerable.Empty<ExpressionInfo>()) {
					reportParameter.Values.Add(new ParameterValue()
						{Value = value.EvalConst(false)});
				}
				coreParameters.Add(reportParameter);
			}

			return new Parameters(coreParameters);
		}

		/// <summary>
		/// Returns HasNoValue when there are no defaults. It returns ValidationFailed at the first
		/// non-null default that either fails IsValid or is absent from a non-empty valid-values
		/// list. Otherwise it returns HasValidValue.
		/// </summary>
		private static ParameterState GetParameterState(ReportParameter reportParameter) {
			if (reportParameter.DefaultValue?.Values == null ||
				reportParameter.DefaultValue.Values.Count <= 0) {
				return ParameterState.HasNoValue;
			}

			foreach (var value in reportParameter.DefaultValue.Values) {
				// Null defaults are skipped, so a list holding only nulls yields HasValidValue.
				if (value == null) {
					continue;
				}

				// An empty or missing valid-values list puts no limit on the defaults.
				if (reportParameter.ValidValues?.ParameterValues != null &&
				    reportParameter.ValidValues.ParameterValues.Count > 0 &&
				    !reportParameter.ValidValues.ParameterValues.Any(x => x.Value== value)
				) {
					return ParameterState.ValidationFailed;
				}

				if (!value.IsValid()) {
					return ParameterState.ValidationFailed;
				}
			}

			return ParameterState.HasValidValue;
		}

		/// <summary>
		/// True as soon as any one default expression references a query parameter.
		/// </summary>
		private static bool IsUsedInQuery(IEnumerable<QueryParameter> queryParameters, ExpressionInfoCollection defaultValues) {
			if (queryParameters == null || queryParameters.Count() <= 0 || defaultValues == null ||
				defaultValues.Count <= 0
			) {
				return false;
			}

			foreach (var value in defaultValues) {
				if (IsUsedInQuery(queryParameters, value))
					return true;
			}

			return false;
		}

		private static bool IsUsedInQuery(IEnumerable<QueryParameter> queryParameters, ExpressionInfo expression) {
			if (queryParameters == null || queryParameters.Count() <= 0 || expression == null)
				return false;

			// For example, a default that references "Region" returns true when any data set query
			// has a parameter named "Region". Matching is by name only, across all data sets.
			var referencedParameters = expression.GetReferencedParameters();
			if (referencedParameters == null || referencedParameters.Length == 0)
				return false;

			foreach (var paramName in referencedParameters) {
				if (queryParameters.FirstOrDefault(p => p.Name == paramName) != null)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Flattens the query parameters of all data sets into one list. Data sets with no query
		/// and null entries are skipped, and duplicate names are kept.
		/// </summary>
		private static IEnumerable<QueryParameter> GetQueryParameters(DataSetCollection dataSets) {
			var queryParameters = new List<QueryParameter>();

			if (dataSets == null) {
				return queryParameters;
			}

			var dataSetCount = dataSets.Count;

			if (dataSetCount <= 0) {
				return queryParameters;
			}

			foreach (var dataSet in dataSets) {
				if (dataSet?.Query == null) 
					continue;
				foreach (var queryParameter in dataSet.Query.QueryParameters) {
					if (queryParameter != null)
						queryParameters.Add(queryParameter);
				} 
			}

			return queryParameters;
		}

		private static ParameterType GetParameterType(ReportParameterDataType parameterType) {
			switch (parameterType) {
				case ReportParameterDataType.Boolean:
					return ParameterType.Boolean;
				case ReportParameterDataType.DateTime:
					return ParameterType.DateTime;
				case ReportParameterDataType.Float:
					return ParameterType.Float;
				case ReportParameterDataType.Integer:
					return ParameterType.Integer;
				case ReportParameterDataType.String:
				// String and any unlisted data type both map to ParameterType.String.
				default:
					return ParameterType.String;
			}
		}
	}
}
