/*
 * Reads the rows behind a report parameter's list of valid values. It checks that the parameter
 * names a data set for those values, then gets that data set and its record set from the
 * parameters manager. Last, it evaluates the given expressions over the records, applying the data
 * set's own filters.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters.Extensions
{
    /// <summary>
    /// Extensions for ReportParametersManager
    /// </summary>
    public static class ReportParametersManagerExtensions
    {
        public static IEnumerable<object[]> GetData(this ReportParametersManager parametersManager, Parameter parameter, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] expressions)
        {
            // Each of the three checks throws a plain Exception. A data set reference whose name
            // is null or empty fails the same way as having no reference at all.
            if (parameter.RdlParameter.ValidValues == null)
            {
                throw new Exception("The parameter has no valid values defined.");
            }
            if (parameter.RdlParameter.ValidValues.DataSetReference == null)
            {
                throw new Exception("There is no data set defined for the parameter valid values.");
            }
            if (string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
            {
                throw new Exception("There is no data set defined for the parameter valid values.");
            }
            string dataSetName = parameter.RdlParameter.ValidValues.DataSetReference.DataSetName;
            // The name is looked up through the manager, so the filters used below come from the
            // data set, not from the parameter.
            IDataSet dataSet = parametersManager.GetDataSet(dataSetName);
            var cache = parametersManager.GetRecordSet(dataSet);
            return ExpressionEvaluator2.EvalExpressions(cache, dataSet.Filters, expressions);
        }
    }
}
