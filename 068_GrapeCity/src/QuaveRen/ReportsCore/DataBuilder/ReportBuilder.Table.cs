/*
 * Builds the data-engine list definition for a table's details section, and gathers the report
 * items and field expressions found in table rows and header/footer sections. TableDetails opens a
 * child context for the details grouping and registers toggles and sorts on the row items. It then
 * assembles header fields from the grouping and visibility, and content fields from the rows and
 * sort, each deduplicated. RowFields resolves each row's visibility toggle while collecting
 * fields, so it changes the context as well as returning expressions.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using DataDefinitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		static partial class Table
		{
			private static DataDefinitions.List? TableDetails(Context parent, Details? details)
			{
				// A table without a details section yields no list at all.
				if (details is null) return null;
				var ctx = parent.MakeChildContext(details.Grouping);

				// Materialized once because the same items feed toggle registration here and
				// Regions at the end.
				var rowItems = RowItems(details.TableRows).ToArray();
				ctx.RegisterToggleAndSort(rowItems);
				ctx.ResolveToggle(details, details.Visibility);
				// add dependencies on items in visibility expression, group expression and sort
				var header = Deduplicator.Uniq(Concat(GroupFields(details.Grouping), Fields(details.Visibility)));

				var content = Deduplicator.Uniq(Concat(RowFields(ctx, details.TableRows), ctx.GetSortFields()));
				// The level expression joins the content fields only when the details grouping
				// names a parent; deduplication is rerun so it appears once.
				if (!details.Grouping.Parent.IsNullOrEmpty())
				{
					content = Deduplicator.Uniq(content.Concat(new[] { LevelExpr }));
				}

				return new DataDefinitions.List(
						details.Grouping.Name,
						new DataDefinitions.Content(header, null),
						NoFilters,
						Group(details.Grouping),
						Sort(details.Sorting),
						new DataDefinitions.Content(content, Regions(ctx, rowItems)),
						false);
			}

			private static IEnumerable<ReportItem> SectionItems(HeaderFooter? c)
			{
				return c.MapOrDefault(cc => RowItems(cc.TableRows));
			}

			private static IEnumerable<ReportItem> RowItems(IEnumerable<TableRow> rows)
			{
				return rows.SelectMany(RowItems);
			}

			private static IEnumerable<ReportItem> RowItems(TableRow row)
			{
				// Each cell's report items pass through GetScopeItems and all cells of the row are
				// flattened into one sequence.
				return row.TableCells.SelectMany(t => GetScopeItems(t.ReportItems));
			}

			private static IEnumerable<ExpressionInfo> SectionFields(Context ctx, HeaderFooter? c)
			{
				// A missing section contributes no fields, and no row toggles are resolved for it
				// since RowFields is never reached.
				if (c == null)
					return Enumerable.Empty<ExpressionInfo>();
				return RowFields(ctx, c.TableRows);
			}

			private static IEnumerable<ExpressionInfo> RowFields(Context ctx, IEnumerable<TableRow> rows)
			{
				var res = new List<ExpressionInfo>();
				foreach (var r in rows)
				{
					// resolve inner toggles
					ctx.ResolveToggle(r, r.Visibility);
					// Fields are appended per row with duplicates kept; callers such as
					// TableDetails deduplicate the result.
					res.AddRange(Concat(Fields(r.Visibility), Fields(RowItems(r))));
				}

				return res;
			}
		}
	}
}
