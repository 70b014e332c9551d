/*
 * Tracks which designer in a DesignCollection is selected and carries out delete and move commands
 * on it. Each command does nothing when there is no selection, and the Can* properties use the
 * designer's current index to enable or disable them. ItemChanged fires only when the selection
 * changes to a different reference.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base
{
    internal class SortableCollectionAdapter<TItem, TDesigner> : ISortableCollectionEditor, INonSortableCollectionEditor
        where TDesigner : class, IItemDesigner<TItem>
    {
        private readonly DesignCollection<TItem, TDesigner> _collection;

        private TDesigner _selectedItem;

        public SortableCollectionAdapter(DesignCollection<TItem, TDesigner> collection)
        {
            _collection = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        public TDesigner SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Setting the same designer again is ignored, so listeners are not notified twice
                // for one selection.
                if (ReferenceEquals(_selectedItem, value))
                    return;

                _selectedItem = value;

                ItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Delete()
        {
            if (SelectedItem == null)
                return;

            _collection.RemoveWithNotify(SelectedItem);
        }

        public bool CanDelete => SelectedItem != null;

        public ICollection GetEntries() => _collection;

        public event EventHandler ItemChanged;

        public void MoveUp()
        {
            if (SelectedItem == null)
                return;

            // The current index is passed along with the designer, so the move works from the
            // position the designer has now.
            _collection.MoveUpWithNotify(SelectedItem, _collection.IndexOf(SelectedItem));
        }

        public void MoveDown()
        {
            if (SelectedItem == null)
                return;

            _collection.MoveDownWithNotify(SelectedItem, _collection.IndexOf(SelectedItem));
        }

        public bool CanMoveUp => SelectedItem != null && _collection.IndexOf(SelectedItem) > 0;

        /// <summary>
        /// The last item cannot move down: with three items and the selection at index 2, 2 &lt; 2
        /// is false.
        /// </summary>
        public bool CanMoveDown => SelectedItem != null && _collection.IndexOf(SelectedItem) < _collection.Count - 1;
    }
}
