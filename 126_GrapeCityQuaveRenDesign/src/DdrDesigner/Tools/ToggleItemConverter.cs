/*
 * Builds the list of text box names offered as a toggle item for the selected component.
 * GetStandardValues resolves the selection through ISelectionService and walks from it up to the
 * root. At each Details, DataRegion or Body it calls AddChildren, which scans that container
 * breadth-first and collects text box names other than the selection's own. Containers already
 * scanned are passed on as previousParents, so the outer scans do not descend into them again. The
 * instance field _isDetailTextBox is not reset by GetStandardValues, so its value carries from one
 * AddChildren call to the next.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// This converter handles toggle members.
	/// </summary>
	public sealed class ToggleItemConverter : StringConverter
	{
		/// <summary>
		/// Set when an innermost-grouping scan meets a Details, which makes child TableGroups get
		/// queued. It is cleared once a Table is scanned while it is set, and that scan also turns
		/// on isDetailTableTextBox.
		/// </summary>
		bool _isDetailTextBox;

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList arrayList = new ArrayList();
			IReportComponent current = null;
			StringCollection stringCollection = new StringCollection();
			if (context == null || context.Instance == null)
			{
				return new StandardValuesCollection(stringCollection);
			}

			var selectionService = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(System.ComponentModel.Design.ISelectionService), context) as System.ComponentModel.Design.ISelectionService;
			if (selectionService == null)
			{
				return new StandardValuesCollection(stringCollection);
			}
			// The selection may be a report component directly. Otherwise it may be an
			// IReportItemChild, whose Parent is used, or a TxMemberDesigner, whose member must
			// implement IScopeDefinition and whose first in-scope ReportItem is used.
			var primarySelection = selectionService.PrimarySelection as IReportComponent;
			if (primarySelection == null)
			{
				var designer = selectionService.PrimarySelection as IReportItemChild;
				if (designer != null)
				{
					primarySelection = designer.Parent;
				}
				if (primarySelection == null && selectionService.PrimarySelection is TxMemberDesigner css)
				{
					var member = css.Component;
					if (member != null)
						primarySelection = ((IScopeDefinition)member).ReportItemsInScope.OfType<ReportItem>().FirstOrDefault();
				}
				if (primarySelection == null)
				{
					return new StandardValuesCollection(stringCollection);
				}
			}
			bool isDetails = false;
			bool flag2 = false;
			IReportComponent reportComponent = primarySelection;
			ArrayList array = new ArrayList();
			do
			{
				// Only the first grouping met on the way up, the innermost, is kept as current and
				// passed to AddChildren as innerGroup.
				if (reportComponent is TableGroup || reportComponent is RowGrouping || reportComponent is ColumnGrouping)
				{
					if (!isDetails)
					{
						isDetails = true;
						current = reportComponent;
					}
				}
				bool bodyType = false;
				if (reportComponent is Body)
				{
					bodyType = true;
				}
				if ((reportComponent is Details || reportComponent is DataRegion) || bodyType)
				{
					// A Details or DataRegion reached before any grouping is treated as the
					// innermost scope. A Body never is.
					if (!isDetails&&!bodyType)
					{
						isDetails = true;
						flag2 = true;
					}
					AddChildren(reportComponent, array, arrayList, primarySelection, current, flag2);
					arrayList.Add(reportComponent);
				}
				// Reset every step, so only one level receives the innermost-scope treatment.
				flag2 = false;
				reportComponent = reportComponent.Parent;
			}
			while (reportComponent != null);
			// Unlike the other converters, this sort runs under the thread's current culture
			// without a swap.
			Array array2 = array.ToArray(typeof(string));
			Array.Sort(array2);
			foreach (string value in array2)
			{
				stringCollection.Add(value);
			}
			return new StandardValuesCollection(stringCollection);
		}

		private static bool IsValidInnerMostGrouping(IReportComponentContainer container)
		{
			// Returns false when a row or column grouping has no dynamic rows or columns. It also
			// returns false when the grouping of a row grouping, column grouping, TableGroup or
			// List has a null Parent. Every other container passes.
			RowGrouping row = container as RowGrouping;
			if (row != null)
			{
				var dynamicRow = row.DynamicRows;
				if (dynamicRow == null)
				{
					return false;
				}
				if (row.DynamicRows.Grouping.Parent == null)
				{
					return false;
				}
			}
			if (container is ColumnGrouping)
			{
				ColumnGrouping column = (ColumnGrouping)container;
				if (column.DynamicColumns == null)
				{
					return false;
				}
				if (column.DynamicColumns.Grouping.Parent == null)
				{
					return false;
				}
			}
			else if (container is TableGroup)
			{
				if ((((TableGroup)container).Grouping.Parent) == null)
					return false;
			}
			else if (container is List && ((List)container).Grouping.Parent == null)
				return false;
			return true;
		}

		private void AddChildren(IReportComponent parentComponent, ArrayList stringArray, ArrayList previousParents, IReportComponent primarySelection, IReportComponent innerGroup, bool isInnerMostGrouping)
		{
			var componentQueue = new Queue();
			if (parentComponent is IReportComponentContainer)
			{
				componentQueue.Enqueue(parentComponent);
			}
			else
			{
				return;
			}

			var primarySelectionName = ((ReportItem)primarySelection).Name;
			bool addTopLevelTextBoxes = false;
			bool isDetailTableTextBox = false;
			addTopLevelTextBoxes = true;
			while (componentQueue.Count > 0)
			{
				var containerEnumerator = componentQueue.Dequeue() as IReportComponentContainer;
				if (containerEnumerator == null)
				{
					continue;
				}
				if (isInnerMostGrouping)
				{
					// In innermost mode, a container that fails the check, or a selected Table or
					// Matrix, ends the whole scan, not just this container.
					if (!IsValidInnerMostGrouping(containerEnumerator) || primarySelection is Table || primarySelection is Matrix)
					{
						return;
					}
					if (containerEnumerator is Details )
						_isDetailTextBox = true;
				}

				bool isRowGrouping = containerEnumerator is RowGrouping;
				bool isColumnGrouping = containerEnumerator is ColumnGrouping;

				if (innerGroup != null)
				{
					// A container of the same kind as the innermost group permits descent. Once
					// the exact group is reached, innerGroup becomes null and later groups of that
					// kind no longer permit descent.
					if ((containerEnumerator is TableGroup && innerGroup is TableGroup) || (containerEnumerator is RowGrouping && innerGroup is RowGrouping) || (containerEnumerator is ColumnGrouping && innerGroup is ColumnGrouping))
					{
						addTopLevelTextBoxes = true;
						if (containerEnumerator == innerGroup)
						{
							innerGroup = null;
						}
						if (isRowGrouping)
						{
							RowGrouping tGroup = (RowGrouping)containerEnumerator;
							if (tGroup.DynamicRows != null && tGroup.DynamicRows.Components.Count > 0)
							{
								containerEnumerator = tGroup.DynamicRows;
							}
						}
						if (isColumnGrouping)
						{
							ColumnGrouping cGroup = (ColumnGrouping)containerEnumerator;
							if (cGroup.DynamicColumns != null && cGroup.DynamicColumns.Components.Count > 0)
							{
								containerEnumerator = cGroup.DynamicColumns;
							}
						}
					}
				}

				if (containerEnumerator is Matrix || containerEnumerator is Table || (containerEnumerator is TableGroup && isDetailTableTextBox))
				{
					addTopLevelTextBoxes = true;
				}
				foreach (object previousParent in previousParents)
				{
					// Containers scanned by an earlier call keep their text boxes listed here, but
					// only Tables, Matrices and detail TableGroups under them are queued.
					if ((IReportComponent)previousParent == containerEnumerator)
					{
						addTopLevelTextBoxes = false;
					}
				}
				ReportComponentCollection comp;
				if (containerEnumerator is RowGrouping)
					comp = new ReportComponentCollection(((RowGrouping)containerEnumerator as RowGrouping).StaticRows.Cast<IReportComponent>().ToArray());
				else if (containerEnumerator is ColumnGrouping)
					comp = new ReportComponentCollection(((ColumnGrouping)containerEnumerator as ColumnGrouping).StaticColumns.Cast<IReportComponent>().ToArray());
				else
					comp = containerEnumerator.Components;

				foreach (IReportComponent current2 in comp)
				{
					// Because && binds tighter than ||, this reads: any non-Details container
					// while descent is allowed, or a TableGroup while _isDetailTextBox is set, or
					// any Matrix or Table.
					if (current2 is IReportComponentContainer && addTopLevelTextBoxes == true && !(current2 is Details) || (current2 is TableGroup && _isDetailTextBox) || (current2 is Matrix || current2 is Table))
					{
						componentQueue.Enqueue(current2);
					}
					// Names are compared case-sensitively and culture-invariantly against the
					// selection's name. Duplicates are skipped with Contains.
					if (current2 is TextBox && (string.Compare(primarySelectionName, ((TextBox)current2).Name, false, CultureInfo.InvariantCulture) != 0))
					{
						string name = ((TextBox)current2).Name;
						if (!stringArray.Contains(name))
						{
							stringArray.Add(name);
						}
					}
				}
				if (containerEnumerator is Table && _isDetailTextBox)
				{
					_isDetailTextBox = false;
					isDetailTableTextBox = true;
				}
				addTopLevelTextBoxes = false;
			}
		}
	}
}
