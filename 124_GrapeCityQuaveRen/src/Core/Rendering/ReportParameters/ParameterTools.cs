/*
 * Helpers that turn data set records into parameter values and apply incoming values to
 * parameters. SaveParameterValues evaluates the label and value fields over the records, passing
 * the current values of the parameter's dependencies to the data set, and formats the labels
 * through ConvertLabel. SetParametersValues orders the parameters with SortParams and then assigns
 * the incoming values that match by case-insensitive name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters
{
	/// <summary>   Parameter tools. </summary>
	internal static class ParameterTools
	{
		/// <summary>   Convert label. </summary>
		/// <param name="label">Label to convert.</param>
		/// <returns>	A string. </returns>
		public static string ConvertLabel(object label, string displayFormat)
		{
			// Both null and DBNull give an empty label.
			if (label == null || label == DBNull.Value)
			{
				return string.Empty;
			}

			// The display format applies only to IFormattable labels. For example, 3.5 with "0.00"
			// gives "3.50" in the current culture, and other types fall back to ToString.
			if (!string.IsNullOrWhiteSpace(displayFormat))
			{
				IFormattable formattedLabel = label as IFormattable;
				if (formattedLabel != null)
				{
					return formattedLabel.ToString(displayFormat, CultureInfo.CurrentCulture);
				}
			}

			return label.ToString();
		}

		/// <summary>   Save parameter values. </summary>
		/// <param name="parameter">  Parameter to set values for.</param>
		/// <param name="recordSet">  Record set which contain values.</param>
		/// <param name="labelField"> Record set field to copy label value from.</param>
		/// <param name="valueField"> Record set field to copy value from.</param>
		public static IEnumerable<ParameterValue> SaveParameterValues(
			Parameter parameter, IEnumerable<Record> recordSet, IDataSet dataset, string labelField, string valueField)
		{
			// The two expressions are evaluated together, so each result record holds the label at
			// index 0 and the value at index 1.
			var labelFieldExpression = labelField.ToFieldExpression();
			var valueFieldExpression = valueField.ToFieldExpression();

			var refParameters = new ExpressionInfo[] { labelFieldExpression, valueFieldExpression };

			// Keys are case-insensitive, so Add throws if two dependencies have names that differ
			// only in case.
			var parametersToPassToDataSet = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (var p in parameter.MyDependencies)
			{
				parametersToPassToDataSet.Add(p.Name, p.CurrentValue);
			}

			// Records are evaluated only when the caller enumerates the result, and a null value
			// becomes DBNull.
			var recordValues =
				recordSet.EvalExpressions(dataset.Filters, refParameters, parametersToPassToDataSet)
				.Select(
					record => new ParameterValue(parameter)
					{
						Label = ConvertLabel(record[0], parameter.DisplayFormat),
						Value = record[1] ?? DBNull.Value
					});
			// Multi-value parameters drop records whose value is DBNull, which includes the nulls
			// converted above.
			if (parameter == null || parameter.MultiValue)
			{
				recordValues = recordValues.Where(p => !(p.Value is DBNull));
			}

			return recordValues;
		}

		public static void SetParametersValues(this IEnumerable<Parameter> parameters, DataParameter[] parametersValues)
		{
			if (parametersValues == null || parametersValues.Length == 0)
			{
				//No parameters to set.
				return;
			}
			var sortedParams = new List<Parameter>();
			SortParams(parameters, sortedParams);

			// ToDictionary throws when two incoming names differ only in case.
			var parsedParams = parametersValues.ToDictionary(pv => pv.Name, pv => pv, StringComparer.OrdinalIgnoreCase);

			// Values are assigned in the order given by SortParams, and parameters with no
			// matching name are left unchanged.
			foreach (var param in sortedParams)
			{
				if (parsedParams.TryGetValue(param.Name, out var paramValue))
				{
					param.CurrentValue = paramValue.Value;
				}
			}
		}

		/// <summary>
		/// Dependents are placed first and then the parameter is inserted at the front, so each
		/// parameter lands before its dependents, and Contains keeps every parameter to one entry.
		/// For example, with A having dependent B, B is inserted first, then A goes to index 0,
		/// which gives [A, B].
		/// </summary>
		private static void SortParams(IEnumerable<Parameter> parameters, IList<Parameter> result)
		{
			foreach (var rp in parameters)
			{
				SortParams(rp.DependentParameters, result);
				if (!result.Contains(rp))
				{
					result.Insert(0, rp);
				}
			}
		}
	}
}
