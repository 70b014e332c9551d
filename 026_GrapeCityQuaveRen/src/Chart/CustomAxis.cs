/*
 * Models a chart's axes, axis labels and axis scrolling, and turns them into core rendering
 * objects on demand. Each item caches its core object and rebuilds it when it is dirty, has no
 * cache, or a different nonzero generation is requested. Dirtiness moves upward: a custom axis
 * marks its parent axis dirty, and both collections forward dirtiness to whatever item attached
 * them. AxesCollection, when it controls standard axes, requires the five standard axes to come
 * first through Add, in a fixed order with fixed names and directions, before any custom axis. A
 * custom axis gets its core object by converting its parent standard axis's core object. A scroll
 * writes position changes from its core object back into its own state.
 */
namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.Collections;
	using GrapeCity.QuaveRen.Chart.Globalization;
	using Core.Objects;
	using System.Xml;
	using System.ComponentModel;
	using System.Drawing;
	using InternalC;
	using System.ComponentModel.Design.Serialization;

    /// <summary>
    /// A secondary axis that cannot build a core object by itself. It needs a Parent standard axis,
    /// takes that axis's Direction, and puts its own derived-min/max flags and placement values on
    /// a core axis converted from the parent's. Each change to these settings is reported through
    /// NotifyOnAnyPropertyChange, and setting IsDirty to true also marks the parent dirty.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CustomAxisTypeConverter))]
    [DesignerSerializer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.NodeSerializer, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class CustomAxis : AxisBase
    {
        #region Clone

        /// <summary>
        /// CloneTo completes the copy. The cached core axis and its generation are then reset, so
        /// the copy's first ToCoreObject call always builds a new core object instead of returning
        /// this instance's cache.
        /// </summary>
        public override object Clone()
        {
            CustomAxis clone = (CustomAxis)base.Clone();
            this.CloneTo(clone);
            clone.curGeneration = 0;
            clone.coreAxis = null;
            return clone;
        }

        #endregion

		#region private fields

        /// <summary>
        /// Not serialized, so after deserialization Parent is null and ToCoreObject returns null
        /// until a parent is assigned again.
        /// </summary>
        [NonSerialized]
        private Axis parentMainAxis = null;
        /// <summary>
        /// Generation of the cached coreAxis. A requested generation of 0 matches any cache, so
        /// only nonzero generations that differ from this value force a rebuild.
        /// </summary>
        [NonSerialized]
        private int curGeneration = 0;
		/// <summary>
		/// Copied to the core axis as IsMinDerived and IsMaxDerived. Both start true, matching the
		/// DefaultValue attributes on the properties.
		/// </summary>
		private bool minDerived = true, maxDerived = true;
		/// <summary>
		/// NaN is the automatic value, which DoubleConverterWithAuto displays as such. Any other
		/// value is copied unchanged to the core axis.
		/// </summary>
		private double placementLength = double.NaN;
		private double placementLocation = double.NaN;

		#endregion

		#region constructors
		public CustomAxis() : base()
        {
        }

        public CustomAxis(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Parses the string and loads state from the root element. Without a context, one is
        /// created in the FromXml direction over the parsed document. Malformed XML throws inside
        /// XmlDocument.Load before any state is read.
        /// </summary>
        public CustomAxis(string xml, GraphXmlSerializationContext context) : this()
        {
            XmlDocument xmlDOM = new XmlDocument();
            xmlDOM.Load(new System.IO.StringReader(xml));
            this.FromXml(xmlDOM.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDOM, true, false));
        }

		#endregion
		
		#region public properties

        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.All)]
        public Axis Parent
        {
            get
            {
                return this.parentMainAxis;
            }
            set
            {
                // Assigning the current parent again does nothing and raises no notification. A
                // new non-null parent passes its Direction on, so the custom axis runs along the
                // same dimension. Setting null keeps the last direction.
                if (this.parentMainAxis != value)
                {
                    this.parentMainAxis = value;
                    if (value != null)
                        this.Direction = value.Direction;
                    
                    this.NotifyOnAnyPropertyChange(value);
                } // if
            } // set
        }

        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MinDerived
        {
            get 
            {
                return this.minDerived;
            }
            set 
            {
                if (this.minDerived != value)
                {
                    this.minDerived = value;
                    this.NotifyOnAnyPropertyChange(value);
                } // if
            }
        }

        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MaxDerived
		{
			get 
			{
				return this.maxDerived;
			}
			set 
			{
                if (this.maxDerived != value)
                {
				    this.maxDerived = value;
                    this.NotifyOnAnyPropertyChange(value);
                } // if
			}
		}

        [DefaultValue(double.NaN)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(DoubleConverterWithAuto))]
        [RefreshProperties(RefreshProperties.All)]
		public double PlacementLength
		{
			get 
			{
				return this.placementLength;
			}
			set 
			{
				// NaN passes this check because every comparison with NaN is false, so automatic
				// length can be restored. For example, 0 is accepted and -1 throws.
				if (value < 0.0)
					throw new ArgumentException(SR.GetString("Exception_Argument_InvalidValueNegative", value, "PlacementLength"), "PlacementLength");
                if (this.placementLength != value)
                {
				    this.placementLength = value;
                    this.NotifyOnAnyPropertyChange(value);
                } // if
			}
		}

        [DefaultValue(double.NaN)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(DoubleConverterWithAuto))]
        [RefreshProperties(RefreshProperties.All)]
		public double PlacementLocation
		{
			get 
			{
				return this.placementLocation;
			}
			set 
			{
                // NaN != NaN is true, so assigning NaN while the value is already NaN still raises
                // a notification. The same holds for PlacementLength.
                if (this.placementLocation != value)
                {
				    this.placementLocation = value;
                    this.NotifyOnAnyPropertyChange(value);
                } // if
			}
		}

		protected override bool IsDirty
		{
			get
			{
				return base.IsDirty;
			}
			set
			{
				base.IsDirty = value;
				// Only true is forwarded to the parent axis, so changes to the custom axis force
				// the parent to rebuild. Clearing the flag after a rebuild leaves the parent
				// untouched.
				if (value == true && this.parentMainAxis != null)
					((IGraphItem)this.parentMainAxis).IsDirty = true;
			}
		}


		#endregion

		#region methods

		/// <summary>
		/// Rebuilds when dirty, when nothing is cached, or when a nonzero generation differs from
		/// the cached one. For example, with a cache from generation 3, a call with 0 returns the
		/// cache and a call with 4 rebuilds. On a rebuild the parent's core axis is fetched for the
		/// same generation and converted, and then this axis's own settings overwrite the result.
		/// ApplyAASettingsToCoreObject runs on every call, including calls that hit the cache.
		/// </summary>
		internal override CoreObject ToCoreObject(int generation)
		{
			if (((IGraphItem)this).IsDirty || this.coreAxis == null || (generation != 0 && generation != this.curGeneration))
			{
                // With no parent there is nothing to convert, so null is returned. The dirty flag
                // and generation are left unchanged, which means the next call tries again.
                if (this.Parent == null)
                    return null;

                Core.Objects.Axis parent = (Core.Objects.Axis)this.Parent.GetCoreObject(generation);
                this.coreAxis = this.convertToCore(parent, generation);
                this.coreAxis.IsMaxDerived = this.maxDerived;
				this.coreAxis.IsMinDerived = this.minDerived;
                this.coreAxis.PlacementLength = this.placementLength;
                // Reads the property rather than the field, but both return placementLocation.
                this.coreAxis.PlacementLocation = this.PlacementLocation;
                
				((IGraphItem)this).IsDirty = false;
				// Recorded after the dirty flag is cleared. Setting false does not reach the
				// parent, because the IsDirty setter forwards only true.
				curGeneration = generation;
			} // if
            this.ApplyAASettingsToCoreObject(this.coreAxis);
            
            return this.coreAxis;
		}

        /// <summary>
        /// Runs when this axis leaves an AxesCollection that controls standard axes. Without a
        /// parent there is no fallback axis, so the method returns before redirecting any series
        /// and before the base cleanup.
        /// </summary>
        internal override void ClearIngoingReferences()
        {
            if (this.Parent == null)
                return;
            
            // Each Series among the items referring to this axis that uses it for X or Y is
            // switched to the parent standard axis, so the series keeps a valid axis.
            foreach (IGraphItem item in this.Parents)
            {
                Series series = item as Series;
                if (series != null)
                {
                    // Exceptions from one series' reassignment are swallowed, so the remaining
                    // series are still redirected.
                    try
                    {
                        if (series.AxisX == this)
                            series.AxisX = this.Parent;
                        if (series.AxisY == this)
                            series.AxisY = this.Parent;
                    }
                    catch
                    {
                    } // try-catch
                } // if
            } // foreach
            
            // Base cleanup runs only after the series have been redirected.
            base.ClearIngoingReferences();
        }
		#endregion
	} // CustomAxis

    #region AxesCollection

    /// <summary>
    /// Typed list of AxisBase items. When controlStdAxes is on (the parameterless constructor's
    /// choice), positions 0 to 4 hold AxisX, AxisX2, AxisY, AxisY2 and AxisZ in that order, as Add
    /// enforces, and custom axes follow with their Parent defaulting to the first axis. Every item
    /// that is added, set or inserted gets this collection attached as its parent.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(StdCollectionTypeConverter))]
    [Editor("GrapeCity.QuaveRen.Design.ArDesigner.Designers.AxesEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor))]
    public sealed class AxesCollection : System.Collections.CollectionBase, IGraphItem, ICloneable, IDisposable
    {
        #region private fields

        /// <summary>
        /// Bound for Add's naming switch and its custom-axis gate. It is also the index limit that
        /// OnInsert guards.
        /// </summary>
        private const int MAX_STD_AXES_COUNT = 5;  //   AxisX + AxisX2  + AxisY + AxisY2 + AxisZ
        [NonSerialized]
        private IGraphItem parent = null;
        /// <summary>
        /// When false, Add, OnSet, OnRemove, OnInsert and OnRemoveComplete skip all standard-axis
        /// rules, and any AxisBase can be added, replaced or removed.
        /// </summary>
        private bool controlStdAxes = true;
        private bool isAttachable = true;
        /// <summary>
        /// Number of standard axes accepted by Add. It selects the name and direction of the next
        /// one and gates custom axes. Only Clear resets it, and Insert and Remove never change it.
        /// </summary>
        private int curStdAxesCount = 0;
        
        #endregion

        #region constructor

        internal AxesCollection()
            : this(true)
        {
        }

        internal AxesCollection(bool controlStdAxes)
            : base()
        {
            this.controlStdAxes = controlStdAxes;
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Rebuilds the list through Add rather than copying it.
        /// </summary>
        public object Clone()
        {
            // The clone is created with the same standard-axis control setting as this collection.
            AxesCollection clone = new AxesCollection(this.controlStdAxes);

            // Going through Add means standard axis clones are checked by name and direction again
            // in order. A custom axis clone that has no Parent gets the clone's first axis.
            foreach (AxisBase item in this)
            {
                clone.Add((AxisBase)item.Clone());
            } // foreach

            return clone;
        }
        #endregion

        #region IGraphItem Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGraphItem.IsAttachable
        {
            get
            {
                return this.isAttachable;
            }
            set
            {
                this.isAttachable = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        IGraphItem IGraphItem.Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Ignored while not attachable. Otherwise the new parent is stored and at once marked
        /// dirty through the IsDirty setter.
        /// </summary>
        void IGraphItem.AttachParent(IGraphItem parent)
        {
            if (!this.isAttachable)
                return;
            
            this.parent = parent;
            ((IGraphItem)this).IsDirty = true;
        }

        /// <summary>
        /// The getter always returns true, so the collection never reports itself clean. The setter
        /// only forwards true to the parent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IGraphItem.IsDirty
        {
            get
            {
                return true;
            }
            set
            {
                if (value && this.parent != null)
                    this.parent.IsDirty = true;
            }
        }
        #endregion

        #region indexers
        public AxisBase this[int index]
        {
            get
            {
                return (AxisBase)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Linear search that returns the first axis whose Name equals the argument, or null if
        /// there is none. It has no setter.
        /// </summary>
        public AxisBase this[string axisName]
        {
            get
            {
                foreach (AxisBase item in List)
                {
                    if (item.Name == axisName)
                        return item;
                }
                return null;
            }
        }
        #endregion

        #region services

        
        /// <summary>
        /// An unnamed standard axis receives its slot's fixed name. A named one must already carry
        /// that name. For example, adding an axis named "AxisY" as the first standard axis throws,
        /// because slot 1 requires "AxisX".
        /// </summary>
        private void assureName(Axis axis, string name)
        {
            string axName = axis.Name;
            if (axName == null)
                axis.SetName(name);
            else
                if (axName != name)
                    throw new InvalidOperationException("Standard axes may be placed only with fixed indices in collection");
        }
        #endregion
        
        #region Add, Range, Array, Contains, Remove, Insert, IndexOf
        /// <summary>
        /// Slot rules apply only under controlStdAxes. The counter is increased first, and its new
        /// value picks the slot: 1 and 2 are X, 3 and 4 are Y, and 5 is Z. A CustomAxis is accepted
        /// only once all five standard axes are in. Under controlStdAxes, items of any other type
        /// are rejected.
        /// </summary>
        public int Add(AxisBase value)
        {
            if (controlStdAxes)
            {
                if (value is Axis)
                {
                    // The sixth standard axis throws before the counter changes.
                    if (curStdAxesCount >= MAX_STD_AXES_COUNT)
                        throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Can't add standard axis. Only {0} standards axes supported", MAX_STD_AXES_COUNT));
                    curStdAxesCount++;
                    Axis axis = (Axis)value;
                    switch (curStdAxesCount)
                    {
                        case 1:
                            assureName(axis, "AxisX");
                            axis.Direction = Core.Objects.AxisDirection.X;
                            break;
                        case 2:
                            assureName(axis, "AxisX2");
                            axis.Direction = Core.Objects.AxisDirection.X;
                            break;
                        case 3:
                            assureName(axis, "AxisY");
                            axis.Direction = Core.Objects.AxisDirection.Y;
                            break;
                        case 4:
                            assureName(axis, "AxisY2");
                            axis.Direction = Core.Objects.AxisDirection.Y;
                            break;
                        case 5:
                            assureName(axis, "AxisZ");
                            axis.Direction = Core.Objects.AxisDirection.Z;
                            break;
                    } // switch
                }
                else
                    if (value is CustomAxis)
                    {
                        // The count must be exactly five. With three standard axes, for example,
                        // the first custom axis throws.
                        if (curStdAxesCount != MAX_STD_AXES_COUNT)
                            throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Can't add custom axes yet. {0} standard axes should be added first", MAX_STD_AXES_COUNT));
                        CustomAxis customAxis = (CustomAxis)value;
                        initializeParent(customAxis);
                    }
                    else
                        throw new ArgumentException("Only Axis or CustomAxis may be added");            
            } // if
            
            // List.Add runs CollectionBase's OnInsert and OnInsertComplete hooks. OnInsert's guard
            // passes because the index equals Count, and OnInsertComplete already attaches the
            // parent and marks the collection dirty. The AttachParent call below attaches the
            // parent a second time.
            int result = List.Add(value);

            ((IGraphItem)value).AttachParent(this);

            return result;
        }

        /// <summary>
        /// An existing Parent is kept. The cast of item 0 to Axis holds when this is reached from
        /// Add, because five standard axes must be present.
        /// </summary>
        private void initializeParent(CustomAxis customAxis)
        {
            if (this.controlStdAxes && curStdAxesCount > 0 && customAxis.Parent == null)
                customAxis.Parent = (Axis)this[0];
        }

        /// <summary>
        /// Null or empty input does nothing. Items go through Add one at a time in order, so if one
        /// fails, the items before it stay added.
        /// </summary>
        public void AddRange(AxisBase[] value)
        {
            if (value != null && value.Length > 0)
            {
                for (int i = 0; i < value.Length; i++)
                    this.Add(value[i]);
            }
        }

        public AxisBase[] ToArray()
        {
            AxisBase[] arr = new AxisBase[base.Count];
            List.CopyTo(arr, 0);
            return arr;
        }

        public bool Contains(AxisBase value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Values that are not present are ignored. Removing a standard axis still throws, from
        /// OnRemove.
        /// </summary>
        public void Remove(AxisBase value)
        {
            if (List.Contains(value))
                List.Remove(value);
        }

        /// <summary>
        /// Bypasses Add, so no name, direction or counter handling takes place, and only OnInsert's
        /// guard applies. For example, with five or more items Insert(2, x) throws and Insert(5, x)
        /// is allowed. With fewer than five items any index passes the guard.
        /// </summary>
        public void Insert(int index, AxisBase value)
        {
            List.Insert(index, value);
        }

        public int IndexOf(AxisBase value)
        {
            return List.IndexOf(value);
        }
        #endregion

        #region OnAction


        /// <summary>
        /// Checks the item currently at the index, so replacing a standard axis through the indexer
        /// throws, while custom-axis slots can be replaced.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (this.controlStdAxes && List[index] is Axis)
                throw new InvalidOperationException(SR.GetString("Exception_CantSetStandardAxis", ((Axis)oldValue).Name));
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// The replacing item gets this collection as its parent.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            ((IGraphItem)newValue).AttachParent(this);
        }

        /// <summary>
        /// CollectionBase.Clear does not call OnRemove, so standard axes can be removed this way.
        /// Resetting the counter makes the next Add start again at AxisX.
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this.curStdAxesCount = 0;
            ((IGraphItem)this).IsDirty = true;
        }


        /// <summary>
        /// Standard axes cannot be removed one by one while the collection controls them.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            if (this.controlStdAxes && value is Axis)
                throw new InvalidOperationException(SR.GetString("Exception_CantRemoveStandardAxis", ((Axis)value).Name));
            base.OnRemove(index, value);
        }

        [Browsable(false)]
        public new int Count
        {
            get
            {
                return base.Count;
            }
        }

        [Browsable(false)]
        public new int Capacity
        {
            get
            {
                return base.Capacity;
            }
            set
            {
                base.Capacity = value;
            }
        }

        /// <summary>
        /// A removed item's referring series are redirected. For a CustomAxis this switches them to
        /// its parent axis.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            ((IGraphItem)this).IsDirty = true;
            if (this.controlStdAxes)
                ((Item)value).ClearIngoingReferences();
        }

        /// <summary>
        /// Once five or more items exist, positions 0 to 4 are closed to insertion, so the standard
        /// axes keep their indices.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            if (this.controlStdAxes && this.Count >= MAX_STD_AXES_COUNT && index < MAX_STD_AXES_COUNT)
                throw new InvalidOperationException(SR.GetString("Exception_CantInsertStandardAxis", MAX_STD_AXES_COUNT));
            base.OnInsert(index, value);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            ((IGraphItem)value).AttachParent(this);
            ((IGraphItem)this).IsDirty = true;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Очищает ресурсы, занятые данным объектом
        /// </summary>
        public void Dispose()
        {
            // Disposes each axis but leaves them in the list.
            foreach (object item in this)
            {
                ((AxisBase)item).Dispose();
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        #region CoreObject
        /// <summary>
        /// Builds a new core collection on each call, in list order, asking each axis for its core
        /// object at the same generation.
        /// </summary>
        internal Core.Objects.AxesCollection getCoreAxesCollection(int generation)
        {
            Core.Objects.AxesCollection coreObjects = new Core.Objects.AxesCollection();
            foreach (AxisBase item in this)
                coreObjects.Add((Core.Objects.Axis)item.GetCoreObject(generation));
            return coreObjects;
        }
        #endregion

        /// <summary>
        /// Only clean custom axes are touched. Setting them dirty also marks each one's parent axis
        /// dirty, so both rebuild on their next core request.
        /// </summary>
        internal void NotifyAllCustomAxes()
        {
            foreach (object ax in this)
            {
                if (ax is CustomAxis && !((IGraphItem)ax).IsDirty)
                    ((IGraphItem)ax).IsDirty = true;
            }
        }

    } // AxesCollection
    #endregion
    
    #region LabelsCollection
    /// <summary>
    /// String list that implements IList itself. Every mutation sets IsDirty, which forwards to the
    /// attached parent, while the getter always reports true.
    /// </summary>
    [Serializable]
    [Editor(typeof(GrapeCity.QuaveRen.Chart.Editors.LabelsCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public sealed class LabelsCollection : IList, IGraphItem, ICloneable
    {
        #region fields

        #endregion

        #region constructor
        internal LabelsCollection()
        {
        }
        #endregion

        #region Cloning

        /// <summary>
        /// The clone is not attached to any parent. String.Clone returns the same instance, and a
        /// null entry makes the Clone call throw.
        /// </summary>
        public object Clone()
        {
            LabelsCollection clone = new LabelsCollection();
            foreach (string item in this)
            {
                clone.Add((string)item.Clone());
            } // foreach

            return clone;
        }
        /// <summary>
        /// Returns a new array, so changing it does not change the collection.
        /// </summary>
        public string[] GetLabels()
        {
            int count = List.Count;
            string[] res = new string[count];
            for (int i = 0; i < count; i++)
                res[i] = (string)List[i];
            return res;
        }
        #endregion

        #region IGraphItem Members

        bool IGraphItem.IsAttachable
        {
            get
            {
                return this.isAttachable;
            }
            set
            {
                this.isAttachable = value;
            }
        }

        IGraphItem IGraphItem.Parent
        {
            get
            {
                return this.parent;
            }
        }

        void IGraphItem.AttachParent(IGraphItem parent)
        {
            if (!this.isAttachable)
                return;
            
            this.parent = parent;
            ((IGraphItem)this).IsDirty = true;
        }

        bool IGraphItem.IsDirty
        {
            get
            {
                return true;
            }
            set
            {
                if (value && this.parent != null)
                    this.parent.IsDirty = true;
            }
        }
        #endregion

        /// <summary>
        /// Backing store. As an ArrayList it accepts null and duplicate labels.
        /// </summary>
        private ArrayList List = new ArrayList();
        [NonSerialized]
        private IGraphItem parent = null;
        private bool isAttachable = true;

        #region indexers
        public string this[int index]
        {
            get
            {
                return (string)List[index];
            }
            set
            {
               List[index] = value;
               ((IGraphItem)this).IsDirty = true;
            }
        }
        #endregion

        #region Add, Range, Array, Contains, Remove, Insert, IndexOf
        /// <summary>
        /// Appends the label, then uses OnInsert to mark the collection dirty.
        /// </summary>
        public int Add(string value)
        {
            int result = List.Add(value);
            OnInsert(result,value);
            return result;
        }

        public void AddRange(string[] value)
        {
            if (value != null && value.Length > 0)
            {
                for (int i = 0; i < value.Length; i++)
                    this.Add(value[i]);
            }
        }

        public bool Contains(string value)
        {
            return List.Contains(value);
        }

        public void CopyTo(string[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public int IndexOf(string value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, string value)
        {
            List.Insert(index,value);
            OnInsert(index, value);
        }

        /// <summary>
        /// Removes only the first match, and marks the collection dirty even when nothing was
        /// found.
        /// </summary>
        public void Remove(string value)
        {
            List.Remove(value);
            ((IGraphItem)this).IsDirty = true;
        }
        #endregion

        #region OnAction

        public void Clear()
        {
            ClearLocal();
        }

        [Browsable(false)]
        public int Count
        {
            get
            {
                return List.Count;
            }
        }

        /// <summary>
        /// Like Remove, this marks the collection dirty.
        /// </summary>
        public void RemoveAt(int index)
        {
            List.RemoveAt(index);
            ((IGraphItem)this).IsDirty = true;
        }

        /// <summary>
        /// Index and value are unused. The only effect is marking the collection dirty.
        /// </summary>
        private void OnInsert(int index, object value)
        {
            ((IGraphItem)this).IsDirty = true;
        }
        #endregion

        #region IEnumerable

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            List.CopyTo(array, index);
        }

        int System.Collections.ICollection.Count
        {
            get { return List.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        #endregion

        #region IList Members
        private void ClearLocal()
        {
            List.Clear();
            ((IGraphItem)this).IsDirty = true;
        }

        /// <summary>
        /// A non-string argument throws InvalidCastException here, before the list is touched.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            string s = (string)value;
            return this.Add(s);
        }

        void System.Collections.IList.Clear()
        {
            ClearLocal();
        }

        /// <summary>
        /// Checks membership through IndexOf, so a value counts as present when it is found at
        /// index 0 or higher.
        /// </summary>
        bool System.Collections.IList.Contains(object value)
        {
            string s = (string)value;
            return IndexOf(s) >= 0;
        }

        int System.Collections.IList.IndexOf(object value)
        {
            string s = (string)value;
            return IndexOf(s);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            string s = (string)value;
            Insert(index, s);
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }

        void System.Collections.IList.Remove(object value)
        {
            string s = (string)value;
            Remove(s);
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                string s = (string)value;
                this[index] = s;
            }
        }
        #endregion
    } // LabelsCollection
    #endregion
    #region AxisScroll
    /// <summary>
    /// Scroll bar settings for an axis. The core scroll object is cached by the same
    /// dirty-or-generation rule the axes use, and position changes reported by the core object are
    /// written back into ScrollPosition.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GrapeCity.QuaveRen.Chart.InternalC.AxisScrollTypeConverter))]
    public sealed class AxisScroll : ItemComponent
    {
        #region private fields
        [NonSerialized]
        private Core.Objects.AxisScroll coreScroll = null;

        /// <summary>
        /// Position and length are both 0 by default, and the step size is 1. Length and step are
        /// stored as absolute values.
        /// </summary>
        private double scrollPosition = 0.0;

        private double scrollLength = 0.0;

        private double scrollStepSize = 1.0;

        private Color backColor = Color.FromKnownColor(KnownColor.ControlDark);

        private Color buttonColor = Color.FromKnownColor(KnownColor.Control);

        private bool visible = false;

        private bool enabled = false;

        private Color outlineColor = Color.FromKnownColor(KnownColor.WindowFrame);

        private int width = 10;

        /// <summary>
        /// Starts at -1, so even before the first build any nonzero generation differs from the
        /// cached one.
        /// </summary>
        [NonSerialized]
        private int curGeneration = -1;
        #endregion

        #region constructors
        public AxisScroll()
        {
        }

        public AxisScroll(string xml) : this(xml, null)
        {
        }


        /// <summary>
        /// Parses the string and loads state from the root element. Without a context, a FromXml
        /// context over the parsed document is used.
        /// </summary>
        public AxisScroll(string xml, GraphXmlSerializationContext context) : this () 
        {
            XmlDocument xmlDOM = new XmlDocument();
            xmlDOM.Load(new System.IO.StringReader(xml));
            this.FromXml(xmlDOM.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDOM, true, false));
        }

        #endregion

        #region Clone

        /// <summary>
        /// Dropping the cached core scroll makes the copy build its own on first use. The
        /// generation is left as copied.
        /// </summary>
        public override object Clone()
        {
            AxisScroll clone = (AxisScroll)base.Clone();
            clone.coreScroll = null;
            return clone;
        }
        #endregion

        #region public properties
        [SRDescription("AxisScroll_ScrollPosition")]
        [DefaultValue(0.0)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        public double ScrollPosition
        {
            get
            {
                return this.scrollPosition;
            }
            // No equality check is made, so every assignment raises a notification, even one that
            // sets the same value.
            set
            {
                this.scrollPosition = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [DefaultValue(0.0)]
        [SRDescription("AxisScroll_ScrollLength")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        public double ScrollLength
        {
            get
            {
                return this.scrollLength;
            }
            set
            {
                // Stored as an absolute value, so -5 becomes 5. The notification still receives
                // the value as passed.
                this.scrollLength = System.Math.Abs(value);
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [SRDescription("AxisScroll_ScrollStepSize")]
        [DefaultValue(1.0)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        public double ScrollStepSize
        {
            get
            {
                return this.scrollStepSize;
            }
            set
            {
                this.scrollStepSize = System.Math.Abs(value);
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [SRDescription("AxisScroll_Visible")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        [SRDescription("AxisScroll_Enabled")]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [SRDescription("AxisScroll_BackColor")]
        [DefaultValue(typeof(Color), "ControlDark")]
        [RefreshProperties(RefreshProperties.All)]
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                this.backColor = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [DefaultValue(typeof(Color), "Control")]
        [RefreshProperties(RefreshProperties.All)]
        [SRDescription("AxisScroll_ButtonColor")]
        public Color ButtonColor
        {
            get
            {
                return this.buttonColor;
            }
            set
            {
                this.buttonColor = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Color), "WindowFrame")]
        [SRDescription("AxisScroll_OutlineColor")]
        public Color OutlineColor
        {
            get
            {
                return this.outlineColor;
            }
            set
            {
                this.outlineColor = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }
        [DefaultValue(10)]
        [SRDescription("AxisScroll_Width")]
        [RefreshProperties(RefreshProperties.All)]
        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                // Negative widths are clamped, so -3 is stored as 0.
                this.width = System.Math.Max(0, value);
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        [Browsable(false)]
        public new string Name
        {
            get 
            { 
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion

        #region core objects

        /// <summary>
        /// Rebuilds when dirty, when nothing is cached, or when a nonzero generation differs from
        /// the cached one. Each rebuild creates a new core object, so earlier core objects keep the
        /// old values and handlers.
        /// </summary>
        internal Core.Objects.AxisScroll GetCoreScroll(int generation)
        {
            
            if (((IGraphItem)this).IsDirty || this.coreScroll == null || (generation != 0 && generation != this.curGeneration))
            {
                this.coreScroll = new Core.Objects.AxisScroll();

                this.coreScroll.BackColor = this.backColor;
                this.coreScroll.ButtonColor = this.buttonColor;
                this.coreScroll.Enabled = this.enabled;
                this.coreScroll.OutlineColor = this.outlineColor;
                this.coreScroll.ScrollLen = this.scrollLength;
                this.coreScroll.ScrollPos = this.scrollPosition;
                this.coreScroll.ScrollStepSize = this.scrollStepSize;
                this.coreScroll.Visible = this.visible;
                this.coreScroll.Width = this.width;
                // The position handler is attached only when the scroll is enabled and visible at
                // build time. Turning either on later takes effect only after the next rebuild.
                if (this.enabled && this.visible)
                    coreScroll.PositionChanged += new Core.Objects.AxisScroll.PositionChangedEventHandler(coreScroll_PositionChanged);
                curGeneration = generation;
                ((IGraphItem)this).IsDirty = false;
            }

            return this.coreScroll;
        }

        /// <summary>
        /// Compares every scroll setting with a freshly constructed instance. Name is not compared.
        /// </summary>
        internal bool IsDefault()
        {
            AxisScroll def = new AxisScroll();
            return this.backColor == def.backColor &&
                this.buttonColor == def.buttonColor &&
                this.enabled == def.enabled &&
                this.outlineColor == def.outlineColor &&
                this.scrollLength == def.scrollLength &&
                this.scrollPosition == def.scrollPosition &&
                this.scrollStepSize == def.scrollStepSize &&
                this.visible == def.visible &&
                this.width == def.width;
        }

        /// <summary>
        /// Assigning ScrollPosition may mark the item dirty. If the item was clean before, it is
        /// set clean again, so the core scroll that already holds the new position is not rebuilt.
        /// </summary>
        private void coreScroll_PositionChanged(object source, Core.Objects.AxisScroll.PostionChangedEventArgs e)
        {
            bool saveDirty = ((IGraphItem)this).IsDirty;
            this.ScrollPosition = e.NewPosition;
            if(!saveDirty)
                ((IGraphItem)this).IsDirty = saveDirty;
        }

        #endregion
    } // class AxisScroll
    #endregion
} // namespace
