/*
 * Turns dataset rows into parameter value lists, and assigns incoming values to report parameters
 * in an order derived from their dependency links. SaveParameterValues builds the label and value
 * field expressions through GenerateFieldExpression. That method picks the bang form or the
 * by-name form using IsValidCLRIdentifier. SetParametersValues orders parameters with SortParams
 * before copying values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
	internal static class ParameterTools
	{
		public static IEnumerable<ParameterValue> SaveParameterValues(Parameter parameter, RecordSet recordSet, PageReportModel.IDataSet dataset, string labelField, string valueField)
		{
			// Index 0 of each evaluated record is the label and index 1 the value, matching the
			// order of this array.
			var fields = new[] { labelField, valueField }
				.Select(s => ExpressionInfo.FromString(GenerateFieldExpression(s)))
				.ToArray();
			// Select is deferred, so the ParameterValue objects are built when the result is
			// enumerated. A null or DBNull label becomes null, and a null value becomes
			// DBNull.Value.
			var values =
				recordSet.EvalExpressions(dataset.Filters, fields)
				.Select(record => new ParameterValue(parameter)
				{
					Label = record[0] != null && !(record[0] is DBNull) ? record[0].ToString() : null,
					Value = record[1] ?? DBNull.Value,
				});
			// Rows without a value are dropped only when the parameter is null or multi-value; a
			// single-value parameter keeps them as DBNull entries.
			if (parameter == null || parameter.MultiValue)
				values = values.Where(p => !(p.Value is DBNull));
			return values;
		}

		private static string GenerateFieldExpression(string name)
		{
			const string fieldExpression = "=Fields!{0}.Value";
			const string fieldByIndexExpression = "=Fields.Item(\"{0}\").Value";

			// Quotes are doubled for the quoted by-name form, so Order Id gives
			// =Fields.Item("Order Id").Value. A name that passes IsValidCLRIdentifier contains no
			// quotes, so escaping leaves it unchanged.
			var escapedName = name.Replace("\"", "\"\"");
			return string.Format(IsValidCLRIdentifier(name) ? fieldExpression : fieldByIndexExpression, escapedName);
		}
		private static bool IsValidCLRIdentifier(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
				return false;
			// A leading digit or a leading underscore is refused, so a name like _id falls back to
			// the by-name form.
			if (Char.IsDigit(identifier, 0))
				return false;
			switch (identifier[0])
			{
				case '_':
					return false;
			}
			for (int ichar = 0; ichar < identifier.Length; ++ichar)
			{
				if (!char.IsLetterOrDigit(identifier, ichar))
				{
					if (identifier[ichar] != '_')
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Устанавливает значения параметров в соответствии с переданными
		/// </summary>
		/// <param name="parameters">Коллекция параметров</param>
		/// <param name="parametersValues">Значения параметров для установки</param>
		public static void SetParametersValues(this IEnumerable<Parameter> parameters, DataParameter[] parametersValues)
		{
			if (parametersValues == null || parametersValues.Length == 0)
				return;

			var sortedParams = new List<Parameter>();

			SortParams(parameters, sortedParams);

			// Names match case-insensitively, so two incoming values whose names differ only by
			// case make ToDictionary throw.
			var paramValues = parametersValues.ToDictionary(pv => pv.Name, pv => pv, StringComparer.OrdinalIgnoreCase);

			foreach (var parameter in sortedParams)
			{
				DataParameter actualParameter;
				// Parameters with no incoming value keep their current value.
				if (!paramValues.TryGetValue(parameter.Name, out actualParameter))
					continue;
				parameter.CurrentValue = actualParameter.Value;
			}
		}

		/// <summary>
		/// Each parameter's DependentParameters are placed first, and then the parameter is
		/// inserted at the front. For A with DependentParameters [B] the result is [A, B]. A
		/// parameter that is already placed keeps its position.
		/// </summary>
		private static void SortParams(IEnumerable<Parameter> parameters, IList<Parameter> result)
		{
			foreach (var parameter in parameters)
			{
				var dependent = parameter.DependentParameters;
				SortParams(dependent, result);
				if (result.Contains(parameter))
					continue;
				result.Insert(0, parameter);
			}
		}
	}
}
