/*
 * Builds a compile context mapping each data set field name to its index, with names matched
 * case-insensitively.
 */
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class EvalEx
	{
		public static CompileContext MakeCompileContext(Definitions.DataSet dataSet)
		{
			// Returns null when the data set or its field names are absent; names differing only
			// by case make ToDictionary throw.
			if (dataSet == null || dataSet.FieldNames == null)
				return null;

			return new CompileContext
			{
				FieldNameIndex = dataSet.FieldNames.AsIndexed().ToDictionary(t => t.Item, t => t.Index, System.StringComparer.InvariantCultureIgnoreCase)
			};
		}
	}
}
