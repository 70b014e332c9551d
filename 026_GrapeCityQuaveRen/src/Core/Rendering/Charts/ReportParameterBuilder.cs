using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Provides tools that allow to create report parameters.
	/// </summary>
	internal static class ReportParameterBuilder
	{
		/// <summary>
		/// Creates report parameter collection according to the passed in parameters.
		/// </summary>
		/// <param name="paramDefinitions">Parameter definitions.</param>
		/// <param name="parameterInfo">Parameter info with user-supplied values.</param>
		/// <param name="getDataSet">Function which can resolve dataset.</param>
		/// <param name="queryParams">Query parameters.</param>
		/// <returns>Report parameter collection.</returns>
		public static ParameterCollection CreateParameters(ReportParameterCollection paramDefinitions,
			ReportsCore.Rendering.ReportParameters.IParameterInfo parameterInfo, Func<string, IDataSet> getDataSet,
			IEnumerable<QueryParameter> queryParams)
		{
			if (paramDefinitions == null)
				throw new ArgumentNullException(nameof(paramDefinitions));

			if (parameterInfo == null)
				throw new ArgumentNullException(nameof(parameterInfo));

			if (getDataSet == null)
				throw new ArgumentNullException(nameof(getDataSet));

			if (queryParams == null)
				throw new ArgumentNullException(nameof(queryParams));

			// Each definition becomes one Parameter bound to parameterInfo, so the collection
			// keeps definition order and dependency lookups by name can find any of them.
			var parameters = new ParameterCollection();
			foreach (var prm in paramDefinitions)
				parameters.Add(new GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter(prm, parameterInfo));

			// Dependencies must be recorded before the cycle check, which walks only the links set
			// here.
			UpdateParameterDependencies(parameters, getDataSet);
			UpdateQueryParameters(parameters, queryParams);
			// Runs last so that all default-value, valid-value and data set links are in place; a
			// cycle aborts the whole build with an exception.
			ProcessCyclicDependencies(parameters);

			return parameters;
		}

		/// <summary>
		/// Updates parameters' dependencies: DefaultValues, ValidValues.
		/// </summary>
		/// <param name="parameters">Report parameters.</param>
		/// <param name="getDataSet">Function which can resolve dataset.</param>
		private static void UpdateParameterDependencies(ParameterCollection parameters, Func<string, IDataSet> getDataSet)
		{
			foreach (var parameter in parameters)
			{
				if (parameter.RdlParameter.DefaultValue != null)
				{
					// A data set reference takes precedence, so literal default values are not
					// scanned when a data set name is given.
					if (!string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference?.DataSetName))
					{
						CollectParameterDependentDataSetInfo(parameter, parameters,
							getDataSet(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName));
					}
					else if (parameter.RdlParameter.DefaultValue.Values.Count > 0)
					{
						foreach (var dValue in parameter.RdlParameter.DefaultValue.Values)
							ResolveDependenciesAddReferences(parameter, parameters, dValue);
					}
				}
				// Parameters without valid values still keep the default-value links recorded
				// above.
				if (parameter.RdlParameter.ValidValues == null)
					continue;
				if (!string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference?.DataSetName))
				{
					CollectParameterDependentDataSetInfo(parameter, parameters,
						getDataSet(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName));
				}
				else if (parameter.RdlParameter.ValidValues.ParameterValues != null)
				{
					foreach (var pValue in parameter.RdlParameter.ValidValues.ParameterValues)
					{
						// Null entries in the valid-value list are skipped, because the resolver
						// throws on a null expression.
						if (pValue == null)
							continue;
						if (pValue.Label != null)
							ResolveDependenciesAddReferences(parameter, parameters, pValue.Label);
						if (pValue.Value != null)
							ResolveDependenciesAddReferences(parameter, parameters, pValue.Value);
					}
				}
			}
		}

		/// <summary>
		/// Checks if any expression references dataset in parameter definition
		/// and adds dataset fields to dependencies.
		/// </summary>
		/// <param name="parameter">Report parameter.</param>
		/// <param name="parameters">Report parameter collection.</param>
		/// <param name="ds">Dataset to search expressions in.</param>
		private static void CollectParameterDependentDataSetInfo(Expressions.ExpressionObjectModel.Parameter parameter, ParameterCollection parameters, IDataSet ds)
		{
			// The command text is scanned only when the query has a parameter list; a missing data
			// set or query adds no links.
			if (ds?.Query?.QueryParameters != null)
				ResolveDependenciesAddReferences(parameter, parameters, ds.Query.CommandText);
			if (ds?.Query?.QueryParameters == null) return;
			foreach (var qParam in ds.Query.QueryParameters)
			{
				if (qParam.Value != null)
					ResolveDependenciesAddReferences(parameter, parameters, qParam.Value);
			}
		}

		/// <summary>
		/// Resolves parameter dependencies by finding referenced parameters
		/// in given expression and stores it as parameter's dependency.
		/// </summary>
		/// <param name="parameter">Report parameter.</param>
		/// <param name="parameters">Report parameter collection.</param>
		/// <param name="expr">Report or dataset expression.</param>
		private static void ResolveDependenciesAddReferences(Expressions.ExpressionObjectModel.Parameter parameter, ParameterCollection parameters, ExpressionInfo expr)
		{
			if (parameter == null)
				throw new ArgumentNullException(nameof(parameter));

			if (expr == null)
				throw new ArgumentNullException(nameof(expr));

			var referencedParameters = expr.GetReferencedParameters();
			foreach (var param in referencedParameters)
			{
				// Names that match no report parameter are ignored, so references to unknown
				// parameters add no dependency.
				var paramRef = parameters[param];
				if (paramRef == null)
					continue;

				// Links are stored in both directions: the referenced parameter learns its
				// dependent, and this parameter records what it needs.
				paramRef.SetDependentOnMeParameter(parameter);
				parameter.SetMyDependentParameter(paramRef);
			}
		}

		/// <summary>
		/// Updates query parameters' <see cref="ReportParameter.UsedInQuery"/> value.
		/// </summary>
		/// <param name="parameters">Report parameters.</param>
		/// <param name="_queryParams">Query parameters.</param>
		private static void UpdateQueryParameters(ParameterCollection parameters, IEnumerable<QueryParameter> _queryParams)

		{
			foreach (var queryParam in _queryParams)
			{
				var referencedParameters = queryParam.Value?.GetReferencedParameters();
				// A query parameter with no value expression contributes nothing.
				var length = referencedParameters?.Length ?? 0;
				for (var i = 0; i < length; i++)
				{
					var refParamValue = referencedParameters[i];
					var refParam = parameters[refParamValue];
					if (refParam == null)
					{
						// An unknown name is only traced and does not stop the remaining query
						// parameters from being marked.
						Trace.TraceError("The query parameter ({0}) was not found!", refParamValue);
						continue;
					}

					refParam.RdlParameter.UsedInQuery = ReportParameterUsedInQuery.True;
				}
			}
		}

		/// <summary>
		/// Checks if there are parameters with cyclic dependencies.
		/// If managed - raise the exception.
		/// </summary>
		/// <param name="parameters">Report parameters.</param>
		private static void ProcessCyclicDependencies(ParameterCollection parameters)
		{
			foreach (var parameter in parameters)
			{
				if (MatchRefParameter(parameter, parameter.MyDependencies))
				{
					// The prompt is preferred in the error data because it is the text the user
					// sees; the name is used when the prompt is empty.
					var problemParamName = string.IsNullOrEmpty(parameter.Prompt) ? parameter.Name : parameter.Prompt;

					throw new ReportParameterException(QuaveRen.Rendering.Properties.Resources.CyclicParameter, ReportParameterException.ErrorCodes.CyclicParameter)
					{
						Data = { { "Parameter", problemParamName } }
					};
				}
			}
		}

		/// <summary>
		/// Checks that given parameter's dependencies match parameter specified.
		/// </summary>
		/// <param name="parameterToMatch">Parameter to match.</param>
		/// <param name="dependencies"> Parameters that this parameter depends on.</param>
		private static bool MatchRefParameter(Expressions.ExpressionObjectModel.Parameter parameterToMatch, System.Collections.IEnumerable dependencies, HashSet<Expressions.ExpressionObjectModel.Parameter> visited = null)
		{
			// Searches the dependency graph depth-first, following each parameter at most once;
			// true means parameterToMatch can be reached from its own dependencies, i.e. it is part
			// of a cycle.
			visited = visited ?? new HashSet<Expressions.ExpressionObjectModel.Parameter>();
			return dependencies.Cast<Expressions.ExpressionObjectModel.Parameter>().Any(
				p => ReferenceEquals(p, parameterToMatch) || (visited.Add(p) && MatchRefParameter(parameterToMatch, p.MyDependencies, visited)));
		}
	}
}
