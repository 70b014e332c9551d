/*
 * Maps each field expression of a content definition to its index in the field list, building the
 * dictionary only on the first lookup.
 */
using System.Collections.Generic;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class FieldIndexMap
	{
		private readonly System.Lazy<IDictionary<ExpressionInfo, int>> _fields;

		public FieldIndexMap(Content content)
		{
			_fields = new System.Lazy<IDictionary<ExpressionInfo, int>>(() =>
			{
				var res = new Dictionary<ExpressionInfo, int>();
				for (int i = 0; i < content.Fields.Length; i++)
				{
					// The indexer overwrites, so a repeated expression keeps its last index:
					// fields [X, Y, X] map X to 2.
					res[content.Fields[i]] = i;
				}
				return res;
			});
		}

		/// <summary>
		/// Unknown expressions give -1.
		/// </summary>
		public int GetFieldIndex(ExpressionInfo expression)
		{
			if (!_fields.Value.TryGetValue(expression, out var index))
				return -1;
			return index;
		}
	}
}
