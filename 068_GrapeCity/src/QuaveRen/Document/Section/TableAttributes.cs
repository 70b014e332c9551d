/*
 * Holds a table's attributes (summary, cell spacing, cell padding, border, rules, width and
 * height) and reports edits through one internal PropertyChanged delegate. The internal
 * constructor hooks OnPropertyChanged onto the child objects, so a change inside any of them is
 * relayed to listeners. Each setter moves that relay from the old child to the new one and then
 * raises its own property name. Save and Load stream the parts in one fixed order, with the border
 * gated by file version. WriteXml and ReadXml map the parts to attributes plus a Rules child
 * element.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.IO;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Summary description for TableAttributes.
	/// </summary>
	[ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class TableAttributes : System.ComponentModel.Component
	{
		/// <summary>
		/// Set only by the internal constructor; it stays null when the public constructor is used.
		/// </summary>
		BaseTable table;
		string summary = "";
		Spacing cellSpacing = new Spacing();
		Padding cellPadding = new Padding();
		Border border;
		Border rules;
		NumericUnit width = new NumericUnit();
		NumericUnit height = new NumericUnit();
		#region Constructor

		/// <summary>
		/// Hooks no handlers, so changes inside spacing, padding, rules, width and height are not
		/// relayed. A border created later through the Border getter still hooks itself.
		/// </summary>
		public TableAttributes()
		{
		}

		internal TableAttributes(BaseTable table) : this()
		{
			this.table = table;
			cellSpacing.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			cellPadding.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			// Reading Border here creates it, and the getter already attaches the handler.
			// Removing it first leaves exactly one subscription; without that step, each border
			// change would be relayed twice.
			this.Border.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
			this.Border.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			this.Rules.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			width.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			height.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
		}
		
		#endregion //Constructor

		#region Dispose

		/// <summary>
		/// Detaches the relay from each child and drops the reference. Spacing, padding, width and
		/// height are also disposed, while border and rules are only detached. A later read of
		/// Border or Rules builds fresh objects.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{				
				if(cellSpacing != null)
				{
					cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing.Dispose();
					cellSpacing = null;
				}
				if(cellPadding != null)
				{
					cellPadding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellPadding.Dispose();
					cellPadding = null;
				}
				
				if(width != null)
				{
					width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width.Dispose();
					width = null;
				}
				
				if(height != null)
				{
					height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height.Dispose();
					height = null;
				}
				if(border != null)
				{
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					border = null;
				}
				if(rules != null)
				{
					rules.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					rules = null;
				}
			}
			base.Dispose( disposing );
		}

		#endregion //Dispose

		/// <summary>
		/// Returns a String describing the table attributes.
		/// </summary>
		/// <returns>
		/// This method overrides the default ToString so it will return something meanigfull
		/// in the designer.
		/// </returns>
		public override string ToString()
		{
			// Reads Border and Rules through their properties rather than their fields, so calling
			// this creates either one if it is missing.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("\tTable Attribute\r\n");
			sb.AppendFormat("\t\tCellSpacing: {0}\r\n",this.cellSpacing.ToString());			
			sb.AppendFormat("\t\tCellPadding: {0}\r\n",this.cellPadding.ToString());			
			sb.AppendFormat("\t\tBorder: {0}\r\n",this.Border.ToString());							
			sb.AppendFormat("\t\tRules: {0}\r\n",this.Rules.ToString());			
			sb.AppendFormat("\t\tWidth: {0}\r\n",this.width.ToString());			
			sb.AppendFormat("\t\tHeight: {0}\r\n",this.height.ToString());			
			return sb.ToString();
		}
		
		#region Private Declarations
		/// <summary>
		/// Setters raise this with this object as sender and their own property name.
		/// OnPropertyChanged raises it with the changed child as sender.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;
		#endregion Private Declarations

		#region Public Declarations
		
		public string Summary
		{
			get{return summary;}
			set
			{
				// Strings compare by value, so assigning equal text raises nothing.
				if(summary != value)
				{
					summary = value;
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Summary"));
				}
			}
		}


		public Spacing CellSpacing
		{
			get{return cellSpacing;}
			set 
			{
				// Null is accepted and announced, but Save, WriteXml and ToString then dereference
				// the null field and throw.
				if(cellSpacing != value)
				{
					if (cellSpacing != null)
						cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing = value;
					if (cellSpacing != null)
						cellSpacing.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("CellSpacing"));
				}
			}
		}
		
		public Padding CellPadding
		{
			get{return cellPadding;}
			set 
			{
				if(cellPadding != value)
				{
					if (cellPadding != null)
						cellPadding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellPadding = value;
					if (cellPadding != null)
						cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("CellPadding"));
				}
			}
		}

		[ Browsable( false ) ]
		public Border Border
		{
			get
			{
				// Created on first read, so after the setter assigns null the next read returns a
				// new default border that is already hooked.
				if(this.border == null)
				{	
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}
				return border;
			}
			set 
			{
				if(border != value)
				{
					if(border != null)
						border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					border = value;
					if(border != null)
						border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Border"));
				}
			}
		}

		public Border Rules
		{
			get 
			{
				// Unlike Border, the object created here gets no handler; only the internal
				// constructor and the setter attach one.
				if(this.rules == null)
					rules = new Border();
				return this.rules;
			}
			set 
			{
				if(rules != value)
				{
					if(rules != null)
						rules.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					rules = value;
					if(rules != null)
						rules.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Rules"));
				}
			}
		}
		
		public NumericUnit Width
		{
			get {return width;}
			set
			{
				if(width != value)
				{
					if (width != null)
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width = value;
					if (width != null)
						width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				}
			}
		}

		public NumericUnit Height
		{
			get {return height;}
			set
			{
				if(height != value)
				{
					if (height != null)
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height = value;
					if (height != null)
						height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Height"));
				}
			}	
		}
		#endregion

		#region Private Methods

		internal void Save(System.IO.BinaryWriter writer, short fileVersion)
		{
				// This order is the binary format, and Load must read it back the same way:
				// summary, spacing, padding, border (only when fileVersion > 7), rules, width,
				// height. For example, a version 7 stream goes straight from padding to rules.
				writer.Write(summary);			
				cellSpacing.Save(writer, fileVersion);
				cellPadding.Save(writer, fileVersion);		
				if(fileVersion > 7)					
					this.Border.Write(writer, fileVersion);
				this.Rules.Write(writer, fileVersion);
				width.Save(writer, fileVersion);
				height.Save(writer, fileVersion);
		}

		internal void Load(BinaryReader reader, short fileVersion)
		{
			summary = reader.ReadString();
			cellSpacing.Load(reader, fileVersion);
			cellPadding.Load(reader, fileVersion);
			// Streams of version 7 or lower hold no border record, so Border keeps its lazily
			// created default.
			if(fileVersion > 7)
				this.Border.Read(reader, fileVersion);
			this.Rules.Read(reader, fileVersion);
			width.Load(reader, fileVersion);
			height.Load(reader, fileVersion);
		}

		internal bool WriteXml(XmlElement controlNode)
		{
			faw.WriteStringAttr( controlNode, "Summary", summary );
			cellSpacing.WriteXml( controlNode );
			cellPadding.WriteXml( controlNode );
			// Rules go into a child element named "Rules". The other parts become attributes on
			// controlNode under names such as the "Spacing" and "Padding" prefixes, "width" and
			// "height".
			XmlElement el = controlNode.OwnerDocument.CreateElement( "Rules" );
			controlNode.AppendChild( el );
			Rules.WriteXml( el );
			width.WriteXml( "width", controlNode );
			height.WriteXml( "height", controlNode );
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			faw.ReadString(controlNode, "Summary", ref summary);
			cellSpacing.ReadXml( controlNode );
			cellPadding.ReadXml( controlNode );
			// Takes the first child node as the rules element, which relies on WriteXml appending
			// "Rules" as the first child. Any other child placed before it would be read in its
			// place.
			XmlNode el = controlNode.FirstChild;
			Rules.ReadXml( el );
			width.ReadXml( "width", controlNode );
			height.ReadXml( "height", controlNode );
			return true;
		}
		#endregion

		/// <summary>
		/// Forwards the original sender, not this, so listeners can tell which child changed. For
		/// example, assigning a new unit to CellSpacing.Left raises "Left" with the Spacing object
		/// as sender, and it arrives here unchanged.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}
	}
}
