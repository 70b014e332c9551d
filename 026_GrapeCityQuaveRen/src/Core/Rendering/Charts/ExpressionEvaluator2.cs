/*
 * Evaluates expressions over a record set by building a one-list report definition in memory and
 * running it through DataProcessor.Run. CreateFilters turns page-report filters into engine
 * filters, and CreateList puts them and the expressions into a list with an empty group
 * definition. EvalExpressions then returns the Values array of each group of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using Filter = GrapeCity.QuaveRen.PageReportModel.Filter;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ExpressionEvaluator2
	{
		public static IEnumerable<object[]> EvalExpressions(this RecordSet recordSet, IList<Filter> filters, ExpressionInfo[] expressions)
		{
			// Only one region is defined, which is why the result is read from Regions[0] and cast
			// to a list.
			var destinationDef = new Definitions.Region[] { CreateList(string.Empty, CreateFilters(filters), expressions) };
			var report = new Definitions.Report("Parameter", new Definitions.Content(null, destinationDef));
			var dataSources = new Dictionary<string, IEnumerable<Record>>
			{
				{"dataset", recordSet}
			};
			var group = DataProcessor.Run(report, dataSources);
			return ((DataTree<object>.List)group.Scope.Regions[0]).Groups.Select(g => g.Values);
		}

		private static Definitions.List CreateList(string name, IEnumerable<Definitions.Filter> filters, IEnumerable<ExpressionInfo> fields, IEnumerable<Definitions.Sort> sort = null)
		{
			return new Definitions.List(name,
							Definitions.Content.Empty,
							filters,
							new Definitions.Group(null, null, null, null),
							sort,
							new Definitions.Content(fields),
							false);
		}

		private static IEnumerable<Definitions.Filter> CreateFilters(IList<Filter> filters)
		{
			return filters.Select(filter =>
			{
				// The operator is mapped by enum name, so a name missing from FilterOperator makes
				// Enum.Parse throw.
				var op = (FilterOperator)Enum.Parse(typeof(FilterOperator), filter.Operator.ToString());
				return new Definitions.Filter(filter.FilterExpression, op, filter.FilterValues.ToArray());
			}).ToArray();
		}
	}
}
