using System;
using System.Collections.ObjectModel;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Represents a collection of custom DataSource Evaluator definitions.
    /// </summary>
    public class DataProviderInfoCollection : Collection<DataProviderInfo>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DataProviderInfoCollection()
        {

        }

        /// <summary>
        /// Occurs when the content of the class is changed.
        /// </summary>
        public event ContentChangedEventHandler ContentChanged;

        /// <summary>
        /// Copying is not used before raising, so a handler removed on another thread between check
        /// and call can cause a null reference.
        /// </summary>
        private void OnContentChanged()
        {
            if (ContentChanged != null)
                ContentChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets or sets the collection member at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index of the member to get or set.</param>
        /// <returns>The member at the specified index, an <see cref="DataProviderInfo"/> in a <see cref="DataProviderInfoCollection"/>.</returns>
        public new DataProviderInfo this[int index]
        {
            // The new members hide the base Collection ones, so ContentChanged fires only when
            // called through this type, not through Collection or IList references.
            get { return (DataProviderInfo)((System.Collections.IList)this)[index]; }
            set
            {
                ((System.Collections.IList)this)[index] = value;
                // Raised after the replacement, so handlers see the new value.
                OnContentChanged();
            }
        }

        /// <summary>
        /// Adds a <see cref="DataProviderInfo"/> to the end of the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> to be added to the end of the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public new int Add(DataProviderInfo value)
        {
            // Goes through the non-generic IList so the position of the new element can be
            // returned.
            var result = ((System.Collections.IList)this).Add(value);
            OnContentChanged();
            return result;
        }

        /// <summary>
        /// Determines whether a <see cref="DataProviderInfo"/> is in the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> to locate.</param>
        /// <returns>true if the <see cref="DataProviderInfo"/> is found in the collection; otherwise, false.</returns>
        public new bool Contains(DataProviderInfo value)
        {
            // Read-only operations do not raise ContentChanged.
            return ((System.Collections.IList)this).Contains(value);
        }

        /// <summary>
        /// Inserts a <see cref="DataProviderInfo"/> into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The <see cref="DataProviderInfo"/> to insert.</param>
        public new void Insert(int index, DataProviderInfo value)
        {
            ((System.Collections.IList)this).Insert(index, value);
            OnContentChanged();
        }

        /// <summary>
        /// Removes the first occurrence of a specific <see cref="DataProviderInfo"/>.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> to remove from the <see cref="DataProviderInfoCollection"/>.</param>
        public new void Remove(DataProviderInfo value)
        {
            ((System.Collections.IList)this).Remove(value);
            // Raised even when the value was not found and nothing was removed.
            OnContentChanged();
        }

        /// <summary>
        /// Returns the zero-based index of the first occurrence of a <see cref="DataProviderInfo"/> in the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> to locate in the collection.</param>
        /// <returns>The zero-based index of the first occurrence of a <see cref="DataProviderInfo"/> in the collection, if found; otherwise, -1.</returns>
        public new int IndexOf(DataProviderInfo value)
        {
            // Uses the element's Equals; returns -1 when absent.
            return ((System.Collections.IList)this).IndexOf(value);
        }

        /// <summary>
        /// Copies the elements of the collection to an Array, starting at a particular index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the values copied from collection. The Array must have zero-based indexing. </param>
        /// <param name="index">A 32-bit integer that represents the index in array at which copying begins.</param>
        public new void CopyTo(DataProviderInfo[] array, int index)
        {
            ((System.Collections.ICollection)this).CopyTo(array, index);
        }

        /// <summary>
        /// Represents the method that will handle the ContentChanged event of a <see cref="DataProviderInfoCollection"/>.
        /// </summary>
        public delegate void ContentChangedEventHandler(object sender, EventArgs e);
    }
}
