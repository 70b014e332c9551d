using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.InternalC;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Summary description for LegendItem.
	/// </summary>
	[TypeConverter(typeof(LegendItemConverter))]
	[Serializable]
	public sealed class LegendItem : ItemComponent
	{
		#region Fields (8)

		[NonSerialized]
		private int legendDataIndex;

		[NonSerialized]
		private LegendItem2 legendData;

		private StdLegendMarker style;
		private Line line;
		private Backdrop backdrop;
		private Border border;
		private Marker marker;

		private string text = string.Empty;

		#endregion Fields

		#region Constructors (3)

		public LegendItem()
		{
			// Each value goes through its property setter so the child objects attach to this item
			// from the start.
			Text = "";
			Style = StdLegendMarker.Bar;
			Line = new Line();
			Backdrop = new Backdrop();
			Border = new Border();
			Marker = new Marker();
		}

		public LegendItem(string xml) : this(xml, null)
		{
		}

		public LegendItem(string xml, GraphXmlSerializationContext context) : this()
		{
			var doc = new System.Xml.XmlDocument();
			doc.Load(new System.IO.StringReader(xml));
			// Only the document's root element is read. A null context is replaced by a read context
			// built on this document.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		#endregion Constructors

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		[LocalizedDescription("Description_LegendItem_Text")]
		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets the style.
		/// </summary>
		[LocalizedCategory("Category_LegendItem_Marker"),
		LocalizedDescription("Description_LegendItem_Style"),
		DefaultValue(typeof(StdLegendMarker), "Bar"),
		RefreshProperties(RefreshProperties.All)]
		public StdLegendMarker Style
		{
			get { return style; }
			set
			{
				style = value;
				((IGraphItem)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Gets the line.
		/// </summary>
		[LocalizedCategory("Category_LegendItem_Marker"),
		LocalizedDescription("Description_LegendItem_Line"),
		DefaultValue(typeof(Line), "(Default)"),
		RefreshProperties(RefreshProperties.All)]
		public Line Line
		{
			get { return line; }
			set
			{
				line = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets the backdrop.
		/// </summary>
		[LocalizedCategory("Category_LegendItem_Marker"),
		LocalizedDescription("Description_LegendItem_Backdrop"),
		DefaultValue(typeof(Backdrop), "(Default)"),
		RefreshProperties(RefreshProperties.All)]
		public Backdrop Backdrop
		{
			get { return backdrop; }
			set
			{
				backdrop = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets the border.
		/// </summary>
		[LocalizedCategory("Category_LegendItem_Marker"),
		LocalizedDescription("Description_LegendItem_Border"),
		DefaultValue(typeof(Border), "(Default)"),
		RefreshProperties(RefreshProperties.All)]
		public Border Border
		{
			get { return border; }
			set
			{
				border = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets the marker.
		/// </summary>
		[LocalizedCategory("Category_LegendItem_Marker"),
		LocalizedDescription("Description_LegendItem_Marker"),
		DefaultValue(typeof(Marker), "(Default)"),
		RefreshProperties(RefreshProperties.All)]
		public Marker Marker
		{
			get { return marker; }
			set
			{
				marker = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Cached data is reused only while the item is not dirty and the request is for index 0 or
		/// the index it was last built for. Built with a = 2, a call with 0 returns that same data,
		/// while a call with 3 rebuilds it.
		/// </summary>
		internal LegendItem2 GetLegendData(int a)
		{
			if (!((IGraphItem)this).IsDirty && legendData != null && (a == 0 || a == legendDataIndex))
				return legendData;
			legendData = new LegendItem2();
			legendData.Text = Text;
			legendData.Markers = (StdLegendMarkers)Style;
			legendData.Label = (LegendMarker)Marker.__nbc07fdc0d074166add6118ab(a);
			legendData.Layout = Border.GetSnapshot(a);
			// The Line instance itself is passed on, not a snapshot taken for the index.
			legendData.Line = Line;
			legendData.Placement = (BackdropElement)Backdrop.__nbc07fdc0d074166add6118ab(a);
			((IGraphItem)this).IsDirty = false;
			// Remember which index produced this data so a later request for another non-zero
			// index rebuilds instead of reusing it.
			legendDataIndex = a;
			return legendData;
		}

		#region Methods (1)

		// Public Methods (1) 

		public override object Clone()
		{
			LegendItem li = (LegendItem)base.Clone();
			// The children are assigned through the setters so each copy attaches to the clone and
			// not to the source item.
			li.Line = (Line)line.Clone();
			li.Backdrop = (Backdrop)backdrop.Clone();
			li.Border = (Border)border.Clone();
			li.Marker = (Marker)marker.Clone();
			// The copy must build its own legend data, so the cached data copied by the base clone
			// is dropped.
			li.legendData = null;
			li.legendDataIndex = 0;
			return li;
		}

		public override string ToString()
		{
			// An empty text falls back to a localized display name.
			return text.Length > 0 ? text : StringTable.GetString(35763);
		}


		#endregion Methods
	}

	[TypeConverter(typeof(StdCollectionTypeConverter))]
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[Serializable]
	public sealed class LegendItemsCollection : CollectionBase, IGraphItem, ICloneable
	{
		[NonSerialized]
		internal IGraphItem parent;

		public object Clone()
		{
			LegendItemsCollection lc = new LegendItemsCollection();
			foreach (LegendItem item in this)
				lc.Add((LegendItem)item.Clone());
			return lc;
		}

		bool IGraphItem.IsAttachable
		{
			get
			{
				return isAttachable;
			}
			set
			{
				isAttachable = value;
			}
		}

		IGraphItem IGraphItem.Parent
		{
			get
			{
				return parent;
			}
		}

		void IGraphItem.AttachParent(IGraphItem parent)
		{
			if (!isAttachable)
				return;
			this.parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		bool IGraphItem.IsDirty
		{
			get
			{
				// The getter always reports dirty. The setter only forwards true to the parent and
				// raises no Change event of its own.
				return true;
			}
			set
			{
				if (value && parent != null)
					parent.IsDirty = true;
			}
		}

		#region Fields (1)

		private bool isAttachable = true;

		#endregion Fields

		#region Constructors (2)

		/// <summary>
		/// Initializes a new instance of the <see cref="LegendItemsCollection" /> class.
		/// </summary>
		internal LegendItemsCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LegendItemsCollection" /> class.
		/// </summary>
		public LegendItemsCollection(LegendItem[] itemsArray) : this()
		{
			// A null or empty array adds nothing.
			AddRange(itemsArray);
		}

		#endregion Constructors

		#region Properties (5)


		/// <summary>
		/// Gets the number of LegendItems in the instance of the LegendItems collection class.
		/// </summary>
		[Browsable(false)]
		public int Count => base.Count;


		/// <summary>
		/// Gets the element capacity.
		/// </summary>
		[Browsable(false)]
		public int Capacity
		{
			get { return base.Capacity; }
			set { base.Capacity = value; }
		}

		/// <summary>
		/// Gets or sets the LegendItem at the specified index in the instance of the LegendItems collection class.
		/// </summary>
		public LegendItem this[int index]
		{
			get => List[index] as LegendItem;
			set
			{
				List[index] = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		/// <summary>
		/// Gets LegendItem by specified key in the instance of the LegendItems collection class.
		/// </summary>
		public LegendItem this[string legendItemName]
		{
			get
			{
				foreach (LegendItem li in List)
					if (li.Name == legendItemName)
						return li;
				return null;
			}
		}



		#endregion Properties

		#region Methods (9)

		#region Public Methods (9)
		/// <summary>
		/// Adds a LegendItem to the end of the LegendItems.
		/// </summary>
		/// <returns>
		/// The index at which the value has been added.
		/// </returns>
		public int Add(LegendItem item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Adds the items from the specified array into the LegendItems.
		/// </summary>
		public void AddRange(LegendItem[] items)
		{
			if (items != null && items.Length != 0)
				for (int i = 0; i < items.Length; i++)
				{
					LegendItem value = items[i];
					Add(value);
				}
		}

		/// <summary>
		/// Gets a value indicating whether the LegendItems contains the specified LegendItem.
		/// </summary>
		/// <returns>
		/// true if the specified LegendItem is an element of the LegendItems; otherwise, false.
		/// </returns>
		public bool Contains(LegendItem value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the specified number of elements.
		/// </summary>
		public void CopyTo(LegendItem[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the index of a specified LegendItem in the LegendItems.
		/// </summary>
		/// <returns>
		/// The index of the value if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(LegendItem value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts a LegendItem into the LegendItems at the specified index.
		/// </summary>
		public void Insert(int index, LegendItem item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes a specific LegendItem from the LegendItems.
		/// </summary>
		public void Remove(LegendItem item)
		{
			// The collection is marked dirty even when the item was not present.
			List.Remove(item);
			((IGraphItem)this).IsDirty = true;
		}

		#endregion Public Methods

		#region Protected Methods (3)

		/// <summary>
		/// Performs additional custom processes when inserting a new value into the System.Collections.CollectionBase instance.
		/// </summary>
		protected override void OnInsert(int index, object item)
		{
			// The item is attached before it is stored, so the parent link exists by the time the
			// insert completes.
			if (item is LegendItem li)
				((IGraphItem)li).AttachParent(this);
			base.OnInsert(index, item);
		}

		/// <summary>
		/// Performs additional custom processes after clearing the contents of the instance of LegendItems class.
		/// </summary>
		protected override void OnClearComplete()
		{
			((IGraphItem)this).IsDirty = true;
			base.OnClearComplete();
		}

		/// <summary>
		/// Performs additional custom processes when removing a value from the instance of LegendItems class.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			((IGraphItem)this).IsDirty = true;
			base.OnRemoveComplete(index, value);
		}

		#endregion Protected Methods
		#endregion Methods

		/// <summary>
		/// A new collection is built on every call. Entries that are not LegendItem are skipped,
		/// and each item serves from its own cache.
		/// </summary>
		internal LegendItemCollection BuildLegendData(int a)
		{
			LegendItemCollection col = new LegendItemCollection();
			foreach (object temp in this)
			{
				var li = temp as LegendItem;
				LegendItem2 lii = li?.GetLegendData(a);
				if (lii != null)
					col.Add(lii);
			}
			return col;
		}

		public override bool Equals(object obj)
		{
			if (obj is LegendItemsCollection li3)
			{
				LegendItemsCollection o = obj as LegendItemsCollection;
				// Two collections count as equal when their counts match.
				return this.Count == o.Count;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// The constant hash gives all instances the same hash code.
			return 0;
		}


	}
}
