/*
 * Works out how report parameters depend on each other and checks those links.
 * SetParameterDependencies scans each parameter's default and valid values. It reads either the
 * referenced dataset (command text, query parameter values, filter values) or the literal
 * expressions. For every parameter named there, it records the link in both directions on the two
 * Parameter objects. MarkQueryParameters flags parameters that query values refer to.
 * CheckOnCyclicParameters reads the recorded links, so it sees only dependencies set before it
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters
{
	internal static class ReportParametersProvider
	{
		public static void SetParameterDependencies(ParameterCollection parameters, Func<string, IDataSet> getDataSet)
		{
			foreach (Parameter parameter in parameters)
			{
				// A dataset reference with a non-empty name takes priority. Literal expressions
				// are read only when no dataset is named.
				if (parameter.RdlParameter.DefaultValue != null)
				{
					if (parameter.RdlParameter.DefaultValue.DataSetReference != null
						&& !string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName))
						SetDependenciesByReferencedParameters(parameter, parameters, getDataSet(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName));
					else if (parameter.RdlParameter.DefaultValue.Values.Count > 0)
						foreach (ExpressionInfo expr in parameter.RdlParameter.DefaultValue.Values)
							SetDependenciesByReferencedParameters(parameter, parameters, expr);
				}

				if (parameter.RdlParameter.ValidValues != null)
				{
					if (parameter.RdlParameter.ValidValues.DataSetReference != null
						&& !string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
						SetDependenciesByReferencedParameters(parameter, parameters, getDataSet(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName));
					else if (parameter.RdlParameter.ValidValues.ParameterValues != null)
						foreach (var parameterValue in parameter.RdlParameter.ValidValues.ParameterValues)
						{
							// Null entries are skipped. Both the label and the value expression
							// may name other parameters.
							if (parameterValue == null)
								continue;

							if (parameterValue.Label != null)
								SetDependenciesByReferencedParameters(parameter, parameters, parameterValue.Label);
							if (parameterValue.Value != null)
								SetDependenciesByReferencedParameters(parameter, parameters, parameterValue.Value);
						}
				}
			}
		}

		private static void SetDependenciesByReferencedParameters(Parameter parameter, ParameterCollection parameters, IDataSet ds)
		{
			// A null dataset adds no dependencies.
			if (ds == null)
				return;

			// The command text is read only when the query also has a parameter collection.
			// Filters are read either way.
			if (ds.Query != null && ds.Query.QueryParameters != null)
			{
				SetDependenciesByReferencedParameters(parameter, parameters, ds.Query.CommandText);
				foreach (QueryParameter queryParameter in ds.Query.QueryParameters)
					if (queryParameter.Value != null)
						SetDependenciesByReferencedParameters(parameter, parameters, queryParameter.Value);
			}

			if (ds.Filters == null)
				return;

			foreach (Filter filter in ds.Filters)
				if (filter.FilterValues != null)
					foreach (ExpressionInfo expr in filter.FilterValues)
						SetDependenciesByReferencedParameters(parameter, parameters, expr);
		}

		/// <summary>
		/// Throws on a null parameter or expression. Names for which the collection returns null
		/// are ignored.
		/// </summary>
		private static void SetDependenciesByReferencedParameters(Parameter parameter, ParameterCollection parameters, ExpressionInfo expr)
		{
			if (parameter == null) throw new ArgumentNullException(nameof(parameter));
			if (expr == null) throw new ArgumentNullException(nameof(expr));

			foreach (string parameterName in expr.GetReferencedParameters())
			{
				var dependenceParameter = parameters[parameterName];
				if (dependenceParameter != null)
				{
					dependenceParameter.SetDependentOnMeParameter(parameter);
					parameter.SetMyDependentParameter(dependenceParameter);
				}
			}
		}

		/// <summary>
		/// Only parameters named in a non-null query parameter value are set to True. All others
		/// keep their existing UsedInQuery value.
		/// </summary>
		public static void MarkQueryParameters(ParameterCollection parameters, IEnumerable<QueryParameter> _queryParams)
		{
			foreach (var qParam in _queryParams)
			{
				if (qParam.Value == null)
					continue;

				foreach (string parameterName in qParam.Value.GetReferencedParameters())
				{
					var mParam = parameters[parameterName];
					if (mParam != null)
					{
						mParam.RdlParameter.UsedInQuery = ReportParameterUsedInQuery.True;
					}
				}
			}
		}

		/// <summary>
		/// Throws on the first parameter that reaches itself through MyDependencies. The exception
		/// data stores, under "Parameter", the parameter's prompt, or its name when the prompt is
		/// empty.
		/// </summary>
		public static void CheckOnCyclicParameters(ParameterCollection parameters)
		{
			foreach (Parameter parameter in parameters)
			{
				if (IsDependentParameter(parameter, parameter.MyDependencies))
					throw new ReportParameterException(Resources.CyclicParameter, ReportParameterException.ErrorCodes.CyclicParameter)
					{
						Data = { { "Parameter", string.IsNullOrEmpty(parameter.Prompt) ? parameter.Name : parameter.Prompt } }
					};
			}
		}

		/// <summary>
		/// Depth-first search that follows each parameter at most once, so a cycle that does not
		/// pass through parameterToMatch ends the walk without a match.
		/// </summary>
		private static bool IsDependentParameter(Parameter parameterToMatch, IEnumerable dependencies, HashSet<Parameter> visited = null)
		{
			visited = visited ?? new HashSet<Parameter>();
			// Example: if A depends on B and B depends on A, checking A visits B, whose
			// dependencies contain A, so the result is true. If B and C depend only on each other,
			// each enters visited once and the walk ends with false.
			return dependencies
				.Cast<Parameter>()
				.Any(p => p == parameterToMatch ||
					(visited.Add(p) && IsDependentParameter(parameterToMatch, p.MyDependencies, visited)));
		}
	}
}
