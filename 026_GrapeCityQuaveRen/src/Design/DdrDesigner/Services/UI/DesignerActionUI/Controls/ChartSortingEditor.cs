/*
 * Rebinds the chart sort list and keeps the user's selection: indexes that were selected before
 * the base rebind are selected again if they are still in range, and otherwise the last entry is
 * selected. Collection changes go straight to the sorting property provider.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class ChartSortingEditor : SortingEditor
	{
		public ChartSortingEditor(System.IServiceProvider serviceProvider, SortingPropertyProvider sortingPropertyProvider)
			: base(serviceProvider, sortingPropertyProvider)
		{
		}

		protected override void BindSortingsList()
		{
			var selectedIndexes = new List<int>(SortingExpressionsListView.SelectedIndices.Cast<int>());
			
			base.BindSortingsList();
			
			SortingExpressionsListView.Select();

			SortingExpressionsListView.SelectedItems.Clear();

			bool selected = false;
			if(selectedIndexes.Count > 0)
			{
				foreach (var selectedIndex in selectedIndexes)
				{
					if(selectedIndex < SortingCollection.Count)
					{
						SortingExpressionsListView.SelectedIndices.Add(selectedIndex);
						selected = true;
					}
				}
			}

			// Example: with indexes {1, 4} and 3 sortings, only 1 is selected again; with {4}
			// alone none fits, so index 2, the last one, is selected.
			if(!selected &&  SortingCollection.Count > 0)
			{
				SortingExpressionsListView.SelectedIndices.Add(SortingCollection.Count - 1);
			}
			
			OnItemChanged();
		}

		protected override void DoActualCollectionUpdate(IEnumerable<SortBy> sortings)
		{
			SortingPropertyProvider.SynchronizeSorting(sortings);
		}	
	}
}
