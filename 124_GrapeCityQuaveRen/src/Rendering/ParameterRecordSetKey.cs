/*
 * Builds a string key for a dataset's record set from the dataset name and, for parameterized
 * queries, the command text and the evaluated parameter values. Equal strings give equal keys, so
 * record sets for the same query and arguments match in hashed collections.
 */
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Rdl.Tools;
using DataSourceProviderFactory = GrapeCity.QuaveRen.Core.Rendering.DataSourceProviderFactory;
using IDataSourceProvider = GrapeCity.QuaveRen.Core.Rendering.IDataSourceProvider;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering
{
	internal class ParameterRecordSetKey
	{
		string hashString { get; }
		public ParameterRecordSetKey(DbCommand recordSetCmd, IDataSet dataSet, IEvaluationContext context)
		{
			// The key is just the dataset name when the query text references no parameters and no
			// query parameters are defined.
			hashString = dataSet.Name;
			if (dataSet.Query.CommandText.HasParamsRefs() || dataSet.Query.QueryParameters is { Count: > 0 })
			{
				// An exception during evaluation is caught, and the key keeps whatever was
				// appended before it.
				try
				{
					hashString += recordSetCmd.CommandText;
					foreach (var paramater in dataSet.Query.QueryParameters)
					{
						// A null result becomes the text "null"; for example, parameter Id
						// evaluating to 5 appends "Id=5".
						var paramValue = EngineDataProcessor.Evaluate(paramater.Value, context) ?? "null";
						var valueString = paramValue.ToString();
						if (paramValue is object[] paramArr)
						{
							// For an array, each element's text, or "null", is appended after the
							// array's own ToString text.
							valueString = paramArr.Aggregate(valueString, (res, e) => res + (e != null ? e.ToString() : "null"));
						}
						hashString += string.Format("{0}={1}", paramater.Name, valueString);
					}
				}
				catch
				{
				}
			}
		}

		public override int GetHashCode() => hashString.GetHashCode();

		public override bool Equals(object? obj) => obj is ParameterRecordSetKey hash && hashString == hash.hashString;
	}
}
