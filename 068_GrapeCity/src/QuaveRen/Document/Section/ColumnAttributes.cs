/*
 * Stores one column's width, border, background and foreground colours, and font. When Column has
 * bound it to a table, the colour and font setters copy the new value to every cell of the
 * matching layout column before raising PropertyChanged. Border changes are relayed through this
 * object's own PropertyChanged. Width and Border are created on first read. Save/Load and
 * WriteXml/ReadXml define the persisted form, and each pair must keep the same field order.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents the set of attributes used for the formatting of columns.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ColumnAttributes : IDisposable
	{
		/// <summary>
		/// Both are set by Column. If either is null, the colour and font setters only store the
		/// value and notify, with no cell updates.
		/// </summary>
		internal BaseTable table;
		internal Column column;
		private System.Drawing.Color backColor = System.Drawing.Color.Transparent;
		private System.Drawing.Color foreColor = System.Drawing.Color.Black;
		private System.Drawing.Font font = new System.Drawing.Font("Arial", 10f);
		private NumericUnit width;
		internal event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private Border border;
		protected bool disposed = false;

		/// <summary>
		/// Runs only once for an explicit dispose. It disposes the width and detaches from the
		/// border's events. The border object itself is only dropped, not disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			if (disposed)
				return;
			if (width != null)
			{
				width.Dispose();
				width = null;
			}
			if (border != null)
			{
				border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				border = null;
			}
			disposed = true;
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The horizontal width of an object expressed in the current unit of measurement.
		/// </summary>
		[Category("Layout")]
		public NumericUnit Width
		{
			get
			{
				// Never returns null, even after Dispose, because a missing width is recreated on
				// read.
				if (width == null)
				{
					width = new NumericUnit();
				}
				return width;
			}
			set
			{
				// Assigning a value equal to the current one raises no Width notification.
				if (width != value)
				{
					width = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		/// <summary>
		/// Sets the type of border for the object.
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get
			{
				// Reading the property creates and subscribes a border. Save and WriteXml test the
				// field, so once Border has been read they persist a border even if nothing was
				// changed on it.
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return border;
			}
			set
			{
				// The old border is unhooked before replacement so it stops forwarding events.
				// Null is accepted, and the Border notification is raised on every assignment.
				if (border != null)
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				this.border = value;
				if (border != null)
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Border"));
			}
		}

		/// <summary>
		/// The background color of the object.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				if (this.backColor != value)
				{
					this.backColor = value;
					Column column = this.column;
					if (column != null && table != null)
					{
						// The change is pushed to the cells of the layout column at the same
						// index. That only happens when the column is in the table and has a
						// layout column. For example, with 4 layout columns, indices 0 to 3 are
						// updated.
						int colIdx = table.Columns.IndexOf(column);
						// IndexOf returns -1 once the column has left the table. The index must
						// also be within LayoutColumns, or no cells are touched.
						if (colIdx != -1 && colIdx < table.LayoutColumns.Count)
						{
							fcb l = table.LayoutColumns[colIdx];
							int count = l.Count;
							for (int i = 0; i < count; ++i)
								(l[i] as ITableCell).Attributes.BackColor = this.backColor;
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		/// <summary>
		/// The foreground color of the object.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(System.Drawing.Color), "Black")]
		public System.Drawing.Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				if (this.foreColor != value)
				{
					this.foreColor = value;
					Column column = this.column;
					if (column != null && table != null)
					{
						// This follows the same index rule as BackColor: the column must be
						// present and its index must be below LayoutColumns.Count.
						int colIdx = table.Columns.IndexOf(column);
						if (colIdx != -1 && colIdx < table.LayoutColumns.Count)
						{
							fcb l = table.LayoutColumns[colIdx];
							int count = l.Count;
							for (int i = 0; i < count; ++i)
								(l[i] as ITableCell).Attributes.ForeColor = this.foreColor;
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		/// <summary>
		/// The font used to display an object's text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(System.Drawing.Font), "Arial")]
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
					Column column = this.column;
					if (column != null && table != null)
					{
						// Same membership and index rule as for BackColor and ForeColor.
						int colIdx = table.Columns.IndexOf(column);
						if (colIdx != -1 && colIdx < table.LayoutColumns.Count)
						{
							fcb l = table.LayoutColumns[colIdx];
							int count = l.Count;
							for (int i = 0; i < count; ++i)
								(l[i] as ITableCell).Attributes.Font = this.font;
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
			}
		}

		/// <summary>
		/// Binary order: width, then a bool border flag followed by the border when true, then
		/// background ARGB, foreground ARGB and the font. Load reads the fields in exactly this
		/// order.
		/// </summary>
		internal void Save(System.IO.BinaryWriter writer, short fileVersion)
		{
			Width.Save(writer, fileVersion);
			if (border != null)
			{
				writer.Write(true);
				border.Write(writer, 4);
			}
			else
				writer.Write(false);
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			fch.SaveFont(font, writer);
		}

		internal void Load(System.IO.BinaryReader reader, short fileVersion)
		{
			Width.Load(reader, fileVersion);
			// When the flag is false, any border already on this object is kept unchanged.
			if (reader.ReadBoolean())
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.Read(reader, 4);
			}
			// Colours come back through FromArgb as plain ARGB values rather than named colours.
			backColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			foreColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			font = fch.ReadFont(reader);
		}

		internal bool WriteXml(System.Xml.XmlElement collNode)
		{
			// The BorderNull attribute tells ReadXml whether border data follows. Colours equal to
			// Transparent or Empty are left out, and the font is written only when it is non-null.
			Width.WriteXml("width", collNode);
			if (border != null)
			{
				faw.WriteBoolAttr(collNode, "BorderNull", false);
				Border.WriteXml(collNode);
			}
			else
				faw.WriteBoolAttr(collNode, "BorderNull", true);
			if (backColor != System.Drawing.Color.Transparent && backColor != System.Drawing.Color.Empty)
				faw.WriteColorAttr2(collNode, "BackColor", backColor);
			if (foreColor != System.Drawing.Color.Transparent && foreColor != System.Drawing.Color.Empty)
				faw.WriteColorAttr2(collNode, "ForeColor", foreColor);
			if (font != null)
				faw.WriteFontAttr(collNode, font);
			return true;
		}

		internal bool ReadXml(System.Xml.XmlNode collNode)
		{
			Width.ReadXml("width", collNode);
			// Starts as true, so a node without a BorderNull attribute reads no border. An
			// existing border is not cleared either way.
			bool isNull = true;
			faw.ReadBool(collNode, "BorderNull", ref isNull);
			if (!isNull)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.ReadXml(collNode);
			}
			// A missing colour attribute resets to the default rather than keeping the current
			// value. A node without BackColor yields Transparent, and one without ForeColor yields
			// Black.
			int color = 0;
			if (faw.ReadInt32(collNode, "BackColor", ref color))
				backColor = System.Drawing.Color.FromArgb(color);
			else
				backColor = System.Drawing.Color.Transparent;
			if (faw.ReadInt32(collNode, "ForeColor", ref color))
				foreColor = System.Drawing.Color.FromArgb(color);
			else
				foreColor = System.Drawing.Color.Black;
			if (!faw.ReadFont(collNode, ref font))
			{
				// If no font can be read, this falls back to Arial 10, the same font a new
				// instance starts with.
				font = new System.Drawing.Font("Arial", 10f);
			}
			return true;
		}

		internal ColumnAttributes ShallowClone()
		{
			// The copy shares the border and width objects by reference. Its colours and font keep
			// their construction defaults, and its column and table fields stay unset.
			ColumnAttributes attributes = new ColumnAttributes();
			if (border != null)
				attributes.border = border;
			attributes.width = width;
			return attributes;
		}

		/// <summary>
		/// Only the border and width are deep-copied. The colours and font are copied as they
		/// are.
		/// </summary>
		internal ColumnAttributes Clone()
		{
			ColumnAttributes attributes = new ColumnAttributes();
			if (border != null)
				border.CopyTo(attributes.Border);
			if (this.width != null)
				attributes.width = this.width.Clone();
			attributes.backColor = this.backColor;
			attributes.foreColor = this.foreColor;
			attributes.font = this.font;
			return attributes;
		}

		/// <summary>
		/// Forwards border notifications, so listeners see this attributes object as the sender
		/// rather than the border.
		/// </summary>
		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
	}
}
