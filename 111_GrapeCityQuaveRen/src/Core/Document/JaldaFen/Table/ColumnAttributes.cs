using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	// Class Column
	// <class(Column)>
	//  Validated: OK
	// A collection of column modifier
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ColumnAttributes : IDisposable
	{

		// common
		#region common 

		internal BaseTable table;
		/// <summary>
		/// Colour and font changes are pushed to the cells only while both the column and the table
		/// are set.
		/// </summary>
		internal Column column;

		// flags
		protected bool disposed;

		#endregion

		// events
		#region events

		internal event PropertyChangedEventHandler PropertyChanged;

		#endregion
				
		// interface dispose
		#region dispose

		// Dispose(bool)
		// <function(Dispose)>
		//  Validated: OK
		// Well known dispose pattern
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// check to see if Dispose has already been called.
				if (!disposed)
				{
					// dispose all managed resources.
					if (width != null)
					{
						// The border is only detached and not disposed, because Clone and
						// ShallowClone can leave it shared.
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
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		//	properties
		#region properties

		//
		// <property(Width)>
		//  Validated: OK
		// Sets the width attribute of the column
		[Category("Layout")]
		public NumericUnit Width
		{
			get
			{
				// Width is created lazily, so Save and the XML methods always have a value to
				// write.
				if (width == null)
					width = new NumericUnit();
				return width;
			}
			set
			{
				if (width != value)
				{
					width = value;
					//	Fire your 'attribute changed' event...
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		//
		// <property(Border)>
		//  Validated: OK
		// border appearance of the column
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
				// The handler is moved from the old border to the new one, so only the current
				// border forwards its changes. Assigning null is allowed, and the next get then
				// creates a fresh border.
				if (border != null)
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				border = value;
				if (border != null)
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Border"));
			}
		}

		//
		// <property(BackColor)>
		//  Validated: OK
		// sets the backcolor of the table cells
		// spreads the attribute to all cells
		[DefaultValue(typeof(Color), "Transparent"), Category("Appearance")]
		public Color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				if (backColor != value)
				{
					backColor = value;
					if (column != null)
						if (table != null)
						{
							int nIndex = table.Columns.IndexOf(column);
							// Every layout column is included. For example, with 4 layout
							// columns indexes 0 to 3 are updated.
							if ((nIndex != -1) && (nIndex < table.LayoutColumns.Count))
							{
								int i, count;
								LayoutColumn tableCells = table.LayoutColumns[nIndex];
								count = tableCells.Count;
								for (i = 0; i < count; i++)
									(tableCells[i] as ITableCell).Attributes.BackColor = backColor;
							}
						}
					//	Fire your 'attribute changed' event...
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("BackColor"));
				}
			}
		}

		// <property(ForeColor)>
		//  Validated: Ok
		// Sets the ForeColor of the Column
		// Updates every Cell of the Column
		[DefaultValue(typeof(Color), "Black"), Category("Appearance")]
		public Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
					if (column != null)
						if (table != null)
						{
							int nIndex = table.Columns.IndexOf(column);
							if ((nIndex != -1) && (nIndex < table.LayoutColumns.Count))
							{
								int i, count;
								LayoutColumn tableCells = table.LayoutColumns[nIndex];
								count = tableCells.Count;
								for (i = 0; i < count; i++)
									(tableCells[i] as ITableCell).Attributes.ForeColor = foreColor;
							}
						}
					//	Fire your 'attribute changed' event...
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		//
		// <property(Font)>
		//  Validated: Ok
		// Sets the Font of the Column
		// Updates every Cell of the Column
		[DefaultValue(typeof(Font), "Arial"), Category("Appearance")]
		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				if (font != value)
				{
					font = value;
					if (column != null)
						if (table != null)
						{
							int nIndex = table.Columns.IndexOf(column);
							if ((nIndex != -1) && (nIndex < table.LayoutColumns.Count))
							{
								int i, count;
								LayoutColumn tableCells = table.LayoutColumns[nIndex];
								count = tableCells.Count;
								for (i = 0; i < count; i++)
									(tableCells[i] as ITableCell).Attributes.Font = font;
							}
						}
					//	Fire your 'attribute changed' event...
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
			}
		}

		// colors
		private  Color backColor = Color.Transparent;
		private  Color foreColor = Color.Black;

		// special collections
		private Font		font = new Font("Arial", 10);
		private Border		border;
		private NumericUnit width;

		#endregion

		#region Save

		//
		// <function(Save)>
		//  Validated: OK
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// Save width - column width
			Width.Save(writer);

			// A flag is written first so that Load knows whether border data follows.
			if (border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				// The border is written with format 4 whatever the file version, and Load reads it
				// with the same 4.
				border.Write(writer, 4);
			}

			// Colours are stored as ARGB integers. Named colours come back as plain ARGB values,
			// so Transparent returns as an equal-looking but not equal Color.
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			FontSerializer.SaveFont(font, writer);
		}

		#endregion

		#region Load

		//
		// <function(Load)>
		//  Validated: OK
		internal void Load(BinaryReader reader, short fileVersion)
		{
			// Load width - column width
			Width.Load(reader);

			// Load Border, if exists
			if (reader.ReadBoolean())
			{
				// A border present in the stream reuses the existing border object, so its
				// subscribers stay attached.
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.Read(reader, 4);
			}

			// backColor
			backColor = Color.FromArgb(reader.ReadInt32());
			foreColor = Color.FromArgb(reader.ReadInt32());

			// font
			font = FontSerializer.LoadFont(reader);
		}

		#endregion

		#region Save/Load Xml

		//
		// WriteXml
		//
		// <function(WriteXml)>
		//  Validated: OK
		internal bool WriteXml(System.Xml.XmlElement collNode)
		{
			Width.WriteXml("width", collNode);

			if (border == null)
				collNode.WriteBoolAttr("BorderNull", true);
			else
			{
				collNode.WriteBoolAttr("BorderNull", false);
				Border.WriteXml(collNode);
			}

			// Transparent and Empty are not written. ReadXml treats a missing attribute as
			// Transparent for BackColor, but ForeColor falls back to Black.
			if ((backColor != Color.Transparent) && (backColor != Color.Empty))
				collNode.WriteColorAttr2("BackColor", backColor);
			if ((foreColor != Color.Transparent) && (foreColor != Color.Empty))
				collNode.WriteColorAttr2("ForeColor", foreColor);
			if (font != null)
				collNode.WriteFontAttr(font);

			return true;
		}

		//
		// ReadXml
		//
		// <function(ReadXml)>
		//  Validated: OK
		internal bool ReadXml(XmlNode collNode)
		{

			Width.ReadXml("width", collNode);

			// border
			bool bBorderNull = true;
			collNode.ReadBool("BorderNull", ref bBorderNull);
			if (!bBorderNull)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				border.ReadXml(collNode);
			}

			// colors
			int nColor = 0;
			// Colours are read as plain integers, which relies on WriteColorAttr2 storing an ARGB
			// number.
			if (collNode.ReadInt32("BackColor", ref nColor))
				backColor = Color.FromArgb(nColor);
			else
				backColor = Color.Transparent;
			if (collNode.ReadInt32("ForeColor", ref nColor))
				foreColor = Color.FromArgb(nColor);
			else
				foreColor = Color.Black;

			// font
			if (!collNode.ReadFont(ref font))
				font = new Font("Arial", 10);		// default value
			return true;
		}

		#endregion

		#region Helper/OnPropertyChanged

		/// <summary>
		/// The clone shares the same border and width objects as this one. The border is not
		/// subscribed on the clone, and colours and font keep their defaults.
		/// </summary>
		internal ColumnAttributes ShallowClone()
		{
			ColumnAttributes clone = new ColumnAttributes();
			clone.border = border;
			clone.width = width;
			return clone;
		}
		internal ColumnAttributes Clone()
		{
			ColumnAttributes clone = new ColumnAttributes();

			if (border != null)
				border.CopyTo(clone.Border);
			// Width is copied only when it exists; before Width has been read it is null.
			if (width != null)
				clone.width = width.Clone();
			clone.backColor = backColor;
			clone.foreColor = foreColor;
			clone.font = font;

			return clone;
		}

		// OnPropertyChanged(object, PropertyChangedEventArgs)
		//	Handles Notifications...
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		#endregion
	}

}
