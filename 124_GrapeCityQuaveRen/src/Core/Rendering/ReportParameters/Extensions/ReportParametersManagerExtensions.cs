/*
 * Evaluates the given expressions over the records of the data set named by a parameter's
 * valid-values reference, applying that data set's filters. The current values of the parameters
 * it depends on are passed in by name.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters.Extensions
{
	public static class ReportParametersManagerExtensions
	{
		public static IEnumerable<object[]> GetData(this ReportParametersManager parametersManager, Parameter parameter, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] expressions)
		{
			// Each level is checked before the next is dereferenced. An empty data set name is
			// rejected the same way as a missing reference.
			if (parameter.RdlParameter.ValidValues == null)
				throw new System.Exception("The parameter has no valid values defined.");

			if (parameter.RdlParameter.ValidValues.DataSetReference == null)
				throw new System.Exception("There is no data set defined for the parameter valid values.");

			if (string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
				throw new System.Exception("There is no data set defined for the parameter valid values.");

			// Keys ignore case, so two dependencies whose names differ only by case make Add
			// throw.
			var parameters = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

			foreach (var d in parameter.MyDependencies)
				parameters.Add(d.Name, d.CurrentValue);

			var dataSetName = parameter.RdlParameter.ValidValues.DataSetReference.DataSetName;
			var dataSet = parametersManager.GetDataSet(dataSetName);

			return Core.Rendering.Evaluation.DataSetExpressionEvaluator.EvalExpressions(parametersManager.GetRecordSet(dataSet), dataSet.Filters, expressions,
				parameters);
		}
	}
}
