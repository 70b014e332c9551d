/*
 * Computes running totals of text box values across laid-out pages. CumulativeStateStore is built
 * once from the report's cumulative expressions, and each one is reduced to an AggregateInfo made
 * of a function and an argument. Accumulate must then be called for each page in page order. It
 * appends one entry for that page and combines the page's result with a running total kept per
 * group index. Calculate later reads the entry for the current page number, so it can only return
 * totals for pages that have already been accumulated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using ExpressionInfoExtensions = GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions;
using ExpressionExtensions = GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using Variant = GrapeCity.Enterprise.Data.Expressions.Evaluation.Variant;
using TextBox = GrapeCity.QuaveRen.Rendering.Components.TextBox;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class CumulativeTotalImpl
	{
		internal class CumulativeStateStore
		{
			public CumulativeStateStore(IEnumerable<ExpressionInfo> cumulativeExpressions)
			{
				// Each expression is read as a function call whose first argument is the value and
				// whose second is the function name. Rejected functions are dropped, and Uniq
				// keeps each aggregate once so a page is not counted twice for it.
				_cumulativeAggregates = cumulativeExpressions
					.Select(GetAggregateInfo)
					.Where(info => info.HasValue)
					.Select(info => info.Value)
					.Uniq()
					.ToArray();
			}

			public void Accumulate(ILayoutPage page)
			{
				if (_cumulativeAggregates == null || _cumulativeAggregates.Length == 0) return;

				var pageResults = new Dictionary<AggregateInfo, Aggregate>();
				// The page entry is appended before any aggregate is evaluated, so list index i
				// always belongs to page i + 1, matching the pageNumber - 1 lookup. A page whose
				// aggregates all fail still gets an empty entry.
				_cumulativePageTotals.Add(pageResults);

				foreach (var info in _cumulativeAggregates)
				{
					// Running totals are keyed by group index, so they restart for each new index
					// and continue across pages that share one.
					if (!_cumulativeGroupTotals.TryGetValue(page.GroupIndex, out var groupResults))
					{
						groupResults = new Dictionary<AggregateInfo, Aggregate>();
						_cumulativeGroupTotals.Add(page.GroupIndex, groupResults);
					}

					// A failed or unsupported aggregate returns null and stores nothing for this
					// page, so its lookup yields Variant.Null and the group total is left
					// unchanged. For example, with Sum, page values 10 and then 5 in one group
					// store 10 for the first page and the combined 15 for the second.
					var result = Accumulate(page, info);
					if (result is not null)
					{
						if (groupResults.TryGetValue(info, out var prevResult))
						{
							result = prevResult?.Combine(result);
						}

						pageResults[info] = result;
						groupResults[info] = result;
					}
				}
			}

			public Variant GetCumulativeTotals(int pageNumber, AggregateInfo info)
			{
				// pageNumber is 1-based, and an aggregate with no stored result for that page
				// yields Variant.Null.
				if (!_cumulativePageTotals[pageNumber - 1].TryGetValue(info, out var totalsHolder))
					return Variant.Null;
				return totalsHolder.GetValue();
			}

			private readonly AggregateInfo[] _cumulativeAggregates;
			private readonly IDictionary<int, IDictionary<AggregateInfo, Aggregate>> _cumulativeGroupTotals = new Dictionary<int, IDictionary<AggregateInfo, Aggregate>>();
			private readonly IList<IDictionary<AggregateInfo, Aggregate>> _cumulativePageTotals = new List<IDictionary<AggregateInfo, Aggregate>>();

			/// <summary>
			/// Builds a fresh aggregate from one page's values only. Functions that do not take a
			/// single argument give null, and any exception while matching or accumulating also
			/// gives null rather than propagating.
			/// </summary>
			private static Aggregate Accumulate(ILayoutPage currentPage, AggregateInfo info)
			{
				var aggregate = Aggregate.Create(info.Func);
				if (aggregate is not ISingleArgumentAggregate psArg) return null;

				try
				{
					var name = ResolveItemName(info.Argument);
					// A text box matches if its unwrapped name equals the resolved item name, or
					// if its definition's Value expression equals the aggregate argument.
					var textBoxes = currentPage.BodyArea
						.GetTextBoxes()
						.Select(i => new {i, t = Unwrap(i)})
						.Where(a => a.t is not null && (a.t.Name == name || Equals(((TextItem) a.t.ReportItemDefinition).Value, info.Argument)))
						.Select(a => a.t);
					foreach (var tb in textBoxes)
						psArg.Accumulate(Variant.FromObject(tb.Value));
				}
				catch (Exception)
				{
					return null;
				}
				return aggregate;
			}
		}

		/// <summary>
		/// Used as a dictionary key in the store, so two infos count as the same aggregate when
		/// both the function and the argument are equal.
		/// </summary>
		public struct AggregateInfo
		{
			public readonly ExpressionInfo Argument;
			public readonly AggregateFunction Func;

			public AggregateInfo(AggregateFunction func, ExpressionInfo argument)
			{
				Argument = argument;
				Func = func;
			}
		}

		public static Variant Calculate(PageInformationServiceImpl ctx, object[] args)
		{
			if (ctx == null) throw new ArgumentNullException(nameof(ctx));

			// Expects args[0] to be the argument expression and args[1] the function name, so
			// fewer than two arguments, or no current page, gives Variant.Null.
			if (ctx.CurrentPage == null || args == null || args.Length < 2)
				return Variant.Null;

			var info = GetAggregateInfo(args);
			if (info.HasValue)
				return ctx.ReportState.CumulativeStates.GetCumulativeTotals(ctx.CurrentPage.PageNumber, info.Value);

			return Variant.Null;
		}

		public static AggregateInfo? GetAggregateInfo(ExpressionInfo expr)
		{
			var args = ((FunctionExpressionInfo) expr).Arguments;
			return GetAggregateInfo(args);
		}

		private static AggregateInfo? GetAggregateInfo(object[] args)
		{
			var argument = args[0] as ExpressionInfo;
			if (ExpressionExtensions.IsNullOrEmpty(argument)) return null;

			// The name is converted with the invariant culture and any leading '=' is removed, so
			// "=Sum" is parsed as "Sum". Functions that depend on row order, and unknown ones, are
			// rejected.
			var func = AggregateFunctions.Parse((Convert.ToString(args[1], CultureInfo.InvariantCulture) ?? "").TrimStart('='));
			return func switch
			{
				AggregateFunction.Undefined
				or AggregateFunction.First
				or AggregateFunction.Last
				or AggregateFunction.Previous
				or AggregateFunction.RowNumber
				=> null,

				_ => new AggregateInfo(func, argument)
			};
		}

		private static string ResolveItemName(ExpressionInfo expr)
		{
			// A constant argument is treated as a text box name; otherwise the name comes from the
			// report item the expression references.
			if (expr.IsConstant)
				return expr.EvalConstString();
			return ExpressionInfoExtensions.ResolveReportItemReference(expr);
		}

		private static TextBox Unwrap(ITextBox textBox)
		{
			// Proxies are replaced by their prototype so that name and definition checks see the
			// real text box.
			if (textBox is TextboxProxy proxyTextBox)
				return proxyTextBox.Prototype as TextBox;
			return textBox as TextBox;
		}
	}
}
