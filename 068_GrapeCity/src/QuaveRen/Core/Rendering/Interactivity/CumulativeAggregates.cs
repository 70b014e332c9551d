/*
 * Works out running totals of a report textbox's values across pages for page-level expressions.
 * The call arguments are an item reference and an aggregate function name. They become an
 * AggregateInfo, and unsupported functions are rejected. CumulativeStateStore must see every page
 * through Accumulate, in page order. Each page's values are then combined with the running total
 * of its page group. GetCumulativeTotals later reads the stored result by page number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	static class CumulativeAggregates
	{
		/// <summary>
		/// Key for one cumulative aggregate: which function to apply and which report item's values
		/// to apply it to.
		/// </summary>
		public struct AggregateInfo
		{
			public readonly AggregateFunction Func;
			public readonly ExpressionInfo Argument;

			public AggregateInfo(AggregateFunction func, ExpressionInfo argument)
			{
				Argument = argument;
				Func = func;
			}
		}

		public static Variant Calculate(PageInfoService ctx, object[] args)
		{
			if (ctx == null)
				throw new ArgumentNullException("ctx");

			var currentPage = ctx.CurrentPage;
			if (currentPage == null)
				return Variant.Null;
			// At least two arguments are needed, because GetAggregateInfo reads index 0 as the
			// item expression and index 1 as the function name.
			if (args == null || args.Length < 2)
				return Variant.Null;

			var info = GetAggregateInfo(args);

			if (info != null)
				return ctx.ReportState.CumulativeStates.GetCumulativeTotals(ctx.CurrentPage.PageNumber, info.Value);

			return Variant.Null;
		}

		public static AggregateInfo? GetAggregateInfo(ExpressionInfo expr)
		{
			// Assumes the expression is a function call; any other expression type makes this cast
			// throw.
			var args = ((FunctionExpressionInfo)expr).Arguments;
			return GetAggregateInfo(args);
		}

		private static AggregateInfo? GetAggregateInfo(object[] args)
		{
			var argument = args[0] as ExpressionInfo;
			if (argument == null || argument.IsNullOrEmpty())
				return null;
			// A leading '=' is removed, so "=Sum" and "Sum" both parse to the same function.
			var function = AggregateFunctions.Parse(Convert.ToString(args[1], System.Globalization.CultureInfo.InvariantCulture).TrimStart('='));

			// None, Previous, CountDistinct, RunningValue and DistinctSum give no info, so
			// Calculate returns Null for them.
			switch (function)
			{
				case AggregateFunction.None:
				case AggregateFunction.Previous:
				case AggregateFunction.CountDistinct:
				case AggregateFunction.RunningValue:
				case AggregateFunction.DistinctSum:
					return null;
			}
			return new AggregateInfo(function, argument);
		}

		private static string ResolveName(ExpressionInfo expr)
		{
			// A constant argument is used as the item name itself; anything else is resolved as a
			// report item reference.
			if (!expr.IsConstant)
				return ExpressionInfoExtensions.ResolveReportItemReference(expr);
			return expr.EvalConstString();
		}

		public class CumulativeStateStore
		{
			private readonly AggregateInfo[] _cumulativeAggregates;

			private readonly IList<IDictionary<AggregateInfo, Aggregate>> _cumulativePageTotals =
				new List<IDictionary<AggregateInfo, Aggregate>>();

			private readonly IDictionary<int, IDictionary<AggregateInfo, Aggregate>> _cumulativeGroupTotals =
				new Dictionary<int, IDictionary<AggregateInfo, Aggregate>>();

			/// <summary>
			/// Identical function/argument pairs are reduced to a single entry, so each distinct
			/// aggregate is computed once per page.
			/// </summary>
			public CumulativeStateStore(IEnumerable<ExpressionInfo> cumulativeExpressions)
			{
				_cumulativeAggregates = Deduplicator.Uniq(cumulativeExpressions
					.Select(GetAggregateInfo)
					.Where(info => info.HasValue)
					.Select(info => info.Value))
					.ToArray();
			}

			public void Accumulate(ILayoutPage page)
			{
				if (_cumulativeAggregates.Length == 0)
					return;

				var newPageTotals = new Dictionary<AggregateInfo, Aggregate>();
				// The page's dictionary is added before anything is computed, so list position
				// stays equal to page number minus one even when every aggregate fails.
				_cumulativePageTotals.Add(newPageTotals);

				foreach (var info in _cumulativeAggregates)
				{
					IDictionary<AggregateInfo, Aggregate> groupTotals;
					// Totals are kept per GroupIndex, so a running total restarts when a page
					// belongs to a group not seen before.
					if (!_cumulativeGroupTotals.TryGetValue(page.GroupIndex, out groupTotals))
					{
						groupTotals = new Dictionary<AggregateInfo, Aggregate>();
						_cumulativeGroupTotals.Add(page.GroupIndex, groupTotals);
					}

					var pageTotal = Accumulate(page, info);
					// A failed page computation stores nothing for that page, and the group's
					// earlier total stays unchanged.
					if (pageTotal != null)
					{
						Aggregate groupTotal;
						if (groupTotals.TryGetValue(info, out groupTotal))
							pageTotal = groupTotal?.Combine(pageTotal);
						newPageTotals[info] = pageTotal;

						groupTotals[info] = pageTotal;
					}
				}
			}

			public Variant GetCumulativeTotals(int pageNumber, AggregateInfo info)
			{
				Aggregate aggregate;
				// Page numbers are 1-based, so page 3 reads entry 2; a page not yet accumulated
				// falls outside the list.
				if (!_cumulativePageTotals[pageNumber - 1].TryGetValue(info, out aggregate))
					return Variant.Null;

				return aggregate.GetValue();
			}

			private static Aggregate Accumulate(ILayoutPage currentPage, AggregateInfo info)
			{
				var aggregate = Aggregate.Create(info.Func);
				// Only aggregates that take values one at a time can be fed from textbox values;
				// others yield null.
				if (!(aggregate is ISingleArgumentAggregate))
					return null;

				try
				{
					var name = ResolveName(info.Argument);
					// A textbox matches if its name equals the resolved name, or if its definition
					// value equals the argument expression itself.
					foreach (var val in TextBoxEnumerator.GetTextBoxes(currentPage.BodyArea)
						.Select(i => new {i, t = CumulativeAggregates.GetTextBox(i)})
						.Where(a => a.t != null && (a.t.Name == name || Equals(a.t.ReportItemDefinition.Value, info.Argument)))
						.Select(i => i.t)
						.Select(t => Variant.FromObject(t.Value)))
						((ISingleArgumentAggregate) aggregate).Accumulate(val);
				}
				catch (Exception)
				{
					// Any failure while resolving or accumulating leaves this aggregate without a
					// value for the page.
					return null; 
				}
				return aggregate;
			}
		}

		private static TextBox GetTextBox(ITextBox textBox)
		{
			// Proxies are unwrapped to their prototype, so repeated textboxes are matched by the
			// prototype's name and value.
			var textboxproxy = textBox as TextboxProxy;
			if (textboxproxy != null)
				return textboxproxy.Prototype as TextBox;
			return textBox as TextBox;
		}
	}
}
