namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.Linq;
	using System.Xml;
	using GrapeCity.QuaveRen.Chart.Rendering;
	using GrapeCity.QuaveRen.Chart.Core.Objects;
	using System.ComponentModel;
	using System.IO;
	#region Axis
	/// <summary>
	/// Axis option set
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(AxisReferenceConverter))]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class Axis : AxisBase, IComparableByProperties
	{
		private static readonly System.Reflection.PropertyInfo[] AllProperties;

		[NonSerialized]
		private int CalculatedForAxisSize = 0;

		#region public

		/// <summary>
		/// Axis options constructor
		/// </summary>	
		public Axis()
			: base()
		{
		}

		public Axis(string xml)
			: this(xml, null)
		{
		}

		public Axis(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new System.IO.StringReader(xml));
			// Only the root element of the parsed document is read. Without a supplied context, a
			// from-XML context over this document is created.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		static Axis()
		{
			// Properties marked GraphXmlNonSerializable, such as Name, are excluded once per type.
			// The cached array is shared by every instance.
			AllProperties = typeof(Axis).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).
				Where(prop => Attribute.GetCustomAttribute(prop, typeof(GraphXmlNonSerializableAttribute)) == null).ToArray();
		}

		internal override System.Reflection.PropertyInfo[] GetAllProperties(GraphXmlSerializationContext _context)
		{
			return AllProperties;
		}

		/// <summary>
		/// Clone the Axis object.
		/// </summary>
		/// <returns>Axis copy</returns>
		public override object Clone()
		{
			Axis clone = (Axis)base.Clone();
			CloneTo(clone);
			// Clones start with no cached layout and size, so the first GetLayout on a clone
			// always builds its own renderer instead of sharing the source's.
			clone.CalculatedForAxisSize = 0;
			clone.renderer = null;
			return clone;
		}

		/// <summary>
		/// Name of the axis.<br />
		/// Default value is 'null'.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[GraphXmlNonSerializable]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// The name comes only from AxesCollection through SetName, which ties each
				// standard axis to its slot.
				throw new InvalidOperationException("Axis Name isn't settable");
			}
		}

		internal void SetName(string value)
		{
			base.Name = value;
		}

		#endregion


		protected override bool IsDirty
		{
			set
			{
				// The early return stops repeated sets from walking the collection again. A change
				// to a standard axis marks every custom axis dirty, because custom axes lay out
				// against their parent.
				if (IsDirty == value) return;
				base.IsDirty = value;
				// This is the counterpart of CustomAxis.IsDirty. A dirty custom axis marks its
				// parent, and a dirty Axis marks the custom axes through the collection. The
				// equality guards on both sides stop the loop.
				AxesCollection parentCollection = ((IGraphItem)this).Parent as AxesCollection;
				if (parentCollection != null)
					parentCollection.MarkCustomAxesDirty();
			}
		}

		#region Methods
		internal override ElementBase GetLayout(int size)
		{
			// The layout is rebuilt when the axis is dirty, has never been built, or is asked for
			// a different nonzero size. A size of 0 reuses the last layout at whatever size it was
			// built for.
			if (((IGraphItem)this).IsDirty || renderer == null || (size != 0 && size != CalculatedForAxisSize))
			{
				renderer = CreateRenderer(null, size);
				((IGraphItem)this).IsDirty = false;
				CalculatedForAxisSize = size;
				SetCalcForAxis(renderer);
			}
			return renderer;
		}
		#endregion

		bool IComparableByProperties.IsEquivalentTo(object obj)
		{
			if (obj is Axis)
			{
				Axis axis = (Axis)obj;

				// Labels are compared in order, and a null list differs from a non-null one. The
				// remaining properties are then compared field by field.
				if ((Labels == null && axis.Labels != null) || axis.Labels == null && Labels != null)
				{
					return false;
				}
				else if (Labels != null && axis.Labels != null)
				{
					if (Labels.Count == axis.Labels.Count)
					{
						for (int i = 0; i < Labels.Count; i++)
						{
							if (Labels[i] != axis.Labels[i])
								return false;
						}
					}
					else
					{
						return false;
					}
				}

				if (!AxisType.Equals(axis.AxisType))
				{
					return false;
				}
				else if (!Min.Equals(axis.Min))
				{
					return false;
				}
				else if (!Max.Equals(axis.Max))
				{
					return false;
				}
				else if (!Title.Equals(axis.Title))
				{
					return false;
				}
				else if (!TitleFont.Equals(axis.TitleFont))
				{
					return false;
				}
				else if (!MajorTick.Equals(axis.MajorTick))
				{
					return false;
				}
				else if (!MinorTick.Equals(axis.MinorTick))
				{
					return false;
				}
				else if (!Line.Equals(axis.Line))
				{
					return false;
				}
				else if (!LabelFont.Equals(axis.LabelFont))
				{
					return false;
				}
				else if (!LabelsGap.Equals(axis.LabelsGap))
				{
					return false;
				}
				else if (LabelFormat != axis.LabelFormat)
				{
					return false;
				}
				else if (!LabelsInside.Equals(axis.LabelsInside))
				{
					return false;
				}
				else if (!LabelsAtBottom.Equals(axis.LabelsAtBottom))
				{
					return false;
				}
				else if (!Scale.Equals(axis.Scale))
				{
					return false;
				}
				else if (!DisplayScale.Equals(axis.DisplayScale))
				{
					return false;
				}
				else if (!Visible.Equals(axis.Visible))
				{
					return false;
				}
				else if (!LabelsVisible.Equals(axis.LabelsVisible))
				{
					return false;
				}
				return true;
			}
			// Objects that are not an Axis fall back to reference equality through object.Equals.
			return base.Equals(obj);
		}
	}
	#endregion

	#region CustomAxis
	/// <summary>
	/// CustomAxis option set
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(CustomAxisReferenceConverter))]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class CustomAxis : AxisBase
	{
		[NonSerialized]
		private Axis parent = null;

		[NonSerialized]
		private int CalculatedForAxisSize = 0;
		private static readonly System.Reflection.PropertyInfo[] AllProperties;

		static CustomAxis()
		{
			AllProperties = typeof(CustomAxis).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).
				Where(prop => Attribute.GetCustomAttribute(prop, typeof(GraphXmlNonSerializableAttribute)) == null).ToArray();
		}

		internal override System.Reflection.PropertyInfo[] GetAllProperties(GraphXmlSerializationContext _context)
		{
			return AllProperties;
		}

		/// <summary>
		/// Clone the CustomAxis object.
		/// </summary>
		/// <returns>CustomAxis copy</returns>
		public override object Clone()
		{
			CustomAxis clone = (CustomAxis)base.Clone();
			CloneTo(clone);
			clone.CalculatedForAxisSize = 0;
			clone.renderer = null;
			return clone;
		}

		private bool minDerived = true;
		private bool maxDerived = true;
		private double placementLength = double.NaN;
		private double placementLocation = double.NaN;

		/// <summary>
		/// CustomAxis options constructor
		/// </summary>
		public CustomAxis()
			: base()
		{
		}

		public CustomAxis(string xml)
			: this(xml, null)
		{
		}

		public CustomAxis(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new System.IO.StringReader(xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		/// <summary>
		/// Parent. <br />
		/// Set of Axis options. <br />
		/// </summary>
		[DefaultValue(null), RefreshProperties(RefreshProperties.All)]
		public Axis Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// A new parent is checked first, and its direction is copied so the custom axis
				// runs along it. Setting null keeps the last direction.
				if (parent != value)
				{
					parent = value;
					if (value != null)
						Direction = value.Direction;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}


		/// <summary>
		/// Specifies whether to use minimum automatically calculated from series values or <see cref="Min"/> as border of location. <br />
		/// Default value is 'true'.
		/// </summary>
		[DefaultValue(true), RefreshProperties(RefreshProperties.All)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MinDerived
		{
			get
			{
				return minDerived;
			}
			set
			{
				if (minDerived != value)
				{
					minDerived = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}


		/// <summary>
		/// Specifies whether to use minimum automatically calculated from series values or <see cref="Max"/> as border of location. <br />
		/// Default value is 'true'.
		/// </summary>
		[DefaultValue(true), RefreshProperties(RefreshProperties.All)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MaxDerived
		{
			get
			{
				return maxDerived;
			}
			set
			{
				if (maxDerived != value)
				{
					maxDerived = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Size of area that is occupated by CustomAxis onto the Axis parent. <br />
		/// Default value is 'NaN'.
		/// </summary>
		[DefaultValue(double.NaN), RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DoubleConverterWithAuto))]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double PlacementLength
		{
			get
			{
				return placementLength;
			}
			set
			{
				// A negative length throws. NaN passes, because every comparison with NaN is
				// false, and NaN stays the automatic value.
				if (value < 0)
				{
					throw new ArgumentException(string.Format(Globalization.strings.LocalizedString332, value, "PlacementLength"), "PlacementLength");
				}
				if (placementLength != value)
				{
					placementLength = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Start position of CustomAxis onto the Axis parent. <br />
		/// Default value is 'NaN'.
		/// </summary>
		[DefaultValue(double.NaN), RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DoubleConverterWithAuto))]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double PlacementLocation
		{
			get
			{
				return placementLocation;
			}
			set
			{
				if (placementLocation != value)
				{
					placementLocation = value;
					NotifyOnAnyPropertyChange(value);
				}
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
				// Only a transition to dirty is passed on to the parent. Clearing the flag after
				// layout must not dirty the parent again.
				if (value)
				{
					if (parent != null)
						((IGraphItem)parent).IsDirty = true;
				}
			}
		}

		#region Methods
		internal override ElementBase GetLayout(int size)
		{
			// The same cache rule applies as for Axis. A custom axis without a parent has no
			// layout and yields null without touching the cache.
			if (((IGraphItem)this).IsDirty || renderer == null || (size != 0 && size != CalculatedForAxisSize))
			{
				if (Parent == null)
				{
					return null;
				}
				// The parent's axis data is fetched at the same size, so the custom axis is scaled
				// against a parent of matching length.
				AxisBase2 parent = (AxisBase2)this.Parent.GetAxis(size);
				renderer = CreateRenderer(parent, size);
				// The Derived flags are passed as the fixed min and max flags, and the placement
				// values as span and start. A NaN placement is left for the renderer to interpret.
				renderer.HasFixedMaximum = this.maxDerived;
				renderer.HasFixedMinimum = this.minDerived;
				renderer.FixedSpan = this.placementLength;
				renderer.FixedMinimum = this.PlacementLocation;
				((IGraphItem)this).IsDirty = false;
				CalculatedForAxisSize = size;
			}
			// This call runs on every request, unlike in Axis where it runs only on rebuild, so a
			// cached custom layout is still refreshed.
			SetCalcForAxis(renderer);
			return renderer;
		}

		internal override void ClearIngoingReferences()
		{
			// With no parent there is nothing to redirect to, so connected series and base
			// references are left untouched.
			if (Parent == null) return;
			foreach (IGraphItem igiSeria in connectedSerieses)
			{
				Series ser = igiSeria as Series;
				if (ser != null)
				{
					try
					{
						// A series whose axis setter throws keeps its old reference. The exception
						// is swallowed so that the other series are still redirected.
						if (ser.AxisX == this) ser.AxisX = Parent;
						if (ser.AxisY == this) ser.AxisY = Parent;
					}
					catch
					{
					}
				}
			}
			base.ClearIngoingReferences();
		}
		#endregion
	}
	#endregion

	#region AxesCollection
	/// <summary>
	/// Class that is used to store <see cref="Axis"/> and <see cref="CustomAxis"/> bunch
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(InternalC.StdCollectionTypeConverter))]
	[System.ComponentModel.Editor("GrapeCity.QuaveRen.Chart.Win.Editors.AxesEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public sealed class AxesCollection : System.Collections.CollectionBase, IGraphItem, ICloneable, IDisposable
	{
		private const int MAX_STD_AXES_COUNT = 5;

		[NonSerialized]
		private IGraphItem parent;
		private int curStdAxesCount = 0;

		internal AxesCollection()
			: this(true)
		{
		}

		private bool controlStdAxes = true;
		private bool isAttachable = true;
		internal AxesCollection(bool controlStdAxes)
		{
			this.controlStdAxes = controlStdAxes;
		}

		public object Clone()
		{
			// The clone uses the default constructor, so it always enforces the standard-axis
			// limits even when the source does not. Items are re-added in order, so the standard
			// axes get the same names.
			AxesCollection clone = new AxesCollection();
			foreach (AxisBase item in this)
			{
				clone.Add((AxisBase)item.Clone());
			}
			return clone;
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		IGraphItem IGraphItem.Parent
		{
			get
			{
				return this.parent;
			}
		}

		void IGraphItem.AttachParent(IGraphItem parent)
		{
			if (!this.isAttachable) return;
			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsDirty
		{
			get
			{
				// The collection is always reported dirty, and setting it only passes a dirty mark
				// up to the parent.
				return true;
			}
			set
			{
				if (value && this.parent != null)
					this.parent.IsDirty = true;
			}
		}

		/// <summary>
		/// Indexer. Retrieve <see cref="AxisBase"/> by index
		/// </summary>
		public AxisBase this[int index]
		{
			get
			{
				return ((AxisBase)List[index]);
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Indexer. Retrieve <see cref="AxisBase"/> by Name
		/// </summary>
		public AxisBase this[string axisName]
		{
			get
			{
				foreach (AxisBase ax in List)
				{
					if (ax.Name == axisName)
						return ax;
				}
				return null;
			}
		}

		/// <summary>
		/// An axis that is still unnamed gets the fixed name. One that already has the same name is
		/// accepted, which lets an axis loaded with its name be added again. Any other name throws.
		/// </summary>
		private void SetAxisName(Axis axis, string name)
		{
			string x = axis.Name;
			if (x == null)
				axis.SetName(name);
			else if (x != name)
				throw new InvalidOperationException("Axis name is not settable");
		}

		/// <summary>
		/// Add <see cref="AxisBase"/> into collection
		/// </summary>
		/// <param name="value">Addable axis</param>
		public int Add(AxisBase value)
		{
			if (controlStdAxes)
			{
				if (value is Axis)
				{
					// The count is checked before it is incremented, so a sixth Axis throws and
					// leaves both the count and the list unchanged.
					if (curStdAxesCount >= MAX_STD_AXES_COUNT)
						throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Number of Axis must be lesser or equal than {0}", MAX_STD_AXES_COUNT));
					curStdAxesCount++;
					Axis item = (Axis)value;
					// The running count picks the fixed name and direction: the 1st standard axis
					// becomes X, the 2nd XTop, the 3rd Y, the 4th YRigth and the 5th Z. Because
					// the count is incremented before the switch, it is always between 1 and 5
					// here.
					switch (curStdAxesCount)
					{
						case 1:
							SetAxisName(item, "X");
							item.Direction = AxisDirection.X;
							break;
						case 2:
							SetAxisName(item, "XTop");
							item.Direction = AxisDirection.X;
							break;
						case 3:
							SetAxisName(item, "Y");
							item.Direction = AxisDirection.Y;
							break;
						case 4:
							SetAxisName(item, "YRigth");
							item.Direction = AxisDirection.Y;
							break;
						case 5:
							SetAxisName(item, "Z");
							item.Direction = AxisDirection.Z;
							break;
					}
				}
				else if (value is CustomAxis)
				{
					// A custom axis can be added only after all five standard axes are present.
					// This keeps the standard axes at indexes 0 to 4, so the first one is at index
					// 0 when a parent is chosen.
					if (curStdAxesCount != MAX_STD_AXES_COUNT)
						throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Added Axis must have number lesser or equal than {0}", MAX_STD_AXES_COUNT));
					CustomAxis item = (CustomAxis)value;
					BindCustomAxisToBaseAxis(item);
				}
				else
				{
					throw new ArgumentException("Unknown axis type");
				}
			}
			// The item is attached to this collection only after it is in the list, so dirty marks
			// from the axis reach the collection from then on.
			int ret = List.Add(value);
			((IGraphItem)value).AttachParent(this);
			return ret;
		}

		private void BindCustomAxisToBaseAxis(CustomAxis item)
		{
			if (controlStdAxes)
			{
				if ((curStdAxesCount > 0))
				{
					if (item.Parent == null)
					{
						// A custom axis added without a parent is bound to the first standard
						// axis, which is the X axis under the naming order in Add.
						item.Parent = (Axis)this[0];
					}
				}
			}
		}
		/// <summary>
		/// Add set of objects <see cref="AxisBase"/> into collection
		/// </summary>
		/// <param name="value"></param>
		public void AddRange(AxisBase[] value)
		{
			if (value != null && value.Length != 0)
			{
				foreach (AxisBase item in value)
				{
					Add(item);
				}
			}
		}

		/// <summary>
		/// Get Array of axes from the collection
		/// </summary>
		/// <returns></returns>
		public AxisBase[] ToArray()
		{
			AxisBase[] arr = new AxisBase[Count];
			List.CopyTo(arr, 0);
			return arr;
		}

		/// <summary>
		/// Checks whether collection contains required <see cref="AxisBase"/>
		/// </summary>
		/// <param name="value">Required axis</param>
		/// <returns></returns>
		public bool Contains(AxisBase value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Remove required <see cref="AxisBase"/>
		/// </summary>
		/// <param name="value">Removed axis</param>
		public void Remove(AxisBase value)
		{
			if (List.Contains(value))
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Inserts required element into required position. <br />
		/// Optimized for <see cref="CustomAxis"/>.
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="value">Axis</param>
		public void Insert(int index, AxisBase value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Index of required <see cref="AxisBase"/>
		/// </summary>
		/// <param name="value">Searched axis</param>
		/// <returns></returns>
		public int IndexOf(AxisBase value)
		{
			return List.IndexOf(value);
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			// Standard axes cannot be replaced through the indexer. Only a slot that holds a
			// custom axis can be overwritten.
			if (controlStdAxes && List[index] is Axis)
			{
				throw new InvalidOperationException(String.Format(Globalization.strings.LocalizedString336, ((Axis)oldValue).Name));
			}
			base.OnSet(index, oldValue, newValue);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			((IGraphItem)newValue).AttachParent(this);
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			// Clear removes the standard axes as well, so the count must return to 0 for Add to
			// assign X, XTop and the rest again.
			curStdAxesCount = 0;
			((IGraphItem)this).IsDirty = true;
		}

		protected override void OnRemove(int index, object value)
		{
			// Standard axes cannot be removed one by one while the limits are enforced. Only Clear
			// drops them, and OnClearComplete then resets the count.
			if (controlStdAxes && (value is Axis))
			{
				throw new InvalidOperationException(String.Format(Globalization.strings.LocalizedString335, ((Axis)value).Name));
			}
			base.OnRemove(index, value);
		}

		/// <summary>
		/// Count of axes in the collection.
		/// </summary>
		[Browsable(false)]
		public new int Count
		{
			get
			{
				return base.Count;
			}
		}

		/// <summary>
		/// Capacity of the collection. <br />
		/// Standard axes may not be increased.
		/// </summary>
		[Browsable(false)]
		public new int Capacity
		{
			get { return base.Capacity; }
			set { base.Capacity = value; }
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			((IGraphItem)this).IsDirty = true;
			// Series that pointed at the removed axis are redirected before it goes. For a custom
			// axis, they are moved to its parent.
			if (controlStdAxes)
			{
				((Item)value).ClearIngoingReferences();
			}
		}

		protected override void OnInsert(int index, object value)
		{
			// When the collection already holds five or more axes, an insert at an index below 5
			// is refused. Otherwise it would push a standard axis out of its fixed position.
			// Inserts at index 5 or later are allowed.
			if (controlStdAxes && Count >= MAX_STD_AXES_COUNT && index < MAX_STD_AXES_COUNT)
				throw new InvalidOperationException(String.Format(Globalization.strings.LocalizedString334, MAX_STD_AXES_COUNT));
			base.OnInsert(index, value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			((IGraphItem)value).AttachParent(this);
			((IGraphItem)this).IsDirty = true;
		}

		public void Dispose()
		{
			// Every contained axis is disposed, but the list itself is not cleared.
			foreach (object item in this)
			{
				((AxisBase)item).Dispose();
			}
			System.GC.SuppressFinalize(this);
		}

		internal AxisCollection GetAxisData(int size)
		{
			AxisCollection axes = new AxisCollection();
			foreach (AxisBase item in this)
			{
				axes.Add((AxisBase2)item.GetAxis(size));
			}
			return axes;
		}

		internal void MarkCustomAxesDirty()
		{
			foreach (IGraphItem item in this)
			{
				// Custom axes that are already dirty are skipped, so marking them does not bounce
				// back to the parent again.
				if (item is CustomAxis && !item.IsDirty)
					item.IsDirty = true;
			}
		}
	}
	#endregion

	#region LabelsCollection
	/// <summary>
	///  Class that is used to store parameter <see cref="Labels"/> of CustomAxis
	/// </summary>
	[Serializable]
	[System.ComponentModel.Editor("GrapeCity.QuaveRen.Chart.Win.Editors.LabelsCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public sealed class LabelsCollection : System.Collections.IList, IGraphItem, ICloneable
	{
		[NonSerialized]
		private IGraphItem parent;

		public object Clone()
		{
			LabelsCollection clone = new LabelsCollection();
			foreach (string item in this)
			{
				// Labels are copied one by one. A null label would throw here.
				clone.Add((string)item.Clone());
			}
			return clone;
		}

		public string[] GetLabels()
		{
			int count = List.Count;
			string[] obj = new String[count];
			for (int i = 0; i < count; i++)
			{
				obj[i] = (string)List[i];
			}
			return obj;
		}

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
			if (!this.isAttachable) return;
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

		System.Collections.ArrayList List = new System.Collections.ArrayList();
		private bool isAttachable = true;

		internal LabelsCollection()
		{
		}

		/// <summary>
		/// Indexer. Returns <see cref="string"/> by index
		/// </summary>
		public string this[int index]
		{
			get
			{
				return ((string)List[index]);
			}
			set
			{
				List[index] = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Add a <see cref="string"/> into collection
		/// </summary>
		/// <param name="value">A string to add</param>
		public int Add(string value)
		{
			int ret = List.Add(value);
			OnInsertComplete(ret, value);
			return ret;
		}

		/// <summary>
		/// Add an array of <see cref="string"/> into collection
		/// </summary>
		/// <param name="value">An array to add</param>
		public void AddRange(string[] value)
		{
			if (value != null && value.Length != 0)
			{
				foreach (string item in value)
				{
					Add(item);
				}
			}
		}

		/// <summary>
		/// Checks whether collection contains required <see cref="string"/>
		/// </summary>
		/// <param name="value">Required string</param>
		/// <returns>True if required <see cref="string"/> contains; else - false</returns>
		public bool Contains(string value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the complete <see cref="System.Collections.ICollection"/> to an array, starting at the particular index of the given array.
		/// </summary>
		/// <param name="array">One-dimensional array of type Object that is the destination of the elements copied from <see cref="System.Collections.ICollection" />.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index" /> is less than zero.</exception>
		/// <exception cref="System.Array.Length">-or- Array is not large enough to copy all the elements of collection starting at index and ending at the end of array.</exception>
		public void CopyTo(string[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		///  Index of required <see cref="string"/>
		/// </summary>
		/// <param name="value">Required string</param>
		/// <returns></returns>
		public int IndexOf(string value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Insert element.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted. <paramref name="index" /> may be equal to Count.</param>
		/// <param name="value">The <see cref="string" /> to insert.</param>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index" /> is less than zero.</exception>
		public void Insert(int index, string value)
		{
			List.Insert(index, value);
			OnInsertComplete(index, value);
		}

		/// <summary>
		/// Remove the first occurance of the specific object from the collection.
		/// </summary>
		/// <param name="value">The <see cref="string" /> to remove.</param>
		public void Remove(string value)
		{
			List.Remove(value);
			((IGraphItem)this).IsDirty = true;
		}

		/// <summary>
		/// Remove all objects from the collection.
		/// </summary>
		public void Clear()
		{
			OnClear();
		}

		/// <summary>
		/// Count of <see cref="string"/> in the collection.
		/// </summary>
		[Browsable(false)]
		public int Count                   // count of Strings in the collection
		{
			get
			{
				return List.Count;
			}
		}

		/// <summary>
		///  Remove specific element by index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public void RemoveAt(int index)
		{
			List.RemoveAt(index);
			((IGraphItem)this).IsDirty = true;
		}

		private void OnInsertComplete(int index, object value)
		{
			((IGraphItem)this).IsDirty = true;
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			List.CopyTo(array, index);
		}

		int System.Collections.ICollection.Count
		{
			get
			{
				return this.List.Count;
			}
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.List.GetEnumerator();
		}

		//  IList implementation
		private void OnClear()
		{
			List.Clear();
			((IGraphItem)this).IsDirty = true;
		}

		int System.Collections.IList.Add(Object value)
		{
			string newValue = (string)value;
			return Add(newValue);
		}

		void System.Collections.IList.Clear()
		{
			OnClear();
		}

		bool System.Collections.IList.Contains(Object value)
		{
			string item = (string)value;
			return IndexOf(item) >= 0;
		}

		int System.Collections.IList.IndexOf(Object value)
		{
			string item = (string)value;
			return IndexOf(item);
		}

		void System.Collections.IList.Insert(int index, Object value)
		{
			string newValue = (string)value;
			Insert(index, newValue);
		}

		bool System.Collections.IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool System.Collections.IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		void System.Collections.IList.Remove(Object value)
		{
			string item = (string)value;
			Remove(item);
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				return (string)this[index];
			}
			set
			{
				string newValue = (string)value;
				this[index] = newValue;
			}
		}
	}
	#endregion
}
