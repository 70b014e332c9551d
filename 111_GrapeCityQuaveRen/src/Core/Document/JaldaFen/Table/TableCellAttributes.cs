/*
 * Holds the display attributes of one table cell (alignment, spans, wrapping, size, padding,
 * border, font and colors) and reports changes through the PropertyChanged delegate. A setter
 * raises the delegate only when the value differs and an attached Site's table is not suspending
 * layout, and most setters also stay silent while freezeEvents is set. Changes inside the nested
 * width, height, padding and border objects are forwarded with this object as sender. The same
 * state is written and read as binary or as XML attributes. It can be copied deeply with Clone or
 * by reference with ShallowClone, whose shared width, height and padding Dispose then leaves
 * undisposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using System.Text;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{

    /// <summary>
    /// A group of attributes for the table cell.
    /// </summary>
    [ToolboxItem(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class TableCellAttributes : Component
	{
		#region constructors

		/// <summary>
		/// Initializes a new instance of the TableCellAttributes class.
		/// </summary>
		public TableCellAttributes()
		{
			// Subscribes to the instances created by the field initializers; the property setters
			// move this subscription whenever an instance is replaced.
			width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            // Attaching a no-op handler makes PropertyChanged non-null from construction; the
            // setters still need a Site before they raise it, and Dispose removes this handler.
            PropertyChanged += new PropertyChangedEventHandler(this.OnDummyPropertyChanged);
		}
		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (width != null)
				{
					// A shallow clone shares width with its source, so only the owning object
					// unsubscribes and disposes it; the clone just drops its reference.
					if (!shallowClone)
					{
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						width.Dispose();
					}
					width = null;
				}
				if (height != null)
				{
					// Same sharing rule as width: a shallow clone only drops its reference.
					if (!shallowClone)
					{
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						height.Dispose();
					}
					height = null;
				}
				if (padding != null)
				{
					// Same sharing rule as width: a shallow clone only drops its reference.
					if (!shallowClone)
					{
						padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						padding.Dispose();
					}
					padding = null;
				}
				if (border != null) 
				{
					// The border is only detached from this object's handler, not disposed.
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					border = null;
				}
                // Removes the no-op handler added in the constructor.
                if (PropertyChanged != null)
                    PropertyChanged -= new PropertyChangedEventHandler(OnDummyPropertyChanged);
			}
			base.Dispose (disposing);
		}
		#endregion constructors

		#region attributes
		/// <summary>
		/// Prints out the attributes to a string.
		/// </summary>
		/// <returns>A string containing the attributes.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("\t\t\t\tAlign: {0}\r\n", cellAlign);
			sb.AppendFormat("\t\t\t\tVAlign: {0}\r\n", cellVAlign);
			sb.AppendFormat("\t\t\t\tCol Span: {0}\r\n", colSpan);
			sb.AppendFormat("\t\t\t\tRow Span: {0}\r\n", rowSpan);
			sb.AppendFormat("\t\t\t\tCellPadding: {0}\r\n", padding.ToString());
			sb.AppendFormat("\t\t\t\tWidth: {0}\r\n", width.ToString());
			sb.AppendFormat("\t\t\t\tHeight: {0}\r\n", height.ToString());
			// Reads the field rather than the Border property, so printing does not create a
			// border.
			if (border != null)
				sb.AppendFormat("\t\t\t\tBorder: {0}\r\n", border.ToString());

			return sb.ToString();
		}
		#endregion attributes

        #region Attributes
        /// <summary>
        /// When true, the setters store the new value without raising PropertyChanged; the ColSpan
        /// setter is the one that does not check it.
        /// </summary>
        internal bool freezeEvents = false;
        /// <summary>
        /// Per-side border widths filled in by calculateBorderThickness; they stay 0 until it is
        /// called.
        /// </summary>
        internal float borderLeftThickness = 0f;
        internal float borderRightThickness = 0f;
        internal float borderTopThickness = 0f;
        internal float borderBottomThickness = 0f;
        /// <summary>
        /// Left plus right and top plus bottom, set in the same call as the per-side values.
        /// </summary>
        internal float borderWidthThickness = 0;
        internal float borderHeightThickness = 0;
        /// <summary>
        /// Divides the border margins at the given page scale by the DPI, using dpiX for the left
        /// and right sides and dpiY for the top and bottom. For example, left and right margins of
        /// 2 and 4 at dpiX 96 give 0.0208 and 0.0417, so borderWidthThickness is 0.0625. It reads
        /// Border through the property, so calling this creates an empty border if none existed.
        /// </summary>
        internal void calculateBorderThickness(float pageScale, float dpiX, float dpiY)
        {
            var margins = this.Border.GetMargins(pageScale);
            borderLeftThickness = margins.Left / dpiX;
            borderRightThickness = margins.Right / dpiX;
            borderTopThickness = margins.Top / dpiY;
            borderBottomThickness = margins.Bottom / dpiY;
            borderWidthThickness = borderLeftThickness + borderRightThickness;
            borderHeightThickness = borderTopThickness + borderBottomThickness;
        }

        /// <summary>
        /// While this is null, the setters still store values but never raise PropertyChanged.
        /// </summary>
        internal TableSite Site
        {
            get;
            set;
        }
        /// <summary>
        /// Listeners receive field-style names for some properties ("cellAlign", "cellVAlign",
        /// "colSpan", "rowSpan", "nowrap") and property names for others ("Padding", "Width",
        /// "Font"), so name checks must match these exact strings.
        /// </summary>
        internal PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Horizontal alignment for the table cell.
        /// </summary>
        CellAlignmentTypes cellAlign;
        /// <summary>
        /// Horizontal alignment for the table cell.
        /// </summary>
        public CellAlignmentTypes Align
        {
            get { return cellAlign; }
            set
            {
                if (cellAlign != value)
                {
                    cellAlign = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            // Both a Site and a table that is not suspending layout are needed;
                            // otherwise the new value is kept without notice.
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("cellAlign"));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Vertical alignment for the table cell.
        /// </summary>
        CellAlignmentTypes cellVAlign;
        /// <summary>
        /// Vertical alignment for the table cell.
        /// </summary>
        public CellAlignmentTypes VAlign
        {
            get { return cellVAlign; }
            set
            {
                if (cellVAlign != value)
                {
                    cellVAlign = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("cellVAlign"));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Defaults to 1, a single column; rowSpan below starts the same way.
        /// </summary>
        private int colSpan = 1;	// the column span for the table cell
        /// <summary>
        /// Gets or sets the column span of the table cell.
        /// </summary>
        public int ColSpan
        {
            get { return colSpan; }
            set
            {
                if (colSpan != value)
                {
                    colSpan = value;
                    if (PropertyChanged != null)
                    {
                        if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                            PropertyChanged(this, new PropertyChangedEventArgs("colSpan"));
                    }
                }
            }
        }

        private int rowSpan = 1;	// The row span for the table cell
        /// <summary>
        /// Gets or sets the row span of the table cell.
        /// </summary>
        public int RowSpan
        {
            get { return rowSpan; }
            set
            {
                if (rowSpan != value)
                {
                    rowSpan = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("rowSpan"));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Owned by this object unless it is a shallow clone, in which case the source's instance
        /// is shared.
        /// </summary>
        CellPadding padding = new CellPadding();	// padding insode the cell.
        /// <summary>
        /// Specifies the padding of the table cell.
        /// </summary>
        public CellPadding Padding
        {
            get { return padding; }
            set
            {
                if (padding != value)
                {
                    // The subscription is removed from the old padding before the new one is
                    // subscribed, so changes in the discarded instance no longer reach this
                    // object's listeners.
                    if (padding != null)
                        padding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    padding = value;
                    if (padding != null)
                        padding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("Padding"));
                        }
                    }
                }
            }
        }

        bool nowrap;	// nowrap
        /// <summary>
        /// Gets or sets whether the table cell wraps.
        /// </summary>
        public bool NoWrap
        {
            get { return nowrap; }
            set
            {
                if (nowrap != value)
                {
                    nowrap = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("nowrap"));
                        }
                    }
                }
            }
        }

        NumericUnit width = new NumericUnit(); // Suggested width for the table cell.
        /// <summary>
        /// Gets or sets the width of the table cell.
        /// </summary>
        public NumericUnit Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    // Same subscription move as Padding, applied to the width instance.
                    if (width != null)
                        width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    width = value;
                    if (width != null)
                        width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("Width"));
                        }
                    }
                }
            }
        }

        NumericUnit height = new NumericUnit(); // Suggested height for the table cell.
        /// <summary>
        /// Gets or sets the height of the table cell.
        /// </summary>
        public NumericUnit Height
        {
            get { return height; }
            set
            {
                if (height != value)
                {
                    // Same subscription move as Padding, applied to the height instance.
                    if (height != null)
                        height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    height = value;
                    if (height != null)
                        height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("Height"));
                        }
                    }
                }
            }
        }
        Border border;   // The cell border
        /// <summary>
        /// Specifies the border of the table cell.
        /// </summary>
        public Border Border
        {
            get
            {
                // Reading Border creates and subscribes a border on first use. Save, WriteXml,
                // ToString and Dispose check the field instead, to tell whether a border ever
                // existed.
                if (border == null)
                {
                    border = new Border();
                    border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }
                return border;
            }
            set
            {
                if (border != value)
                {
                    if (border != null)
                        border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    border = value;
                    if (border != null)
                        border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("Border"));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Default Arial 10, the same fallback ReadXml uses when it cannot read a font attribute.
        /// </summary>
        Font font = new Font("Arial", 10f);  // Font for the table cell.
        /// <summary>
        /// Specifies the font of the table cell.
        /// </summary>
        [DefaultValue(typeof(Font), "Arial")]
        [Category("Appearance")]
        public Font Font
        {
            get { return font; }
            set
            {
                if (font != value)
                {
                    font = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("Font"));
                        }
                    }
                }
            }
        }

        #region Colors
        /// <summary>
        /// ReadXml also restores Transparent when no BackColor attribute is read.
        /// </summary>
        private Color backColor = Color.Transparent;
        /// <summary>
        /// Specifies the background color of the table cell.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Category("Appearance")]
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                if (backColor != value)
                {
                    backColor = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Black is also ReadXml's fallback when no ForeColor attribute is read.
        /// </summary>
        private Color foreColor = Color.Black;
        /// <summary>
        /// Specifies the foreground color of the table cell.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Category("Appearance")]
        public Color ForeColor
        {
            get { return foreColor; }
            set
            {
                if (foreColor != value)
                {
                    foreColor = value;
                    if (!freezeEvents)
                    {
                        if (PropertyChanged != null)
                        {
                            if (this.Site != null && !this.Site.Table.IsLayoutSuspended)
                                PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
                        }
                    }
                }
            }
        }
        #endregion Colors

        /// <summary>
        /// Gets the border height.
        /// </summary>
        public float BorderBottomThickness
        {
            // Returns the value cached by the last calculateBorderThickness call, or 0 before any
            // call.
            get { return this.borderBottomThickness; }
        }

        #endregion Attributes
        #region Clone/Save/Load

        /// <summary>
        /// The copy does not subscribe to the shared objects, so their changes are forwarded only
        /// by this source. Site is not copied, so the copy raises no PropertyChanged until a Site
        /// is assigned.
        /// </summary>
        internal TableCellAttributes ShallowClone()
        {
            TableCellAttributes attrs = new TableCellAttributes();

            // Border, width, height, padding and font are shared with the source, so changes to
            // them on either object show in both.
            if (border != null)
                attrs.border = border;

            attrs.colSpan = colSpan;
            attrs.rowSpan = rowSpan;
            if (height != null)
                attrs.height = height;
            if (width != null)
                attrs.width = width;
            attrs.cellAlign = cellAlign;
            attrs.cellVAlign = cellVAlign;
            attrs.nowrap = nowrap;
            if (padding != null)
                attrs.padding = padding;
            attrs.font = font;
            attrs.backColor = backColor;
            attrs.foreColor = foreColor;
            // Tells Dispose on the copy to leave the shared width, height and padding undisposed
            // and still subscribed to the source.
            attrs.shallowClone = true;

            return attrs;
        }
        /// <summary>
        /// Deep copy of border, sizes, padding and font; alignment and wrapping are copied too.
        /// </summary>
        internal TableCellAttributes Clone()
        {
            // Starts from fresh defaults. Site is not copied, so the property setters used below
            // raise no PropertyChanged on the new object, and shallowClone stays false so its
            // Dispose releases its own instances.
            TableCellAttributes attrs = new TableCellAttributes();

            if (border != null)
            {
                // The copy gets its own border, wired to the copy's handler, before the values are
                // copied into it.
                attrs.border = new Border();
                attrs.border.PropertyChanged += new PropertyChangedEventHandler(attrs.OnPropertyChanged);
                border.CopyTo(attrs.border);
            }

            attrs.colSpan = colSpan;
            attrs.rowSpan = rowSpan;
            // Going through the Height and Width setters moves the copy's subscription from its
            // constructor-made instances to the cloned ones.
            if (height != null)
                attrs.Height = height.Clone();
            if (width != null)
                attrs.Width = width.Clone();
            // Rebuilds the font from OriginalFontName when it is set, otherwise from Name, with
            // the same size and style, so the copy does not hold this object's Font instance.
            attrs.font = new Font(string.IsNullOrEmpty(font.OriginalFontName) ? font.Name : font.OriginalFontName, font.Size, this.Font.Style);
            attrs.cellAlign = cellAlign;
            attrs.cellVAlign = cellVAlign;
            attrs.nowrap = nowrap;
            // Set through the Padding setter for the same subscription move as Height and Width.
            if (padding != null)
                attrs.Padding = (CellPadding)padding.Clone();
            attrs.backColor = this.backColor;
            attrs.foreColor = this.foreColor;

            return attrs;
        }
        /// <summary>
        /// Writes the object to the BinaryWriter.
        /// </summary>
        /// <param name="writer">The BinaryWriter to write the object.</param>
        public void Save(BinaryWriter writer, short fileVersion)
        {
            // This field order is the binary layout, and Load reads exactly the same sequence, so
            // any new field must be added to both at the same position. Alignments are written as
            // 16-bit values and spans as 32-bit values.
            writer.Write((short)cellAlign);
            writer.Write((short)cellVAlign);
            writer.Write(colSpan);
            writer.Write(rowSpan);
            writer.Write(nowrap);
            width.Save(writer);
            height.Save(writer);
            padding.Save(writer, fileVersion);
            // A boolean flag before the border data tells Load whether border bytes follow.
            if (border == null)
            {
                writer.Write(false);
            }
            else
            {
                writer.Write(true);
                border.Write(writer, fileVersion);
            }
            // Colors are stored as 32-bit ARGB values and rebuilt with Color.FromArgb on load.
            writer.Write(backColor.ToArgb());
            writer.Write(foreColor.ToArgb());
            // The font comes last in the layout and is read back by FontSerializer.LoadFont.
            FontSerializer.SaveFont(font, writer);
        }
        /// <summary>
        /// Reads the table cell attributes from the BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader to read from.</param>
        public void Load(BinaryReader reader, short fileVersion)
        {
            // Fields are assigned directly, so loading raises no PropertyChanged whatever the Site
            // or freezeEvents state.
            cellAlign = (CellAlignmentTypes)reader.ReadInt16();
            cellVAlign = (CellAlignmentTypes)reader.ReadInt16();
            colSpan = reader.ReadInt32();
            rowSpan = reader.ReadInt32();
            nowrap = reader.ReadBoolean();
            width.Load(reader);
            height.Load(reader);
            padding.Load(reader, fileVersion);
            // When the flag is set, a missing border is created and subscribed before it is read;
            // when the flag is clear, any existing border is left as it was.
            if (reader.ReadBoolean())
            {
                if (border == null)
                {
                    border = new Border();
                    border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }
                Border.Read(reader, fileVersion);
            }
            backColor = Color.FromArgb(reader.ReadInt32());
            foreColor = Color.FromArgb(reader.ReadInt32());
            font = FontSerializer.LoadFont(reader);
        }

        internal bool WriteXml(XmlElement cellNode)
        {
            // Enum values are written as integers. The nested width, height, padding and border
            // add their own attributes to this same cell node.
            XmlAttributeHelper.WriteIntAttr(cellNode, "cellAlign", (int)cellAlign);
            XmlAttributeHelper.WriteIntAttr(cellNode, "cellVAlign", (int)cellVAlign);
            XmlAttributeHelper.WriteIntAttr(cellNode, "colSpan", colSpan);
            XmlAttributeHelper.WriteIntAttr(cellNode, "rowSpan", rowSpan);

            XmlAttributeHelper.WriteBoolAttr(cellNode, "nowrap", nowrap);
            width.WriteXml("width", cellNode);
            height.WriteXml("height", cellNode);
            padding.WriteXml(cellNode);
            // BorderNull records whether a border exists, so ReadXml knows whether to read border
            // attributes.
            if (border == null)
            {
                XmlAttributeHelper.WriteBoolAttr(cellNode, "BorderNull", true);
            }
            else
            {
                XmlAttributeHelper.WriteBoolAttr(cellNode, "BorderNull", false);
                Border.WriteXml(cellNode);
            }
            // Transparent and Empty back colors are omitted; ReadXml turns a missing BackColor
            // into Transparent.
            if (backColor != Color.Transparent && backColor != Color.Empty)
                XmlAttributeHelper.WriteColorAttr2(cellNode, "BackColor", backColor);
            if (foreColor != Color.Transparent && foreColor != Color.Empty)
                XmlAttributeHelper.WriteColorAttr2(cellNode, "ForeColor", foreColor);
            // The font attribute is written only when a font is set.
            if (font != null)
                XmlAttributeHelper.WriteFontAttr(cellNode, font);
            return true;
        }
        /// <summary>
        /// Reads the table cell attributes from the XML node.
        /// </summary>
        /// <param name="cellNode">The XML node to read from.</param>
        internal bool ReadXml(XmlNode cellNode)
        {
            // The alignment enums are read through an int and then cast.
            int cellAlignInt = 0;
            XmlAttributeHelper.ReadInt32(cellNode, "cellAlign", ref cellAlignInt);
            cellAlign = (CellAlignmentTypes)cellAlignInt;
            XmlAttributeHelper.ReadInt32(cellNode, "cellVAlign", ref cellAlignInt);
            cellVAlign = (CellAlignmentTypes)cellAlignInt;

            // The spans and the wrap flag are read by ref straight into their fields, bypassing
            // the setters and their events.
            XmlAttributeHelper.ReadInt32(cellNode, "colSpan", ref colSpan);
            XmlAttributeHelper.ReadInt32(cellNode, "rowSpan", ref rowSpan);
            XmlAttributeHelper.ReadBool(cellNode, "nowrap", ref nowrap);
            width.ReadXml("width", cellNode);
            height.ReadXml("height", cellNode);
            padding.ReadXml(cellNode);
            bool bNull = false;
            XmlAttributeHelper.ReadBool(cellNode, "BorderNull", ref bNull);
            // As in Load, a missing border is created and subscribed before its attributes are
            // read.
            if (!bNull)
            {
                if (border == null)
                {
                    border = new Border();
                    border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                }
                border.ReadXml(cellNode);
            }
            int color = 0;
            // ReadInt32's result tells whether the attribute was read; when it was not, each color
            // falls back to its field default.
            if (XmlAttributeHelper.ReadInt32(cellNode, "BackColor", ref color))
            {
                backColor = Color.FromArgb(color);
            }
            else
            {
                backColor = Color.Transparent;
            }
            if (XmlAttributeHelper.ReadInt32(cellNode, "ForeColor", ref color))
            {
                foreColor = Color.FromArgb(color);
            }
            else
            {
                foreColor = Color.Black;
            }
            // If no font can be read, the font is reset to Arial 10, the same as the field
            // initializer.
            if (!XmlAttributeHelper.ReadFont(cellNode, ref font))
            {
                font = new Font("Arial", 10f);
            }
            return true;
        }
        #endregion Clone/Save/Load
        /// <summary>
        /// Forwards changes from the nested width, height, padding and border with this object as
        /// sender and the nested property name. Unlike the setters, it does not check Site,
        /// freezeEvents or layout suspension.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// Does nothing; its only effect is to keep PropertyChanged non-null while it is attached.
        /// </summary>
        private void OnDummyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// True only on copies made by ShallowClone; the constructor and Clone leave it false.
        /// </summary>
        bool shallowClone = false;
    }
}
