/*
 * Wraps one grouping level of a table for rendering, identified by its index into the table
 * definition's group list and bound to that group's region data. Nested levels are built lazily:
 * SubGroups asks the data scope for the region named after the next group's grouping and lets the
 * table create groups from it. Only the last level exposes detail rows, through the details
 * region. Header and footer rows come from the table, but when no detail rows exist under the
 * group they are replaced by empty row sets. Visibility evaluates the group's hidden expression
 * and inverts it when the toggle item's state has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
	internal class TableGroup :
		RenderComponent,
		ITableGroup
	{
		/// <summary>
		/// Position of this group's definition in Table.Definition.TableGroups. The index plus one
		/// is the next nested level.
		/// </summary>
		private readonly int _groupIndex;
		/// <summary>
		/// Cached on first read of SubGroups and never recomputed afterwards.
		/// </summary>
		private IItemCollection<ITableGroup> _subGroups;
		/// <summary>
		/// Stays null for any group but the last, or when the table has no details. In that case
		/// the getter repeats the check on each read.
		/// </summary>
		private ListData _listData;

		#region API

		internal TableGroup(Table table, int groupIndex, SimpleRegionData data)
		{
			Table = table;
			_groupIndex = groupIndex;
			DataScope = data;
		}

		public PageReportModel.TableGroup Definition
		{
			get
			{
				return Table.Definition.TableGroups[_groupIndex];
			}
		}

		public SimpleRegionData DataScope { get; private set; }
		#endregion

		#region ITableGroup members

		ITable ITableGroup.Table => Table;

		/// <inheritdoc />
		public Table Table { get; private set; }

		/// <inheritdoc />
		public IItemCollection<ITableGroup> SubGroups
		{
			get
			{
				if (_subGroups == null)
				{
					// Example: with three groups, indexes 0 and 1 get sub-groups from groups 1 and
					// 2. Index 2 reaches 3, which is not less than Count, so it gets an empty
					// collection.
					int number = _groupIndex + 1;
					if (number < Table.Definition.TableGroups.Count)
					{
						var tableGroup = Table.Definition.TableGroups[number];
						// The region is found by the next group's grouping name and must be
						// ListData, or the cast throws.
						var subGroupData = (ListData)DataScope.GetRegion(tableGroup.Grouping.Name);
						_subGroups = Table.CreateGroups(subGroupData, number);
					}
					else
					{
						_subGroups = ItemCollectionExtensions.Empty<ITableGroup>();
					}
				}
				return _subGroups;
			}
		}

		private ListData ListData
		{
			get
			{
				if (_listData == null)
				{
					var details = Table.Definition.Details;
					if (details != null && _groupIndex == Table.Definition.TableGroups.Count - 1)
					{
						// A details section without a grouping is looked up under the empty name.
						_listData = (ListData)DataScope.GetRegion(details.Grouping?.Name ?? string.Empty);
					}
				}
				return _listData;
			}
		}

		/// <inheritdoc />
		public ITableHeaderFooterRows Header
		{
			get
			{
				// When rows exist, the table builds the header in this group's data scope.
				// Otherwise an empty row set carries only the definition's flags.
				if (!NowRowsInDetails)
					return Table.CreateHeaderFooter(Definition.Header, DataScope);
				ITableHeaderFooterRows headerFooterRows = new TableHeaderFooter(Definition.Header, Enumerable.Empty<ITableRow>());
				return headerFooterRows;
			}
		}

		/// <inheritdoc />
		public ITableHeaderFooterRows Footer
		{
			get
			{
				if (!NowRowsInDetails)
					return Table.CreateHeaderFooter(Definition.Footer, DataScope);
				ITableHeaderFooterRows headerFooterRows = new TableHeaderFooter(Definition.Footer, Enumerable.Empty<ITableRow>());
				return headerFooterRows;
			}
		}

		/// <summary>
		/// If the group has no sub-groups, primarily shows whether there are any Detail rows in the group.
		/// If the group has sub-groups, shows whether all of them are Detail-only (only showing rows in Detail part of the section).
		/// </summary>
		private bool NowRowsInDetails
		{
			get
			{
				if (this.ListData != null)
				{
					return this.ListData.NoRows;
				}

				// A group without a details region relies on its sub-groups. It reports no rows
				// only if it has at least one sub-group and every one of them reports no rows,
				// checked recursively. An empty sub-group list gives false, so the header and
				// footer are still built.
				return this.SubGroups.Cast<TableGroup>().Any() && this.SubGroups.Cast<TableGroup>().All((TableGroup tg) => tg.NowRowsInDetails);
			}
		}

		/// <inheritdoc />
		public IItemCollection<ITableDetail> Details
		{
			get
			{
				// Only the innermost group carries details. Every other group returns an empty
				// collection.
				if (Table.Definition.Details != null &&
					_groupIndex == Table.Definition.TableGroups.Count - 1)
				{
					return Table.CreateDetails(ListData);
				}
				return ItemCollectionExtensions.Empty<ITableDetail>();
			}
		}

		/// <inheritdoc />
		public DataElementOutput DetailDataElementOutput
		{
			get
			{
				if (Table == null)
					return DataElementOutput.NoOutput;

				return RenderTools.ConvertRdlDataElementOutput(Table.Definition.DetailDataElementOutput, Table.Definition);
			}
		}

		/// <inheritdoc />
		public string DetailDataCollectionName
		{
			get
			{
				if (Table == null)
					return null;

				string collectionName = Table.Definition.DetailDataCollectionName;

				if (!string.IsNullOrEmpty(collectionName))
					return collectionName;

				var details = Table.Definition.Details;
				// Example: a details grouping named G with one group expression gives
				// G_Collection. With no grouping or no expressions, the name is Detail_Collection.
				if (details != null && details.Grouping != null && details.Grouping.GroupExpressions.Count > 0)
					collectionName = details.Grouping.Name + "_Collection";
				else
					collectionName = "Detail_Collection";

				return collectionName;
			}
		}

		public string DetailDataElementName
		{
			get
			{
				if (Table == null)
					return null;

				string elementName = Table.Definition.DetailDataElementName;

				if (string.IsNullOrEmpty(elementName))
				{
					var details = Table.Definition.Details;
					if (details != null && details.Grouping != null && details.Grouping.GroupExpressions.Count > 0)
						elementName = Table.Definition.Details.Grouping.Name;
					else
						elementName = "Detail";
				}

				return elementName;
			}
		}

		/// <inheritdoc />
		public bool KeepTogether { get { return Definition.KeepTogether; } }

		/// <inheritdoc />
		public string DataCollectionName
		{
			get
			{
				string dataCollectionName = Definition.Grouping.DataCollectionName;

				// Example: a grouping named Region without its own collection name yields
				// Region_Collection.
				if (string.IsNullOrEmpty(dataCollectionName))
					dataCollectionName = Definition.Grouping.Name + "_Collection";

				return dataCollectionName;
			}
		}

		/// <inheritdoc />
		public string DataElementName
		{
			get
			{
				string elementName = Definition.Grouping.DataElementName;

				if (string.IsNullOrEmpty(elementName))
					elementName = Definition.Grouping.Name;

				return elementName;
			}
		}

		/// <inheritdoc />
		public PageBreakLocation PageBreak
		{
			get
			{
				if (Definition.Grouping != null)
					return Definition.Grouping.PageBreak.BreakLocation;

				return PageBreakLocation.None;
			}
		}

		/// <inheritdoc />
		public EndSection EndSection
		{
			get
			{
				// Without a grouping, EndSection defaults to PageBreak, while PageBreak defaults
				// to None.
				if (Definition.Grouping != null)
					return Definition.Grouping.PageBreak.NewPage.ToEndSection();
				else
					return EndSection.PageBreak;
			}
		}

		/// <inheritdoc />
		public string Label
		{
			get
			{
				return Definition.Grouping == null ? string.Empty : ((IExpressionEvaluatorService)DataScope).Evaluate<string>(Definition.Grouping.Label);
			}
		}
		#endregion

		#region ISection members

		/// <inheritdoc />
		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get
			{
				// Details come first, then header cells, then footer cells. The casts require the
				// header and footer rows to be TableRow instances.
				foreach (var detail in Details)
				{
					yield return detail;
				}

				foreach (var cell in Header.Cast<TableRow>().SelectMany(row => row.Cells.Cast<IRenderComponent>(), (row, cell) => cell))
				{
					yield return cell;
				}

				foreach (var cell in Footer.Cast<TableRow>().SelectMany(row => row.Cells.Cast<IRenderComponent>(), (row, cell) => cell))
				{
					yield return cell;
				}
			}
		}
		#endregion

		/// <inheritdoc />
		public bool NewSection { get { return Definition.Grouping != null && Definition.Grouping.NewSection; } }

		/// <inheritdoc />
		public bool PreventOrphanedFooter { get { return Definition.PreventOrphanedFooter; } }

		#region IGroup Members

		/// <summary>
		/// The IGroup view always reports contents-only output, whatever the table definition says.
		/// </summary>
		DataElementOutput IGroup.DataElementOutput
		{
			get
			{
				return DataElementOutput.ContentsOnly;
			}
		}

		object IGroup.LabelValue
		{
			get { return this.Label; }
		}

		string IGroup.Custom
		{
			get { return null; }
		}

		string IGroup.Name
		{
			get { return this.Definition.Grouping.Name; }
		}

		string IGroup.DataCollectionName
		{
			// IGroup's collection name is null. The public DataCollectionName falls back to the
			// grouping name plus _Collection.
			get { return null; }
		}

		CustomPropertyCollection IGroup.CustomProperties
		{
			get
			{
				// A new empty collection is returned on each read.
				return new CustomPropertyCollection();
			}
		}

		/// <inheritdoc />
		public bool Hidden
		{
			get
			{
				var visibility = Definition.Visibility;
				if (visibility == null) return false;

				// The expression is evaluated in this group's scope. If a toggle item is named and
				// its state has changed, the result is inverted, so true becomes false.
				bool hidden = ((IExpressionEvaluatorService)DataScope).Evaluate<bool>(visibility.Hidden);
				if (!string.IsNullOrEmpty(visibility.ToggleItem))
				{
					if (!IsToggleStateChanged(DataScope, Definition, visibility.ToggleItem))
						return hidden;
					return !hidden;
				}
				return hidden;
			}
		}

		private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
		{
			var reportRenderingContext = Table.RenderingContext;
			// A definition not present in the toggle map has no toggle and reports unchanged.
			if (!reportRenderingContext.ToggleMap.TryGetValue(itemDef, out int toggleParentRelativeLevel))
				return false;

			// Climbs the relative level through first parents, so level 2 moves from this scope to
			// its grandparent. A missing parent leaves the scope null and the result false.
			while (dataScope != null && toggleParentRelativeLevel-- > 0)
				dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;

			// The toggle state is keyed by the reached scope's id, the toggle item name and the
			// report's internal name.
			return dataScope != null && reportRenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(
				new ReportItemKey(dataScope.Id, toggleItem, reportRenderingContext.ReportInternalName));
		}

		/// <inheritdoc />
		public string ToggleItem => Definition.Visibility?.ToggleItem;

		#endregion
	}
}
