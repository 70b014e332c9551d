using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// 	<para>The <see cref="SeriesCollection"/> class is used to store <see cref="Series"/>.
	/// This class cannot be inherited.</para>
	/// </summary>
	/// <remarks>
	///		<para>
	///			The <see cref="SeriesCollection"/> class has properties and methods to realize the containing <see cref="Series"/> objects.
	///		</para>
	/// </remarks>
	[Serializable]
    [TypeConverter(typeof(InternalC.StdCollectionTypeConverter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class SeriesCollection : System.Collections.CollectionBase, IGraphItem, ICloneable
	{
        /// <summary>
        /// The parent link is not serialized, so a deserialized collection has none until
        /// AttachParent is called again.
        /// </summary>
        [NonSerialized]
        private IGraphItem parent;
        /// <summary>
        /// Backing delegate for ContentChanged. It is raised whenever IsDirty is set to true.
        /// </summary>
        private EventHandler Change;
	    private bool _isAttachable = true;
        /// <summary>
        /// Occurs after changing the collection.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event XYValueChangedEventHandler SeriesCollectionChangedHandler;
        #region constructor


        /// <summary>
        /// 	<para>The <see cref="SeriesCollection"/> class is used to store series.
        /// This class cannot be inherited.</para>
        /// </summary>
        public SeriesCollection()
        {
        }


        #endregion


        #region ICloneable メンバ

        /// <summary>
        /// Returns a cloned object this object.
        /// </summary>
        /// <returns>Return value is the same type as the original object.</returns>
        public object Clone()
        {
            SeriesCollection sc = new SeriesCollection();

            foreach (Series series in this)
            {
                sc.Add((Series)series.Clone());
            }

            return sc;
        }

        #endregion

        /// <summary>
        /// The accessors swap the delegate with a compare-exchange loop, so concurrent add or
        /// remove calls never lose a handler.
        /// </summary>
        internal event System.EventHandler ContentChanged
        {
            add
            {
                EventHandler a = Change;
                EventHandler b;
                do
                {
                    b = a;
                    EventHandler c = (System.EventHandler)System.Delegate.Combine(b, value);
                    // If another thread changed Change after it was read, the exchange fails and
                    // the loop retries with the new value.
                    a = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref Change, c, b);
                }
                while ((object)a != (object)b);
            }
            remove
            {
                EventHandler a = Change;
                EventHandler b;
                do
                {
                    b = a;
                    EventHandler c = (System.EventHandler)System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref Change, c, b);
                }
                while ((object)a != (object)b);
            }
        }

        #region IPlottable メンバ

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    bool IGraphItem.IsAttachable
	    {
	        get { return _isAttachable; }
	        set { _isAttachable = value; }
	    }

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		IGraphItem IGraphItem.Parent
		{
			get
			{
				return parent;
			}
		}


	    /// <summary>
	    /// When IsAttachable is false, the call does nothing: the parent is not set and no change
	    /// is reported.
	    /// </summary>
	    void IGraphItem.AttachParent(IGraphItem newParent)
		{
            if (!_isAttachable)
                return;
            this.parent = newParent;
            ((IGraphItem)this).IsDirty = true;
		}


		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsDirty
		{
			// Always reports dirty, so callers that check this flag always rebuild from the
			// collection.
			get
			{
				return true;
			}
			// Setting true passes the flag up the parent chain and then raises ContentChanged.
			// Setting false has no effect.
			set
			{
				if (value == true && parent != null)
				{
					parent.IsDirty = true;

				}

				if (value == true && Change != null)
				{
					Change(this, EventArgs.Empty);
				}

			}
		}

		#endregion		

		#region Item
		/// <summary>
		/// Gets an element at the specified index.
		/// </summary>
		public Series this[int index]
		{
			get
			{
				return (Series)List[index];
			}
			set
			{
				List[index] = value;
			}
		}
		#endregion

		#region OnSetComplete

		/// <summary>
		/// Occurs after replacing an existing item with a new one.
		/// </summary>
		/// <param name="index">
		/// The index for replacing an item.
		/// </param>
		/// <param name="oldValue">
		/// The existing item in the collection.
		/// </param>
		/// <param name="newValue">
		/// The new item that replaces the existing one.
		/// </param>
		protected override void OnSetComplete(int index,Object oldValue, Object newValue)
		{
			//add the object to the series and attaches it
            CheckName((Series)newValue);
            ((IGraphItem)newValue).AttachParent(this);
            if (oldValue != null)
                ((Series)oldValue).ValueChanged -= SeriesCollectionChangedHandler_;
            ((Series)newValue).ValueChanged += SeriesCollectionChangedHandler_;

		}

	    /// <summary>
	    /// Only a null or whitespace name is replaced. A non-empty name is kept even if it
	    /// duplicates another; duplicates are caught in ValidateSeriesNames.
	    /// </summary>
	    private void CheckName(Series series)
	    {
            if (series.Name == null || series.Name.Trim().Length == 0)
            {
                const int MAX_NAME_COUNT = 1000;
                // Tries Series1 through Series999 and takes the first one not in use. For example,
                // if Series1 and Series2 exist, the new series gets Series3.
                for (int i = 1; i < MAX_NAME_COUNT; i++)
                {
                    string name = "Series" + i.ToString();
                    if (this[name] == null)
                    {
                        series.Name = name;
                        return;
                    }
                }
                // Thrown only when all 999 generated names are already taken.
                throw new ArgumentException("Can't name the new series.", "series");
            }

	    }

	    #endregion

        #region IListExtension
        /// <summary>
        /// 	<para>Gets <see cref="Series"/> with <see cref="Series.Name"/>.</para>
        /// </summary>
        public Series this[string seriesName]
        {
            get
            {
                // Plain ordinal match that returns the first hit, so with duplicate names the
                // later series cannot be reached by name. Returns null when nothing matches.
                foreach (Series series in List)
                    if (series.Name == seriesName)
                        return series;
                return null;
            }
        }

        /// <summary>
        /// 	<para>Adds the specified <see cref="Series"/> to the collection. </para>
        /// </summary>
        /// <param name="value">
        /// The <see cref="Series"/> to add to the collection.
        /// </param>
        /// <returns>
        /// 	<para>The position into which the new <see cref="Series"/> was inserted.</para>
        /// </returns>
        public int Add(Series value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// 	<para>Adds the specified <see cref="Series"/> array to the collection. </para>
        /// </summary>
        /// <param name="value">
        /// 	<para>The array of <see cref="Series"/> to add to the collection.</para>
        /// </param>
        public void AddRange(Series[] value)
        {
            // A null or empty array does nothing and skips FixReferences.
            if (value != null && value.Length > 0)
            {
                foreach (Series series in value)
                {
                    this.Add(series);
                }
                // References are fixed once after the whole range is added, not after each series,
                // and only in design mode.
                var c = ParentChart;
                if (c != null && c.IsDesignMode)
                {
                    c.FixReferences();
                }
            }
        }

        /// <summary>
        /// 	<para>Gets whether the specified <see cref="Series"/> is in the collection.</para>
        /// </summary>
        /// <param name="value">
        /// The <see cref="Series"/> to examine.
        /// </param>
        /// <returns>
        /// 	<para>True: Done.</para>
        /// 	<para>False: Not complete.</para>
        /// </returns>
        public bool Contains(Series value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// 	<para>Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.</para>
        /// </summary>
        /// <param name="array">
        /// The destination <see cref="Array"/>. The <see cref="Array"/> must have zero-based indexing.
        /// </param>
        /// <param name="index">
        /// The zero-based index in array at which copying begins.
        /// </param>
        public void CopyTo(Series[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// 	<para>Gets the index of the specified <see cref="Series"/> in the collection.</para>
        /// </summary>
        /// <param name="value">
        /// The  <see cref="Series"/>.
        /// </param>
        /// <returns>
        /// 	<para>The position into which the new <see cref="Series"/> was inserted.</para>
        /// </returns>
        public int IndexOf(Series value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// 	<para>Inserts the specified <see cref="Series"/> to the collection.</para>
        /// </summary>
        /// <param name="index">
        /// 	<para>The index of position inserting a <see cref="Series"/>.</para>
        /// </param>
        /// <param name="value">
        /// 	<para>The object added to the collection.</para>
        /// </param>
        public void Insert(int index, Series value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// 	<para>Removes the specified <see cref="Series"/>.</para>
        /// </summary>
        /// <param name="value">The  <see cref="Series"/>.</param>
        public void Remove(Series value)
        {
            // Removing a series that is not in the collection is a no-op and does not mark the
            // collection dirty.
            if (List.Contains(value))
            {
                List.Remove(value);
                ((IGraphItem)this).IsDirty = true;
            }
        }
        #endregion

        #region OnInsertComplete

        /// <summary>
        /// Occurs during an insert operation, after a new item is inserted.
        /// </summary>
        /// <param name="index">
        /// The index of the insertion location.
        /// </param>
        /// <param name="value">
        /// The new value for the element being inserted.
        /// </param>
        protected override void OnInsertComplete(int index, Object value)
        {

            // Series are named and given this collection as parent before the default area and
            // legend are assigned. Those defaults need ParentChart, which goes through this
            // collection's own parent.
            Series newSeries = (Series)value;

            //add the object to the series

            CheckName(newSeries);
            ((IGraphItem)newSeries).AttachParent(this);

            // New series get the first chart area and legend unless their own flags show one was
            // set explicitly. With no areas or legends, the series is left as it is.
            var sh = this.ParentChart;
            if (sh != null)
            {
                ChartArea ca = sh.ChartAreas.Count > 0 ? sh.ChartAreas[0] : null;
                Legend l = sh.Legends.Count > 0 ? sh.Legends[0] : null;
                if (!newSeries.chartAreaSetExplicitly && ca != null)
                {
                    newSeries.ChartArea = ca;
                }
                if (!newSeries.legendSetExplicitly && l != null)
                {
                    newSeries.Legend = l;
                }

            }
            // Re-raises the series' XYValueChanged through SeriesCollectionChangedHandler. The
            // handler is unsubscribed again in OnRemoveComplete.
            if (newSeries != null)
                newSeries.ValueChanged += SeriesCollectionChangedHandler_;
        }

        /// <summary>
        /// Forwards with the original sender, so subscribers can see which series changed.
        /// </summary>
        private void SeriesCollectionChangedHandler_(object sender, XYVAlueChangedEventArgs e)
        {
            if (SeriesCollectionChangedHandler != null)
            {
                SeriesCollectionChangedHandler(sender, e);

            }
        }

        #endregion

        #region OnClear and OnClearComplete

        //we need to keep the innerlist before the clear operation
        private System.Collections.IList deleteList;

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the <see cref="CollectionBase"/> instance.
        /// </summary>
        protected override void OnClear()
        {
            // Takes a snapshot of the items before CollectionBase empties the inner list.
            deleteList = (System.Collections.IList)InnerList.Clone();
            base.OnClear();
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the <see cref="CollectionBase"/> instance.
        /// </summary>
        protected override void OnClearComplete()
        {
            // The removed series are unsubscribed from ValueChanged, then the snapshot is dropped.
            if (deleteList != null)
                foreach (Series s in deleteList)
                    if (s != null)
                        s.ValueChanged -= SeriesCollectionChangedHandler_;
            deleteList = null;
            ((IGraphItem)this).IsDirty = true;
            base.OnClearComplete();
        }
        #endregion

        #region OnRemove and OnRemoveComplete

        /// <summary>
        /// Performs additional custom processes after removing an element from the <see cref="CollectionBase"/> instance.
        /// </summary>
        protected override void OnRemoveComplete(int index, Object value)
        {
            // If name validation fails after a removal, the series is put back at its old index
            // and the exception is rethrown. Validation runs before the handler is detached, so a
            // rollback leaves the subscription in place.
            try
            {
                ValidateSeriesNames();
                ((IGraphItem)this).IsDirty = true;
                base.OnRemoveComplete(index, value);
                Series series = (Series)value;
                if (series != null)
                    series.ValueChanged -= SeriesCollectionChangedHandler_;
            }
            catch (ArgumentException e)
            {
                // Inserting again runs OnInsertComplete, which subscribes to XYValueChanged a
                // second time on the same series.
                this.Insert(index, (Series)value);
                throw e;
            }
        }

        #endregion

        /// <summary>
        /// 	<para>Releases resources with <see cref="Series"/> in the collection.</para>
        /// </summary>
        public void Dispose()
        {
            // Each series is detached from this collection before it is disposed, and the series
            // stay in the list.
            foreach (Series s in this)
            {
                ((IGraphItem) s).AttachParent(null);
                s.Dispose();
            }
            GC.SuppressFinalize(this);
        }



        /// <summary>
        /// Marks binding data dirty on every other series whose resolved data providers include the
        /// given series.
        /// </summary>
        internal void DetachReferencingSeries(Series excludedSeries)
        {
            foreach (Series series in this)
            {
                if (series != excludedSeries)
                {
                    if (series.DataSources.Contains(excludedSeries))
                    {
                        series.UpdateBindGeneration(false);
                    }
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException on the first repeated name. Null names are compared like any
        /// other, so two null names also count as a repeat.
        /// </summary>
        internal void ValidateSeriesNames()
        {
            HashSet<string> names = new HashSet<string>();
            foreach (object o in this)
            {
                Series series = (Series)o;
                string name = series.Name;
                if (names.Contains(name))
                {
                    throw new ArgumentException(
                        String.Format(Globalization.strings.LocalizedText341, "Series", name), "Series");
                }
                else
                {
                    names.Add(name);
                }
            }
            // Walks up to the root item. Only if the root is a SharpGraphPropertyHolder with a
            // chart are all the chart's series checked again.
            IGraphItem parent = (IGraphItem)this;
            while (parent.Parent != null)
            {
                parent = parent.Parent;
            }
            SharpGraphPropertyHolder holder = parent as SharpGraphPropertyHolder;
            if (holder != null && holder.afk != null)
            {
                foreach (Series series in holder.afk.Series)
                {
                    series.CheckPropertiesValidity();
                }
            }
        }

        /// <summary>
        /// Null unless the direct parent is a SharpGraphPropertyHolder.
        /// </summary>
        internal ISharpGraph ParentChart
        {
            get
            {
                SharpGraphPropertyHolder sh = parent as SharpGraphPropertyHolder;
                if (sh != null)
                {
                    return sh.afk;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Compares series in order, so the same series in a different order are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SeriesCollection)
            {
                SeriesCollection other = (SeriesCollection)obj;
                if (this.Count != other.Count)
                    return false;
                for (int i = 0; i < this.Count; i++)
                {
                    if (!this[i].Equals(other[i]))
                        return false;
                }
                return true;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// A constant hash keeps Equals and GetHashCode consistent even though the contents can
        /// change, at the cost of every collection sharing one hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }
    }
}
