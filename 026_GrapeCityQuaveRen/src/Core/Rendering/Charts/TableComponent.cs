/*
 * Builds the fixed column list of a table report item, keeping each column's width, auto-width
 * mode and constant hidden flag.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class TableComponent : ProgramBase2<Table>
	{
		private sealed class RenderedTableColumn : ITableColumn, IToggleReceiver
		{
			public RenderedTableColumn(Length width, bool hidden, GrapeCity.QuaveRen.PageReportModel.AutoWidth autoWidth = default)
			{
				Width = width;
				AutoWidth = autoWidth;
				Hidden = hidden;
			}
			public GrapeCity.QuaveRen.PageReportModel.Length Width { get; private set; }
			public bool Hidden { get; private set; }
			public GrapeCity.QuaveRen.PageReportModel.AutoWidth AutoWidth { get; }

			public string ToggleItem => string.Empty;
		}
		public readonly IItemCollection<ITableColumn> Columns;
		public TableComponent(IProgramServices services, Table item, Content dataContent)
			: base(services, item, dataContent)
		{
			// Columns is filled only when every column's visibility is fixed; a single toggled or
			// expression-driven column leaves it null.
			if (!item.TableColumns.Cast<GrapeCity.QuaveRen.PageReportModel.TableColumn>().All(c => IsStatic(c.Visibility)))
				return;
			Columns = item.TableColumns.Cast<GrapeCity.QuaveRen.PageReportModel.TableColumn>()
				.Select(col => new { col, hidden = col.Visibility != null && EvalConst(col.Visibility.Hidden, false) })
				.Select(p => new RenderedTableColumn(p.col.Width, p.hidden, p.col.AutoWidth)).ToItemCollection<ITableColumn>();
		}

		/// <summary>
		/// A visibility counts as fixed when absent, or when it has no toggle item and a constant
		/// Hidden expression.
		/// </summary>
		private static bool IsStatic(Visibility v)
		{
			if (null == v)
				return true;
			if (!string.IsNullOrEmpty(v.ToggleItem))
				return false;

			return v.Hidden.IsConstant;
		}
	}
}
