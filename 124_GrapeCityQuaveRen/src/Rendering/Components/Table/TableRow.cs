/*
 * Represents one table row, pairing the row's definition with a row program and the data scope it
 * is rendered in. Cells are created from the definition on each enumeration, and service requests
 * are delegated to the parent table. The label, action and hidden state are evaluated through the
 * program against the row's data scope. The hidden state also applies toggle state, looked up from
 * a scope reached by climbing parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using InteractiveAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Table;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
	internal sealed class TableRow :
		ITableRow
	{
		private readonly PageReportModel.TableRow _rdlRow;
		private readonly TableRowProgram _program;

		internal TableRow(Table parentTable, PageReportModel.TableRow rdlRow, TableRowProgram program, IDataScopeInternal dataScope)
		{
			_rdlRow = rdlRow;
			DataScope = dataScope;
			Table = parentTable;
			_program = program;
		}

		/// <inheritdoc />
		public IDataScopeInternal DataScope { get; private set; }
		/// <summary>
		/// This row answers no services itself; the parent table does.
		/// </summary>
		public object GetService(Type serviceType)
		{
			return Table.GetService(serviceType);
		}
		#region ISection Members

		public IEnumerable<IRenderComponent> RenderComponents => Cells.Cast<IRenderComponent>();

		#endregion

		/// <inheritdoc />
		public IEnumerable<ITableCell> Cells
		{
			get
			{
				int firstColumn = 0;
				// A new TableCell is created for each definition cell every time Cells is
				// enumerated.
				foreach (PageReportModel.TableCell rdlCell in _rdlRow.TableCells)
				{
					var cell = new TableCell(this, rdlCell);
					yield return cell;

					firstColumn += rdlCell.ColSpan;
				}
			}
		}

		/// <inheritdoc />
		public Length Height { get { return _rdlRow.Height; } }

		/// <inheritdoc />
		public string Label
		{
			get
			{
				// Only rows inside a Details section get a label. Header and footer rows return
				// the empty string.
				if (!(_rdlRow.Parent is Details))
					return string.Empty;

				var details = Table.Definition.Details;
				// A missing label program or a null result yields the empty string.
				return details == null ? string.Empty : Convert.ToString(_program.GroupingLabel?.Invoke(DataScope) ?? string.Empty);
			}
		}

		/// <inheritdoc />
		public bool CanShrink => _rdlRow.CanShrink;

		/// <inheritdoc />
		public InteractiveAction Action => _program.Action == null ? NoAction.Instance : _program.Action.Create(DataScope, null);

		internal Table Table { get; }

		/// <inheritdoc />
		public bool Hidden
		{
			get
			{
				var visibility = _rdlRow.Visibility;
				if (visibility == null)
					return false;

				var scope = DataScope;
				// When the scope is region data with a parent level, the toggle check uses the
				// table's detail-row scope whose id matches that parent level.
				var parentLevel = ParentLevel();
				if (parentLevel != null)
				{
					scope = GetParentDataScope(parentLevel.Id);
				}

				var hidden = _program.Hidden(DataScope);
				if (!string.IsNullOrEmpty(visibility.ToggleItem))
				{
					if (!IsToggleStateChanged(scope, _rdlRow, visibility.ToggleItem))
						return hidden;
					return !hidden;
				}
				return hidden;
			}
		}

		private IDataScopeInternal GetParentDataScope(int id)
		{
			// Searches the rows of every table detail and returns null when none matches.
			return Table.Details.SelectMany(d => d.Rows).OfType<TableRow>().Select(r => r.DataScope).FirstOrDefault(d => d.Id == id);
		}

		private IDataScopeInternal ParentLevel()
		{
			var regionData = DataScope as SimpleRegionData;
			return regionData?.ParentLevel;
		}

		private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
		{
			var reportRenderingContext = Table.RenderingContext;
			if (!reportRenderingContext.ToggleMap.TryGetValue(itemDef, out int toggleParentRelativeLevel))
				return false;

			// Climbs the mapped number of parents, so 1 moves to the direct parent. A missing
			// parent ends in false.
			while (dataScope != null && toggleParentRelativeLevel-- > 0)
				dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;

			// The toggle state is keyed by the reached scope's id, the toggle item name and the
			// report's internal name.
			return dataScope != null && reportRenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(
				new ReportItemKey(dataScope.Id, toggleItem, reportRenderingContext.ReportInternalName));
		}

		/// <inheritdoc />
		public string ToggleItem => _rdlRow.Visibility?.ToggleItem;
	}
}
