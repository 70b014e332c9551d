namespace GrapeCity.QuaveRen.Configuration
{
    using System;
    using System.Collections;
    using GrapeCity.BI.Data.DataProviders;

    /// <summary>
    /// Represents a strongly typed collection of <see cref="DataProviderInfo">DataProviderInfo</see> objects.
    /// </summary>
    public class DataProviderInfoCollection : CollectionBase
    {
        #region ContentChanged event

        /// <summary>
        /// Represents the method that will handle the <see cref="DataProviderInfoCollection.ContentChanged">ContentChanged</see> event.
        /// </summary>
        public delegate void ContentChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Occurs when any time when content of collection has been changed.
        /// </summary>
        public event ContentChangedEventHandler ContentChanged;

        /// <summary>
        /// Raised after the change is made, so handlers see the new contents. Only the members
        /// declared here raise it. Clear and RemoveAt inherited from CollectionBase change the list
        /// without notifying.
        /// </summary>
        private void OnContentChanged()
        {
            // Copying to a local through ?. avoids a race with a handler unsubscribing between the
            // check and the call.
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataProviderInfoCollection"/> class.
        /// </summary>
        public DataProviderInfoCollection()
        {
        }

        #endregion

        #region Public Methods
        /// <devdoc>
        /// <para>Represents the entry at the specified index of the <see cref='System.Collections.CollectionBase'/>.</para>
        /// </devdoc>
        /// <exception cref='ArgumentOutOfRangeException'><paramref name='index'/> is outside the valid range of indexes for the collection.</exception>
        public DataProviderInfo this[int index]
        {
            // The cast throws InvalidCastException if a non-DataProviderInfo was added through the
            // IList interface.
            get { return ((DataProviderInfo)((IList)this)[index]); }
            set
            {
                ((IList)this)[index] = value;
                // Not reached if the assignment throws, for example on an index out of range, so
                // no event fires for a failed set.
                OnContentChanged();
            }
        }

        /// <summary>
        /// Adds a <see cref="DataProviderInfo"/> object to the end of the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> to add.</param>
        /// <returns>The index at which the value has been added.</returns>
        public int Add(DataProviderInfo value)
        {
            // Duplicates and null are accepted. The event fires once per Add.
            int returnValue = ((IList)this).Add(value);
            OnContentChanged();
            return returnValue;
        }

        /// <summary>
        /// Determines whether a <see cref="DataProviderInfo"/> object is in the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> object to locate in the collection.</param>
        /// <returns> <see langword="true"/> if the <paramref name="value"/> is found in the collection; otherwise, <see langword="false"/>.</returns>
        public bool Contains(DataProviderInfo value)
        {
            // Uses Equals on the elements, so the result depends on how DataProviderInfo defines
            // equality.
            return ((IList)this).Contains(value);
        }

        /// <summary>
        /// Inserts a <see cref="DataProviderInfo"/> object into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where value should be inserted.</param>
        /// <param name="value">The <see cref="DataProviderInfo"/> object to insert.</param>
        public void Insert(int index, DataProviderInfo value)
        {
            ((IList)this).Insert(index, value);
            // An index can range from zero through Count inclusive. Anything outside that throws
            // before the event is raised.
            OnContentChanged();
        }

        /// <summary>
        /// Removes the first occurrence of specific <see cref="DataProviderInfo"/> object from the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> object to remove from the collection.</param>
        public void Remove(DataProviderInfo value)
        {
            ((IList)this).Remove(value);
            // CollectionBase throws ArgumentException when the value is not present, so the event
            // fires only after an actual removal. Only the first equal element is removed.
            OnContentChanged();
        }

        /// <summary>
        /// Returns the zero-based index of the first occurrence of a <see cref="DataProviderInfo"/> in the collection.
        /// </summary>
        /// <param name="value">The <see cref="DataProviderInfo"/> to locate in the collection.</param>
        /// <returns>
        /// The zero-based index of the first occurrence of a <see cref="DataProviderInfo"/> in the collection, if found; otherwise, -1.
        /// </returns>
        public int IndexOf(DataProviderInfo value)
        {
            // Returns -1 when no element is equal to the value.
            return ((IList)this).IndexOf(value);
        }

        /// <summary>
        /// Copies the entire <see cref="DataProviderInfoCollection"></see> to a one-dimensional <see cref="System.Array"></see>, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="System.Array"></see> that is the destination of the elements copied from <see cref="DataProviderInfoCollection"></see>. The <see cref="System.Array"></see> must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"></paramref> is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"></paramref> is less than zero.</exception>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="array"></paramref> is multidimensional.</para>
        /// <para>-or-</para>
        /// <para>The number of elements in the source ICollection is greater than the available space from index to the end of the destination array.</para>
        /// <para>-or-</para>
        /// <para>The type of the source ICollection cannot be cast automatically to the type of the destination <paramref name="array"></paramref>.</para>
        /// </exception>
        public void CopyTo(DataProviderInfo[] array, int index)
        {
            ((ICollection)this).CopyTo(array, index);
        }

        /// <summary>
        /// Copies the elements of the <see cref="DataProviderInfoCollection"></see> to new <see cref="DataProviderInfo"></see> array.
        /// </summary>
        /// <returns>An array of <see cref="DataProviderInfo"></see> containing copies of the elements of the <see cref="DataProviderInfoCollection"></see>.</returns>
        public DataProviderInfo[] ToArray()
        {
            // Produces a new array, so changing it does not change the collection. Throws
            // InvalidCastException if any element is of another type.
            return (DataProviderInfo[])InnerList.ToArray(typeof(DataProviderInfo));
        }
        #endregion
    }
}
