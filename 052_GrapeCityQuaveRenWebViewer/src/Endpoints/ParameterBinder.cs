/*
 * Turns page-report parameter definitions into plain objects for a browser viewer, and applies the
 * values the browser sends back to runtime parameters. ConvertParameters describes each
 * parameter's valid values, defaults and select-all marker. ParameterValues builds runtime
 * parameters with GetDocumentParameters, applies posted values through ApplyParameters and returns
 * each parameter's choices and current values. ApplyParameters visits parameters in the order Sort
 * gives and converts each raw value with ConvertValue, unless InvariantValidValues sees the
 * select-all marker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints {
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	internal static partial class ParameterBinder {
		/// <summary>
		/// The result is produced lazily by yield, so the descriptors are read again each time it
		/// is enumerated.
		/// </summary>
		[SuppressMessage("", "CA1031: por que")]
		public static IEnumerable<object> ConvertParameters(this ReportParameterCollection parameters, ParameterCollection runtimeParameters) {
			foreach (var descriptor in parameters) {
				// Collects the names of runtime parameters whose DependentParameters include this
				// descriptor.
				var dependsOn = runtimeParameters.Where(p => p.DependentParameters.Any(dp => dp.Name == descriptor.Name)).Select(p => p.Name).ToArray();
				dynamic mappedPrm = new ExpandoObject();
				// A dataset reference takes precedence over a static value list; with neither,
				// resourceData stays an empty object.
				if (!String.IsNullOrEmpty(descriptor.ValidValues?.DataSetReference?.DataSetName)) {
					mappedPrm.dataSet = descriptor.ValidValues.DataSetReference;
				} else if (descriptor.ValidValues?.ParameterValues.Count > 0) {
					mappedPrm.values = descriptor.ValidValues.ParameterValues.Select(v => new { label = v.Label.EvalConst(), value = v.Value.EvalConst() });
				}
				dynamic mappedDefaults = new ExpandoObject();
				if (!String.IsNullOrEmpty(descriptor.DefaultValue?.DataSetReference?.DataSetName)) {
					mappedDefaults.dataSet = descriptor.DefaultValue.DataSetReference;
				} else if (descriptor.DefaultValue?.Values?.Count > 0) {
					mappedDefaults.values = descriptor.DefaultValue.Values.Select(v => v.EvalConst()).ToArray();
				}
				object selectAll = descriptor.SelectAllValue?.EvalConst();
				// A select-all value that evaluates to null or empty text is replaced by the
				// marker object that InvariantValidValues recognises when it comes back.
				if (String.IsNullOrEmpty(selectAll?.ToString()))
					selectAll = new { value = "$selectAll" };
				yield return new {
					name = descriptor.Name,
					prompt = descriptor.Prompt,
					type = descriptor.DataType.ToString(),
					allowBlank = descriptor.AllowBlank,
					nullable = descriptor.Nullable,
					multiValue = descriptor.MultiValue,
					multiline = descriptor.Multiline,
					hidden = descriptor.Hidden,
					usedInQuery = descriptor.UsedInQuery.ToString(),
					dependsOn = dependsOn.ToArray(),
					selectAll = selectAll,
					resourceData = mappedPrm,
					defaultValues = mappedDefaults,
					dateOnly = descriptor.DateOnly
				};
			}
		}


		public static object ParameterValues(object report, String[] parametersNames, Dictionary<String, Object[]> parametersValues, RenderingConfiguration config) {
			// The cast throws InvalidCastException unless report is a Report.
			ParameterCollection reportParameters = GetDocumentParameters((Report)report, config);
			ApplyParameters(reportParameters, parametersValues);
			// A null parametersNames keeps every parameter. A valid value with an empty label and
			// a null or DBNull value is labelled "(null)". A single-valued, non-nullable parameter
			// whose only value is null reports no values.
			var paramsForSave = reportParameters.Where(p => parametersNames == null || parametersNames.Contains(p.Name)).Select(p => new { parameterName = p.Name, data = p.ValidValues.Cast<ParameterValue>().Select(x => new { value = x.Value, label = String.IsNullOrEmpty(x.Label) && (x.Value == null || x.Value == DBNull.Value) ? "(null)" : x.Label }), vals = !p.MultiValue && p.Values.Count == 1 && p.Values[0].Value == null && !p.Nullable ? Enumerable.Empty<object>() : p.Values.Cast<ParameterValue>().Select(pv => pv.Value) }).ToDictionary(x => x.parameterName, x => new { data = x.data, vals = x.vals });
			return paramsForSave;
		}

		static IEnumerable<Parameter> Sort(ParameterCollection parameters) {
			var sortedParameters = new Stack<Parameter>();
			// The stack yields items in reverse push order. Each parameter is pushed after its
			// dependents, so it comes out before them. For example, A with dependent B pushes B,
			// then A, and enumerates A, B.
			Sort(parameters, sortedParameters, new HashSet<string>());
			return sortedParameters;
		}

		private static void Sort(ParameterCollection reportParameters, Stack<Parameter> sortedParameters, HashSet<string> hashParameters)
		{
			foreach(var parameter in reportParameters)
			{
				if (!hashParameters.Contains(parameter.Name))
				{
					Sort(parameter.DependentParameters, sortedParameters, hashParameters);
					sortedParameters.Push(parameter);
				}
				// Once a name is marked, a dependent shared by several parameters is pushed only
				// once.
				hashParameters.Add(parameter.Name);
			}
		}

		public static bool ApplyParameters(this ParameterCollection reportParameters, Dictionary<string, object[]> parameterValues)
		{
			if (parameterValues != null)
			{
				foreach (var p in Sort(reportParameters))
				{
					if (parameterValues.TryGetValue(p.Name, out var values))
					{
						p.Values.Clear();
						// An empty array on a blank-allowed parameter becomes one empty string,
						// because ConvertValue returns String-typed text unchanged. An empty array
						// otherwise leaves the parameter with no values.
						if (p.AllowBlank && values.Length == 0)
						{
							p.Values.Add(new ParameterValue { Value = ConvertValue(ParameterType.String, String.Empty) });
						}
						else
						{
							// The select-all marker is checked only on the first posted value, and
							// it replaces the values with every valid value.
							p.Values.AddRange(InvariantValidValues(values.FirstOrDefault()) ? p.ValidValues.Cast<ParameterValue>().ToArray() : Array.ConvertAll(values, v => new ParameterValue { Value = ConvertValue(p.DataType, v) }));
						}
					}
				}
			}
            
            // Every parameter is checked, even one that received no posted values and even when
            // parameterValues is null.
            return reportParameters.All(p => p.State == ParameterState.HasValidValue);
        }

		// The browser sends back the select-all marker that ConvertParameters gives out: the "$selectAll"
		// value, alone or as an object's value.
		private static bool InvariantValidValues(object value) {
			// A JSON object is unwrapped to its "value" property, so both the bare marker and the
			// marker object match.
			if (value is System.Text.Json.JsonElement e && e.ValueKind == System.Text.Json.JsonValueKind.Object && e.TryGetProperty("value", out var inner))
				value = inner;
			return value?.ToString() == "$selectAll";
		}

        private static object ConvertValue(ParameterType type, object paramValue)
        {
            if (paramValue == null)
                return null;

            // The value is formatted with the invariant culture before conversion. For example, an
            // Integer "12" becomes 12.
            var val = String.Format(CultureInfo.InvariantCulture, "{0}", paramValue);
            try
            {
				switch (type) {
					case ParameterType.Boolean:
						return Convert.ToBoolean(val, CultureInfo.InvariantCulture);
					case ParameterType.DateTime:
						return Convert.ToDateTime(val, CultureInfo.InvariantCulture);
					case ParameterType.Integer:
						return Convert.ToInt32(val, CultureInfo.InvariantCulture);
					case ParameterType.Float:
						return Convert.ToDouble(val, CultureInfo.InvariantCulture);
					default:
						return val;
				}
			}
            catch (FormatException)
            {
                return val;
            }
            catch (OverflowException)
            {
                return val;
            }
        }

		/// <summary>
		/// Only the data providers come from config; the other builder arguments are passed as
		/// null.
		/// </summary>
		public static ParameterCollection GetDocumentParameters(this Report report, RenderingConfiguration config) {
			return DataTreeBuilder.CreateReportParametersManager(report, null,
					new DataTreeBuilderConfig {
						DataProviders = new ProviderFactoryResolver(config.DataProviders)
					}, null, null)
				.Parameters;
		}
	}
}
