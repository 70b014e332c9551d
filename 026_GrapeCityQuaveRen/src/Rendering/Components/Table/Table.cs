/*
 * Exposes a table report item to the renderer by wrapping the table definition and a data scope,
 * and building header, footer, group, detail, column and row renderers from them on demand.
 * Header, Footer, TableGroups and Details are rebuilt on every read, while the built column
 * collection is cached. Details are taken through the first group level when it has members, and
 * otherwise straight from the table's own scope. RenderComponents yields details first, then
 * header cells, then footer cells.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
	internal sealed class Table: DataRegionItemBase, ITable, ISectionRegion, IFrozen
	{
		public Table(TableComponent program, IDataScopeInternal dataScope): base(program, dataScope)
		{
		}

		private TableComponent MyProgram => (TableComponent)Program;

		public PageReportModel.Table Definition => (PageReportModel.Table)ReportItemDefinition;

		public ITableHeaderFooterRows Header => CreateHeaderFooter(Definition.Header, DataScope);

		public ITableHeaderFooterRows Footer => CreateHeaderFooter(Definition.Footer, DataScope);

		public IItemCollection<ITableGroup> TableGroups => CreateGroups((GroupDataScope)DataScope, 0);

		public IItemCollection<ITableGroup> CreateGroups(GroupDataScope data, int groupIndex)
		{
			// An index at or beyond the number of defined group levels gives an empty collection;
			// for example, index 2 with two levels returns empty.
			if (groupIndex < Definition.TableGroups.Count)
				return data.GetMembers().Select(scope => new RenderedTableGroup(this, groupIndex, scope)).ToLazyItemCollection<ITableGroup>();

			// no group at the level
			return ItemCollectionExtensions.Empty<ITableGroup>();
		}

		public IItemCollection<ITableDetail> Details
		{
			get
			{
				var groups = TableGroups;
				// When any group member exists, details are gathered through the groups. Only when
				// there are no groups or no members is the table-level scope used directly.
				if (groups.Any())
					return groups.SelectMany(x => x.Details).ToLazyItemCollection();
				return CreateDetails((GroupDataScope)DataScope);
			}
		}

		public IItemCollection<ITableDetail> CreateDetails(GroupDataScope data)
		{
			var details = Definition.Details;
			if (details == null)
				return ItemCollectionExtensions.Empty<ITableDetail>();
			// With a parent expression, members come in hierarchy order, and each renderer is told
			// whether it ends its branch. That is true when there is no next scope, or when the
			// next scope's ParentLevel is not this scope, meaning the next row is not its child.
			if (details.Grouping != null && !ExpressionExtensions.IsNullOrEmpty(details.Grouping.Parent))
				return data.GetHierarchyMembers().SelectWithNext((scope, nextScope) => (ITableDetail)new TableDetailRenderer(this, details, scope, nextScope == null || nextScope.ParentLevel != scope)).ToItemCollection<ITableDetail>();
			return data.GetMembers().Select(scope => new TableDetailRenderer(this, details, scope, false)).ToLazyItemCollection<ITableDetail>();
		}

		public DataElementOutput DetailDataElementOutput
		{
			get
			{
				// Without a details section, the result is NoOutput whatever
				// DetailDataElementOutput says.
				if (Definition.Details == null)
					return DataElementOutput.NoOutput;
				return RenderTools.ConvertRdlDataElementOutput(Definition.DetailDataElementOutput, Definition);
			}
		}

		public string DetailDataCollectionName
		{
			get
			{
				string result = Definition.DetailDataCollectionName;
				if (string.IsNullOrEmpty(result))
				{
					// The null-conditional chain sends a missing Details or Grouping to the
					// "Detail_Collection" branch, because a null count compares as not greater
					// than 0. A grouping named "G1" with one group expression gives
					// "G1_Collection".
					if (Definition.Details?.Grouping?.GroupExpressions.Count > 0)
						result = $"{Definition.Details.Grouping.Name}_Collection";
					else
						result = "Detail_Collection";
				}

				return result;
			}
		}

		public string DetailDataElementName
		{
			get
			{
				string result = Definition.DetailDataElementName;
				if (string.IsNullOrEmpty(result))
				{
					// Uses the same rule as DetailDataCollectionName but without the suffix, so
					// "G1" stays "G1".
					if (Definition.Details?.Grouping?.GroupExpressions.Count > 0)
						result = Definition.Details.Grouping.Name;
					else
						result = "Detail";
				}

				return result;
			}
		}

		public bool NewGroupingSection
		{
			get
			{
				if (Definition.Details != null && Definition.Details.Grouping != null)
					return Definition.Details.Grouping.NewSection;
				return false;
			}
		}

		public bool RepeatToFill
		{
			get
			{
				return Definition.RepeatToFill;
			}
		}

		private IItemCollection<ITableColumn> _columns;
		public IItemCollection<ITableColumn> Columns
		{
			get
			{
				// Columns supplied by the program take precedence. Otherwise columns are built
				// from the definition once and cached in _columns.
				if (MyProgram.Columns != null)
					return MyProgram.Columns;
				return _columns ?? (_columns = Definition.TableColumns.Cast<PageReportModel.TableColumn>().Select(col => new TableColumnRenderer(this, col, DataScope)).ToItemCollection<ITableColumn>());
			}
		}

		bool ITable.CanGrowHorizontally => true;

		bool ITable.RepeatToFill => Definition.RepeatToFill;

		public bool PreventOrphanedFooter => Definition.PreventOrphanedFooter;

		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get
			{
				foreach (var detail in Details)
				{
					yield return detail;
				}

				// Header and footer rows are cast to TableRowRenderer, the type CreateRows
				// produces, and only their cells are yielded, not the rows themselves.
				foreach (var component in ((IEnumerable)Header).Cast<TableRowRenderer>().SelectMany(row => row.Cells.Cast<IRenderComponent>(), (row, cell) => cell))
				{
					yield return component;
				}

				foreach (var component in ((IEnumerable)Footer).Cast<TableRowRenderer>().SelectMany(row => row.Cells.Cast<IRenderComponent>(), (row, cell) => cell))
				{
					yield return component;
				}
			}
		}

		public IEnumerable<ITableRow> CreateRows(TableRowCollection rows, IEnumerable<RowRenderState> programs, IDataScopeInternal dataScope)
		{
			// Zip pairs rows with render states by position and stops at the shorter sequence.
			return rows.Zip(programs, (row, program) => (ITableRow)new TableRowRenderer(this, row, program, dataScope));
		}

		public IEnumerable<RowRenderState> CreateRowsPrograms(TableRowCollection rows)
		{
			return rows.Select(x => new RowRenderState(x, Definition));
		}

		public ITableHeaderFooterRows CreateHeaderFooter(HeaderFooter definition, IDataScopeInternal dataScope)
		{
			var rowsPrograms = CreateRowsPrograms(definition.TableRows);
			return new HeaderFooterRows(definition, CreateRows(definition.TableRows, rowsPrograms, dataScope));
		}

		/// <summary>
		/// Frozen rows are capped by the visible header rows: 3 requested with 2 visible rows gives
		/// 2. Reading this rebuilds the header.
		/// </summary>
		public int FrozenRows => Math.Min(Definition.FrozenRows, Header.Count(r => !r.Hidden));

		/// <summary>
		/// Frozen columns are capped at the column count: 5 requested with 4 columns gives 4.
		/// </summary>
		public int FrozenColumns => Definition.FrozenColumns <= Definition.TableColumns.Count ? Definition.FrozenColumns : Definition.TableColumns.Count;
	}
}
