/*
 * Turns tablix members and cells of the report model into data-engine definitions. CreateContexts
 * first walks the member tree and stores one context per member in a shared dictionary. Member
 * later reads that dictionary, so CreateContexts must already have covered the same tree. Member
 * and Cell gather expressions and nested regions into Content. The CollectItems overloads supply
 * report items and treat null containers as empty.
 */
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using TablixMember = GrapeCity.QuaveRen.PageReportModel.TablixMember;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		private static partial class Tablix
		{
			/// <summary>
			/// Each member's context comes from its parent's context and its own grouping, and its
			/// children are built under it. Add throws if a member appears twice.
			/// </summary>
			private static void CreateContexts(Context parentCtx, IEnumerable<TablixMember> tablixMembers, IDictionary<TablixMember, Context> ctxs)
			{
				foreach (var m in tablixMembers)
				{
					var ctx = parentCtx.MakeChildContext(m.Grouping);
					ctxs.Add(m, ctx);

					CreateContexts(ctx, m.TablixMembers, ctxs);
				}
			}

			private static Content Cell(Context ctx, TablixCell cell)
			{
				var items = CollectItems(cell).ToArray();
				// Items are collected before this check, but a cell without a report item still
				// returns empty content.
				if (cell.CellContents?.ReportItem == null) return Content.Empty;

				return new Content(
					fields: Fields(items),
					regions: Regions(ctx, items, false, true).ToArray());
			}

			private static Definitions.TablixMember Member(TablixMember member, IDictionary<TablixMember, Context> ctxs)
			{
				var item = member.TablixHeader
					.IfNotNull(h => h.CellContents)
					.IfNotNull(c => c.ReportItem);
				var items = item != null
					? GetScopeItems(item).ToArray()
					: Enumerable.Empty<ReportItem>();

				var ctx = ctxs[member];
				var itemsCtx = ctx;
				// A grouped leaf with header items, unless it is both a recursive hierarchy and
				// self-toggled, gets an extra unnamed child context. Its text boxes are registered
				// there, and its regions are built in it.
				if (items.Any() && member.Grouping != null &&
					!member.TablixMembers.Any() &&
					(!member.IsRecurciveHierarchy() || !member.IsSelfToggled()))
				{
					itemsCtx = ctx.MakeChildContext(string.Empty, default(Context));
					itemsCtx.RegisterTablixTextBoxes(items.OfType<TextBox>().ToArray());
				}

				// Sort fields from the context for this grouping come first, then the member's own
				// sort expressions.
				var sortFields = ctx.GetAllSortFields(member.Grouping).Append(GetSortFields(member.Sorting)).ToArray();

				// Uniq removes expressions repeated across grouping, visibility, items and
				// sorting.
				var children =
					Concat(new IEnumerable<ExpressionInfo>[]
						{
							GroupFields(member.Grouping),
							Fields(member.Visibility),
							items.SelectMany(t => MapOrDefault<ReportItem, IEnumerable<ExpressionInfo>>(t, Fields)),
							sortFields
						})
						.Uniq()
						.ToArray();

				// With no fields and no header items, the member gets empty content.
				var content = (children.Length > 0 || items.Any())
					? new Content(
						fields: children,
						regions: Regions(
										itemsCtx,
										items.Where(IsRegion),
										false,
										true).ToArray())
					: Content.Empty;

				return new Definitions.TablixMember(
					group: Group(member.Grouping),
					sort: Sort(member.Sorting),
					header: content,
					members: member.TablixMembers.Select(m => Member(m, ctxs)));
			}

			/// <summary>
			/// A null corner yields no items.
			/// </summary>
			private static IEnumerable<ReportItem> CollectItems(TablixCorner corner)
			{
				if (corner != null)
				{
					return
						from c in corner.ConsOrNil()
						from r in c.TablixCornerRows
						from cell in r.TablixCornerCell
						from t in CollectItems(cell.CellContents)
						select t;
				}
				return Enumerable.Empty<ReportItem>();
			}
			private static IEnumerable<ReportItem> CollectItems(TablixCell cell)
			{
				if (cell == null)
				{
					return Enumerable.Empty<ReportItem>();
				}
				return CollectItems(cell.CellContents);
			}
			private static IEnumerable<ReportItem> CollectItems(CellContents contents)
			{
				var item = contents?.ReportItem;
				if (item == null)
					return Enumerable.Empty<ReportItem>();
				return GetScopeItems(contents.ReportItem);
			}

			private static ExpressionInfo[] GetSortFields(IEnumerable<SortBy> sorting)
			{
				// Null sorting gives an empty array, which the sort-field Append can take.
				if (sorting == null)
				{
					return new ExpressionInfo[0];
				}
				return sorting.Select(sb => sb.SortExpression).ToArray();
			}
		}

		private class Range<T>
		{
			public T Start { get; set; }
			public T End { get; set; }
		}
	}
}
