using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// A collection of <see cref="T:GrapeCity.QuaveRen.Chart.DataPoint">data points</see>.
    /// </summary>
    [TypeConverter(typeof(Converter))]
    [Editor("GrapeCity.QuaveRen.Chart.Win.Editors.DataPointsEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
        typeof(UITypeEditor))]
    [Serializable]
    public sealed class DataPointsCollection : CollectionBase, IGraphItem, ICloneable
    {
        /// <summary>
        /// The owner is not serialized, so a deserialized collection has no parent until
        /// AttachParent is called again.
        /// </summary>
        [NonSerialized]
        IGraphItem parent;
        /// <summary>
        /// Each point is cloned and added through Add, so the copies are attached to the new
        /// collection; the new collection itself has no parent.
        /// </summary>
        public object Clone()
        {
            DataPointsCollection col = new DataPointsCollection();
            foreach (DataPoint point in this)
                col.Add((DataPoint)point.Clone());
            return col;
        }
        /// <summary>
        /// When false, AttachParent ignores every call, so the collection keeps its current parent.
        /// </summary>
        bool isAttachable = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Chart.DataPointsCollection"/> class.
        /// </summary>
        public DataPointsCollection()
        {
        }

        /// <summary>
        /// Gets the number of points in the series.
        /// </summary>
        /// <value>The number of points in the series.</value>
        [System.ComponentModel.Browsable(false)]
        public int Count
        {
            get { return base.Count; }
        }

        /// <summary>
        /// Gets or sets the capacity.
        /// </summary>
        /// <value>The capacity.</value>
        [System.ComponentModel.Browsable(false)]
        public int Capacity
        {
            get { return base.Capacity; }
            set { base.Capacity = value; }
        }
        /// <summary>
        /// Gets or sets the value at the specified index.
        /// </summary>
        /// <value></value>
        public DataPoint this[int index]
        {
            // The cast throws InvalidCastException if a non-DataPoint was stored through the
            // untyped IList interface.
            get { return (DataPoint)List[index]; }
            set
            {
                // Setting through List runs CollectionBase validation and set hooks;
                // OnInsertComplete is not raised, so the point is attached and recoloured here
                // instead.
                List[index] = value;
                ((IGraphItem)value).AttachParent(this);
                // The parent is cast to Series without a check, so any other IGraphItem parent
                // throws InvalidCastException here.
                if (parent != null)
                    Series.InitializeProperties(((Series)parent).Type, ((Series)parent).ColorPalette, value.Properties, true);
            }
        }

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">The object to add.</param>
        /// <returns></returns>
        public int Add(DataPoint value)
        {
            // Attaching the point and applying the series palette happen in OnInsertComplete,
            // which CollectionBase raises after this call.
            return List.Add(value);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="value">The values.</param>
        public void AddRange(DataPoint[] value)
        {
            // A null array is ignored rather than rejected; each element still goes through Add,
            // so each point is attached.
            if (value == null) return;
            for (int i = 0; i < value.Length; i++)
            {
                this.Add(value[i]);
            }
        }

        /// <summary>
        /// Determines whether the collection contains the specified data point.
        /// </summary>
        /// <param name="value">The data point.</param>
        /// <returns></returns>
        public bool Contains(DataPoint value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        public void CopyTo(DataPoint[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Returns the index of the first occurrence of the data point.
        /// </summary>
        /// <param name="value">The data point.</param>
        /// <returns></returns>
        public int IndexOf(DataPoint value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts the value at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void Insert(int index, DataPoint value)
        {
            // Attaching and palette setup happen in OnInsertComplete, the same as for Add.
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The object to remove.</param>
        public void Remove(DataPoint value)
        {
            // Removing a point that is absent does nothing and raises no change notification.
            if (List.Contains(value))
            {
                List.Remove(value);
                ((IGraphItem)this).IsDirty = true;
            }
        }

        #region Events
        private EventHandler eChange;

        /// <summary>
        /// Occurs when changing a collection item.
        /// </summary>
        public event EventHandler Change
        {
            // The lock-free add and remove retry with CompareExchange until no other thread has
            // replaced the delegate between the read and the swap, so concurrent subscribers are
            // not lost.
            add
            {
                EventHandler oldHandler, curHandler;
                EventHandler newHandler;
                do
                {
                    oldHandler = this.eChange;
                    newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange(ref this.eChange, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
            remove
            {
                EventHandler oldHandler, curHandler;
                EventHandler newHandler;
                do
                {
                    oldHandler = this.eChange;
                    newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange(ref this.eChange, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
        }
        #endregion

        #region IGraphItem Members

        bool IGraphItem.IsAttachable
        {
            get { return isAttachable; }
            set { isAttachable = value; }
        }

        IGraphItem IGraphItem.Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// The order matters: the parent is stored first so that the dirty flag set at the end can
        /// reach it.
        /// </summary>
        void IGraphItem.AttachParent(IGraphItem parent)
        {
            if (!isAttachable)
                return;
            this.parent = parent;
            // Existing points are given the new series' type and palette again, so that after a
            // theme load they do not keep cached colours and show the old ones.
            if (parent != null)
            {
                // иначе при загрузке темы связанная с DataPoint'ом коллекция PointProperties будет хранить старые значения в кеше, и DataPoint'ы будут отображаться старыми цветами
                foreach (DataPoint point in this)
                    Series.InitializeProperties(((Series)parent).Type, ((Series)parent).ColorPalette, point.Properties, true);
            }
            ((IGraphItem)this).IsDirty = true;
        }

        /// <summary>
        /// The getter always returns false; setting true only propagates the change to the parent
        /// and to Change subscribers, and setting false does nothing.
        /// </summary>
        bool IGraphItem.IsDirty
        {
            get
            {
                return false;
            }
            set
            {
                // Returns early when there is no parent and no subscriber, so nothing propagates.
                if (!value || parent == null && eChange == null)
                    return;
                if (parent != null)
                    ((IGraphItem)parent).IsDirty = true;
                if (eChange != null)
                    eChange(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Events override
        /// <summary>
        /// Performs additional custom processes after inserting a new element into the <see cref="T:System.Collections.CollectionBase"></see> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // Each inserted point is attached to this collection and, when a series owns the
            // collection, gets that series' type and palette so that cached properties do not keep
            // old colours after a theme load.
            DataPoint obj = (DataPoint)value;
            ((IGraphItem)obj).AttachParent(this);
            if (parent != null)
            {
                // иначе при загрузке темы связанная с DataPoint'ом коллекция PointProperties будет хранить старые значения в кеше, и DataPoint'ы будут отображаться старыми цветами
                Series.InitializeProperties(((Series)parent).Type, ((Series)parent).ColorPalette, obj.Properties, true);
            }
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the <see cref="T:System.Collections.CollectionBase"></see> instance.
        /// </summary>
        protected override void OnClearComplete()
        {
            ((IGraphItem)this).IsDirty = true;
            base.OnClearComplete();
        }

        /// <summary>
        /// Performs additional custom processes when removing an element from the <see cref="T:System.Collections.CollectionBase"></see> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove from index.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            ((IGraphItem)this).IsDirty = true;
            base.OnRemoveComplete(index, value);
        }
        #endregion

        /// <summary>
        /// Add a new point to the end of the collection. Format of xValue argument depends
        /// on the particular axis of the collection: if it is a valued axis it
        /// must be double-precision number otherwise if it is a time-based it must be DateTime
        /// ore a compatible type.
        /// </summary>
        /// <param name="xValue">X value of the point, must be double or DateTime</param>
        /// <param name="yValue">array simple double, if series include 1 value of Y - 1 value else some</param>
        /// <returns>The index of the added point.</returns>
        public int AddXY(object xValue, params double[] yValue)
        {
            // The X value is stored as given with no type check, so the axis type decides later
            // whether a double or a DateTime is valid.
            DataPoint f = new DataPoint();
            f.XValue = xValue;
            f.YValues = new DoubleArray(yValue);
            return this.Add(f);
        }

        /// <summary>
        /// Add a new point to the end of the collection.
        /// The X axis value for this point will be the index of the point in the collection.
        /// Thus there is no need to specify a value for this axis.
        /// </summary>
        /// <param name="yValue">array simple double, if series include 1 value of Y - 1 value else some</param>
        /// <returns>The index of the added point.</returns>
        public int AddY(params double[] yValue)
        {
            // With no X value set, the point's position in the collection serves as its X.
            DataPoint f = new DataPoint();
            f.YValues = new DoubleArray(yValue);
            return this.Add(f);
        }

        /// <summary>
        /// The parent is cast to Series without a null check, so binding a collection that has no
        /// series throws. A null result from the binding helper leaves the existing points
        /// unchanged.
        /// </summary>
        public void DataBindXY(object xDataSource, string xField, object yDataSource, string yFields)
        {
            if (xDataSource != null)
                BindingUtil.CheckDataSource(xDataSource);
            if (yDataSource != null)
                BindingUtil.CheckDataSource(yDataSource);
            Series s = (Series)((IGraphItem)this).Parent;
            PointData[] data = BindingUtil.GetPointDataFromSeries(s, xDataSource, xField, yDataSource, yFields);

            if (data == null)
                return;
            // The points are rebuilt by the series from the bound data, not added through this
            // collection.
            s.AttachPoints(Series.CreatePointsFromData(data), true);
        }

        public void DataBindY(object yDataSource, string yFields)
        {
            if (yDataSource != null)
                BindingUtil.CheckDataSource(yDataSource);
            Series s = (Series)((IGraphItem)this).Parent;
            PointData[] data = BindingUtil.GetPointDataFromSeries(s, null, null, yDataSource, yFields);

            if (data == null)
                return;
            s.AttachPoints(Series.CreatePointsFromData(data), true);
        }

        /// <summary>
        /// DataBind enumerables 
        /// </summary>
        /// <param name="xValueEnumerable">IEnumerable for values of X</param>
        /// <param name="yEnumerableValues">IEnumerables for values of Y</param>
        public void DataBindXY(IEnumerable xValueEnumerable, params IEnumerable[] yEnumerableValues)
        {
            // The X sequence and every Y sequence are read in lockstep. All must end on the same
            // step, otherwise EnumCountMismatch is thrown; for example, 3 X items with 2 Y items
            // fails on the third step. The existing points are cleared before reading, so a
            // mismatch leaves the collection partly refilled.
            IEnumerator xEnumerator = xValueEnumerable.GetEnumerator();
            IEnumerator[] yEnumerators = new IEnumerator[yEnumerableValues.Length];

            for (int iEnumerables = 0; iEnumerables < yEnumerableValues.Length; iEnumerables++)
            {
                yEnumerators[iEnumerables] = yEnumerableValues[iEnumerables].GetEnumerator();
            }

            this.Clear();

            bool continueEnumerating;

            do
            {
                bool AllYHasEnded = true;
                bool AnyYHasEnded = false;
                bool isMovedX = xEnumerator.MoveNext();

                // The X enumerator counts as one of the sequences, so an X sequence that is longer
                // or shorter than the Y sequences also fails.
                AllYHasEnded = AllYHasEnded && !isMovedX;
                AnyYHasEnded = AnyYHasEnded || !isMovedX;
                for (int i = 0; i < yEnumerators.Length; i++)
                {
                    bool isMovedY = yEnumerators[i].MoveNext();
                    AllYHasEnded = AllYHasEnded && !isMovedY;
                    AnyYHasEnded = AnyYHasEnded || !isMovedY;
                }

                if (!AllYHasEnded && AnyYHasEnded)
                    throw new InvalidOperationException(Strings.EnumCountMismatch);

                continueEnumerating = !AllYHasEnded;

                if (!continueEnumerating)
                    break;

                object xValue = xEnumerator.Current;
                double[] yValues = new double[yEnumerators.Length];

                for (int i = 0; i < yEnumerators.Length; i++)
                {
                    // Every Y item must convert to double with the invariant culture; a string
                    // like "1,5" is parsed under those rules, not the current culture's.
                    yValues[i] = Convert.ToDouble(yEnumerators[i].Current, System.Globalization.CultureInfo.InvariantCulture);
                }
                this.AddXY(xValue, yValues);
            }
            while (continueEnumerating);
        }

        /// <summary>
        /// DataBind enumerables 
        /// </summary>
        /// <param name="yEnumerableValues">IEnumerables for values of Y</param>
        public void DataBindY(params IEnumerable[] yEnumerableValues)
        {
            // With no Y sequences at all, the first step finds every sequence ended, so the
            // collection is only cleared.
            IEnumerator[] yEnumerators = new IEnumerator[yEnumerableValues.Length];

            for (int iEnumerables = 0; iEnumerables < yEnumerableValues.Length; iEnumerables++)
            {
                yEnumerators[iEnumerables] = yEnumerableValues[iEnumerables].GetEnumerator();
            }

            this.Clear();

            bool continueEnumerating = false;

            do
            {
                bool AllYHasEnded = true;
                bool AnyYHasEnded = false;

                for (int i = 0; i < yEnumerators.Length; i++)
                {
                    bool isMovedY = yEnumerators[i].MoveNext();
                    AllYHasEnded = AllYHasEnded && !isMovedY;
                    AnyYHasEnded = AnyYHasEnded || !isMovedY;
                }

                // Each point takes one item from every Y sequence; for sequences of 3 and 4 items,
                // 3 points are added before the fourth step throws.
                if (!AllYHasEnded && AnyYHasEnded)
                    throw new InvalidOperationException(Strings.EnumCountMismatch);

                continueEnumerating = !AllYHasEnded;

                if (!continueEnumerating)
                    break;

                double[] yValues = new double[yEnumerators.Length];

                for (int i = 0; i < yEnumerators.Length; i++)
                {
                    yValues[i] = Convert.ToDouble(yEnumerators[i].Current, System.Globalization.CultureInfo.InvariantCulture);
                }
                this.AddY(yValues);
            }
            while (continueEnumerating);
        }

        /// <summary>
        /// DataBind arrays 
        /// </summary>
        /// <param name="xValues">The array for values of X</param>
        /// <param name="yValues">The array for values of Y , in rank 2 first dimension</param>
        public void DataBindXY(object[] xValues, params double[][] yValues)
        {
            // bind
            if (xValues == null)
                throw new ArgumentNullException("xValue");

            if (yValues == null)
                throw new ArgumentNullException("yValues");
            if (yValues.Length < 1)
                throw new ArgumentException(Strings.ErrArgYValuesRank1Zero, "yValues");
            if (yValues[0].Length == 0)
                throw new ArgumentException(Strings.ErrArgYValuesRank2Zero, "yValues");
            // For example, { {1,2,3}, {4,5,6} } gives 3 points with Y pairs (1,4), (2,5) and
            // (3,6).
            int countY = yValues[0].Length;// N Items
            for (int i = 1; i < yValues.Length; i++)
            {
                if (yValues[i].Length != countY)//N Items
                    throw new ArgumentException(Strings.ErrIncCountYValues, "yValues");
            }

            // There must be exactly one X value for each point.
            if (countY != xValues.Length)
                throw new ArgumentException(Strings.ErrArgXValueCount, "xValue");

            this.Clear();
            for (int iY = 0; iY < countY; iY++)
            {
                double[] yValue = new double[yValues.Length];
                for (int i = 0; i < yValues.Length; i++)
                {
                    yValue[i] = yValues[i][iY];
                }
                this.AddXY(xValues[iY], yValue);
            }

        }

        /// <summary>
        /// DataBind arrays 
        /// </summary>
        /// <param name="yValues"></param>
        public void DataBindY(params double[][] yValues)
        {
            // Same layout as the X/Y array overload, for example { {1,2} } gives two points with Y
            // values 1 and 2. The X values are positional.
            if (yValues == null)
                throw new ArgumentNullException("yValues");
            if (yValues.Length < 1) 
                throw new ArgumentException(Strings.ErrArgYValuesRank1Zero, "yValues");
            if (yValues[0].Length == 0)
                throw new ArgumentException(Strings.ErrArgYValuesRank2Zero, "yValues");
            int countY = yValues[0].Length;
            for (int i = 1; i < yValues.Length; i++)
            {
                if (yValues[i].Length != countY)
                    throw new ArgumentException(Strings.ErrIncCountYValues, "yValues");
            }

            this.Clear();
            for (int iY = 0; iY < countY; iY++)
            {
                double[] yValue = new double[yValues.Length];
                for (int i = 0; i < yValues.Length; i++)
                {
                    yValue[i] = yValues[i][iY];
                }
                this.AddY(yValue);
            }

        }

        /// <summary>
        /// Provides a <see cref="T:System.ComponentModel.TypeConverter"/> for <see cref="T:GrapeCity.QuaveRen.Chart.DataPointsCollection"/>.
        /// </summary>
        [Browsable(false)]
        public sealed class Converter : System.ComponentModel.ExpandableObjectConverter
        {
            /// <summary>
            /// Converts the specified value object to the specified type.
            /// </summary>
            /// <param name="context">The context.</param>
            /// <param name="culture">The culture.</param>
            /// <param name="value">The value.</param>
            /// <param name="destinationType">Type of the destination.</param>
            /// <returns></returns>
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                    throw new ArgumentNullException("destinationType");
                if (destinationType == typeof(string))
                {
                    // Shows a fixed label rather than the points in the property grid.
                    if (value != null)
                        return Strings.SeriesCollection;
                    else return string.Empty;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

}
