/*
 * Builds expression evaluation contexts for reports and fills in their parameter collections. Both
 * Build overloads hand off to ReportEval.MakeContext and pass the parameters as a Lazy, so the
 * parameters are built only when first read. CreateParameters turns each report parameter
 * definition into a Parameter. SetValue then chooses its values, preferring a supplied data
 * parameter with the same name over the definition's defaults. Any value that is an ExpressionInfo
 * is evaluated against a context before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using IEvaluationContext = GrapeCity.QuaveRen.Expressions.IEvaluationContext;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree
{
	public static class ExpressionContextBuilder
	{
		public static IExpressionContext Build(string reportName, EngineDataProcessor.DataExecutionContext context,
			DataParameter[] dataParameters, IReadOnlyDictionary<string, object> customContext = null)
		{
			// The report information service gets an empty first argument, and the page
			// information service gets a null report.
			var lazyParameters = new Lazy<Parameters>(() => CreateParameters(context.ReportParameters, dataParameters));
			return ReportEval.MakeContext(new ReportInformationService("", reportName), new PageInformationService((GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport)null), customContext, lazyParameters);
		}

		public static IEvaluationContext Build(Report reportDef, Lazy<Parameters> parameters, ResourceLocator resourceLocator,
			IReportInformationService ris, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
		{
			// The args object is created only when a custom context is given. Each entry becomes a
			// Lazy<object>, so its delegate runs only on first access and receives the shared
			// args. A null delegate yields null.
			var customContextArgs = customContext != null ? new CustomContextArgs(reportDef, parameters) : null;
			return ReportEval.MakeContext(reportDef, new ThemeService(reportDef, resourceLocator), ris, resourceLocator, parameters,
				customContext: customContext?.ToDictionary(p => p.Key, p => (object)new Lazy<object>(() => p.Value?.Invoke(customContextArgs))));
		}

		internal static Parameters CreateParameters(IEnumerable<ReportParameter> parameters, DataParameter[] dataParameters,
			Lazy<IEvaluationContext> evaluationContext = null)
		{
			var paramCollection = new ParameterCollection();
			// With no definitions, an empty collection is returned rather than null.
			if (parameters == null)
				return new Parameters(paramCollection);
			// The data type is mapped by name through Enum.Parse, so a DataType name with no
			// matching ParameterType member throws.
			foreach (var p in parameters)
			{
				// Every parameter is created with its declared data type and the HasValidValue state.
				var rp = Parameter.Create(p.Name, p.Prompt, (ParameterType)Enum.Parse(typeof(ParameterType), p.DataType.ToString()), ParameterState.HasValidValue, p.Nullable,
					p.AllowBlank, p.Hidden, p.MultiValue, false, p.Multiline, p.DateOnly);
				SetValue(rp, p.DefaultValue, dataParameters, evaluationContext);
				paramCollection.Add(rp);
			}
			return new Parameters(paramCollection);
		}

		private static void SetValue(Parameter reportParameter, DefaultValue defaultValue, DataParameter[] dataParameters,
			Lazy<IEvaluationContext> evaluationContext)
		{
			// Names are compared exactly. When several data parameters share a name, only the
			// first one's value is used.
			var dataParameterValue = (dataParameters ?? Enumerable.Empty<DataParameter>()).Where(p => p.Name == reportParameter.Name).ToArray();
			object singleValue;
			// With no matching data parameter, a multi-value parameter takes all of its defaults
			// as an array. A single-value parameter takes the first default, or null when there
			// are none.
			if (!dataParameterValue.Any())
				singleValue = reportParameter.MultiValue ? (object)defaultValue.Values.Select(v => v).ToArray()
					: defaultValue.Values.FirstOrDefault();
			else
				singleValue = dataParameterValue[0].Value;

			// A single-value parameter always gets a one-element list, even when the value is
			// null. For a multi-value parameter, an object[] is spread into the list, while a
			// string, which is not an IEnumerable<object>, is wrapped as one item.
			List<object> values;
			if (!reportParameter.MultiValue)
				values = new List<object> {singleValue};
			else
				values = new List<object>(singleValue as IEnumerable<object> ?? new[] {singleValue});

			// A supplied Lazy context is forced here. Without one, a bare context with no report
			// and no custom data is built on every call.
			var emptyContext = evaluationContext?.Value ?? ReportEval.MakeContext(new ReportInformationService((IReportInformationService)null),
				new PageInformationService((GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport)null), null, null);
			reportParameter.Values.AddRange(values.Select(v => new ParameterValue
			{
				Value = v is ExpressionInfo expressionInfo ? ReportEval.Evaluate(expressionInfo, emptyContext) : v
			}).ToArray());
		}
	}
}
