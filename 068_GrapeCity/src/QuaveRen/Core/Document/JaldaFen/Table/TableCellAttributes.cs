/*
 * Holds the per-cell layout and appearance settings of a table cell, such as alignment, spans,
 * size, padding, border, font and colours. It reports changes through its internal PropertyChanged
 * delegate. The width, height, padding and border objects each raise their own change events, and
 * HandlePropertyChanged forwards them with this instance as sender. Shallow and deep copies, a
 * binary format and an XML attribute format let the settings be duplicated and persisted. The Load
 * and ReadXml methods assign fields directly, so reading never raises change notifications.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <exclude/>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TableCellAttributes : Component
   {
		/// <summary>
		/// When true, the setters that test this flag store the new value without raising
		/// PropertyChanged.
		/// </summary>
		internal bool SuppressNotifications;
		/// <summary>
		/// Border margins scaled by ComputeBorderMargins; they stay zero until that method runs.
		/// </summary>
		internal float LeftMargin;
		internal float RightMargin;
		internal float TopMargin;
		internal float BottomMargin;
		/// <summary>
		/// Sums of the left and right, and of the top and bottom, margins, cached by
		/// ComputeBorderMargins.
		/// </summary>
		internal float HorizontalMargin;
		internal float VerticalMargin;
		private CellAlignmentTypes alignment;
		private CellAlignmentTypes vAlignment;
		private int colSpan = 1;
		private int rowSpan = 1;
		private bool noWrap;
		private NumericUnit width = new NumericUnit();
		private NumericUnit height = new NumericUnit();
		private CellPadding padding = new CellPadding();
		private Font font = new Font(ResourceStrings.GetString(39884), 10f);
		private Color backColor = Color.Transparent;
		private Color foreColor = Color.Black;
		/// <summary>
		/// Created on first read of Border, so a null value means no border has been set or
		/// requested yet.
		/// </summary>
		private Border _border;
		/// <summary>
		/// Set only by ShallowClone; it marks a copy that shares width, height and padding with its
		/// source.
		/// </summary>
		private bool bHidden;
				
		/// <summary>
		/// Holds DoNothing from construction onward, so the null checks in the setters pass even
		/// when no outside handler is attached.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Notifications go out only while this is non-null and its table is not repainting.
		/// </summary>
		private CellSite tableHost;
		/// <summary>
		/// Subscribes to the default width, height and padding objects so that their changes are
		/// forwarded as changes of this cell.
		/// </summary>
		public TableCellAttributes()
		{
			width.propertyChanged += new PropertyChangedEventHandler(HandlePropertyChanged);
			height.propertyChanged += new PropertyChangedEventHandler(HandlePropertyChanged);
			padding.PropertyChanged+=new PropertyChangedEventHandler(HandlePropertyChanged);
			this.PropertyChanged +=new PropertyChangedEventHandler(this.DoNothing);
		}          
		
		/// <summary>
		/// Unhooks from the child objects before releasing them, so they no longer forward events
		/// to this disposed cell.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(width!=null)
				{
					// A shallow copy does not own its width, height or padding; skipping disposal
					// leaves them usable by the copy's source, and only the reference is dropped.
					if(!bHidden)
					{
						width.propertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
						width.Dispose();
					}
					width=null;
				}
				if(height!=null)
				{
					if(!bHidden)
					{
						height.propertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
						height.Dispose();
					}
					height=null;
				}
				if(padding!=null)
				{
					if(!bHidden)
					{
						padding.PropertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
						padding.Dispose();
					}
					padding=null;
				}
                if (_border != null)
                {
                    _border.PropertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
                    _border = null;
                }
				if(PropertyChanged != null)
					this.PropertyChanged -= DoNothing;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a summary of alignment, spans, padding and size, and adds the border only if one
		/// exists; reading _border here rather than Border avoids creating one.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
            sb.AppendFormat(ResourceStrings.GetString(39874), alignment);
            sb.AppendFormat(ResourceStrings.GetString(38965), vAlignment);
            sb.AppendFormat(ResourceStrings.GetString(38951), colSpan);
            sb.AppendFormat(ResourceStrings.GetString(38923), rowSpan);
            sb.AppendFormat(ResourceStrings.GetString(39039), padding.ToString());
            sb.AppendFormat(ResourceStrings.GetString(39012), width.ToString());
            sb.AppendFormat(ResourceStrings.GetString(38999), height.ToString());
            if (_border != null)
            {
                sb.AppendFormat(ResourceStrings.GetString(39097), _border.ToString());
            }
            return sb.ToString();
		}

		/// <summary>
		/// Converts the zoomed border margins into DPI-relative values, using DPIX for left and
		/// right and DPIY for top and bottom. For example, with a left margin of 4, a right margin
		/// of 2 and DPIX 96, LeftMargin is about 0.0417 and HorizontalMargin is 0.0625.
		/// </summary>
		internal void ComputeBorderMargins(float Zoom, float DPIX, float DPIY)
		{  
			// Reading Border creates an empty border if none exists, so after this call Save and
			// WriteXml treat the cell as having a border.
			Border.BorderMargins m=this.Border.GetMargins(Zoom);
			//save Borders and Margins
			LeftMargin=m.Left/DPIX;
			RightMargin=m.Right/DPIX;
			TopMargin=m.Top/DPIY;
			BottomMargin=m.Bottom/DPIY;
			HorizontalMargin=LeftMargin+RightMargin;
			VerticalMargin=TopMargin+BottomMargin;
		}

		internal CellSite TableHost
		{
			get{return tableHost;}
			set{tableHost=value;}
		}
		/// <summary>
		/// Like the other setters, this one raises PropertyChanged only when the value really
		/// changes, a host is attached and the host's table is not repainting.
		/// </summary>
		public CellAlignmentTypes Align
		{
			get {return alignment;}
			set
			{
				if(this.alignment!=value)
				{
					alignment=value;
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39083)));
				}	
			}
		}
		public CellAlignmentTypes VAlign
		{
			get {return vAlignment;}
			set
			{
				if(this.vAlignment!=value)
				{
					vAlignment=value;
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39077)));
				}
			}
		}
		public int ColSpan
		{
			get {return colSpan;}
			set
			{
				if(this.colSpan!=value)
				{
					colSpan=value;
					if(PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39070)));
				}
			}
		}
		public int RowSpan
		{
			get {return rowSpan;}
			set
			{
				if(this.rowSpan!=value)
				{
					rowSpan=value;
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39062)));
				}
			}
		}
		/// <summary>
		/// Compares by reference, so a distinct but equal padding object still counts as a change.
		/// Moves the forwarding subscription from the old object to the new one, and either may be
		/// null.
		/// </summary>
		public CellPadding Padding
		{
			get {return padding;}
			set
			{
				if(!object.ReferenceEquals(this.padding, value))
				{
					if(padding != null) padding.PropertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
					padding=value;
					if(padding != null) padding.PropertyChanged += new PropertyChangedEventHandler(HandlePropertyChanged);
					if(!SuppressNotifications && PropertyChanged != null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39054)));
				}
			}
		}  
		public bool NoWrap
		{
			get {return noWrap;}
			set
			{
				if(this.noWrap!=value)
				{
					noWrap=value;
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39046)));
				}
			}
		}
		public NumericUnit Width
		{
			get {return width;}
			set
			{
				if(!object.ReferenceEquals(this.width, value))
				{
					if(width != null) width.propertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
					width=value;
					if(width != null) width.propertyChanged += new PropertyChangedEventHandler(HandlePropertyChanged);
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39167)));
				}
			}
		}
		public NumericUnit Height
		{
			get {return height;}
			set
			{
				if(!object.ReferenceEquals(this.height, value))
				{
					if(height != null) height.propertyChanged -= new PropertyChangedEventHandler(HandlePropertyChanged);
					height=value;
					if(height != null) height.propertyChanged += new PropertyChangedEventHandler(HandlePropertyChanged);
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39157)));
				}	
			}	
		}
		/// <summary>
		/// The getter never returns null. On first access it creates a border and hooks its change
		/// event, which is why code that must not create one reads _border instead.
		/// </summary>
		public Border Border
		{
			get
            {
                if (_border == null)
                {
                    _border = new Border();
                    _border.PropertyChanged += HandlePropertyChanged;
                }
                return _border;
            }
			// Moves the change subscription from the old border to the new one. Assigning null
			// clears the border; the next read of the getter creates a fresh one.
			set
			{
				if(!object.ReferenceEquals(this._border, value))
				{
					if(_border!=null)
						_border.PropertyChanged-=new PropertyChangedEventHandler(HandlePropertyChanged);
					_border=value;
					if(_border!=null)
						_border.PropertyChanged+=new PropertyChangedEventHandler(HandlePropertyChanged);
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39146)));
				}		
			}
		}
        [DefaultValue(typeof(System.Drawing.Font), "Arial"),
        Category("Appearance")]
        public Font Font
		{
			get{return font;}
			set
			{
				if(!Object.ReferenceEquals(this.font, value))
				{
					this.font=value;
					if(!SuppressNotifications && PropertyChanged != null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39139)));
				}
			}
		}
        [DefaultValue(typeof(System.Drawing.Color), "Transparent"),
        Category("Appearance")]
        public Color BackColor
		{
			get{return backColor;}
			set
			{
				if(this.backColor!=value)
				{
					this.backColor=value;
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39142)));
				}
			}
		}
        [DefaultValue(typeof(System.Drawing.Color), "Black"),
        Category("Appearance")]
        public Color ForeColor
		{
			get{return this.foreColor;}
			set
			{
				if(this.foreColor!=value)
				{
					this.foreColor=value;
					if(!SuppressNotifications && PropertyChanged!=null && TableHost!=null && TableHost.Table.bRepainting==false)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(39120)));
				}
			}
		}
		/// <summary>
		/// Returns the bottom margin cached by ComputeBorderMargins, so it reads zero until that
		/// method has run.
		/// </summary>
		public float BorderBottomThickness
		{			
			get 
			{
				return BottomMargin;
			}
		}
		/// <summary>
		/// Copies the settings but shares the border, width, height, padding and font objects with
		/// this instance. The copy is not subscribed to these shared objects, so edits made through
		/// it raise PropertyChanged only on the source.
		/// </summary>
		internal TableCellAttributes ShallowClone()
		{
			TableCellAttributes cellAttributesNew = new TableCellAttributes();
			if (_border != null)
			{
				cellAttributesNew._border = _border;
			}
			cellAttributesNew.colSpan = this.colSpan;
			cellAttributesNew.rowSpan = this.rowSpan;
			if (height != null)
			{
				cellAttributesNew.height = height;
			}
			if (width != null)
			{
				cellAttributesNew.width = width;
			}
			cellAttributesNew.alignment = alignment;
			cellAttributesNew.vAlignment = vAlignment;
			cellAttributesNew.noWrap = noWrap;
			if (padding != null)
			{
				cellAttributesNew.padding = padding;
			}
			cellAttributesNew.font = font;
			cellAttributesNew.backColor = backColor;
			cellAttributesNew.foreColor = foreColor;
			// Marks the copy so that its Dispose leaves the shared width, height and padding
			// intact.
			cellAttributesNew.bHidden = true;
			return cellAttributesNew;
		}
		/// <summary>
		/// Gives the copy its own border, size, padding and font objects, so later edits to either
		/// instance stay separate. Only values are copied, and the copy starts with no TableHost.
		/// </summary>
		internal TableCellAttributes DeepClone()
		{			
			TableCellAttributes cellAttributesNew = new TableCellAttributes();
			if (_border != null)
			{
				cellAttributesNew._border = new Border();
				// Hooks the new border to the copy's handler before copying, so the copy forwards
				// its own border events.
				cellAttributesNew._border.PropertyChanged += new PropertyChangedEventHandler(cellAttributesNew.HandlePropertyChanged);
				Border.CopyTo(cellAttributesNew._border);
			}
			cellAttributesNew.colSpan = this.colSpan;
			cellAttributesNew.rowSpan = this.rowSpan;
			if (height != null)
			{
				// Goes through the property setters so the clone swaps its default objects for the
				// copies and rewires forwarding. With no TableHost yet, no notification is raised.
				cellAttributesNew.Height = height.Clone();
			}
			if (width != null)
			{
				cellAttributesNew.Width = width.Clone();
			}
			// Builds a new Font from the name, size and style, because the original Font object
			// cannot be shared.
			cellAttributesNew.font = new Font(font.Name, font.Size, Font.Style);
			cellAttributesNew.alignment = alignment;
			cellAttributesNew.vAlignment = vAlignment;
			cellAttributesNew.noWrap = noWrap;
			if (padding != null)
			{
				cellAttributesNew.Padding = (CellPadding)padding.Clone();
			}
			cellAttributesNew.backColor = backColor;
			cellAttributesNew.foreColor = foreColor;
			return cellAttributesNew;
		}
		
		/// <summary>
		/// Writes the fields in a fixed order that Load must read back in the same order:
		/// alignments as Int16, spans as Int32, the wrap flag, sizes, padding, a border-present
		/// flag with the border, the colours as ARGB, and then the font.
		/// </summary>
		public void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write((short) this.alignment);
			writer.Write((short) this.vAlignment);
			writer.Write(this.colSpan);
			writer.Write(this.rowSpan);
			writer.Write(this.noWrap);
			this.width.WriteBinary(writer);
			this.height.WriteBinary(writer);
			this.padding.WriteBinary(writer, fileVersion);
			// A false flag with no border data lets Load skip the border section.
			if (_border == null)
				writer.Write(false);
			else
			{
				writer.Write(true);
				_border.Write(writer, fileVersion);
			}
			writer.Write(backColor.ToArgb());
			writer.Write(foreColor.ToArgb());
			FontSerializer.WriteFont(this.font, writer);

		}

		/// <summary>
		/// Reads the layout written by Save. The reader must be at the start of a record written
		/// with a matching fileVersion. Fields are set directly, so no PropertyChanged is raised.
		/// </summary>
		public void Load(BinaryReader reader, short fileVersion)
		{
			this.alignment = (CellAlignmentTypes) reader.ReadInt16();
			this.vAlignment = (CellAlignmentTypes) reader.ReadInt16();
			this.colSpan = reader.ReadInt32();
			this.rowSpan = reader.ReadInt32();
			this.noWrap = reader.ReadBoolean();
			this.width.ReadBinary(reader);
			this.height.ReadBinary(reader);
			this.padding.ReadBinary(reader, fileVersion);
			if (reader.ReadBoolean())
			{
				// When the stream holds no border, any existing _border is kept unchanged. When it
				// holds one, a border is created only if missing and then filled from the stream.
				if (_border == null)
				{
					_border = new Border();
					_border.PropertyChanged+=new PropertyChangedEventHandler(HandlePropertyChanged);
				}
				Border.Read(reader, fileVersion);
			}
			backColor =Color.FromArgb(reader.ReadInt32());
			foreColor =Color.FromArgb(reader.ReadInt32());
			this.font = FontSerializer.ReadFont(reader);
		}
		
		/// <summary>
		/// Save the cell attributes to the XML element.
		/// </summary>
		/// <param name="xmlSerializer"></param>
		/// <returns></returns>
		internal bool WriteXml(XmlElement xmlSerializer)
		{
			XmlAttributeHelper.SetIntAttribute(xmlSerializer, ResourceStrings.GetString(39114), (int)alignment);
			XmlAttributeHelper.SetIntAttribute(xmlSerializer, ResourceStrings.GetString(39108), (int)vAlignment);
			XmlAttributeHelper.SetIntAttribute(xmlSerializer, ResourceStrings.GetString(39217), colSpan);
			XmlAttributeHelper.SetIntAttribute(xmlSerializer, ResourceStrings.GetString(39209), rowSpan);
			XmlAttributeHelper.SetBoolAttribute(xmlSerializer, ResourceStrings.GetString(39201), noWrap);
			width.WriteXml(ResourceStrings.GetString(39206), xmlSerializer);
			height.WriteXml(ResourceStrings.GetString(39196), xmlSerializer);
			padding.WriteXml2(xmlSerializer);
			// This attribute is true when the cell has no border, so ReadXml reads border
			// attributes only when it is false or absent.
			if (_border == null)
				XmlAttributeHelper.SetBoolAttribute(xmlSerializer, ResourceStrings.GetString(39189), true);
			else
			{
				XmlAttributeHelper.SetBoolAttribute(xmlSerializer, ResourceStrings.GetString(39189), false);
				this.Border.WriteXml(xmlSerializer);
			}
			// Transparent and empty colours are not written, and ReadXml supplies defaults when
			// the attributes are missing.
			if (backColor != Color.Transparent && backColor!=Color.Empty)
				XmlAttributeHelper.SetArgbColorAttribute(xmlSerializer, ResourceStrings.GetString(39182), backColor);
			if (foreColor != Color.Transparent && foreColor!=Color.Empty) 
				XmlAttributeHelper.SetArgbColorAttribute(xmlSerializer, ResourceStrings.GetString(39288), foreColor);
			if (font != null)
				XmlAttributeHelper.SetFontAttribute(xmlSerializer, font);
			return true;
		}

		/// <summary>
		/// Restore the cell attributes from the XML node.
		/// </summary>
		/// <param name="xmlSerializer"></param>
		/// <returns></returns>
		internal bool ReadXml(XmlNode xmlSerializer)
		{
			// Reused as the target for both alignment reads.
			int iTemp = 0;
			int colorValue = 0;
			// A missing back colour becomes Transparent and a missing fore colour becomes Black,
			// matching the field defaults.
			if (XmlAttributeHelper.TryGetIntAttribute(xmlSerializer, ResourceStrings.GetString(39350), ref colorValue))
				backColor =Color.FromArgb(colorValue);
			else
				backColor = Color.Transparent;
		
			if (XmlAttributeHelper.TryGetIntAttribute(xmlSerializer, ResourceStrings.GetString(39328), ref colorValue))
				foreColor =Color.FromArgb(colorValue);
			else
				foreColor = Color.Black;

			XmlAttributeHelper.TryGetIntAttribute(xmlSerializer, ResourceStrings.GetString(39282), ref iTemp);
			alignment=(CellAlignmentTypes)iTemp;
			XmlAttributeHelper.TryGetIntAttribute(xmlSerializer, ResourceStrings.GetString(39276), ref iTemp);
			vAlignment=(CellAlignmentTypes)iTemp;
			XmlAttributeHelper.TryGetIntAttribute(xmlSerializer, ResourceStrings.GetString(39257), ref colSpan);
			XmlAttributeHelper.TryGetIntAttribute(xmlSerializer, ResourceStrings.GetString(39249), ref rowSpan);
			XmlAttributeHelper.TryGetBoolAttribute(xmlSerializer, ResourceStrings.GetString(39241), ref noWrap);
			width.ReadXml(ResourceStrings.GetString(39246), xmlSerializer);
			height.ReadXml(ResourceStrings.GetString(39236), xmlSerializer);
			padding.ReadXml2(xmlSerializer);
			// Stays false when the no-border attribute is missing, so the border section is then
			// read.
			bool p = false;
			XmlAttributeHelper.TryGetBoolAttribute(xmlSerializer, ResourceStrings.GetString(39357), ref p);
			if (!p)
			{
                if (_border == null)
				{
					_border = new Border();
					_border.PropertyChanged+=new PropertyChangedEventHandler(HandlePropertyChanged);
				}
				_border.ReadXml(xmlSerializer);
			}
			// When no font attribute can be read, a 10-point default font takes its place.
			if (!XmlAttributeHelper.TryGetFontAttribute(xmlSerializer, ref font))
				font = new Font(ResourceStrings.GetString(39322), 10f);
			return true;
		}

		/// <summary>
		/// Re-raises a child's change with this cell as sender and the child's property name
		/// unchanged. The delegate is copied to a local first so it is tested and invoked as a
		/// single value.
		/// </summary>
		void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            var handler = PropertyChanged;
            if (handler != null)
				handler(this, e);
		}


		/// <summary>
		/// The placeholder handler that keeps PropertyChanged non-null; Dispose removes it.
		/// </summary>
		void DoNothing(object sender, PropertyChangedEventArgs e){}
	}
}
