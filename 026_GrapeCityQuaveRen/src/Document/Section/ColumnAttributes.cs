/*
 * Holds the style of one table column (width, border, colors and font) and keeps the column's
 * layout cells in step with it. The color and font setters find the column's position in
 * table.Columns, write the new value into every cell of the layout column at that same position,
 * then raise PropertyChanged. Border changes are forwarded through the same event. Both column and
 * table must be set for the push to cells to happen. Save/Load and WriteXml/ReadXml must read
 * fields in the order they write them.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using DataDynamics.Utility;
	using System.Xml;
	using System.IO;

	/// <summary>
	/// Summary description for ColumnAttributes.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class ColumnAttributes : IDisposable
	{
		#region fields
		private System.Drawing.Color backColor = Color.Transparent;
		private System.Drawing.Color foreColor = Color.Black;
		private System.Drawing.Font font = new Font("Arial", 10);
		#endregion

		#region internal methods
		/// <summary>
		/// Used with column to locate the layout column to restyle; while either is null, the
		/// setters only store the value and raise the event.
		/// </summary>
		internal BaseTable table;
		internal Column column;
		/// <summary>
		/// Raised with this instance as sender, both for its own setters and for forwarded border
		/// changes.
		/// </summary>
		internal event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region private Members
		/// <summary>
		/// Null until it is first read through Width; Clone copies it only when it exists.
		/// </summary>
		private NumericUnit width;
		private Border border;
		#endregion

		#region constructor
		public ColumnAttributes()
		{
		}
		#endregion

		#region Disposal
		protected bool disposed;

		/// <summary>
		/// Width is disposed, but the border is only unsubscribed and released; the flag turns
		/// later calls into no-ops.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
				if(!disposed)
				{
					if(width != null)
				{
					width.Dispose();
					width = null;
				}
					if(border != null)
					{
						border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						border = null;
					}
					disposed = true;
				}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Width of the table column. The width is of type NumberUnit and also contains the units.	
		/// </summary>
		[Category("Layout")]
		public NumericUnit Width
		{ 
			get 
			{
				// Created on first read, so Save and WriteXml, which go through this getter,
				// always have a width to write.
				if (width == null)
					width = new NumericUnit();

				return width;
			}
			set
			{
				// Reference comparison: assigning the same NumericUnit again raises no event,
				// while a different object with equal values does.
				if ((object)width != (object)value)
				{
					width = value;
					if (this.PropertyChanged!=null) this.PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		/// <summary>
		/// Create a border around the table columns
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get 
			{
				// A lazily created border is subscribed here so its changes reach PropertyChanged.
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return border;
			}
			set
			{
				// Unhooks the old border before replacing it so it stops forwarding events; this
				// setter raises the event even when the same border is assigned again.
				if (border != null)
				{
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				}

				border = value;

				if (border != null)
				{
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				if (this.PropertyChanged!=null) this.PropertyChanged(this, new PropertyChangedEventArgs("Border"));
			}
		}


		/// <summary>
		/// BackColor of the column.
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
					// 14-Nov-2006, 2.0 Dynamic Cell Formatting.
					if (column != null && table != null)
					{
						// The column index is reused as the layout column index, so table.Columns
						// and table.LayoutColumns must share ordering. Example: a column at index
						// 2 with three layout columns restyles every cell of LayoutColumns[2];
						// with only two layout columns no cell changes, but the event is still
						// raised.
						int index = this.table.Columns.IndexOf(column);
						// Covers every layout column, the last one included.
						if (index != -1 && index < this.table.LayoutColumns.Count)
						{
							LayoutColumn lc = this.table.LayoutColumns[index];
							int count = lc.Count;
							for (int i = 0; i < count; i++)
							{
								((ITableCell)lc[i]).Attributes.BackColor = backColor;
							}
						}
					}
					if (this.PropertyChanged!=null) this.PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		/// <summary>
		/// ForeColor of the column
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

					// 14-Nov-2006, 2.0 Dynamic Cell Formatting.
					if (column != null && table != null)
					{
						int index = this.table.Columns.IndexOf(column);
						if (index != -1 && index < this.table.LayoutColumns.Count)
						{
							LayoutColumn lc = this.table.LayoutColumns[index];
							int count = lc.Count;
							for (int i = 0; i < count; i++)
							{
								((ITableCell)lc[i]).Attributes.ForeColor = foreColor;
							}
						}
					}
					if (this.PropertyChanged!=null) this.PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		/// <summary>
		/// Text font of the column
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Font), "Arial")]
		public System.Drawing.Font Font
		{
			get { return font; }
			set
			{
				// Reference comparison, so a new Font with the same family and size still updates
				// every cell.
				if ((object)font != (object)value)
				{
					font = value;

					// 14-Nov-2006, 2.0 Dynamic Cell Formatting.
					if (column != null && table != null)
					{
						int index = this.table.Columns.IndexOf(column);
						if (index != -1 && index < this.table.LayoutColumns.Count)
						{
							LayoutColumn lc = this.table.LayoutColumns[index];
							int count = lc.Count;
							for (int i = 0; i < count; i++)
							{
								((ITableCell)lc[i]).Attributes.Font = font; 
							}
						}
					}

					if (this.PropertyChanged!=null) this.PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
			}
		}
		#endregion

		#region internal methods
		/// <summary>
		/// Save the table column to a BinaryWriter.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// Order is width, border flag and border, back color, fore color, font; Load reads in
			// exactly this order, so both must change together.
			Width.Save(writer, fileVersion);

			if (border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				// The border is written with a fixed version argument rather than fileVersion;
				// Load reads it with the same value.
				border.Write(writer, 4);
			}
			writer.Write(backColor.ToArgb());			
			writer.Write(foreColor.ToArgb());			
			PersistFont.SaveFont(font, writer);
		}

		/// <summary>
		/// Load the TableColumn from a BinaryReader.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		internal void Load(BinaryReader reader, short fileVersion)
		{
			// Fields are assigned directly, so loading neither raises PropertyChanged nor restyles
			// layout cells.
			Width.Load(reader, fileVersion);

			if (reader.ReadBoolean())
			{
				if(border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.Read(reader, 4);
			}
			backColor = Color.FromArgb(reader.ReadInt32());			
			foreColor = Color.FromArgb(reader.ReadInt32());			
			font = PersistFont.ReadFont(reader);
		}

		#region XML Persistence
		internal bool WriteXml(XmlElement collNode)
		{
			// Write the attributes
			Width.WriteXml("width", collNode);

			// Only write out border if there is some border.
			if (border == null)
				collNode.WriteBoolAttr("BorderNull", true);
			else
			{
				collNode.WriteBoolAttr("BorderNull", false);
				this.Border.WriteXml(collNode);
			}

			// Transparent and empty colors are not written; ReadXml turns a missing BackColor back
			// into Transparent.
			if ((backColor != Color.Transparent)&&(backColor != Color.Empty))
				collNode.WriteColorAttr2("BackColor", backColor);
			if ((foreColor != Color.Transparent)&&(foreColor != Color.Empty))
				collNode.WriteColorAttr2("ForeColor", foreColor);
			if (font != null)
				collNode.WriteFontAttr(font);
			return true;
		}

		internal bool ReadXml(XmlNode collNode)
		{
			// Read the attributes
			Width.ReadXml("width", collNode);

			// Only Read border if there is some border.
			bool borderNull = true;
			// borderNull starts true, so a node without a BorderNull attribute leaves the border
			// untouched.
			collNode.ReadBool("BorderNull", ref borderNull);
			if (!borderNull)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.ReadXml(collNode);
			}

			// Missing color attributes fall back to the field defaults, Transparent and Black.
			int savedColor = 0;
			if (collNode.ReadInt32("BackColor", ref savedColor))
				backColor = Color.FromArgb(savedColor);
			else
				backColor = Color.Transparent;

			if (collNode.ReadInt32("ForeColor", ref savedColor))
				foreColor = Color.FromArgb(savedColor);
			else
				foreColor = Color.Black;

			// A missing font falls back to Arial 10, the same as the field default.
			if (!collNode.ReadFont( ref font))
				font = new System.Drawing.Font("Arial",10);

			return true;
		}
		#endregion

		internal ColumnAttributes ShallowClone()
		{
			// The copy shares the border and width objects with this one, and its colors and font
			// keep their defaults. It does not subscribe to the shared border.
			ColumnAttributes attrib = new ColumnAttributes();
			if (border != null) attrib.border = border;
			if (width != null) attrib.width = width;
			return attrib;
		}

		internal ColumnAttributes Clone()
		{
			// Border values are copied into a fresh border made by the copy's Border getter, and
			// width is cloned, while the Font object is shared; column and table stay null for the
			// caller to set.
			ColumnAttributes attrib = new ColumnAttributes();
			if (border != null)
			{
				this.border.CopyTo(attrib.Border);
			}
			if (width != null)
				attrib.width = width.Clone();
			attrib.backColor = backColor;
			attrib.foreColor = foreColor;
			attrib.font = font;
			return attrib;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Re-raises border changes with this instance as sender.
		/// </summary>
		private void OnPropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, e);
		}
		#endregion
	}
}
