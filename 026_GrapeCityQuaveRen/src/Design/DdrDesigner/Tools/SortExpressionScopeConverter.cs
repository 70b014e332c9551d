/*
 * Builds the drop-down list of scope names for a sort-expression property in the report designer's
 * property grid. GetStandardValues reads the primary selection from the selection service. If that
 * selection is a text box inside a data region, it branches on the text box's parent type to one
 * of several helpers. Each helper walks that container's grouping structure and appends names to
 * one shared StringCollection, which becomes the offered values. Names are appended in traversal
 * order, so the list order follows the report's grouping order. The Matrix alias is needed because
 * System.Drawing.Drawing2D also declares a Matrix type.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using Matrix = GrapeCity.QuaveRen.PageReportModel.Matrix;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class SortExpressionScopeConverter : StringConverter
	{
		/// <summary>
		/// Returning true makes the property grid show a drop-down. GetStandardValuesExclusive
		/// keeps StringConverter's default of false, so the user can still type a name that is not
		/// in the list.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns an empty collection when there is no context or instance, no selection service,
		/// or the primary selection is not a TextBox.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StringCollection stringCollection = new StringCollection();
			if (context != null && context.Instance != null)
			{
				if (Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) is ISelectionService selectionService)
				{
					var selectedObject = selectionService.PrimarySelection as IReportComponent;
					if (selectedObject is TextBox)
					{
						var selectedTextBox = (TextBox)selectedObject;
						var parent = selectedTextBox.Parent;
						bool isDataRegion = false;
						// A custom report item counts as a data region only through its
						// IsDataRegion flag, which lets the check below pass even when
						// GetParentDataRegion finds no enclosing data region.
						if (parent is CustomReportItem)
						{
							isDataRegion = (parent as CustomReportItem).IsDataRegion;
						}
						if (Utils.GetParentDataRegion(selectedTextBox) != null || isDataRegion)
						{
							if (parent is TableCell)
							{
								GetScopesFromTableCell(parent as TableCell, stringCollection);
							}
							else if (parent is DynamicColumnsRows)
							{
								GetScopesFromDynamicColumnsRows(parent as DynamicColumnsRows, stringCollection);
							}
							else if (parent is StaticRowColumn)
							{
								GetScopesFromStaticRowColumn(parent as StaticRowColumn, stringCollection);
							}
							else if (parent is DataRegion)
							{
								// A text box placed directly in a data region is offered the
								// scopes of that region and of the data regions nested inside it.
								GetChildComponents(parent as IReportComponentContainer, stringCollection, selectedTextBox);
							}
							else if (parent is Details)
							{
								Details details = parent as Details;
								// The details grouping name is added only when it is non-null and
								// non-empty.
								if (details.Grouping.Name != null && details.Grouping.Name.Length > 0)
								{
									stringCollection.Add(details.Grouping.Name);
								}
							}
							else if (parent is CustomReportItem)
							{
								GetScopesFromCustomReportItem(selectedTextBox, parent as CustomReportItem, stringCollection);
							}
							else if (parent is Corner)
							{
								// A corner belongs to a matrix, so the matrix name is the only
								// scope offered here.
								Matrix matrix = parent.Parent as Matrix;
								stringCollection.Add(matrix.Name);
							}
						}
					}
				}
			}
			return new StandardValuesCollection(stringCollection);
		}

		/// <summary>
		/// Adds the scopes of the container itself, of each direct child container and of each
		/// grandchild, then recurses into each grandchild. Non-container children become null
		/// through the as casts, and the null guard turns those into no-ops.
		/// </summary>
		private static void GetChildComponents(IReportComponentContainer reportContainer, StringCollection stringCollection, TextBox textBox)
		{
			if (reportContainer == null)
			{
				return;
			}
			GetDataRegionScopes(reportContainer, stringCollection, textBox);
			foreach (var component in reportContainer.Components)
			{
				if (component is IReportComponentContainer container)
				{
					GetDataRegionScopes(container, stringCollection, textBox);
					foreach (var childComponent in container.Components)
					{
						GetDataRegionScopes(childComponent as IReportComponentContainer, stringCollection, textBox);
						GetChildComponents(childComponent as IReportComponentContainer, stringCollection, textBox);
					}
				}
			}
		}

		/// <summary>
		/// Adds the region name, except for a Tablix, followed by its group names. For a Tablix
		/// only member scopes related to the text box are added.
		/// </summary>
		private static void GetDataRegionScopes(IReportComponentContainer reportContainer, StringCollection stringCollection, TextBox textBox)
		{
			if (reportContainer == null)
			{
				return;
			}
			if (reportContainer is DataRegion)
			{
				var dataRegion = reportContainer as DataRegion;
				if (!(dataRegion is Tablix))
				{
					stringCollection.Add(dataRegion.Name);
				}
				if (dataRegion is List)
				{
					List list = (List)(dataRegion as List);
					if (list.Grouping.Name != null && list.Grouping.Name.Length > 0)
					{
						stringCollection.Add((dataRegion as List).Grouping.Name);
					}
				}
				else if (dataRegion is Table)
				{

					Table table = dataRegion as Table;
					foreach (var tableGroup in table.TableGroups)
					{
						var groupName = tableGroup.Grouping.Name;
						// Empty group names are skipped, so unnamed table groups never appear in
						// the list.
						if (groupName.Length > 0)
						{
							stringCollection.Add(groupName);
						}
					}
				}
				else if (dataRegion is Matrix)
				{
					Matrix matrix = dataRegion as Matrix;
					foreach (var columnGrouping in matrix.ColumnGroupings)
					{
						var groupingName = columnGrouping.DynamicColumns.Grouping.Name;
						if (groupingName.Length > 0)
						{
							stringCollection.Add(groupingName);
						}
					}

					foreach (var rowGrouping in matrix.RowGroupings)
					{
						var groupingName = rowGrouping.DynamicRows.Grouping.Name;
						if (groupingName.Length > 0)
						{
							stringCollection.Add(groupingName);
						}
					}
				}
				else if (dataRegion is Tablix tablix)
				{
					// Searches the row and column hierarchies for the member whose scope holds the
					// text box and gathers that member and every scope beneath it. Only
					// TablixMember entries with a non-empty ScopeName are kept.
					var sortScopes = new List<IScopeDefinition>();
					tablix.TablixRowHierarchy.TablixMembers.ForEach(tm => CollectScopes(tm, textBox, sortScopes));
					tablix.TablixColumnHierarchy.TablixMembers.ForEach(tm => CollectScopes(tm, textBox, sortScopes));

					foreach (IScopeDefinition scope in sortScopes.Where(s => s is TablixMember).Where(s => !string.IsNullOrEmpty(s.ScopeName)))
					{
						stringCollection.Add(scope.ScopeName);
					}
				}
			}
			// For a custom report item flagged as a data region, adds its own name, then each
			// column grouping, then each row grouping. Each grouping is followed depth-first by
			// its nested data groupings.
			if (reportContainer is CustomReportItem)
			{
				var customReportItem = reportContainer as CustomReportItem;
				if (customReportItem.IsDataRegion)
				{
					stringCollection.Add(customReportItem.Name);
					foreach (var reportItemPart in customReportItem.CustomData.DataColumnGroupings)
					{
						var groupingName = reportItemPart.Grouping.Name;
						if (groupingName.Length > 0)
						{
							stringCollection.Add(groupingName);
						}
						foreach (var childReportItemPart in reportItemPart.DataGroupings)
						{
							GetScopesFromChildDataGroupings(childReportItemPart, stringCollection);
						}
					}

					foreach (var reportItemPart in customReportItem.CustomData.DataRowGroupings)
					{
						var groupingName = reportItemPart.Grouping.Name;
						if (groupingName.Length > 0)
						{
							stringCollection.Add(groupingName);
						}
						foreach (var childReportItemPart in reportItemPart.DataGroupings)
						{
							GetScopesFromChildDataGroupings(childReportItemPart, stringCollection);
						}
					}
				}
			}
		}

		/// <summary>
		/// Depth-first search for a scope whose ReportItemsInScope contains the text box by
		/// reference. On a hit, that scope and all its descendants are collected, and the search
		/// stops descending that branch while sibling branches are still searched. Example: member
		/// A has child B, B holds the text box, and B has child C; the result is B, C.
		/// </summary>
		private static void CollectScopes(IScopeDefinition scope, TextBox textBox, List<IScopeDefinition> scopes)
		{
			// item is typed as object, so == compares references; an equal but different TextBox
			// instance does not match.
			if (scope.ReportItemsInScope.Cast<object>().Any(item => item == textBox))
			{
				scopes.Add(scope);
				CollectScopes(scope, scopes);
				return;
			}

			foreach (var childScope in scope.ChildScopes.Cast<IScopeDefinition>())
			{
				CollectScopes(childScope, textBox, scopes);
			}
		}

		/// <summary>
		/// Adds every descendant of the scope. A scope's direct children are added first, then each
		/// child's own descendants. Example: B has children C and D, and C has child E; the added
		/// order is C, D, E.
		/// </summary>
		private static void CollectScopes(IScopeDefinition scope, List<IScopeDefinition> scopes)
		{
			var childScopes = scope.ChildScopes.Cast<IScopeDefinition>().ToArray();

			scopes.AddRange(childScopes);

			foreach (var childScope in childScopes)
			{
				CollectScopes(childScope, scopes);
			}
		}

		/// <summary>
		/// Walks up from the cell to the nearest Table, TableGroup or Details and offers the scopes
		/// visible from there. A group offers itself and the groups after it, a table offers all
		/// its groups, and details offer their own grouping.
		/// </summary>
		private static void GetScopesFromTableCell(TableCell tableCell, StringCollection stringCollection)
		{
			if (tableCell == null)
			{
				return;
			}

			IReportComponent parent = tableCell;

			while (parent != null && !(parent is Table) &&
				   !(parent is TableGroup) && !(parent is Details))
			{
				parent = parent.Parent;
			}

			if (parent == null)
			{
				return;
			}

			if (parent is TableGroup)
			{
				TableGroup tableGroup = parent as TableGroup;
				Table table = tableGroup.Parent as Table;
				int index = 0;
				// If the group is not found, index stays 0 and every group is added. Example:
				// groups G0, G1, G2 with the cell under G1 gives G1, G2.
				for (int i = 0; i < table.TableGroups.Count; i++)
				{
					if (tableGroup == table.TableGroups[i])
					{
						index = i;
						break;
					}
				}

				for (int i = index; i < table.TableGroups.Count; i++)
				{
					stringCollection.Add(table.TableGroups[i].Grouping.Name);
				}
			}
			else if (parent is Table)
			{
				foreach (var tableGroup in (parent as Table).TableGroups)
				{
					stringCollection.Add(tableGroup.Grouping.Name);
				}
			}
			else if (parent is Details)
			{
				Details details = parent as Details;
				if (details.Grouping.Name.Length > 0)
				{
					stringCollection.Add(details.Grouping.Name);
				}
			}
		}

		/// <summary>
		/// Climbs to the owning Matrix and locates this grouping by reference among the column or
		/// row groupings, depending on the immediate parent. It then adds that grouping's name and
		/// every later one, skipping empty names. Example: column groupings C0, C1, C2 with the
		/// selection in C1 gives C1, C2.
		/// </summary>
		private static void GetScopesFromDynamicColumnsRows(DynamicColumnsRows dynamicColumnsRows, StringCollection stringCollection)
		{
			if (dynamicColumnsRows == null)
			{
				return;
			}

			IReportComponent parent = dynamicColumnsRows;

			while (parent != null && !(parent is Matrix))
			{
				parent = parent.Parent;
			}

			if (parent == null)
			{
				return;
			}

			Matrix matrix = parent as Matrix;
			Grouping grouping = dynamicColumnsRows.Grouping;
			if (dynamicColumnsRows.Parent is ColumnGrouping)
			{
				int index = 0;
				for (int i = 0; i < matrix.ColumnGroupings.Count; i++)
				{
					if (matrix.ColumnGroupings[i].DynamicColumns.Grouping == grouping)
					{
						index = i;
						break;
					}
				}

				for (int i = index; i < matrix.ColumnGroupings.Count; i++)
				{
					var groupingName = matrix.ColumnGroupings[i].DynamicColumns.Grouping.Name;
					if (groupingName.Length > 0)
					{
						stringCollection.Add(groupingName);
					}
				}
			}
			else if (dynamicColumnsRows.Parent is RowGrouping)
			{
				int index = 0;
				for (int i = 0; i < matrix.RowGroupings.Count; i++)
				{
					if (matrix.RowGroupings[i].DynamicRows.Grouping == grouping)
					{
						index = i;
						break;
					}
				}

				for (int i = index; i < matrix.RowGroupings.Count; i++)
				{
					var groupingName = matrix.RowGroupings[i].DynamicRows.Grouping.Name;
					if (groupingName.Length > 0)
					{
						stringCollection.Add(groupingName);
					}
				}
			}
		}

		/// <summary>
		/// Same search as for dynamic columns and rows, but adding starts at index + 1, so the
		/// grouping that owns the static row or column is excluded. Example: C0, C1, C2 with the
		/// static column under C0 gives C1, C2.
		/// </summary>
		private static void GetScopesFromStaticRowColumn(StaticRowColumn staticRowColumn, StringCollection stringCollection)
		{
			if (staticRowColumn == null)
			{
				return;
			}

			IReportComponent parent = staticRowColumn;

			while (parent != null && !(parent is Matrix))
			{
				parent = parent.Parent;
			}

			if (parent == null)
			{
				return;
			}

			Matrix matrix = parent as Matrix;
			if (staticRowColumn.Parent is ColumnGrouping)
			{
				Grouping grouping = (staticRowColumn.Parent as ColumnGrouping).DynamicColumns.Grouping;
				int index = 0;
				for (int i = 0; i < matrix.ColumnGroupings.Count; i++)
				{
					if (matrix.ColumnGroupings[i].DynamicColumns.Grouping == grouping)
					{
						index = i;
						break;
					}
				}
				// When the grouping is not found, index stays 0, so adding still starts at the
				// second grouping.
				for (int i = index + 1; i < matrix.ColumnGroupings.Count; i++)
				{
					var groupingName = matrix.ColumnGroupings[i].DynamicColumns.Grouping.Name;
					if (groupingName.Length > 0)
					{
						stringCollection.Add(groupingName);
					}
				}
			}
			else if (staticRowColumn.Parent is RowGrouping)
			{
				Grouping grouping = (staticRowColumn.Parent as RowGrouping).DynamicRows.Grouping;
				int index = 0;
				for (int i = 0; i < matrix.RowGroupings.Count; i++)
				{
					if (matrix.RowGroupings[i].DynamicRows.Grouping == grouping)
					{
						index = i;
						break;
					}
				}

				for (int i = index + 1; i < matrix.RowGroupings.Count; i++)
				{
					var groupingName = matrix.RowGroupings[i].DynamicRows.Grouping.Name;
					if (groupingName.Length > 0)
					{
						stringCollection.Add(groupingName);
					}
				}
			}
		}

		/// <summary>
		/// Returns nothing when the item has no custom data or both grouping collections are null
		/// or empty. A text box placed directly in the item's ReportItems gets every row grouping
		/// with its nested groupings. Otherwise the column groupings are searched first, and the
		/// row groupings are tried only if that pass added no names.
		/// </summary>
		private static void GetScopesFromCustomReportItem(TextBox selectedTextBox, CustomReportItem cri, StringCollection stringCollection)
		{
			if (cri == null)
			{
				return;
			}

			if (cri.CustomData == null ||
				((cri.CustomData.DataColumnGroupings == null || cri.CustomData.DataColumnGroupings.Count == 0) &&
			   (cri.CustomData.DataRowGroupings == null || cri.CustomData.DataRowGroupings.Count == 0)))
			{
				return;
			}

			bool isInTable = false;
			foreach (ReportItem reportItem in cri.ReportItems)
			{
				if (reportItem == selectedTextBox)
				{
					isInTable = true;
					break;
				}
			}

			if (isInTable)
			{
				// The null check sits in the loop condition because the row groupings may be null
				// while the column groupings are not.
				for (int i = 0; cri.CustomData.DataRowGroupings != null && i < cri.CustomData.DataRowGroupings.Count; i++)
				{
					var dataPart = cri.CustomData.DataRowGroupings[i];
					var groupingName = dataPart.Grouping.Name;
					if (groupingName.Length > 0)
					{
						stringCollection.Add(groupingName);
					}

					foreach (var childData in dataPart.DataGroupings)
					{
						GetScopesFromChildDataGroupings(childData, stringCollection);
					}
				}
				return;
			}

			if (!GetScopesForCRIDataGroupingCollection(selectedTextBox, cri.CustomData.DataColumnGroupings, stringCollection))
			{
				GetScopesForCRIDataGroupingCollection(selectedTextBox, cri.CustomData.DataRowGroupings, stringCollection);
			}
		}

		/// <summary>
		/// The return value is true only when the collection grew, compared by count. A match whose
		/// groupings all have empty names therefore returns false and lets the caller fall back to
		/// the row groupings.
		/// </summary>
		private static bool GetScopesForCRIDataGroupingCollection(TextBox selectedTextBox,
			DataGroupingCollection dataGroupings, StringCollection stringCollection)
		{
			if (dataGroupings == null)
			{
				return false;
			}

			var originalScopeCount = stringCollection.Count;

			var foundMatchingDataGrouping = false;
			var foundMatchingNestedTextboxInDataGroupings = false;
			DataGrouping matchedDataGrouping = null;
			DataGrouping matchedNestedDataGrouping = null;

			//Get the data grouping that has the textbox
			foreach (var dataGrouping in dataGroupings)
			{
				// matchedNestedDataGrouping receives the grouping whose own ReportItems hold the
				// text box, which may be this top-level grouping or one of its descendants.
				if (DataGroupingContainsTextbox(selectedTextBox, dataGrouping, out matchedNestedDataGrouping))
				{
					foundMatchingNestedTextboxInDataGroupings =
						matchedNestedDataGrouping != null && matchedNestedDataGrouping != dataGrouping;
					foundMatchingDataGrouping = true;
					matchedDataGrouping = dataGrouping;
					break;
				}
			}

			// Add the appropriate scopes
			if (foundMatchingDataGrouping)
			{
				var index = 0;
				for (var i = 0; i < dataGroupings.Count; i++)
				{
					if (dataGroupings[i] == matchedDataGrouping)
					{
						index = i;
						break;
					}
				}

				// For a nested hit, the holder's name and its descendants are added first. index
				// is then advanced so the matched top-level grouping itself is skipped, and only
				// later siblings follow. Example: T0, T1, T2 with the text box in N under T1 gives
				// N and its children, then T2 and its children. A direct hit in T1 gives T1 and
				// its children, then T2 and its children.
				if (foundMatchingNestedTextboxInDataGroupings)
				{
					index++;
					GetScopesFromChildDataGroupings(matchedNestedDataGrouping, stringCollection);
				}

				for (var i = index; i < dataGroupings.Count; i++)
				{
					var dataPart = dataGroupings[i];
					var groupingName = dataPart.Grouping.Name;
					if (groupingName.Length > 0)
					{
						stringCollection.Add(groupingName);
					}

					foreach (var childData in dataPart.DataGroupings)
					{
						GetScopesFromChildDataGroupings(childData, stringCollection);
					}
				}
			}

			return originalScopeCount < stringCollection.Count;
		}

		/// <summary>
		/// Checks the grouping's own report items, including text boxes inside nested containers,
		/// before recursing into child groupings. Because each call resets the out value to null,
		/// an unsuccessful search leaves it null.
		/// </summary>
		private static bool DataGroupingContainsTextbox(TextBox selectedTextBox, DataGrouping dataGrouping, out DataGrouping matchedNestedDataGrouping)
		{
			matchedNestedDataGrouping = null;
			if (selectedTextBox == null)
			{
				return false;
			}

			if (dataGrouping == null)
			{
				return false;
			}

			foreach (var reportItem in dataGrouping.ReportItems)
			{
				if (reportItem is IReportComponentContainer
					&& ReportComponentContainerContainsTextbox(selectedTextBox, reportItem as IReportComponentContainer))
				{
					matchedNestedDataGrouping = dataGrouping;
					return true;
				}

				if (reportItem is TextBox && reportItem == selectedTextBox)
				{
					matchedNestedDataGrouping = dataGrouping;
					return true;
				}
			}

			foreach (var childDataGrouping in dataGrouping.DataGroupings)
			{
				if (DataGroupingContainsTextbox(selectedTextBox, childDataGrouping, out matchedNestedDataGrouping))
				{
					return true;
				}
			}

			return false;

		}

		/// <summary>
		/// Recursive reference search through the container's components and any nested containers.
		/// </summary>
		private static bool ReportComponentContainerContainsTextbox(TextBox selectedTextBox, IReportComponentContainer container)
		{
			if (selectedTextBox == null)
			{
				return false;
			}

			if (container == null)
			{
				return false;
			}

			foreach (var reportComponent in container.Components)
			{
				if (reportComponent is IReportComponentContainer
					&& ReportComponentContainerContainsTextbox(selectedTextBox, reportComponent as IReportComponentContainer))
				{
					return true;
				}

				if (reportComponent is TextBox && reportComponent == selectedTextBox)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Preorder walk: adds this grouping's name when non-empty, then the names of all
		/// descendant groupings.
		/// </summary>
		private static void GetScopesFromChildDataGroupings(DataGrouping dataGrouping, StringCollection stringCollection)
		{
			if (dataGrouping == null)
			{
				return;
			}

			var groupingName = dataGrouping.Grouping.Name;
			if (groupingName.Length > 0)
			{
				stringCollection.Add(groupingName);
			}

			foreach (var reportItemChildData in dataGrouping.DataGroupings)
			{
				GetScopesFromChildDataGroupings(reportItemChildData, stringCollection);
			}
		}
	}
}
