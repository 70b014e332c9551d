/*
 * Turns dataset rows into parameter label/value pairs and assigns caller-supplied values to
 * parameters. SaveParameterValues builds one field-access expression for the label field and one
 * for the value field. It evaluates both against a record set with the dataset's filters and wraps
 * each row in a ParameterValue. SetParametersValues first flattens the parameters and their
 * dependents into a chain, then matches the supplied values to it by name.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ParameterValueExtensions
	{
		public static IEnumerable<ParameterValue> SaveParameterValues(Parameter parameter, RecordSet recordSet, IDataSet dataset, string labelField, string valueField)
		{
			// Index 0 of each evaluated record is the label and index 1 is the value; the
			// projection below relies on this order.
			var arrExpressions = new[] { MakeValueExpression(labelField), MakeValueExpression(valueField) }.Select(ExpressionInfo.FromString).ToArray();

			// The projection into ParameterValue objects is deferred, so every enumeration of the
			// result builds new objects.
			var parameterValues = from record in ExpressionEvaluator2.EvalExpressions(recordSet, dataset.Filters, arrExpressions)
								  select new ParameterValue(parameter)
								  {
									  // Null and DBNull labels both become null, while a null
									  // value becomes DBNull.Value so the filter below catches it.
									  Label = record[0] != null && !(record[0] is DBNull) ? record[0].ToString() : null,
									  Value = record[1] ?? DBNull.Value
								  };

			// Rows with DBNull values are dropped for multi-value parameters or when no parameter
			// is given; single-value parameters keep them.
			if (parameter == null || parameter.MultiValue)
				parameterValues = parameterValues.Where(p => !(p.Value is DBNull));
			return parameterValues;
		}

		private static string MakeValueExpression(string name)
		{
			// Doubling quotes keeps the name valid inside the quoted form, e.g. a"b becomes a""b.
			name = name.Replace("\"", "\"\"");

			// Example: Amount gives =Fields!Amount.Value, while "Unit Price" has a space and gives
			// =Fields.Item("Unit Price").Value.
			return string.Format(IsJetIdentifier(name) ? "=Fields!{0}.Value" : "=Fields.Item(\"{0}\").Value", name);
		}

		/// <summary>
		/// True only for a non-empty name that starts with a letter and holds only letters, digits
		/// and underscores; a leading digit or underscore, or a doubled quote, selects the quoted
		/// form.
		/// </summary>
		private static bool IsJetIdentifier(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
				return false;

			if (char.IsDigit(identifier, 0))
				return false;

			switch (identifier[0])
			{
				case '_':
					return false;
			}

			var index = 0;
			while (index < identifier.Length)
			{
				if (!char.IsLetterOrDigit(identifier, index) && identifier[index] != '_')
					return false;
				index++;
			}
			return true;
		}

		public static void SetParametersValues(this IEnumerable<Parameter> parameters, DataParameter[] parametersValues)
		{
			// With no supplied values, every parameter keeps its current value.
			if (parametersValues == null || parametersValues.Length == 0)
				return;

			var parametersChain = new List<Parameter>();
			FindDependencies(parameters, parametersChain);

			// Lookup ignores case; two supplied names differing only by case make ToDictionary
			// throw.
			var dictionary = parametersValues.ToDictionary(pv => pv.Name, pv => pv, StringComparer.OrdinalIgnoreCase);

			foreach (var parameter in parametersChain)
			{
				if (dictionary.TryGetValue(parameter.Name, out var value))
				{
					parameter.CurrentValue = value.Value;
				}
			}
		}
		/// <summary>
		/// Dependents are visited before their parameter, which is then inserted at the front, so
		/// parents precede dependents. Example: A with dependent B gives [B], then [A, B]. The
		/// Contains check keeps each parameter once.
		/// </summary>
		private static void FindDependencies(IEnumerable<Parameter> parameters, IList<Parameter> result)
		{
			foreach (var p in parameters)
			{
				var dependentParameters = p.DependentParameters;
				FindDependencies(dependentParameters, result);
				if (result.Contains(p))
					continue;
				result.Insert(0, p);
			}
		}
	}
}
