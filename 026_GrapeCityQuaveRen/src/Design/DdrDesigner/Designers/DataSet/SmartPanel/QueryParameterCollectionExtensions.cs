/*
 * Turns a query's parameter collection into an array of QueryParameterInfo that keeps each
 * parameter's name and passes null as the second argument.
 */
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    internal static class QueryParameterCollectionExtensions
    {
		public static QueryParameterInfo[] ConvertToParametersInfo(this QueryParameterCollection parameters)
		{
			// OfType skips entries that are not QueryParameter, nulls included.
			return parameters.OfType<QueryParameter>().Select(x => new QueryParameterInfo(x.Name, null)).ToArray();
		}
	}
}
