/*
 * Replaces the items of a held sort-by collection in place and passes that collection to an
 * optional callback; Update runs a separate optional action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class SortingPropertyProvider
    {
        public Action UpdateAction;
        readonly Action<SortByCollection> _synchronizeSorting;

        public SortingPropertyProvider()
        { }

        /// <summary>
        /// Without this callback, SynchronizeSorting only refills the collection.
        /// </summary>
        public SortingPropertyProvider(Action<SortByCollection> synchronizeSorting) => _synchronizeSorting = synchronizeSorting;

        public PropertyDescriptor PropertyDescriptor { get; set; }
        public Component Owner { get; set; }

        public SortByCollection Sorting { get; set; }

        public void SynchronizeSorting(IEnumerable<SortBy> sortings)
        {
            var sorting = Sorting;
            // Sorting must be set first; the same instance is cleared and refilled, not replaced.
            sorting.Clear();

            foreach (var item in sortings)
            {
                Sorting.Add(item);
            }

            _synchronizeSorting?.Invoke(Sorting);
        }

        /// <summary>
        /// Does nothing while UpdateAction is null.
        /// </summary>
        public void Update() => UpdateAction?.Invoke();
    }
}
