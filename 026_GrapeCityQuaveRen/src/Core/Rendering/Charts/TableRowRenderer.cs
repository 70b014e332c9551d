/*
 * Wraps one table row definition, together with its data scope and render state, so the table
 * renderer can read the row's cells, height, label and visibility. Cells are created lazily with
 * running start columns, and services and the rendering context come from the parent table.
 * Visibility combines the evaluated Hidden expression with any toggle change recorded for an
 * ancestor data scope.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Table = GrapeCity.QuaveRen.Rendering.Components.Table.Table;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class TableRowRenderer : ITableRow
	{
		public IDataScopeInternal DataScope
		{ get; private set; }

		public object GetService(Type serviceType)
		{
			return ParentTable.GetService(serviceType);
		}

		public IEnumerable<IRenderComponent> RenderComponents
		{
			get
			{
				return Cells.Cast<IRenderComponent>();
			}
		}

		public IEnumerable<ITableCell> Cells
		{
			get
			{
				// Each cell starts where the previous one ended, so cells with ColSpan 2 and 1
				// start at columns 0 and 2; every enumeration builds new cell renderers.
				var startColumn = 0;
				foreach (var tableCell in rowDefinition.TableCells)
				{
					yield return new TableCellRenderer(this, tableCell, startColumn);
					startColumn += tableCell.ColSpan;
				}
			}
		}

		public Length Height
		{
			get
			{
				return rowDefinition.Height;
			}
		}

		public string Label
		{
			get
			{
				// Only detail rows of a table that defines details get a label; all other rows
				// return an empty string.
				if (!(rowDefinition.Parent is Details) || ParentTable.Definition.Details == null)
				{
					return string.Empty;
				}

				var calc = renderState.GroupingLabel;
				var res = calc != null
					? calc.Invoke(DataScope)
					: null;
				// A missing calculator or a null result both become an empty string.
				return Convert.ToString(res ?? String.Empty);
			}
		}

		public bool CanShrink
		{
			get
			{
				return rowDefinition.CanShrink;
			}
		}

		internal Table ParentTable
		{ get; private set; }

		public bool Hidden
		{
			get
			{
				var visibility = rowDefinition.Visibility;
				switch (visibility)
				{
					case null:
						return false;
					default:
						var dataScope = DataScope;
						// For group-member scopes, the toggle lookup uses the parent level's Id to
						// find a detail row's scope, while the Hidden expression below is
						// evaluated with the row's own scope.
						var ancestor = AncestorDataScopeWhoseParentIsTable;
						if (ancestor != null)
						{
							dataScope = FindTableRowDataScope(ancestor.Id);
						}
						bool val = renderState.Hidden.Invoke(DataScope);
						if (!string.IsNullOrEmpty(visibility.ToggleItem))
						{
							// XOR flips the computed state when the toggle was changed, so a
							// hidden row becomes visible and a visible row becomes hidden.
							val ^= IsToggleStateChanged(dataScope, rowDefinition, visibility.ToggleItem);
						}
						return val;
				}
			}
		}

		/// <summary>
		/// Returns the first detail row renderer scope with the given Id, or null when no row
		/// matches.
		/// </summary>
		IDataScopeInternal FindTableRowDataScope(int id) =>
			((IEnumerable<ITableDetail>)ParentTable.Details).SelectMany(d => d.Rows).OfType<TableRowRenderer>().Select(r => r.DataScope).FirstOrDefault(d => d.Id == id);

		private IDataScopeInternal AncestorDataScopeWhoseParentIsTable => (DataScope as GroupMember)?.ParentLevel;


		private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
		{
			var renderingContext = ParentTable.RenderingContext;
			{
				int ix;
				// The toggle map gives how many parent levels to climb; a row with no entry counts
				// as unchanged.
				if (!renderingContext.ToggleMap.TryGetValue(itemDef, out ix))
					return false;
				// Climbs through the first parent each time, so an index of 2 reaches the
				// grandparent; a missing parent ends the walk with null and yields false.
				while (dataScope != null && ix-- > 0)
				{
					var parentDataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
					dataScope = parentDataScope;
				}
			}
			if (dataScope != null)
				return renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(
					new ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName));
			return false;
		}

		public string ToggleItem
			=> rowDefinition.Visibility.IfNotNull(v => v.ToggleItem);

		/// <summary>
		/// True when the row's Hidden is an expression that is not constant (the rule ItemComponent2 applies to items).
		/// </summary>
		public bool HasDynamicVisibility
			=> rowDefinition.Visibility?.Hidden != null && !rowDefinition.Visibility.Hidden.IsConstant;

		private readonly TableRow rowDefinition;
		private readonly RowRenderState renderState;

		internal TableRowRenderer(Table parentTable, TableRow rdlRow, RowRenderState program, IDataScopeInternal dataScope)
		{
			rowDefinition = rdlRow;
			DataScope = dataScope;
			ParentTable = parentTable;
			renderState = program;
		}
	}
}
