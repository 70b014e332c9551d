/*
 * Holds an ordered, serializable list of SortBy items and can validate them. AddRange appends
 * items one at a time through Add. Validate passes each item's sort expression, a resource key and
 * its format arguments to a shared expression check, which adds any entries to one list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class SortByCollection : Collection<SortBy>, IValidateable
	{
		public SortByCollection()
		{
		}

		public void AddRange(IEnumerable<SortBy> items)
		{
			// A null sequence is ignored rather than throwing, so the collection stays unchanged.
			if (items == null)
				return;
			foreach (var i in items)
				Add(i);
		}

		public SortBy[] ToArray() => Items.ToArray();

		public ValidationEntry[] Validate(ValidationContext context)
		{
			var result = new List<ValidationEntry>();
			foreach (var t in this)
				ContextualValidationTools.CheckIfExpressionIsBad(t.SortExpression, result, context,
					                                                 ResourceKey.SortByExpressionIsBad,
					                                                 new object[] { "Sorting", "SortingExpression", t.SortExpression },
					                                                 this, false);
			// An empty collection yields an empty array, not null.
			return result.ToArray();
		}
	}
}
