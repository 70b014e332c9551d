/*
 * Carries one table cell's layout and appearance: alignment, spans, size, padding, wrapping,
 * border, font and colours. A setter raises PropertyChanged only when the value differs,
 * freezeEvents is false, a CellSite is attached and that site's table is not suspending layout.
 * Child objects forward their own changes through OnPropertyChanged with this object as sender.
 * Clone makes independent copies, while ShallowClone shares the child objects and marks itself so
 * Dispose leaves them alone. Binary and XML persistence mirror each other field by field, and
 * calculateBorderThickness caches the border margins divided by DPI for layout.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Collections;
using DataDynamics.Utility;

namespace GrapeCity.QuaveRen
{
	[ToolboxItem( false )]
	public class TableCellAttributes : Component
	{
		/// <summary>
		/// Spans start at 1, so a new cell covers a single column and a single row.
		/// </summary>
		private int colSpan = 1;
		private int rowSpan = 1;
		private NumericUnit width = new NumericUnit();
		private NumericUnit height = new NumericUnit();
		private CellPadding padding = new CellPadding();
		private CellAlignmentTypes cellAlign;
		private CellAlignmentTypes cellVAlign;
		private bool nowrap;
		private Font font = new Font("Arial", 10);
		private Color foreColor = Color.Black;
		private Color backColor = Color.Transparent;
		/// <summary>
		/// Stays null until Border is read, Load or ReadXml finds a border, or a clone copies one;
		/// Save and WriteXml record whether it is null.
		/// </summary>
		private Border border;

		//Alternate variables for faster table layouting till the FontCache is implemented
		internal bool freezeEvents = false;
		/// <summary>
		/// Filled by calculateBorderThickness; the width and height totals are the left-plus-right
		/// and top-plus-bottom sums.
		/// </summary>
		internal float borderLeftThickness = 0, borderRightThickness = 0, borderTopThickness = 0, borderBottomThickness = 0;
		internal float borderWidthThickness = 0, borderHeightThickness = 0;
		
		/// <summary>
		/// Gives setters access to the owning table's layout-suspended flag; while it is null, no
		/// setter raises PropertyChanged.
		/// </summary>
		private CellSite site;
		/// <summary>
		/// True only on objects made by ShallowClone, whose width, height and padding are shared
		/// with another instance.
		/// </summary>
		private bool shallowClone = false;

		internal PropertyChangedEventHandler PropertyChanged;

		internal CellSite Site
		{
			get
			{
				return this.site;
			}
			set
			{
				this.site = value;
			}
		}
		public CellAlignmentTypes Align
		{
			get
			{
				return cellAlign;
			}
			set
			{
				if( cellAlign != value )
				{
					cellAlign = value;
					// freezeEvents lets layout code change values without notifications, and the
					// null test on site comes before site.Table is dereferenced.
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "cellAlign" ) );
				}
			}
		}

		public CellAlignmentTypes VAlign
		{
			get
			{
				return cellVAlign;
			}
			set
			{
				if( cellVAlign != value )
				{
					cellVAlign = value;
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "cellVAlign" ) );
				}
			}
		}

		public int ColSpan
		{
			get
			{
				return colSpan;
			}
			set
			{
				if( colSpan != value )
				{
					colSpan = value;
					if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "colSpan" ) );
				}
			}
		}

		public int RowSpan
		{
			get
			{
				return rowSpan;
			}
			set
			{
				if( rowSpan != value )
				{
					rowSpan = value;
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "rowSpan" ) );
				}
			}
		}

		public CellPadding Padding
		{
			get
			{
				return padding;
			}
			set
			{
				if( padding != value )
				{
					// The old padding is detached before the new one is attached, so only the
					// current padding forwards changes.
					if( padding != null )
						padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					padding = value;
					if( padding != null )
						padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "Padding" ) );
				}
			}
		}

		public bool NoWrap
		{
			get
			{
				return nowrap;
			}
			set
			{
				if( nowrap != value )
				{
					nowrap = value;
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "nowrap" ) );
				}
			}
		}

		public NumericUnit Width
		{
			get
			{
				return width;
			}
			set
			{
				if( width != value )
				{
					if( width != null )
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width = value;
					if( width != null )
						width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "Width" ) );
				}
			}
		}

		public NumericUnit Height
		{
			get
			{
				return height;
			}
			set
			{
				if( height != value )
				{
					if( height != null )
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height = value;
					if( height != null )
						height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "Height" ) );
				}
			}
		}

		public Border Border
		{
			get
			{
				// Creating the border on read means callers never see null, but from then on Save
				// and WriteXml record a border for this cell.
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}

				return border;
			}
			
			set
			{
				if( border != value )
				{
					if (this.border != null)
						this.border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					border = value;
					if (this.border != null)
						this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (!this.freezeEvents)
						if( this.PropertyChanged != null && site!= null && !this.site.Table.IsLayoutSuspended )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "Border" ) );
				}
			}
		}

		/// <summary>
		/// Gets or sets the font to be used in this cell.
		/// </summary>
		[DefaultValue(typeof(Font), "Arial")]
		[Category("Appearance")]
		public Font Font
		{
			get 
			{
				return this.font;
			}
			set
			{
				if(this.font != value)
				{
					this.font = value;
					if (!this.freezeEvents)
						if(this.PropertyChanged != null && this.site != null && !this.site.Table.IsLayoutSuspended)
							this.PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color of cell text in the table. 
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		[Category("Appearance")]
		public Color BackColor
		{
			get 
			{
				return this.backColor;
			}
			set
			{
				if(this.backColor != value)
				{
					this.backColor = value;
					if (!this.freezeEvents)
						if(this.PropertyChanged != null && this.site != null && !this.site.Table.IsLayoutSuspended)
							this.PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the color for displaying cell text within rows. 
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Black")]
		public Color ForeColor
		{
			get 
			{
				return this.foreColor;
			}
			set
			{
				if(this.foreColor != value)
				{
					this.foreColor = value;
					if (!this.freezeEvents)
						if(this.PropertyChanged != null && this.site != null && !this.site.Table.IsLayoutSuspended)
							this.PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		public TableCellAttributes()
		{
			// Width, height and padding forward changes from the start.
			this.width.PropertyChanged			+=new PropertyChangedEventHandler(OnPropertyChanged);
			this.height.PropertyChanged			+=new PropertyChangedEventHandler(OnPropertyChanged);
			this.padding.PropertyChanged		+=new PropertyChangedEventHandler(OnPropertyChanged);
			
			// The empty handler keeps PropertyChanged non-null, so the null test in each setter
			// passes before any real listener attaches; the site and layout checks still decide.
			this.PropertyChanged += new PropertyChangedEventHandler(OnDummyPropertyChanged);
		}

		/// <summary>
		/// Objects from ShallowClone only drop their references, because the shared width, height
		/// and padding are still subscribed to and used by the source. The border is never disposed
		/// here, only unsubscribed.
		/// </summary>
		protected override  void Dispose( bool disposing ) 
		{
			if( disposing )
			{
				if( this.width != null )
				{
					if (!this.shallowClone)
					{
						this.width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						this.width.Dispose();
					}
					this.width = null;
				}

				if( this.height != null )
				{
					if (!this.shallowClone)
					{
						this.height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						this.height.Dispose();
					}
					this.height = null;
				}
	
				if( this.padding != null )
				{
					if (!this.shallowClone)
					{
						this.padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						this.padding.Dispose();
					}
					this.padding = null;
				}

				if( this.border != null )
				{
					this.border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					this.border = null;
				}

				if (this.PropertyChanged != null)
					this.PropertyChanged -= new PropertyChangedEventHandler(OnDummyPropertyChanged);
			}
			base.Dispose( disposing );
		}

		public override string ToString()
		{
			StringBuilder log = new StringBuilder();
			log.AppendFormat("\t\t\t\tAlign: {0}\r\n", this.cellAlign );
			log.AppendFormat("\t\t\t\tVAlign: {0}\r\n", this.cellVAlign );
			log.AppendFormat("\t\t\t\tCol Span: {0}\r\n", this.colSpan );
			log.AppendFormat("\t\t\t\tRow Span: {0}\r\n", this.rowSpan );
			log.AppendFormat("\t\t\t\tCellPadding: {0}\r\n", this.padding.ToString() );
			log.AppendFormat("\t\t\t\tWidth: {0}\r\n", this.width.ToString() );
			log.AppendFormat("\t\t\t\tHeight: {0}\r\n", this.height.ToString() );
			// Tests the field rather than the property, so logging does not create a border.
			if( this.border != null )
				log.AppendFormat("\t\t\t\tBorder: {0}\r\n", this.border.ToString() );
			return log.ToString();
		}

		/// <summary>
		/// Each margin is divided by the DPI of its own axis: a left margin of 2 and a right margin
		/// of 1 at 96 DPI give 0.0208 and 0.0104, so borderWidthThickness is 0.03125. Reading
		/// Border creates an empty border if none is set.
		/// </summary>
		internal void calculateBorderThickness(float dpiX, float dpiY)
		{
			Border.BorderMargins borderMargins = Border.Margins;
			borderLeftThickness = borderMargins.Left/dpiX;
			borderRightThickness = borderMargins.Right/dpiX;
			borderTopThickness = borderMargins.Top/dpiY;
			borderBottomThickness = borderMargins.Bottom/dpiY;

			borderWidthThickness = borderLeftThickness + borderRightThickness;
			borderHeightThickness = borderTopThickness + borderBottomThickness;
		}

		/// <summary>
		/// The copy shares border, width, height, padding and font with this object. Because the
		/// fields are assigned directly, the copy's handler is not attached to the shared objects,
		/// and their changes still surface only through the source. The shallowClone flag tells
		/// Dispose not to dispose them.
		/// </summary>
		internal TableCellAttributes ShallowClone()
		{
			TableCellAttributes attr = new TableCellAttributes();
			if (this.border != null)
				attr.border = border;
			attr.colSpan = colSpan;
			attr.rowSpan = rowSpan;
			if (this.height != null)
			attr.height = height;
			if (this.width != null)
				attr.width = width;
			attr.cellAlign = cellAlign;
			attr.cellVAlign = cellVAlign;
			attr.nowrap = nowrap;
			if (this.padding != null)
				attr.padding = padding;
			attr.font = font;
			attr.backColor = backColor;
			attr.foreColor = foreColor;
			attr.shallowClone = true;
			return attr;
		}

		/// <summary>
		/// Copies the border, width, height, padding and font into new objects, and the alignment
		/// and nowrap values.
		/// </summary>
		internal TableCellAttributes Clone()
		{
			TableCellAttributes attr = new TableCellAttributes();
			if (this.border != null)
			{
				attr.border = new Border();
				// The new border must report to the copy, not to this object, so the copy's
				// handler is attached before CopyTo fills the border.
				attr.border.PropertyChanged += new PropertyChangedEventHandler(attr.OnPropertyChanged);
				this.border.CopyTo(attr.border);
			}
			attr.colSpan = colSpan;
			attr.rowSpan = rowSpan;
			
			// Height, Width and Padding go through the setters so the subscriptions move to the
			// new objects, and no event fires because the copy has no site yet.
			if (height != null)
				attr.Height = height.Clone();
			if (width != null)
				attr.Width = width.Clone();
			// Only name, size and style carry over; other Font settings take the constructor's
			// defaults.
			attr.font = new Font(this.font.Name, this.font.Size, this.Font.Style);
			attr.cellAlign = cellAlign;
			attr.cellVAlign = cellVAlign;
			attr.nowrap = nowrap;
			if (this.padding != null)
				attr.Padding = (CellPadding)this.padding.Clone();
			attr.backColor = this.backColor;
			attr.foreColor = this.foreColor;
			return attr;
		}

		#region Persistence
		/// <summary>
		/// Layout: two Int16 alignments, two Int32 spans, nowrap, width, height, padding, a bool
		/// saying whether a border follows, the border, the background and foreground colours as
		/// ARGB ints, then the font. Load reads in exactly this order.
		/// </summary>
		public void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write((Int16)cellAlign);
			writer.Write((Int16)cellVAlign);
			writer.Write(colSpan);
			writer.Write(rowSpan);
			writer.Write(nowrap);
			width.Save(writer, fileVersion);
			height.Save(writer, fileVersion);
			padding.Save(writer, fileVersion);
			if (this.border==null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				this.border.Write(writer, fileVersion);
			}
			// ToArgb keeps the alpha channel, so a transparent background reloads with alpha 0.
			writer.Write(this.backColor.ToArgb());
			writer.Write(this.foreColor.ToArgb());
			PersistFont.SaveFont(font, writer);
		}

		/// <summary>
		/// Fields are assigned directly, so loading raises no PropertyChanged of its own; only
		/// child objects may signal while they load.
		/// </summary>
		public void Load(BinaryReader reader, short fileVersion)
		{
			cellAlign = (CellAlignmentTypes) reader.ReadInt16();
			cellVAlign = (CellAlignmentTypes) reader.ReadInt16();
			colSpan = reader.ReadInt32();
			rowSpan = reader.ReadInt32();
			nowrap = reader.ReadBoolean();
			width.Load(reader, fileVersion);
			height.Load(reader, fileVersion);
			padding.Load(reader, fileVersion);
			// A false flag leaves any existing border in place.
			if (reader.ReadBoolean())
			{
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				this.Border.Read(reader, fileVersion);
			}

			this.backColor = Color.FromArgb(reader.ReadInt32());
			this.foreColor = Color.FromArgb(reader.ReadInt32());
			this.font = PersistFont.ReadFont(reader);
		}

		/// <summary>
		/// Spans and flags become attributes on cellNode, width and height use the prefixes width
		/// and height, and BorderNull records whether a border follows.
		/// </summary>
		internal bool WriteXml(XmlElement cellNode)
		{
			XmlUtility.WriteI4Attr(cellNode, "cellAlign", (int)cellAlign);
			XmlUtility.WriteI4Attr(cellNode, "cellVAlign", (int)cellVAlign);
			XmlUtility.WriteI4Attr(cellNode, "colSpan", colSpan);
			XmlUtility.WriteI4Attr(cellNode, "rowSpan", rowSpan);
			XmlUtility.WriteBoolAttr(cellNode, "nowrap", nowrap);
			width.WriteXml("width", cellNode);
			height.WriteXml("height", cellNode);
			padding.WriteXml(cellNode);
			if (this.border==null)
				XmlUtility.WriteBoolAttr(cellNode, "BorderNull", true);
			else
			{
				XmlUtility.WriteBoolAttr(cellNode, "BorderNull", false);
				this.Border.WriteXml(cellNode);
			}

			// Transparent and empty colours are left out, and ReadXml turns a missing BackColor
			// into Transparent and a missing ForeColor into Black.
			if (this.backColor != Color.Transparent && backColor != Color.Empty)
				XmlUtility.WriteColorAttr2(cellNode, "BackColor", this.backColor);
			if (this.foreColor != Color.Transparent && foreColor != Color.Empty)
				XmlUtility.WriteColorAttr2(cellNode, "ForeColor", this.foreColor);
			if (this.font != null)
				XmlUtility.WriteFontAttr(cellNode, this.font);
			return true;
		}

		internal bool ReadXml(XmlNode cellNode)
		{
			// One scratch integer serves both alignment attributes and is reset to 0 before the
			// colours are read.
			int i = 0;
			XmlUtility.ReadInt32(cellNode, "cellAlign", ref i); cellAlign = (CellAlignmentTypes)i;
			XmlUtility.ReadInt32(cellNode, "cellVAlign", ref i); cellVAlign = (CellAlignmentTypes)i;
			XmlUtility.ReadInt32(cellNode, "colSpan", ref colSpan);
			XmlUtility.ReadInt32(cellNode, "rowSpan", ref rowSpan);
			XmlUtility.ReadBool(cellNode, "nowrap", ref nowrap);
			width.ReadXml("width", cellNode);
			height.ReadXml("height", cellNode);
			padding.ReadXml(cellNode);
			bool isnull=false;
			XmlUtility.ReadBool(cellNode, "BorderNull", ref isnull);
			// When BorderNull is false, a border is created if needed and then read; when it is
			// true, any existing border is kept.
			if(!isnull)
			{
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				this.border.ReadXml(cellNode);
			}

			i = 0;
			// Each colour follows ReadInt32's return value, and when no value is reported it falls
			// back to the same default as the field initialiser.
			if (XmlUtility.ReadInt32(cellNode, "BackColor", ref i)) backColor = Color.FromArgb(i);
			else backColor = Color.Transparent;
			if (XmlUtility.ReadInt32(cellNode, "ForeColor", ref i)) foreColor = Color.FromArgb(i);
			else foreColor = Color.Black;
			// Falls back to Arial 10, the font the field starts with.
			if (!XmlUtility.ReadFont(cellNode, ref font)) font = new Font("Arial", 10);

			return true;
		}

		#endregion
		/// <summary>
		/// Re-raises with this as sender, so listeners see the cell's attributes rather than the
		/// child; unlike the setters, it ignores freezeEvents and the site check.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}	
		
		/// <summary>
		/// Does nothing; it is attached in the constructor and removed in Dispose.
		/// </summary>
		private void OnDummyPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		
		}
	}

	/// <summary>
	/// Orders cells by StartingRow, ascending, for sorting routines that take an IComparer.
	/// </summary>
	internal class CompareRowCells : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			// The sign of the difference decides the order: rows 2 and 5 give -3, placing x first.
			// An argument that is not an IInternalTableCell throws InvalidCastException.
			return (((IInternalTableCell)x).StartingRow - ((IInternalTableCell)y).StartingRow);
		}

		#endregion
	}
}
