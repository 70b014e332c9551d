/*
 * Keeps the chart sorting list's selection stable across rebinding and passes edited sortings to
 * the property provider. Selected indices are saved before the base class rebinds the list,
 * restored where still valid, and otherwise replaced by the last item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class ChartSortingEditor : SortingEditor
    {
        public ChartSortingEditor(IServiceProvider serviceProvider, SortingPropertyProvider sortingPropertyProvider)
            : base(serviceProvider, sortingPropertyProvider)
        {
        }

        protected override void BindSortingsList()
        {
            // The indices are copied before the base call because rebinding replaces the list
            // items and their selection.
            var sortingIndexes = new List<int>(SortingExpressionsListView.SelectedIndices.Cast<int>());

            base.BindSortingsList();

            SortingExpressionsListView.Select();
            SortingExpressionsListView.SelectedItems.Clear();

            var selected = false;
            if (sortingIndexes.Count > 0)
            {
                foreach (var sortingIndex in sortingIndexes)
                {
                    // Indices past the new end are dropped. For example, with {1, 3} selected and
                    // three sortings left, only 1 is reselected.
                    if (sortingIndex < SortingCollection.Count)
                    {
                        SortingExpressionsListView.SelectedIndices.Add(sortingIndex);
                        selected = true;
                    }
                }
            }

            // If nothing survives, the last item is selected. For example, {5} with three sortings
            // selects index 2.
            if (!selected && SortingCollection.Count > 0)
                SortingExpressionsListView.SelectedIndices.Add(SortingCollection.Count - 1);

            OnItemChanged();
        }

        /// <summary>
        /// Edited sortings go to the provider's SynchronizeSorting.
        /// </summary>
        protected override void DoActualCollectionUpdate(IEnumerable<SortBy> sortings)
            => SortingPropertyProvider.SynchronizeSorting(sortings);
    }
}
