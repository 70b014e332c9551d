/*
 * Holds the formatting of one table cell: alignment, column and row span, wrapping, width, height,
 * padding, border, font and colors. Most setters raise PropertyChanged only when the value
 * actually changes, events are not frozen, a Site is attached and that site's table is not
 * suspending layout. The nested width, height, padding and border objects have their own change
 * events re-raised through OnPropertyChanged with this cell as sender. State round-trips through a
 * binary Save/Load pair that must keep the same field order, and through attributes on an XML
 * element via WriteXml/ReadXml. ShallowClone shares the nested objects and flags the copy so
 * Dispose leaves them alone, while Clone builds independent ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.VisualStudio.Internal;


namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Keeps the class out of the designer toolbox and out of editor member listings.
	/// </summary>
	[
	ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)
	]
	public class TableCellAttributes : Component
	{
		/// <summary>
		/// When true, most property setters store the new value but raise no PropertyChanged.
		/// </summary>
		internal bool freezeEvents = false;

		/// <summary>
		/// Per-side border thicknesses stay 0 until calculateBorderThickness fills them from the
		/// border margins and the DPI.
		/// </summary>
		internal float borderLeftThickness = 0;
		internal float borderRightThickness = 0;
		internal float borderTopThickness = 0;
		internal float borderBottomThickness = 0;

		/// <summary>
		/// Sums of opposite sides: width is left plus right, height is top plus bottom.
		/// </summary>
		internal float borderWidthThickness = 0;
		internal float borderHeightThickness = 0;

		private CellAlignmentTypes cellAlign = CellAlignmentTypes.Left;
		private CellAlignmentTypes cellVAlign = CellAlignmentTypes.Top;
		private int colSpan = 1;
		private int rowSpan = 1 ;
		private bool nowrap = false;
		
		/// <summary>
		/// Width, height and padding start as fresh objects, and the constructor subscribes to
		/// their change events.
		/// </summary>
		private NumericUnit width = new NumericUnit();
		private NumericUnit height = new NumericUnit();

		private	CellPadding padding = new CellPadding();
		/// <summary>
		/// Stays null until the Border getter, Load or ReadXml creates it.
		/// </summary>
		private	Border border = null;
		/// <summary>
		/// True on a copy made by ShallowClone; Dispose then drops the shared nested objects
		/// without unsubscribing or disposing them.
		/// </summary>
		private bool shallowClone = false;

		/// <summary>
		/// Raised by the setters and re-raised for changes coming from the nested objects.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		#region colors and font

		/// <summary>
		/// Same Arial 10 font that ReadXml falls back to when no font attribute is found.
		/// </summary>
		private Font font = new Font("Arial", 10);
		private Color foreColor = Color.Black;
		private Color backColor = Color.Transparent;
		#endregion 

		#region Constructors & Destructors

		/// <summary>
		/// The empty handler makes PropertyChanged non-null from construction on, so the null
		/// checks in the setters and in OnPropertyChanged pass; Dispose removes it again.
		/// </summary>
		public TableCellAttributes()
		{
			width.PropertyChanged += OnPropertyChanged;
			height.PropertyChanged += OnPropertyChanged;
			padding.PropertyChanged += OnPropertyChanged;
			this.PropertyChanged += this.OnDummyPropertyChanged;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Without a site no setter raises an event, and the site's Table.IsLayoutSuspended also
		/// suppresses events.
		/// </summary>
		internal CellSite Site { get; set; }


		public CellAlignmentTypes Align   
		{ 
			get {return cellAlign;}
			set
			{
				// Example: on a new instance, setting Align to Left is a no-op; setting Center
				// with Site null stores the value but raises nothing.
				if (cellAlign != value)
				{
					cellAlign = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("cellAlign"));
				}
			}
		}

		public CellAlignmentTypes VAlign   
		{ 
			get {return cellVAlign;}
			set
			{
				if (cellVAlign != value)
				{
					cellVAlign = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("cellVAlign"));
				}
			}
		}

		public int ColSpan   
		{ 
			get {return colSpan;}
			set
			{
				if (colSpan != value)
				{
					colSpan = value;
						if (PropertyChanged != null)
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("colSpan"));
				}
			}
		}

		public int RowSpan   
		{ 
			get {return rowSpan;}
			set
			{
				if (rowSpan != value)
				{
					rowSpan = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("rowSpan"));
				}
			}
		}

		public CellPadding Padding   
		{ 
			get {return padding;}
			set
			{
				// Unhooking the old padding first stops its later changes from being forwarded as
				// this cell's; a null value is stored with no subscription.
				if (padding != value)
				{
					if (padding != null)
						padding.PropertyChanged -= OnPropertyChanged;
					padding = value;
					if (padding != null)
						padding.PropertyChanged += OnPropertyChanged;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("Padding"));
				}
			}
		}

		public bool NoWrap   
		{ 
			get {return nowrap;}
			set
			{
				if (nowrap != value)
				{
					nowrap = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("nowrap"));
				}
			}
		}  


		public NumericUnit Width   
		{ 
			get {return width;}
			set
			{
				// Same unhook-then-hook pattern as Padding, so only the current width object
				// forwards its changes.
				if (width != value)
				{
					if (width != null)
						width.PropertyChanged -= OnPropertyChanged;
					width = value;
					if (width != null)
						width.PropertyChanged += OnPropertyChanged;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		public NumericUnit Height   
		{ 
			get {return height;}
			set
			{
				if (height != value)
				{
					if (height != null)
						height.PropertyChanged -= OnPropertyChanged;
					height = value;
					if (height != null)
						height.PropertyChanged += OnPropertyChanged;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("Height"));
				}
			}
		}

		public Border Border   
		{ 
			// Reading Border creates and subscribes a border when none exists, so the getter never
			// returns null. After that, Save writes the border flag as true and WriteXml writes
			// BorderNull as false.
			get 
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += OnPropertyChanged;
				}

				return border;
			}
			set
			{
				if (border != value)
				{
					if (border != null)
						border.PropertyChanged -= OnPropertyChanged;

					border = value;
					if (border != null)
						border.PropertyChanged += OnPropertyChanged;

						if ((freezeEvents == false) && (PropertyChanged != null))
							if ( Site !=null )
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("Border"));
				}
			}
		}


		/// <summary>
		/// The DefaultValue attributes tell the property grid which values to show as defaults.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(typeof(Font), "Arial")
		]
		public Font Font
		{
			get	{	return font;	}
			set
			{
				if (font != value)
				{
					font = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
			}
		}


		[
		Category("Appearance"),
		DefaultValue(typeof(Color), "Transparent")
		]
		public Color BackColor
		{
			get	{	return backColor;	}
			set
			{
				if (backColor != value)
				{
					backColor = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		[
		Category("Appearance"),
		DefaultValue(typeof(Color), "Black")
		]
		public Color ForeColor
		{
			get	{	return foreColor;	}
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
						if ((freezeEvents == false) && (PropertyChanged != null))
							if (Site != null)
								if(Site.Table.IsLayoutSuspended == false)
									PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		/// <summary>
		/// Meaningful only after calculateBorderThickness has run; until then it is 0.
		/// </summary>
		public float BorderBottomThickness
		{
			get	{	return borderBottomThickness;	}
			}



		#endregion

		#region Methods

		/// <summary>
		/// Divides each margin by the DPI of its axis. Example: a left margin of 48 at dpiX 96
		/// gives 0.5. Float division by a zero DPI gives infinity or NaN rather than an exception.
		/// Going through the Border property creates a border if none exists.
		/// </summary>
		internal void calculateBorderThickness(float dpiX, float dpiY)
		{
			Border.BorderMargins margins = this.Border.Margins;

			// Left
			borderLeftThickness = margins.Left / dpiX;

			// Right
			borderRightThickness = margins.Right / dpiX;

			// Top
			borderTopThickness = margins.Top / dpiY;

			// Bottom
			borderBottomThickness = margins.Bottom / dpiY;

			borderWidthThickness = borderLeftThickness + borderRightThickness;
			borderHeightThickness = borderTopThickness + borderBottomThickness;
		}

        
		/// <summary>
		/// Re-raises with this cell as sender but keeps the nested object's event args, so
		/// listeners see the nested property name.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
				if (PropertyChanged != null)
					PropertyChanged(this, e);

		}
		private void OnDummyPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		#region Dispose


		/// <summary>
		/// A normal instance unsubscribes from and disposes its width, height and padding. A
		/// shallow clone only drops its references, because the source still uses those objects.
		/// The border is unsubscribed but not disposed in either case. Afterwards the nested
		/// references are null.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
		
			if (disposing)
			{
				
				if (width != null)
				{
					if (shallowClone == false)
					{
						width.PropertyChanged -= OnPropertyChanged;
						width.Dispose();
					}
					width = null;
				}
				if (height != null)
				{				
					if (shallowClone == false)
					{
						height.PropertyChanged -= OnPropertyChanged;
						height.Dispose();
					}
					height = null;
				}

				if (padding != null)
				{				
					if (shallowClone == false)
					{
						padding.PropertyChanged -= OnPropertyChanged;
						padding.Dispose();
					}
					padding = null;
				}

				if (border != null)
				{				
					border.PropertyChanged -= OnPropertyChanged;
					border = null;
					
				}

				if (PropertyChanged != null)
				{				
					PropertyChanged -= this.OnDummyPropertyChanged;
				}
        																																		
			}
			base.Dispose( disposing );
		}
		#endregion

		#region ToString

		/// <summary>
		/// Builds tab-indented lines, one per attribute. Padding, width and height are dereferenced
		/// without a check, so they must be non-null; the border line appears only when a border
		/// exists.
		/// </summary>
		public override string ToString() 
		{
			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

			strBuilder.AppendFormat("\t\t\t\tAlign: {0}\r\n",cellAlign);

			strBuilder.AppendFormat("\t\t\t\tVAlign: {0}\r\n",cellVAlign);

			strBuilder.AppendFormat("\t\t\t\tCol Span: {0}\r\n",colSpan);

			strBuilder.AppendFormat("\t\t\t\tRow Span: {0}\r\n",rowSpan);

			strBuilder.AppendFormat("\t\t\t\tCellPadding: {0}\r\n",padding.ToString());

			strBuilder.AppendFormat("\t\t\t\tWidth: {0}\r\n",width.ToString());

			strBuilder.AppendFormat("\t\t\t\tHeight: {0}\r\n",height.ToString());

			if (border != null)
				strBuilder.AppendFormat("\t\t\t\tBorder: {0}\r\n",border.ToString());


			return strBuilder.ToString();
		}
		#endregion

		#region Internal
		/// <summary>
		/// Fields are assigned directly, not through the setters, so the clone does not subscribe
		/// to the shared width, height, padding or border. Changes to those objects are reported
		/// only by the source.
		/// </summary>
		internal TableCellAttributes ShallowClone()
		{
			TableCellAttributes clone = new TableCellAttributes();
			if (border != null)
				clone.border = border;

			clone.colSpan = colSpan;

			clone.rowSpan = rowSpan;

			if (height != null)
				clone.height = this.height;

			if (width  != null)
				clone.width = this.width;

			clone.cellAlign = cellAlign;
			clone.cellVAlign = cellVAlign;
			clone.nowrap = nowrap;

			if (padding != null)
				clone.padding = this.padding;

			clone.font = this.font;
			clone.backColor = this.backColor;
			clone.foreColor = this.foreColor;

			clone.shallowClone = true;
			return clone;

		}

		/// <summary>
		/// Height and width go through the setters, so the clone subscribes to its own copies; no
		/// event fires because the clone has no Site. The font is rebuilt from name, size and
		/// style.
		/// </summary>
		internal TableCellAttributes Clone()
		{
			TableCellAttributes clone = new TableCellAttributes();

			if (border != null)
			{
				clone.border = new Border();
				clone.border.PropertyChanged += clone.OnPropertyChanged;
				border.CopyTo(clone.border);
			}
			clone.colSpan = colSpan;

			clone.rowSpan = rowSpan;

			if (height != null)
				clone.Height = this.height.Clone();

			if (width != null)
				clone.Width = this.width.Clone();

			clone.font = new Font(font.Name,font.Size,this.Font.Style);
			clone.cellAlign = cellAlign;
			clone.cellVAlign = cellVAlign;
			clone.nowrap = nowrap;

			// Padding is copied by writing it to a temporary XML element and reading that back
			// into the clone's own padding object.
			if (padding != null)
			{
				XmlElement paddingNode = new XmlDocument().CreateElement("padding");
				padding.WriteXml(paddingNode);
				clone.padding.ReadXml(paddingNode);
			}
			clone.backColor = this.backColor;
			clone.foreColor = this.foreColor;
			return clone;

		}
		#endregion

		#region Serialization
		/// <summary>
		/// Writes align and valign as Int16, spans as Int32, then nowrap, width, height, padding, a
		/// border flag with the optional border, both colors as ARGB ints, and finally the font.
		/// Load must read in exactly this order.
		/// </summary>
		public void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write((short)this.cellAlign);
			writer.Write((short)this.cellVAlign);
			writer.Write(this.colSpan);
			writer.Write(this.rowSpan);
			writer.Write(this.nowrap);

			this.width.Save(writer, fileVersion);
			this.height.Save(writer, fileVersion);
			this.padding.Save(writer, fileVersion);
			
			// The boolean tells Load whether border data follows.
			if (this.border != null)
			{
				writer.Write(true);
				this.border.Write(writer, fileVersion);
			}
			else
			{
				writer.Write(false);
			}

			writer.Write(this.backColor.ToArgb());
			writer.Write(this.foreColor.ToArgb());

			FontBinarySerializer.SaveFont(font,writer);

		}

		/// <summary>
		/// Assigns fields directly, bypassing the setters, so this method raises no change
		/// notification itself. A false border flag leaves any existing border untouched.
		/// </summary>
		public void Load(BinaryReader reader, short fileVersion)
		{
			this.cellAlign = (CellAlignmentTypes)reader.ReadInt16();
			this.cellVAlign = (CellAlignmentTypes)reader.ReadInt16();
			this.colSpan = reader.ReadInt32();
			this.rowSpan = reader.ReadInt32();
			this.nowrap = reader.ReadBoolean();

			this.width.Load(reader, fileVersion);
			this.height.Load(reader, fileVersion);
			this.padding.Load(reader, fileVersion);

			if (reader.ReadBoolean())
			{
				if (this.border == null)
				{
					this.border = new Border();

					this.border.PropertyChanged += this.OnPropertyChanged;
				}
				this.Border.Read(reader, fileVersion);
			}

			this.backColor = Color.FromArgb(reader.ReadInt32());
			this.foreColor = Color.FromArgb(reader.ReadInt32());

			font = FontBinarySerializer.ReadFont(reader);
		}

		#region XML Serialization
		/// <summary>
		/// Writes every value as an attribute of cellNode. Colors equal to Transparent or Empty are
		/// omitted, and ReadXml restores a missing BackColor as Transparent and a missing ForeColor
		/// as Black. Example: a Transparent fore color therefore reads back as Black.
		/// </summary>
		internal bool WriteXml(XmlElement cellNode)
		{
			XmlAttributeHelper.WriteI4Attr(cellNode, "cellAlign", (int)cellAlign);
			XmlAttributeHelper.WriteI4Attr(cellNode, "cellVAlign", (int)cellVAlign);
			XmlAttributeHelper.WriteI4Attr(cellNode, "colSpan", (int)colSpan);

			XmlAttributeHelper.WriteI4Attr(cellNode, "rowSpan", (int)rowSpan);
			XmlAttributeHelper.WriteBoolAttr(cellNode, "nowrap", nowrap);

			this.width.WriteXml("width", cellNode);
			this.height.WriteXml("height", cellNode);
			this.padding.WriteXml(cellNode);

			if (border == null)
				XmlAttributeHelper.WriteBoolAttr(cellNode, "BorderNull", true);
			else
			{
				XmlAttributeHelper.WriteBoolAttr(cellNode, "BorderNull", false);
				this.Border.WriteXml(cellNode);
			}


			if (backColor != Color.Transparent && backColor != Color.Empty)
				XmlAttributeHelper.WriteColorAttr2(cellNode, "BackColor", backColor);

			if (foreColor != Color.Transparent && foreColor != Color.Empty)
				XmlAttributeHelper.WriteColorAttr2(cellNode, "ForeColor", foreColor);

			if (font != null)
				XmlAttributeHelper.WriteFontAttr(cellNode, font);

			return true;
		}
		internal bool ReadXml(XmlNode cellNode)
		{
			// ReadInt32 reports whether the attribute was found; cellAlign is left unchanged when
			// it is missing.
			int i = 0;
			if (XmlAttributeHelper.ReadInt32(cellNode, "cellAlign", ref i))
				this.cellAlign = (CellAlignmentTypes)i;

			XmlAttributeHelper.ReadInt32(cellNode, "cellVAlign", ref i);
			this.cellVAlign = (CellAlignmentTypes)i;

			// The spans and nowrap are passed by ref, so the helper writes straight into the
			// fields.
			XmlAttributeHelper.ReadInt32(cellNode, "colSpan", ref this.colSpan);
			XmlAttributeHelper.ReadInt32(cellNode, "rowSpan", ref this.rowSpan);
			XmlAttributeHelper.ReadBool(cellNode, "nowrap", ref this.nowrap);
			
			this.width.ReadXml("width", cellNode);
			this.height.ReadXml("height", cellNode);
			this.padding.ReadXml(cellNode);

			// b starts false, so unless the helper sets it to true, a border is created if needed
			// and read from the node.
			bool b = false;
			XmlAttributeHelper.ReadBool(cellNode, "BorderNull", ref b);
			if (!b)
			{
				if (this.border == null)
				{
					this.border = new Border();

					this.border.PropertyChanged += this.OnPropertyChanged;
				}
				this.border.ReadXml(cellNode);
			}

			// The same scratch integer serves both colors; each assignment depends only on that
			// call's return value.
			int tmpI = 0;
			if (XmlAttributeHelper.ReadInt32(cellNode, "BackColor", ref tmpI))
				backColor = Color.FromArgb(tmpI);
			else
				backColor = Color.Transparent;

			if (XmlAttributeHelper.ReadInt32(cellNode, "ForeColor", ref tmpI))
				foreColor = Color.FromArgb(tmpI);
			else
				foreColor = Color.Black; 

			// Falls back to Arial 10, the constructor default, when no font can be read.
			if (XmlAttributeHelper.ReadFont(cellNode, ref font) == false)
				font = new Font("Arial",10);
			return true;
			}
		
		#endregion

		#endregion


		#endregion
	}
}
