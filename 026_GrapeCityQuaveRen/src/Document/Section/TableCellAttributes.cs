/*
 * Holds the layout and style of one table cell: alignment, spans, wrapping, size, padding, border,
 * font and colors. Width, height, padding and border are subscribed so that changes inside them
 * are re-raised through PropertyChanged. Setters raise the event only when the value changes,
 * events are not frozen, a CellSite is attached and its table's layout is not suspended.
 * ShallowClone shares the sub-objects with the source and marks itself so that Dispose leaves them
 * alone; Clone copies them. Binary and XML persistence write and read the fields in matching
 * order.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Text;
	using DataDynamics.Utility;
	using System.Xml;
	using System.IO;

	/// <summary>
	/// TableCellAttributes class represents a table cell attributes with font, backcolors etc. used by the TableCell class.
	/// </summary>
	[
		ToolboxItem(false), 
		EditorBrowsable(EditorBrowsableState.Never)
	]
	public class TableCellAttributes : System.ComponentModel.Component
	{
		#region internal members

		/// <summary>
		/// While true, the setters that check it skip raising PropertyChanged; the value is still
		/// stored.
		/// </summary>
		internal bool freezeEvents = false;

		/// <summary>
		/// Set by calculateBorderThickness; each is a margin divided by the matching DPI.
		/// </summary>
		internal float borderLeftThickness = 0f;		// LEFT
		internal float borderRightThickness = 0f;	// RIGHT
		internal float borderTopThickness = 0f;	// TOP		
		internal float borderBottomThickness = 0f;	// BOTTOM
		/// <summary>
		/// Sum of left and right thickness; the next field is top plus bottom.
		/// </summary>
		internal float borderWidthThickness = 0f;	// vertical borders
		internal float borderHeightThickness = 0f;	// horizontal borders

		/// <summary>
		/// Holds at least the no-op handler added by the constructor, so the null checks in the
		/// setters pass from construction on.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region fields

		private CellAlignmentTypes cellAlign = CellAlignmentTypes.NotSet;
		private CellAlignmentTypes cellVAlign = CellAlignmentTypes.NotSet;
		private int colSpan = 1;
		private int rowSpan = 1;
		private bool nowrap = false;
		private NumericUnit width = new NumericUnit();
		private NumericUnit height = new NumericUnit();
		private CellPadding padding = new CellPadding();
		private Border border;
		private System.Drawing.Font font = new Font("Arial", 10);
		private System.Drawing.Color foreColor = Color.Black;
		private System.Drawing.Color backColor = Color.Transparent;
		/// <summary>
		/// Set only by ShallowClone; tells Dispose that width, height and padding belong to another
		/// instance.
		/// </summary>
		private bool shallowClone = false;

		#endregion

		#region constructor

		/// <summary>
		/// TableCell constructor. Table cell attributes are by Reference for clones
		/// so any changes in these attributes will be reflected in this cell attributes.
		/// The attribute events however are not shared.
		/// </summary>
		public TableCellAttributes()
		{
			// Forwards changes made inside these sub-objects through this instance's
			// PropertyChanged.
			width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			PropertyChanged += new PropertyChangedEventHandler(OnDummyPropertyChanged);
		}

		#endregion

		#region overrides

		/// <summary>
		/// For a shallow clone the shared width, height and padding are only dereferenced, neither
		/// unsubscribed nor disposed, because the source still uses them.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (width != null)
				{
					if (!shallowClone)
					{
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						width.Dispose();
					}
					width = null;
				}
				if (height != null)
				{
					if (!shallowClone)
					{
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						height.Dispose();
					}
					height = null;
				}
				if (padding != null)
				{
					if (!shallowClone)
					{
						padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						padding.Dispose();
					}
					padding = null;
				}
				// Borders can be held by several instances, so this one only detaches its handler
				// and drops the reference.
				if (border != null)
				{
					// Borders are shared.
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					border = null;
				}

				if (PropertyChanged != null) // Dispose attribute events of this table cell attributes instance.
				{
					PropertyChanged -= new PropertyChangedEventHandler(OnDummyPropertyChanged);
				}
			}
			// Lets Component finish its own disposal after the fields are released.
			base.Dispose (disposing);
		}

		public override string ToString()
		{
			// Produces a tab-indented, multi-line dump; the border line appears only when a border
			// exists.
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("\t\t\t\tAlign: {0}\r\n", cellAlign);
			sb.AppendFormat("\t\t\t\tVAlign: {0}\r\n", cellVAlign);
			sb.AppendFormat("\t\t\t\tCol Span: {0}\r\n", colSpan);
			sb.AppendFormat("\t\t\t\tRow Span: {0}\r\n", rowSpan);
			sb.AppendFormat("\t\t\t\tCellPadding: {0}\r\n", padding.ToString());
			sb.AppendFormat("\t\t\t\tWidth: {0}\r\n", width.ToString());
			sb.AppendFormat("\t\t\t\tHeight: {0}\r\n", height.ToString());
			if(border != null)
				sb.AppendFormat("\t\t\t\tBorder: {0}\r\n", border.ToString());
			return sb.ToString();
		}
		#endregion

		#region internal methods

		/// <summary>
		/// Example: margins Left 2 and Right 4 at dpiX 96 give 0.0208 and 0.0417, so
		/// borderWidthThickness is 0.0625; Top 1 and Bottom 3 at dpiY 96 give borderHeightThickness
		/// 4/96 = 0.0417.
		/// </summary>
		internal void calculateBorderThickness(float dpiX, float dpiY) {
			// Reading Border creates and subscribes a border if none exists, so calling this on a
			// cell without a border also gives it one.
			Border.BorderMargins tCBMargins = this.Border.Margins;
			borderLeftThickness = tCBMargins.Left / dpiX;
			borderRightThickness = tCBMargins.Right / dpiX;
			borderTopThickness = tCBMargins.Top / dpiY;
			borderBottomThickness = tCBMargins.Bottom / dpiY;
			borderWidthThickness = borderLeftThickness + borderRightThickness;
			borderHeightThickness = borderTopThickness + borderBottomThickness;
		}
		#endregion

		#region internal properties
		/// <summary>
		/// Assigned by the owner; until it is set, no setter raises PropertyChanged.
		/// </summary>
		internal CellSite Site { get; set; }
		#endregion		

		#region public properties

		/// <summary>
		/// Cell Aligment. Left, Center or Right.
		/// </summary>
		public CellAlignmentTypes Align
		{
			get { return cellAlign; }
			set
			{
				// The event name is the field name "cellAlign", not the property name; listeners
				// that compare names must match these strings.
				if (cellAlign != value)
				{
					cellAlign = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended) 
						PropertyChanged(this, new PropertyChangedEventArgs("cellAlign"));
				}
			}
		}

		/// <summary>
		/// Cell Vertical Aligment. Top, Middle or Bottom.
		    /// </summary>
		public CellAlignmentTypes VAlign
		{
			get { return cellVAlign; }
			set
			{
				if (cellVAlign != value)
				{
					cellVAlign = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("cellVAlign"));
				}
			}
		}

		/// <summary>
		/// ColSpan of the table cell. Default is 1.
		/// </summary>
		public int ColSpan
		{
			get { return colSpan; }
			set
			{
				if (colSpan != value)
				{
					colSpan = value;
					if (PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("colSpan"));
				}
			}
		}

		/// <summary>
		/// RowSpan of the table cell. DEfault = 1.
		/// </summary>
		public int RowSpan
		{
			get { return rowSpan; }
			set
			{
				if (rowSpan != value)
				{
					rowSpan = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("rowSpan"));
				}
			}
		}

		/// <summary>
		/// CellPaddings (Left, Right, Top and Bottom)
		/// </summary>
		public CellPadding Padding
		{
			get { return padding; }
			set
			{
				// Moves the subscription from the old padding to the new one before raising the
				// event; a null padding is stored without a subscription.
				if ((object)padding != (object)value)
				{
					if (padding != null)
						padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					padding = value;
					if (padding != null)
						padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("Padding"));		
				}
			}
		}

		/// <summary>
		/// NoWrap (true or false)
		/// True means that the cell is not wrapped.
		/// </summary>
		public bool NoWrap
		{
			get { return nowrap; }
			set
			{
				if (nowrap != value)
				{
					nowrap = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("nowrap"));		
				}
			}
		}

		/// <summary>
		/// Width (value and unit)
		/// </summary>
		public NumericUnit Width
		{
			get { return width; }
			set
			{
				// Same reference swap as Padding: the old width stops forwarding changes and the
				// new one starts.
				if ((object)width != (object)value)
				{
					if (width != null)
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width = value;
					if (width != null)
						width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("Width"));		
				}
			}
		}
		
		/// <summary>
		/// Height (value and unit)
		/// </summary>
		public NumericUnit Height
		{
			get { return height; }
			set
			{
				if ((object)height != (object)value)
				{
					if (height != null)
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height = value;
					if (height != null)
						height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("Height"));		
				}
			}
		}

		/// <summary>
		/// Cell border
		/// </summary>
		public Border Border
		{
			get 
			{
				// Created on first read and subscribed, so the getter never returns null.
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return border; 
			}
			set
			{
				if ((object)border != (object)value)
				{
					if (border != null)
					{
						border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					}
					border = value;
					if (border != null)
						border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("Border"));		
				}
			}
		}

		/// <summary>
		/// Font of the cell
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Font), "Arial")]
		public System.Drawing.Font Font
		{
			get { return font; }
			set
			{
				// Reference comparison: only a different Font object raises the event.
				if ((object)font != (object)value)
				{
					font = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("Font"));		
				}
			}
		}
		/// <summary>
		/// BackColor of the cell
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public System.Drawing.Color BackColor
		{
			get { return backColor; }
			set
			{
				if (backColor != value)
				{
					backColor = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));		
				}
			}
		}

		/// <summary>
		/// Text color of the cell
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Color), "Black")]
		public System.Drawing.Color ForeColor
		{
			get { return foreColor; }
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
					if (!freezeEvents && PropertyChanged != null && Site != null && !Site.Table.IsLayoutSuspended)
						PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));		
				}
			}
		}

		/// <summary>
		/// Cell's Bottom border thickness.
		/// </summary>
		public float BorderBottomThickness { get { return borderBottomThickness; } }
		#endregion

		#region internal Methods

		/// <summary>
		/// Clone only table obejcts. Events are not copied. Internal use only
		/// </summary>
		/// <returns></returns>
		internal TableCellAttributes ShallowClone()
		{
			// The new instance shares border, height, width, padding and font with this one, so
			// changing them through either affects both; alignment and nowrap are copied.
			TableCellAttributes attrib = new TableCellAttributes();
			// The clone holds the same Border object but puts no handler on it.
			if (border != null) attrib.border = border;

			attrib.colSpan = colSpan;
			attrib.rowSpan = rowSpan;

			// Field assignment bypasses the setters, so the clone's constructor subscriptions stay
			// on its own discarded width, height and padding. The clone therefore receives no
			// events from the shared objects.
			if (height != null) attrib.height = height;
			if (width != null) attrib.width = width;

			attrib.cellAlign = cellAlign;
			attrib.cellVAlign = cellVAlign;
			attrib.nowrap = nowrap;
			if (padding != null) attrib.padding = padding;

			attrib.font = font;
			attrib.backColor = backColor;
			attrib.foreColor = foreColor;
			// Makes Dispose on the clone leave the shared width, height and padding intact.
			attrib.shallowClone = true;

			return attrib;
		}

		/// <summary>
		/// Clone the table. Internal use only.
		/// </summary>
		/// <returns></returns>
		internal TableCellAttributes Clone()
		{
			// Deep copy: border, height, width, padding and font are new objects, so the clone can
			// change independently; alignment and nowrap are copied.
			TableCellAttributes attrib = new TableCellAttributes();
			if (border != null)
			{
				// The new border is hooked to the clone's handler before the values are copied
				// into it.
				attrib.border = new Border();
				attrib.border.PropertyChanged += new PropertyChangedEventHandler(attrib.OnPropertyChanged);
				border.CopyTo(attrib.border);
			}
			attrib.colSpan = colSpan;
			attrib.rowSpan = rowSpan;

			// Going through the setters moves the clone's subscriptions onto the cloned objects;
			// the clone has no Site yet, so no event is raised.
			if (height != null) attrib.Height = height.Clone();
			if (width != null) attrib.Width = width.Clone();
			
			// A separate Font with the same name, size and style, so disposing one font leaves the
			// other usable.
			attrib.font = new System.Drawing.Font(font.Name, font.Size, Font.Style);
			attrib.cellAlign = cellAlign;
			attrib.cellVAlign = cellVAlign;
			attrib.nowrap = nowrap;
			if (padding != null) attrib.Padding = (CellPadding)padding.Clone();
			attrib.backColor = backColor;
			attrib.foreColor = foreColor;
			return attrib;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Save the TableCellAttributes to a BinaryWriter. (Internal use only).
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		public void Save(BinaryWriter writer, short fileVersion)
		{
			// Layout: align and vertical align as 16-bit values, spans as 32-bit, nowrap, width,
			// height, padding, border flag with border, back and fore colors as ARGB, then font;
			// Load mirrors it exactly.
			writer.Write((short)cellAlign);
			writer.Write((short)cellVAlign);
			writer.Write(colSpan);
			writer.Write(rowSpan);

			writer.Write(nowrap);

			width.Save(writer, fileVersion);
			height.Save(writer, fileVersion);

			padding.Save(writer, fileVersion);

			if (border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				// Unlike ColumnAttributes, the border is written with the caller's fileVersion.
				border.Write(writer, fileVersion);
			}

			writer.Write(backColor.ToArgb());			
			writer.Write(foreColor.ToArgb());			
			PersistFont.SaveFont(font, writer);
		}

		/// <summary>
		/// Load the TableCellAttributes from a BinaryReader (Internal use only)
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		public void Load(BinaryReader reader, short fileVersion)
		{
			// Fields are assigned directly, so these values raise no PropertyChanged. Width,
			// height and padding are loaded into the existing objects, which must still exist, so
			// Load cannot follow Dispose.
			cellAlign = (CellAlignmentTypes) reader.ReadInt16();
			cellVAlign = (CellAlignmentTypes) reader.ReadInt16();					
			colSpan = reader.ReadInt32();
			rowSpan = reader.ReadInt32();

			nowrap = reader.ReadBoolean();

			width.Load(reader,fileVersion);
			height.Load(reader,fileVersion);

			padding.Load(reader,fileVersion);

			if (reader.ReadBoolean())
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}						
				this.Border.Read(reader, fileVersion);
			}

			backColor = Color.FromArgb(reader.ReadInt32());			
			foreColor = Color.FromArgb(reader.ReadInt32());			
			font = PersistFont.ReadFont(reader);
		}

		#region XML persistence
		internal bool WriteXml(XmlElement cellNode)
		{
			cellNode.WriteI4Attr("cellAlign", (int)cellAlign);
			cellNode.WriteI4Attr("cellVAlign", (int)cellVAlign);

			cellNode.WriteI4Attr("colSpan", colSpan);
			cellNode.WriteI4Attr("rowSpan", rowSpan);

			cellNode.WriteBoolAttr("nowrap", nowrap);

			width.WriteXml("width", cellNode);
			height.WriteXml("height", cellNode);

			// write out cellpadding
			padding.WriteXml(cellNode);

			// Only write out border if there is some border.
			if (border == null)
				cellNode.WriteBoolAttr("BorderNull", true);
			else
			{
				cellNode.WriteBoolAttr("BorderNull", false);
				this.Border.WriteXml(cellNode);
			}

			// Transparent and empty colors are omitted; ReadXml restores Transparent and Black for
			// missing attributes.
			if ((backColor != Color.Transparent)&&(backColor != Color.Empty))
				cellNode.WriteColorAttr2("BackColor", backColor);
			if ((foreColor != Color.Transparent)&&(foreColor != Color.Empty))
				cellNode.WriteColorAttr2("ForeColor", foreColor);
			if (font != null)
				cellNode.WriteFontAttr(font);
			return true;
		}

		internal bool ReadXml(XmlNode cellNode)
		{
			// One scratch integer is reused for both alignments.
			int i = 0;
			cellNode.ReadInt32("cellAlign", ref i);
			cellAlign = (CellAlignmentTypes)i;
			cellNode.ReadInt32("cellVAlign", ref i);
			cellVAlign = (CellAlignmentTypes)i;

			cellNode.ReadInt32("colSpan", ref colSpan);
			cellNode.ReadInt32("rowSpan", ref rowSpan);

			cellNode.ReadBool("nowrap", ref nowrap);

			width.ReadXml("width", cellNode);
			height.ReadXml("height", cellNode);

			// Read cellpadding
			padding.ReadXml(cellNode);

			// Only Read border if there is some border.
			bool borderNull = false;
			// borderNull starts false here, so a node without a BorderNull attribute still reads
			// border data, creating a border if needed.
			cellNode.ReadBool("BorderNull", ref borderNull);
			if (!borderNull)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.ReadXml(cellNode);
			}

			int savedColor = 0;
			if (cellNode.ReadInt32("BackColor", ref savedColor))
				backColor = Color.FromArgb(savedColor);
			else
				backColor = Color.Transparent;

			if (cellNode.ReadInt32("ForeColor", ref savedColor))
				foreColor = Color.FromArgb(savedColor);
			else
				foreColor = Color.Black;

			// A missing font falls back to Arial 10, matching the field default.
			if (!cellNode.ReadFont( ref font))
				font = new System.Drawing.Font("Arial",10);

			return true;
		}
		#endregion

		#endregion

		#region private methods

		/// <summary>
		/// Re-raises changes from width, height, padding and border with this instance as sender;
		/// unlike the setters, it does not check freezeEvents, Site or layout suspension.
		/// </summary>
		private void OnPropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// No-op handler that keeps PropertyChanged non-null.
		/// </summary>
		private void OnDummyPropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		#endregion
	}
}
