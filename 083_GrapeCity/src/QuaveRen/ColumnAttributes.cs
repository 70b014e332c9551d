/*
 * Holds the width, border, colors and font set on one table column, copies color and font changes
 * to the cells of the matching layout column, and re-raises changes as PropertyChanged. Both the
 * table and column fields must be set for that copy to happen; otherwise a setter only stores the
 * value and raises the event. Border changes reach listeners through OnPropertyChanged, which the
 * Border getter, setter, Load, ReadXml and Clone attach. Save and Load use a fixed binary field
 * order. WriteXml and ReadXml use attributes on the given node, and omitted colors and fonts read
 * back as defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.Utility;
using System.Xml;
using System.IO;

namespace GrapeCity.QuaveRen
{
	internal class ColumnAttributes : IDisposable
	{
		internal BaseTable table;
		internal Column column;
		private Color backColor = Color.Transparent;
		private Border border;
		private Color foreColor = Color.Black;
		private Font font = new Font("Arial", 10);
		protected bool disposed;

		public ColumnAttributes()
		{
		}

		internal event PropertyChangedEventHandler PropertyChanged;

		#region "Dispose Pattern Methods"
		/// <summary>
		/// Does its work once, and only when called through Dispose(). It disposes the width and
		/// detaches this object from the border, so the border stops raising changes through it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!disposed)
				{
					if (width != null)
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
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);

			GC.SuppressFinalize(this);
		}
		#endregion
		#region "Public Properties"
		/// <summary>
		/// Created on first read of Width, so Save, Load and the XML methods never see it null.
		/// </summary>
		private NumericUnit width;
		[Category("Layout")]
		public NumericUnit Width
		{
			get
			{
				if (width == null)
					width = new NumericUnit();
				return width;
			}
			set
			{
				// This is a reference comparison, so assigning the same instance again raises no
				// event.
				if (width != value)
				{
					width = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		[Category("Appearance")]
		public Border Border
		{
			get
			{
				if (border == null) 
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return border;
			}
			set
			{
				// The old border is detached before it is replaced, so it stops forwarding
				// changes. The event fires even when the same instance is assigned again.
				if (border != null)
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);

				border = value;
				if (border != null)
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Border"));
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return backColor; }

			set
			{
				if (backColor != value)
				{
					backColor = value;
					if (column != null && table != null)
					{
						// The column's position in Columns picks the layout column, and the bound
						// leaves out the last one. With 4 layout columns, indices 0 to 2 are
						// updated; an index of 3, or -1 for a column not in the table, updates
						// nothing.
						int index = table.Columns.IndexOf(column);
						// the last layout column is the header/footer layout column.
						if (index != -1 && index < table.LayoutColumns.Count - 1)
						{
							LayoutColumn layoutColumn = table.LayoutColumns[index];
							ITableCell cell;
							int cellCount = layoutColumn.Count;

							for (int i = 0; i < cellCount; i++)
							{
								cell = layoutColumn[i] as ITableCell;
								// Each cell in that layout column is given the column's color,
								// replacing whatever color the cell had.
								cell.Attributes.BackColor = backColor;
							}
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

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
					if (column != null && table != null)
					{
						int index = table.Columns.IndexOf(column);
						// the last layout column is the header/footer layout column.
						if (index != -1 && index < table.LayoutColumns.Count - 1)
						{
							LayoutColumn layoutColumn = table.LayoutColumns[index];
							ITableCell cell;
							int cellCount = layoutColumn.Count;
							
							for (int i = 0; i < cellCount; i++)
							{
								cell = layoutColumn[i] as ITableCell;
								cell.Attributes.ForeColor = foreColor;
							}
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Arial")]
		public Font Font
		{
			get { return font; }

			set
			{
				if (font != value)
				{
					font = value;
					if (column != null && table != null)
					{
						// Uses the same index lookup as BackColor, and every cell in the layout
						// column receives this font.
						int index = table.Columns.IndexOf(column);
						// the last layout column is the header/footer layout column.
						if (index != -1 && index < table.LayoutColumns.Count - 1)
						{
							LayoutColumn layoutColumn = table.LayoutColumns[index];
							ITableCell cell;
							int cellCount = layoutColumn.Count;

							for (int i = 0; i < cellCount; i++)
							{
								cell = layoutColumn[i] as ITableCell;
								cell.Attributes.Font = font;
							}
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
			}
		}

		#endregion

		/// <summary>
		/// The order is width, border flag and border, back color as ARGB, fore color as ARGB, then
		/// font. Load reads in this exact order. The border is written with the fixed argument 4,
		/// and Load reads it with the same argument.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			Width.Save(writer, fileVersion);
			if (border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				border.Write(writer, 4);
			}
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			GrapeCity.QuaveRen.PersistFont.SaveFont(font, writer);
		}

		internal void Load(BinaryReader reader, short fileVersion)
		{
			// Reading Width creates it if needed. When the flag is false, an existing border is
			// left as it was.
			Width.Load(reader, fileVersion);
			bool hasBorder = reader.ReadBoolean();
			if (hasBorder)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}

				border.Read(reader, 4);
			}
			// Fields are assigned directly, so no setter runs: cells are not updated and no
			// PropertyChanged is raised.
			backColor = Color.FromArgb(reader.ReadInt32());
			foreColor = Color.FromArgb(reader.ReadInt32());
			font = PersistFont.ReadFont(reader);
		}

		/// <summary>
		/// Transparent and Empty colors are left out. The method always returns true.
		/// </summary>
		internal bool WriteXml(XmlElement collNode)
		{
			Width.WriteXml("width", collNode);
			if (border == null)
				XmlUtility.WriteBoolAttr(collNode, "BorderNull", true);
			else
			{
				XmlUtility.WriteBoolAttr(collNode, "BorderNull", false);
                this.Border.WriteXml(collNode);
			}
			if (backColor != Color.Transparent && backColor != Color.Empty)
				XmlUtility.WriteColorAttr2(collNode, "BackColor", backColor);

			if (foreColor != Color.Transparent && foreColor != Color.Empty)
				XmlUtility.WriteColorAttr2(collNode, "ForeColor", foreColor);

			if (font != null)
				XmlUtility.WriteFontAttr(collNode, font);
			return true;
		}

		internal bool ReadXml(XmlNode collNode)
		{
			Width.ReadXml("width", collNode);
			// Starts as true, so a node without a BorderNull attribute reads no border and keeps
			// any existing one.
			bool borderNull = true;
			XmlUtility.ReadBool(collNode, "BorderNull", ref borderNull);
			if (borderNull == false)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}

				border.ReadXml(collNode);
			}
			// A missing BackColor falls back to Transparent and a missing ForeColor falls back to
			// Black.
			int argb = 0;
			if (XmlUtility.ReadInt32(collNode, "BackColor", ref argb))
				backColor = Color.FromArgb(argb);
			else
				backColor = Color.Transparent;

			if (XmlUtility.ReadInt32(collNode, "ForeColor", ref argb))
				foreColor = Color.FromArgb(argb);
			else
				foreColor = Color.Black;

			// When ReadFont returns false, Arial 10 replaces whatever it left in font.
			if (!XmlUtility.ReadFont(collNode, ref font))
				font = new Font("Arial", 10);
			return true;
		}

		#region ICloneable Members

		/// <summary>
		/// The clone shares the same border and width instances, but its handler is not hooked to
		/// the border. Its colors and font stay at their defaults, and table and column are left
		/// unset.
		/// </summary>
		internal ColumnAttributes ShallowClone()
		{
			ColumnAttributes obj = new ColumnAttributes();
			obj.border = border;
			obj.width = width;
			return obj;
		}

		/// <summary>
		/// Reading obj.Border creates a new border hooked to the clone before CopyTo fills it, so
		/// the copy forwards its own changes.
		/// </summary>
		internal ColumnAttributes Clone()
		{
			ColumnAttributes obj = new ColumnAttributes();
			if (border != null)
				border.CopyTo(obj.Border);
			if (width != null)
				obj.width = width.Clone();
			obj.backColor = backColor;
			obj.foreColor = foreColor;
			obj.font = font;
			return obj;
		}
		#endregion

		/// <summary>
		/// Re-raises a border change with this object as the sender, keeping the original property
		/// name.
		/// </summary>
		void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
	}
}
