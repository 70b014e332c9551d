/*
 * Prepares a table data region for rendering and builds its column list ahead of time when every
 * column's visibility can be settled without any per-row data.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
	using Extensibility.Definition.Components;
	using Extensibility.Rendering.Components;
	using Extensibility.Rendering.Components.Table;
	using GrapeCity.Enterprise.Data.DataEngine.Def;
	using PageReportModel;
	using PageReportModel.Grid;
	using System.Linq;

	internal sealed class TableProgram : DataRegionProgram<Table>
	{
		public readonly IItemCollection<ITableColumn> Columns;

		public TableProgram(IProgramServices services, Table item, Content dataContent) : base(services, item, dataContent)
		{
			// Columns is filled only when every column passes IsStatic, and otherwise it stays
			// null; a table with no columns yields an empty collection.
			if (item.TableColumns.All(c => IsStatic(c.Visibility)))
			{
				Columns = item.TableColumns.Cast<TableColumn>()
					.Select(col => new { col, hidden = col.Visibility != null && EvalConst(col.Visibility.Hidden, false) })
					.Select(a => new ColumnImpl(a.col.Width, a.hidden))
					.ToItemCollection<ITableColumn>();
			}
		}

		/// <summary>
		/// A column is static when it has no visibility, or has no toggle item and a constant
		/// Hidden expression.
		/// </summary>
		private static bool IsStatic(Visibility v)
		{
			if (v == null)
				return true;
			if (!string.IsNullOrEmpty(v.ToggleItem))
				return false;
			return v.Hidden.IsConstant;
		}

		private sealed class ColumnImpl : ITableColumn, IToggleReceiver
		{
			public ColumnImpl(Length width, bool hidden)
			{
				Width = width;
				Hidden = hidden;
			}

			public Length Width { get; private set; }
			public bool Hidden { get; private set; }
			/// <summary>
			/// Columns built here never have a toggle item, so this is always empty.
			/// </summary>
			public string ToggleItem => string.Empty;
		}
	}
}
