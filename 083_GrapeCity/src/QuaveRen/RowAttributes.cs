/*
 * Holds a row's height, border, colors and font, copies color and font changes to every cell of
 * the owning row, and forwards height and border changes to PropertyChanged. The row field must be
 * set for that copy to cells to happen. The shallowClone flag marks an instance that shares its
 * height and border with another one; Dispose then leaves those shared objects untouched. Binary
 * and XML loading assign fields directly, in the order they were written, and bypass the setters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.Utility;
using System.Xml;
using System.IO;

namespace GrapeCity.QuaveRen
{
	internal class RowAttributes : IDisposable
	{
		/// <summary>
		/// This is a plain delegate field rather than an event. OnPropertyChanged invokes it with
		/// the sender of the forwarded change.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		private Color backColor = Color.Transparent;
		private Border border;
		private Color foreColor = Color.Black;
		private Font font = new Font("Arial", 10);
		private NumericUnit height;
		private bool disposed;
		private bool shallowClone;
		internal Row row;

		public RowAttributes()
		{
			// Reading Height creates the NumericUnit, so every new instance starts with its height
			// hooked to this object.
			Height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		}

		#region "Dispose Pattern Methods"
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!disposed)
				{
					if (height != null)
					{
						// A shallow clone does not own the shared height, so only a non-shallow
						// instance detaches and disposes it.
						if (!shallowClone)
						{
							height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
							height.Dispose();
						}
						height = null;
					}

					if(border != null)
					{
						if (!shallowClone)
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
		[Category("Layout")]
		public NumericUnit Height
		{
			get
			{
				if (height == null)
					height = new NumericUnit();
				return height;
			}
			set
			{
				if (height != value)
				{
					// The previous height is detached before the new one is hooked, so changes
					// from a replaced height stop arriving.
					if (height != null)
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height = value;
					if (height != null)
						height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Height"));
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
				if (border != null)
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);

				border = value;
				if (border != null)
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Border"));
			}
		}

        [Category("Appearance"), DefaultValue(typeof(Font), "Arial")]
        public Font Font
		{
			get { return font; }

			set
			{
				if (font != value)
				{
					font = value;
					if (row != null)
					{
						ITableCell cell;
						// Each cell of the owning row receives the new font. Without a row, only
						// the field and the event change.
						int cellCount = row.Cells.Count;
						for (int i = 0; i < cellCount; i++)
						{
							cell = row.Cells[i];
							cell.Attributes.Font = font;
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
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
					if (row != null)
					{
						ITableCell cell;
						int cellCount = row.Cells.Count;
						for (int i = 0; i < cellCount; i++)
						{
							cell = row.Cells[i];
							cell.Attributes.BackColor = backColor;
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
					if (row != null)
					{
						ITableCell cell;
						int cellCount = row.Cells.Count;
						for (int i = 0; i < cellCount; i++)
						{
							cell = row.Cells[i];
							cell.Attributes.ForeColor = foreColor;
						}
					}
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("ForeColor"));
				}
			}
		}

		#endregion
		#region ICloneable Members

		public RowAttributes ShallowClone()
		{
			// The constructor hooked a fresh height, which this assignment discards, so the
			// clone's handler is not attached to the shared height or border. shallowClone then
			// tells Dispose not to detach or dispose them.
			RowAttributes obj =  new RowAttributes();
			obj.border = border;
			obj.height = height;
			obj.foreColor = foreColor;
			obj.backColor = backColor;
			obj.font = font;
			obj.shallowClone = true;
			return obj;
		}

		public RowAttributes Clone()
		{
			// The cloned border and height go through the setters, so the handler moves to them
			// and their changes are passed on.
			RowAttributes obj =  new RowAttributes();
			if (border != null)
				obj.Border = border.Clone();
			if (height != null)
				obj.Height = height.Clone();
			obj.foreColor = foreColor;
			obj.backColor = backColor;
			obj.font = font;
			return obj;
		}
		#endregion

		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// The order is height, border flag and border, back color, fore color, font. Load
			// depends on this order, and the border is passed fileVersion.
			Height.Save(writer, fileVersion);
			if (border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				border.Write(writer, fileVersion);
			}
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			GrapeCity.QuaveRen.PersistFont.SaveFont(font, writer);
		}

		internal void Load(BinaryReader reader, short fileVersion)
		{
			Height.Load(reader, fileVersion);
			bool hasBorder = reader.ReadBoolean();
			if (hasBorder)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}

				border.Read(reader, fileVersion);
			}
			else
				border = null;
			// Assigned directly, so cells are not updated and no event is raised.
			backColor = Color.FromArgb(reader.ReadInt32());
			foreColor = Color.FromArgb(reader.ReadInt32());
			font = PersistFont.ReadFont(reader);
		}

		internal bool WriteXml(XmlElement rowNode)
		{
			Height.WriteXml("height", rowNode);
			if (border == null)
				XmlUtility.WriteBoolAttr(rowNode, "BorderNull", true);
			else
			{
				XmlUtility.WriteBoolAttr(rowNode, "BorderNull", false);
				border.WriteXml(rowNode);
			}
			if (backColor != Color.Transparent && backColor != Color.Empty)
				XmlUtility.WriteColorAttr2(rowNode, "BackColor", backColor);

			if (foreColor != Color.Transparent && foreColor != Color.Empty)
				XmlUtility.WriteColorAttr2(rowNode, "ForeColor", foreColor);

			if (font != null)
				XmlUtility.WriteFontAttr(rowNode, font);
			return true;
		}

		internal bool ReadXml(XmlNode rowNode)
		{
			Height.ReadXml("height", rowNode);
			// Defaults to false, so a node without BorderNull is treated as having a border.
			bool borderNull = false;
			XmlUtility.ReadBool(rowNode, "BorderNull", ref borderNull);
			if (borderNull == false)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}

				border.ReadXml(rowNode);
			}
			else
				border = null;
			// Missing colors fall back to Transparent and Black, the same values the fields start
			// with.
			int argb = 0;
			if (XmlUtility.ReadInt32(rowNode, "BackColor", ref argb))
				backColor = Color.FromArgb(argb);
			else
				backColor = Color.Transparent;

			if (XmlUtility.ReadInt32(rowNode, "ForeColor", ref argb))
				foreColor = Color.FromArgb(argb);
			else
				foreColor = Color.Black;

			// When ReadFont fails, Arial 10 replaces whatever value it left.
			if (!XmlUtility.ReadFont(rowNode, ref font))
				font = new Font("Arial", 10);

			return true;
		}

		/// <summary>
		/// Passes on the original sender, so listeners see the height or border object rather than
		/// this instance.
		/// </summary>
		void OnPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(sender, e);
		}
	}
}
