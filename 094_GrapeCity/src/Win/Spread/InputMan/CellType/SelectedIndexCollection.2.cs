/*
 * Exposes a list of selected indices read-only through ICollection. The list is stored by
 * reference, not copied, so later changes by its holder show up in Count, Contains, the indexer
 * and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class SelectedIndexCollection : ICollection, IEnumerable
    {
        private List<int> _selectedIndices;

        public bool Contains(int value)
        {
            return _selectedIndices.Contains(value);
        }

        internal SelectedIndexCollection(List<int> indices)
        {
            _selectedIndices = indices;
        }

        public int this[int index]
        {
            get
            {
                return _selectedIndices[index];
            }
        }

        /// <summary>
        /// The array must be an int[]; any other array type fails the cast with
        /// InvalidCastException.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            _selectedIndices.CopyTo((int[])array, index);
        }

        public int Count
        {
            get
            {
                return _selectedIndices.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)_selectedIndices).SyncRoot;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)_selectedIndices).GetEnumerator();
        }
    }
}
