using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
	/// Represents a collection of ParameterValue objects.
	/// </summary>
	public class ParameterValueCollection : CollectionBase
    {
        /// <summary>
        /// When false, Add clears the list first, so a single-value collection holds at most the
        /// newest item after Add.
        /// </summary>
        private bool _multiValue;
        private EventHandler _changed;

        /// <summary>
        /// Create a collection that allows multiple values.
        /// </summary>
        public ParameterValueCollection()
            : this(true)
        {
        }
        /// <summary>
        /// Create a collection and indicate whether more than one item is allowed in the collection.
        /// </summary>
        /// <param name="multiValue">true if more than one value is allowed.</param>
        public ParameterValueCollection(bool multiValue) => _multiValue = multiValue;
        /// <summary>
        /// Retrieve a ParameterValue from the collection by zero-based index.
        /// </summary>
        public ParameterValue this[int index]
        {
            get
            {
                // Out-of-range indices are reported through DiagContext before the list is read;
                // the cast yields null for items that are not ParameterValue.
                if (index < 0 || index >= Count)
                    DiagContext.RaiseException("invalid index", new ArgumentOutOfRangeException("index"));
                return List[index] as ParameterValue;
            }
        }
        /// <summary>
        /// Add a ParameterValue to the collection.
        /// </summary>
        /// <param name="item">ParameterValue to add.</param>
        public void Add(ParameterValue item)
        {
            // Single-value mode replaces rather than appends, e.g. adding A then B leaves only B.
            if (!_multiValue)
                List.Clear();
            List.Add(item);
            OnChanged();
        }
        /// <summary>
        /// Add a group of ParameterValues to the collection.
        /// </summary>
        /// <param name="items">Collection of ParameterValues to add.</param>
        public void AddRange(ParameterValue[] items)
        {
            // Changed is raised once for the whole batch, not once per item.
            foreach (var item in items)
                List.Add(item);
            OnChanged();
        }

        #region ICollection Members
        /// <summary>
        /// Check to see if an item exists in the collection.
        /// </summary>
        /// <param name="item">ParameterValue to check.</param>
        public bool Contains(ParameterValue item)
		{
			return List.Contains(item);
		}
        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection.
        /// The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(ParameterValue[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

        #endregion

        #region IList Members
        /// <summary>
        /// Gets a value indicating whether the IList is read-only.
        /// </summary>
        public bool IsReadOnly => true;

        /// <summary>
        /// Removes a specific item from the IList.
        /// </summary>
        /// <param name="item">The ParameterValue to remove.</param>
        public void Remove(ParameterValue item)
        {
            List.Remove(item);
            OnChanged();
        }
        #endregion

        /// <summary>
        /// Removes all items from collection.
        /// </summary>
        public new void Clear()
        {
            // Because this hides CollectionBase.Clear with new, a call made through a
            // CollectionBase or IList reference empties the list without raising Changed.
            base.Clear();
            OnChanged();
        }

        /// <summary>
        /// Internal listeners are notified after every Add, AddRange, Remove and Clear made through
        /// this type.
        /// </summary>
        internal event EventHandler Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }

        private void OnChanged() => _changed?.Invoke(this, EventArgs.Empty);
    }
}
