using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
	/// <summary>
	/// Parameters of a section report's (or chart's) query as the query designer edits it: every
	/// parameter the query uses gets a query parameter of that name in the data set. Section reports
	/// add their own report parameters on top (SectionParametersAdapter).
	/// </summary>
	internal class ArParametersAdapter : IParametersAdapter
	{
		public virtual void EnsureParameters(IEnumerable<QueryParameterInfo> usedParameters, IDataSet dataSet, SqlDialect dialect)
		{
			var queryParameters = dataSet?.Query?.QueryParameters;
			if (queryParameters == null)
				return;
			foreach (var parameter in usedParameters)
			{
				if (!queryParameters.OfType<QueryParameter>().Any(x => string.Equals(x.Name, parameter.Name, StringComparison.Ordinal)))
					queryParameters.Add(new QueryParameter { Name = parameter.Name });
			}
		}
	}
}
