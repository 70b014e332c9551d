/*
 * Holds the layout and appearance settings of one table cell: alignment, spans, wrapping, size,
 * padding, border, font and colors. Changes are pushed to listeners through the internal
 * PropertyChanged delegate. Property setters raise it directly, and the events of the owned width,
 * height, padding and border objects are forwarded through OnPropertyChanged. The same state is
 * written and read in binary form (Save/Load) and as XML attributes (WriteXml/ReadXml), and each
 * pair must use the same field order. ShallowClone shares the child objects with the source, Clone
 * copies them, and Dispose detaches only what this instance owns.
 */
using GrapeCity.QuaveRen.Document.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	///<summary>
	/// FOR "Table Cell" internal USE ONLY!!
	///</summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class TableCellAttributes : System.ComponentModel.Component
	{
		#region Fields

		/// <summary>
		/// When true, most setters store the new value but raise no PropertyChanged; ColSpan does
		/// not check it, and events forwarded from child objects ignore it.
		/// </summary>
		internal bool freezeEvents = false;

		/// <summary>
		/// The six thickness fields are zero until calculateBorderThickness fills them; the width
		/// and height entries are the left+right and top+bottom sums.
		/// </summary>
		internal float borderLeftThickness;

		internal float borderRightThickness;

		internal float borderTopThickness;

		internal float borderBottomThickness;

		internal float borderWidthThickness;

		internal float borderHeightThickness;

		private CellAlignmentTypes cellAlign = 0;

		private CellAlignmentTypes cellVAlign = 0;

		private int colSpan = 1;

		private int rowSpan = 1;

		private NumericUnit width = new NumericUnit();

		private NumericUnit height = new NumericUnit();

		private bool nowrap = false;

		private CellPadding padding = new CellPadding();

		/// <summary>
		/// Starts null and is created on first read of Border or when Load/ReadXml finds a border,
		/// so an untouched cell is saved with the "no border" flag.
		/// </summary>
		private Border border = null;

		/// <summary>
		/// Set only by ShallowClone, and read by Dispose.
		/// </summary>
		private bool shallowClone = false;

		/// <summary>
		/// Arial 10 is also the fallback ReadXml uses when no font attribute is found.
		/// </summary>
		private System.Drawing.Font font = new System.Drawing.Font("Arial", 10);

		private System.Drawing.Color backColor = System.Drawing.Color.Transparent;

		private System.Drawing.Color foreColor = System.Drawing.Color.Black;

		#endregion //Fields

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TableCellAttributes()
		{
			// Each owned child object forwards its changes through OnPropertyChanged, so a change
			// inside Width, Height or Padding reaches this cell's listeners.
			this.width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			this.height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		    this.padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		    // The empty handler keeps PropertyChanged non-null for the object's lifetime, so the
		    // null checks in the setters and in OnPropertyChanged pass even when no one else has
		    // subscribed; Dispose removes it.
		    this.PropertyChanged += OnDummyPropertyChanged;
		}

		#endregion

		#region Properties
		internal bi Site { get; set; } = null;

		/// <summary>
		/// Horizontal Cell Alligment.
		/// </summary>
		public CellAlignmentTypes Align
		{
			get { return this.cellAlign; }
			set
			{
				if (this.cellAlign != value)
				{
					this.cellAlign = value;

					if (!freezeEvents && PropertyChanged != null)
					{
						// The field is already updated at this point; a missing Site or a
						// suspended table layout only suppresses the notification. The same early
						// return appears in every setter below.
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("cellAlign"));
					}
				}
			}
		}

		/// <summary>
		/// Vertical Cell Alligment.
		/// </summary>
		public CellAlignmentTypes VAlign
		{
			get { return this.cellVAlign; }
			set
			{
				if (this.cellVAlign != value)
				{
					this.cellVAlign = value;

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("cellVAlign"));
					}
				}
			}
		}

		/// <summary>
		/// Span of Columns.
		/// </summary>
		public int ColSpan
		{
			get { return this.colSpan; }
			set
			{
				if (this.colSpan != value)
				{
					this.colSpan = value;

					// Unlike the other setters, this one does not test freezeEvents, so a span
					// change still raises when events are frozen, provided Site is set and layout
					// is not suspended.
					if (PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("colSpan"));
					}
				}
			}
		}

		/// <summary>
		/// Span of Rows.
		/// </summary>
		public int RowSpan
		{
			get { return this.rowSpan; }
			set
			{
				if (this.rowSpan != value)
				{
					this.rowSpan = value;

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("rowSpan"));
					}
				}
			}
		}

		/// <summary>
		/// Cell Padding
		/// </summary>
		public CellPadding Padding
		{
			get { return this.padding; }
			set
			{
				// Swapping the padding object moves the forwarding subscription from the old
				// instance to the new one, so edits to a replaced CellPadding no longer reach this
				// cell. A null value is accepted and leaves nothing subscribed.
				if (this.padding != value)
				{
					if (this.padding != null)
						this.padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					this.padding = value;
					if (this.padding != null)
						this.padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Padding"));
					}
				}
			}
		}

		/// <summary>
		/// NoWrap.
		/// </summary>
		public bool NoWrap
		{
			get { return this.nowrap; }
			set
			{
				if (this.nowrap != value)
				{
					this.nowrap = value;

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("nowrap"));
					}
				}
			}
		}

		/// <summary>
		/// Width of Cell.
		/// </summary>
		public NumericUnit Width
		{
			get { return this.width; }
			set
			{
				// Comparison is by reference, as with Height, Padding and Border; assigning a
				// different NumericUnit with equal content still re-subscribes and raises "Width".
				if (this.width != value)
				{
					if (this.width != null)
						this.width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					this.width = value;
					if (this.width != null)
						this.width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Width"));
					}
				}
			}
		}

		/// <summary>
		/// Height of Cell.
		/// </summary>
		public NumericUnit Height
		{
			get { return this.height; }
			set
			{
				if (this.height != value)
				{
					if (this.height != null)
						this.height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					this.height = value;
					if (this.height != null)
						this.height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Height"));
					}
				}
			}
		}

		/// <summary>
		/// Border.
		/// </summary>
		public Border Border
		{
			get
			{
				// Reading Border never returns null. It creates and subscribes a fresh Border on
				// first access, which also makes later Save/WriteXml calls record a border.
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return this.border;
			}
			set
			{
				if (this.border != value)
				{
					if (this.border != null)
						this.border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);

					this.border = value;

					if (this.border != null)
						this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Border"));

					}
				}
			}
		}

	    /// <summary>
	    /// Cell font.
	    /// </summary>
	    [System.ComponentModel.Category("Appearance")]
	    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Font), "Arial")]
	    public System.Drawing.Font Font
		{
			get
			{
				return this.font;
			}
			set
			{
				if (this.font != value)
				{
					this.font = value;
					
					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Font"));
					}
				}
			}
		}

		/// <summary>
		/// BackColor of Cell.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public System.Drawing.Color BackColor
		{
			get { return this.backColor; }
			set
			{
				if (this.backColor != value)
				{
					this.backColor = value;

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BackColor"));
					}
				}
			}
		}

		/// <summary>
		/// ForeColor of Cell.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Black")]
		public System.Drawing.Color ForeColor
		{
			get { return this.foreColor; }
			set
			{
				if (this.foreColor != value)
				{
					this.foreColor = value;

					if (!freezeEvents && PropertyChanged != null)
					{
						if (Site == null || Site.Table.IsLayoutSuspended)
							return;

						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ForeColor"));
					}
				}
			}
		}
		/// <summary>
		/// Returns the top-to-bottom share computed by the last calculateBorderThickness call, or 0
		/// if it has never run.
		/// </summary>
		public float BorderBottomThickness => this.borderBottomThickness;

		#endregion

		#region Methods

		/// <summary>
		/// Assigns the fields directly instead of going through the setters. As a result, no
		/// PropertyChanged is raised and the clone's forwarding handler is not attached to the
		/// source's shared objects.
		/// </summary>
		internal TableCellAttributes ShallowClone()
		{
			TableCellAttributes cloned = new TableCellAttributes();
			if (this.border != null)
				cloned.border = this.border;
			cloned.colSpan = this.colSpan;
			cloned.rowSpan = this.rowSpan;
			if (this.height != null)
				cloned.height = this.height;
			if (this.width != null)
				cloned.width = this.width;
			cloned.cellAlign = this.cellAlign;
			cloned.cellVAlign = this.cellVAlign;
			cloned.nowrap = this.nowrap;
			if (this.padding != null)
				cloned.padding = this.padding;
			cloned.font = this.font;
			cloned.backColor = this.backColor;
			cloned.foreColor = this.foreColor;
			// The clone shares border, width, height, padding and font with this instance. This
			// flag makes Dispose leave the shared objects alone, so disposing the clone does not
			// detach or dispose the source's objects.
			cloned.shallowClone = true;
			return cloned;
		}

		/// <summary>
		/// Produces independent copies of the border, size, padding and font. Because Site is null
		/// on a new instance, the Height, Width and Padding setters used here only swap
		/// subscriptions and raise nothing.
		/// </summary>
		internal TableCellAttributes Clone()
		{
			TableCellAttributes cloned = new TableCellAttributes();
			if (this.border != null)
			{
				cloned.border = new Border();
				cloned.border.PropertyChanged += new PropertyChangedEventHandler(cloned.OnPropertyChanged);
				this.border.CopyTo(cloned.border);
			}
			cloned.colSpan = this.colSpan;
			cloned.rowSpan = this.rowSpan;
			if (this.height != null)
				cloned.Height = this.height.Clone();
			if (this.width != null)
				cloned.Width = this.width.Clone();
			// Builds a new Font from name, size and style, so the clone can be disposed without
			// affecting this instance's font.
			cloned.font = new System.Drawing.Font(this.font.Name, this.font.Size, this.Font.Style);
			cloned.cellAlign = this.cellAlign;
			cloned.cellVAlign = this.cellVAlign;
			cloned.nowrap = this.nowrap;
			if (this.padding != null)
				cloned.Padding = (CellPadding)this.padding.Clone();
			cloned.backColor = this.backColor;
			cloned.foreColor = this.foreColor;
			return cloned;
		}

		/// <summary>
		/// Emits one tab-indented, CRLF-terminated line per attribute. The border line is written
		/// only when a border exists. After Dispose, padding, width and height are null, so this
		/// throws.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat("\t\t\t\tAlign: {0}\r\n", this.cellAlign);
			sb.AppendFormat("\t\t\t\tVAlign: {0}\r\n", this.cellVAlign);
			sb.AppendFormat("\t\t\t\tCol Span: {0}\r\n", this.colSpan);
			sb.AppendFormat("\t\t\t\tRow Span: {0}\r\n", this.rowSpan);
			sb.AppendFormat("\t\t\t\tCellPadding: {0}\r\n", this.padding.ToString());
			sb.AppendFormat("\t\t\t\tWidth: {0}\r\n", this.width.ToString());
			sb.AppendFormat("\t\t\t\tHeight: {0}\r\n", this.height.ToString());
			if (this.border != null)
				sb.AppendFormat("\t\t\t\tBorder: {0}\r\n", this.border.ToString());

			return sb.ToString();
		}

		/// <summary>
		/// Divides each border margin by the matching DPI: horizontal sides use dpiX and vertical
		/// sides use dpiY. For example, Left 48 and Right 48 at dpiX 96 give 0.5 each and
		/// borderWidthThickness 1.0. Reading Border here creates an empty border if none exists.
		/// </summary>
		internal void calculateBorderThickness(float dpiX, float dpiY)
		{
			Border.BorderMargins bm = this.Border.Margins;
			borderLeftThickness = bm.Left / dpiX;
			borderRightThickness = bm.Right / dpiX;
			borderTopThickness = bm.Top / dpiY;
			borderBottomThickness = bm.Bottom / dpiY;
			borderWidthThickness = borderLeftThickness + borderRightThickness;
			borderHeightThickness = borderTopThickness + borderBottomThickness;
		}
		#endregion //Methods

		#region Save/Load
		/// <summary>
		/// Saves into BinaryWriter in DCF.
		/// </summary>
		///<param name="writer">BinaryWriter.</param>
		///<param name="fileVersion">File Version.</param>
		public void Save(System.IO.BinaryWriter writer, System.Int16 fileVersion)
		{
			// The field order and widths here (Int16 alignments, Int32 spans, one Boolean, then
			// the child objects, the border flag, two ARGB ints and the font) must match Load
			// exactly, or every later field is read misaligned.
			writer.Write((System.Int16)this.cellAlign);
			writer.Write((System.Int16)this.cellVAlign);
			writer.Write((System.Int32)this.colSpan);
			writer.Write((System.Int32)this.rowSpan);
			writer.Write((System.Boolean)this.nowrap);

			this.width.Save(writer, fileVersion);
			this.height.Save(writer, fileVersion);
			this.padding.Save(writer, fileVersion);
			if (this.border != null)
			{
				// The Boolean flag lets Load tell whether border data follows; without it the
				// reader could not know whether to consume border bytes.
				writer.Write((System.Boolean)true);
				this.border.Write(writer, fileVersion);
			}
			else
			{
				writer.Write((System.Boolean)false);
			}
			writer.Write((System.Int32)this.backColor.ToArgb());
			writer.Write((System.Int32)this.foreColor.ToArgb());
			bg.SaveFont(this.font, writer);
		}

		/// <summary>
		/// Loads from BinaryReader in DCF.
		/// </summary>
		///<param name="reader">BinaryReader.</param>
		///<param name="fileVersion">File Version.</param>
		public void Load(System.IO.BinaryReader reader, System.Int16 fileVersion)
		{
			// Fields are assigned directly, so loading raises no PropertyChanged. Width, height
			// and padding are loaded into the existing objects, which keeps their forwarding
			// subscriptions.
			this.cellAlign = (CellAlignmentTypes)reader.ReadInt16();
			this.cellVAlign = (CellAlignmentTypes)reader.ReadInt16();
			this.colSpan = (System.Int32)reader.ReadInt32();
			this.rowSpan = (System.Int32)reader.ReadInt32();
			this.nowrap = (System.Boolean)reader.ReadBoolean();
			this.width.Load(reader, fileVersion);
			this.height.Load(reader, fileVersion);
			this.padding.Load(reader, fileVersion);
			// When the flag is false, any border already on this instance is left as it is rather
			// than cleared.
			if (reader.ReadBoolean())
			{
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				this.Border.Read(reader, fileVersion);
			}
			// FromArgb restores the exact ARGB value written by Save, including the alpha, so a
			// Transparent background round-trips.
			this.backColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			this.foreColor = System.Drawing.Color.FromArgb(reader.ReadInt32());

			this.font = bg.ReadFont(reader);
		}

		#endregion //Save/Load

		#region PropertiesXml

		internal bool WriteXml(System.Xml.XmlElement cellNode)
		{
			o.WriteI4Attr(cellNode, "cellAlign", (int)this.cellAlign);
			o.WriteI4Attr(cellNode, "cellVAlign", (int)this.cellVAlign);
			o.WriteI4Attr(cellNode, "colSpan", this.colSpan);
			o.WriteI4Attr(cellNode, "rowSpan", this.rowSpan);
			o.WriteBoolAttr(cellNode, "nowrap", this.nowrap);
			this.width.WriteXml("width", cellNode);
			this.height.WriteXml("height", cellNode);
			padding.WriteXml(cellNode);
			if (this.border != null)
			{
				// BorderNull is always written, true or false, so ReadXml can tell whether border
				// attributes are present.
				o.WriteBoolAttr(cellNode, "BorderNull",false);
				this.Border.WriteXml(cellNode);
			}
			else
				o.WriteBoolAttr(cellNode,"BorderNull",true);

			// Transparent or Empty colors are omitted. ReadXml then falls back to Transparent for
			// BackColor and Black for ForeColor, which are the same defaults the fields start
			// with.
			if (this.backColor != System.Drawing.Color.Transparent && this.backColor != System.Drawing.Color.Empty)
				o.WriteColorAttr2(cellNode, "BackColor", this.backColor);

			if (this.foreColor != System.Drawing.Color.Transparent && this.foreColor != System.Drawing.Color.Empty)
				o.WriteColorAttr2(cellNode, "ForeColor", this.foreColor);
			if (this.font != null)
				o.WriteFontAttr(cellNode, this.font);

			return true;
		}

		internal bool ReadXml(System.Xml.XmlNode cellNode)
		{
			// old receives the color values read below, and align is reused for both alignment
			// attributes.
			int old = 0;
			int align = 0;
			o.ReadInt32(cellNode, "cellAlign", ref align);
			this.cellAlign = (CellAlignmentTypes)align;
			o.ReadInt32(cellNode, "cellVAlign", ref align);
			this.cellVAlign = (CellAlignmentTypes)align;
			o.ReadInt32(cellNode, "colSpan", ref this.colSpan);
			o.ReadInt32(cellNode, "rowSpan", ref this.rowSpan);
			o.ReadBool(cellNode, "nowrap", ref this.nowrap);
			this.width.ReadXml("width", cellNode);
			this.height.ReadXml("height", cellNode);
			padding.ReadXml(cellNode);
			// isNull starts false, so if the BorderNull attribute is not read, a border is created
			// and its attributes are read.
			bool isNull=false;
			o.ReadBool(cellNode, "BorderNull", ref isNull);
			if (!isNull)
			{
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				this.Border.ReadXml(cellNode);
			}
			if (o.ReadInt32(cellNode, "BackColor", ref old))
			{
				this.backColor = System.Drawing.Color.FromArgb(old);
			}
			else
			{
				this.backColor = System.Drawing.Color.Transparent;
			}
			if (o.ReadInt32(cellNode, "ForeColor", ref old))
				this.foreColor = System.Drawing.Color.FromArgb(old);
			else
				this.foreColor = System.Drawing.Color.Black;

			// If no font is read, the font is reset to Arial 10, the same default the field starts
			// with.
			if (!o.ReadFont(cellNode, ref this.font))
				this.font = new System.Drawing.Font("Arial", 10);

			return true;
		}

		#endregion //PropertiesXml

		#region Events

		/// <summary>
		/// Raised when a cell attribute changes.
		/// </summary>
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Re-raises a child object's event with this cell as sender and the child's property name
		/// unchanged. It does not check freezeEvents or Site, so these forwarded changes are never
		/// suppressed here.
		/// </summary>
		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		private void OnDummyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// For a shallow clone, the shared width, height and padding are only dereferenced, not
		/// unsubscribed or disposed. The border is unsubscribed but never disposed, in either case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.width != null)
				{
					if (!this.shallowClone)
					{
						this.width.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
						this.width.Dispose();
					}
					this.width= null;
				}
				if (this.height != null)
				{
					if (!this.shallowClone)
					{
						this.height.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
						this.height.Dispose();
					}
					this.height = null;
				}
				if (this.padding != null)
				{
					if (!this.shallowClone)
					{
						this.padding.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
						this.padding.Dispose();
					}
					this.padding = null;
				}
				if (this.border != null)
				{
					this.border.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
					this.border = null;
				}

				// Removing the placeholder handler lets PropertyChanged become null once no other
				// subscribers remain.
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged -= this.OnDummyPropertyChanged;
				}
			}
			base.Dispose(disposing);
		}

		#endregion //Events
	}
}
