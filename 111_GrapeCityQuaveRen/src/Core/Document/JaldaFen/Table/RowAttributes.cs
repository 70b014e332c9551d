/*
 * Holds the per-row settings of a table row: height, border, back and fore colors, and font.
 * Change events from the height and border objects are re-raised through this object's own
 * PropertyChanged. When an owning row is set, font and color changes are copied into every cell of
 * that row. Binary and XML persistence go through Save/Load and WriteXml/ReadXml. Clone
 * deep-copies the height and border, while ShallowClone shares them with the source.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;


namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RowAttributes: IDisposable
	{
		/// <summary>
		/// Raised for each Height, Border, Font, BackColor and ForeColor change, and re-raised for
		/// changes inside the height or border objects.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Row height.
		/// </summary>
		private NumericUnit height;
		/// <summary>
		/// Row border.
		/// </summary>
		private Border border;
		/// <summary>
		/// BackColor
		/// </summary>
		private System.Drawing.Color backColor = System.Drawing.Color.Transparent;
		/// <summary>
		/// ForeColor
		/// </summary>
		private System.Drawing.Color foreColor = System.Drawing.Color.Black;
		/// <summary>
		/// Row's font.
		/// </summary>
		private Font font = new Font("Arial", 10);

		private bool disposed;

		/// <summary>
		/// Set only by ShallowClone. Dispose then drops the shared height and border without
		/// unhooking or disposing them, because they still belong to the source instance.
		/// </summary>
		private bool shallowClone;

		/// <summary>
		/// Owning row. When it is set, the Font, BackColor and ForeColor setters copy the new value
		/// to each of its cells.
		/// </summary>
		internal Row row;

		public RowAttributes()
		{
			// Goes through the getter, so height is created here and the handler attaches to that
			// instance. A later Height setter moves the handler to the new object.
			Height.PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// Dispose of the allocated resources.
		/// </summary>
		/// <param name="disposing">
		/// Indicates that this method is called by .Net framework.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// Cleanup runs only when called through Dispose(); the disposed flag makes repeated
			// calls do nothing.
			if (disposing)
			{
				if (!this.disposed)
				{
					if(height != null)
					{
						if(!shallowClone)
						{
							this.height.PropertyChanged -= OnPropertyChanged;
							this.height.Dispose( );
						}

						this.height = null;
					}

					if(border != null)
					{
						if(!shallowClone)
						{
							this.border.PropertyChanged -= OnPropertyChanged;
						}

						this.border = null;
					}

					this.disposed = true;
				}
			}
		}

		/// <summary>
		/// Dispose of the allocated resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Height of the Row
		/// </summary>
		[Category("Layout")]
		public NumericUnit Height
		{
			get
			{
				// Created lazily, so the getter never returns null, even after the field has been
				// set to null.
				if(height == null)
				{
					height = new NumericUnit( );
				}

				return height;
			}
			set
			{
				// Compares references, so assigning the current instance again neither rewires the
				// handler nor raises "Height".
				if(height != value)
				{
					if(height != null)
						height.PropertyChanged -= OnPropertyChanged;
					height = value;
					if(height != null)
						height.PropertyChanged += OnPropertyChanged;

					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Height"));
					}
				}
			}
		}

		/// <summary>
		/// Border of the Row
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get
			{
				if(border == null)
				{
					// Reading Border creates an empty Border and hooks it, but Save and WriteXml
					// check the field, so a border never read or set is stored as absent.
					border = new Border();
					border.PropertyChanged +=OnPropertyChanged ;
				}

				return border;
			}
			set
			{
				// There is no equality check, so "Border" is raised even for the same instance;
				// unhooking first keeps the handler from being attached twice.
				if(border != null)
				{
					border.PropertyChanged -= OnPropertyChanged;
				}

				border = value;
				
				if(border != null)
				{
					border.PropertyChanged += OnPropertyChanged;
				}

				if(PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Border"));
				}
			}
		}
		/// <summary>
		/// Font of the Row
		/// </summary>
		[DefaultValue(typeof(Font),"Arial")]
		[Category("Appearance")]
		public Font Font 
		{
			get{return font;}
			set
			{
				if (font != value)
				{
					font = value;
					if (this.row != null)
					{
						// The cells are updated before the event is raised. With 3 cells, all
						// three cells' attributes get this same Font object.
						int cellCount = row.Cells.Count;
						for (int i = 0; i < cellCount; i++)
						{
							row.Cells[i].Attributes.Font = font;
						}
					}
					if (PropertyChanged != null) 
						PropertyChanged(this,new PropertyChangedEventArgs("Font"));
				}	
			}
		}

		/// <summary>
		/// Background color of the Row
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color),"Transparent")]
		[Category("Appearance")]
		public System.Drawing.Color BackColor
		{
			get {return backColor;}
			set
			{
				if (backColor != value)
				{
					backColor = value;
					if (this.row != null)
					{
						int cellCount = row.Cells.Count;
						for (int i = 0; i < cellCount; i++)
						{
							row.Cells[i].Attributes.BackColor = backColor;
						}
					}
					if (PropertyChanged != null) 
						PropertyChanged(this,new PropertyChangedEventArgs("BackColor"));
				}	
			}
		}
		/// <summary>
		/// ForeColor of the Row
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color),"Black")]
		[Category("Appearance")]
		public System.Drawing.Color ForeColor
		{
			get {return foreColor;}
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
					if (this.row != null)
					{
						int cellCount = row.Cells.Count;
						for (int i = 0; i < cellCount; i++)
						{
							row.Cells[i].Attributes.ForeColor = foreColor;
						}
					}
					if (PropertyChanged != null) 
						PropertyChanged(this,new PropertyChangedEventArgs("ForeColor"));
				}	
			}
		}

		/// <summary>
		/// For the internal use only.
		/// </summary>
		public RowAttributes ShallowClone()
		{
			// The initializer runs after the constructor, so the handler the constructor attached
			// belongs to a NumericUnit that is then replaced; the clone is not subscribed to the
			// shared height or border.
			return new RowAttributes()
			{
				border = this.border,
				height = this.height,
				foreColor = foreColor,
				backColor = backColor,
				font = font,
				shallowClone = true
			};
		}
		/// <summary>
		/// Clone the current Row attributres' instance.
		/// </summary>
		/// <returns></returns>
		public RowAttributes Clone()
		{
			// Border and height are deep-copied, but the font object stays shared. The copy's
			// border and height get the copy's change handler.
			RowAttributes c = new RowAttributes();
			// Going through the setters hooks the copies to c's handler; c has no listeners yet,
			// so no events reach anyone.
			if (this.border != null)
				c.Border = this.border.Clone() ;

			if(this.height != null)
				c.Height = this.height.Clone( );

			c.foreColor = this.foreColor;
			c.backColor = this.backColor ;
			c.font = this.font;
			
			return c;
		}
		#region Persistence methods
		/// <summary>
		/// Write order is height, border flag and border, back color, fore color, font; Load reads
		/// the same order.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			Height.Save(writer);
			if (this.border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				border.Write(writer, fileVersion);
			}
			// Colors are stored as 32-bit ARGB integers, so Load restores the same value without
			// any named-color identity.
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			FontSerializer.SaveFont(font, writer);
		}
		
		internal void Load(BinaryReader reader, short fileVersion)
		{
			Height.Load(reader);
			if (reader.ReadBoolean())
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged +=OnPropertyChanged ;
				}
				border.Read(reader, fileVersion);
			}
			else
				border = null;
			// Load writes fields directly, so it raises no PropertyChanged and copies nothing to
			// cells.
			backColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			foreColor = System.Drawing.Color.FromArgb(reader.ReadInt32());
			font = FontSerializer.LoadFont(reader);
		}

		internal bool WriteXml(XmlElement rowNode)
		{
			Height.WriteXml("height", rowNode);
			if (this.border == null) 
				XmlAttributeHelper.WriteBoolAttr(rowNode, "BorderNull", true);
			else
			{
				XmlAttributeHelper.WriteBoolAttr(rowNode, "BorderNull", false);
				border.WriteXml(rowNode);
			}
			// Transparent or Empty colors are not written; ReadXml turns a missing BackColor into
			// Transparent.
			if(backColor != System.Drawing.Color.Transparent && backColor != System.Drawing.Color.Empty)XmlAttributeHelper.WriteColorAttr2(rowNode, "BackColor", backColor);
			if(foreColor != System.Drawing.Color.Transparent && foreColor != System.Drawing.Color.Empty)XmlAttributeHelper.WriteColorAttr2(rowNode, "ForeColor", foreColor);
			if (font != null)
				XmlAttributeHelper.WriteFontAttr(rowNode, font);
			return true;
		
		}

		internal bool ReadXml(XmlNode rowNode)
		{
			Height.ReadXml("height", rowNode);
			bool borderNull = false;
			// borderNull stays false when the attribute is absent, so the border is then read from
			// the node.
			XmlAttributeHelper.ReadBool(rowNode, "BorderNull", ref borderNull);
			if(!borderNull)
			{
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged +=OnPropertyChanged ;
				}
				border.ReadXml(rowNode);
			}
			else
				border = null;
			int backcolor = 0;
			if(XmlAttributeHelper.ReadInt32(rowNode, "BackColor", ref backcolor)) 
				backColor = System.Drawing.Color.FromArgb(backcolor);
			else
				backColor = System.Drawing.Color.Transparent;
			if(XmlAttributeHelper.ReadInt32(rowNode, "ForeColor", ref backcolor)) 
				foreColor = System.Drawing.Color.FromArgb(backcolor);
			else
				foreColor = System.Drawing.Color.Black;
			// A missing font attribute resets the font to Arial 10.
			if(!XmlAttributeHelper.ReadFontAttr(rowNode, ref font))
				font = new Font("Arial", 10);
			return true;
		}
		#endregion
		/// <summary>
		/// Passes the original sender along, so listeners receive the NumericUnit or Border as
		/// sender when those change.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}

	} // class RowAttributes
}
