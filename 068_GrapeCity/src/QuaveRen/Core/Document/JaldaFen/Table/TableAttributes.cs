/*
 * Holds the table-level settings (summary text, cell spacing, padding, border, rules, width and
 * height) and passes change notifications from them to one internal handler. The internal
 * constructor hooks each child object's change event to a private forwarder, which calls
 * PropertyChangedHandler with the child as sender. Each property setter moves that hook from the
 * replaced object to the new one, then reports a change named after the property. Dispose unhooks
 * the children and releases them. The binary and XML writers must keep the same field order as
 * their readers.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document.Support;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// This object defines properties of the Table component.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never),ToolboxItem(false)]
	public class TableAttributes : Component
	{
		#region Constructors
		/// <summary>
		/// Create an instance of the TableAttributes object.
		/// </summary>
		public TableAttributes()
		{
		}

		/// <summary>
		/// Create an instance of the TableAttributes object.
		/// </summary>
		internal TableAttributes(BaseTable table)
		{
			// Only this constructor subscribes to the child objects. With the parameterless
			// constructor, changes inside the initial spacing, padding, width and height are never passed on.
			this.table = table;

			cellSpacing.PropertyChanged +=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
			cellPadding.PropertyChanged +=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
			// The Border getter creates the object on first read and subscribes it right away, so
			// the handler is removed first; without this step a freshly created border would hold
			// two subscriptions and raise each change twice.
			this.Border.PropertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
			this.Border.PropertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
			// The Rules getter creates its object without subscribing, so this line is the only
			// hook for a rules object created here.
			this.Rules.PropertyChanged +=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
			width.propertyChanged +=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
			height.propertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
		}
		#endregion Constructors

		#region Destructor and Dispose classes
		/// <summary>
		/// Dispose of resources used by a component.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Unhooking runs only on an explicit Dispose; if the finalizer path ends up here, the
			// child objects are left alone.
			if (disposing)
			{
				// free other managed objects that implement IDisposable only
				if (cellSpacing != null)
				{
					cellSpacing.PropertyChanged -=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					cellSpacing.Dispose();
					cellSpacing = null;
				}
				if (cellPadding != null)
				{
					cellPadding.PropertyChanged -=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					cellPadding.Dispose();
					cellPadding = null;
				}
				// Border and rules are unhooked and dropped but not disposed, unlike spacing,
				// padding, width and height.
				if (this.border != null)
				{
					this.border.PropertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					this.border = null;
				}
				if( this.rules != null)
				{
					this.rules.PropertyChanged -=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					this.rules = null;
				}
				if (width != null)
				{
					width.propertyChanged -=new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					width.Dispose();
					width = null;
				}
				if (height != null)
				{
					height.propertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					height.Dispose();
					height = null;
				}
			}
			// Runs whether or not disposing is true, so the base Component always gets its own
			// cleanup.
			base.Dispose(disposing);
		}
		#endregion Destructor and Dispose classes

		#region Method Overridding - ToString()
		/// <summary>
		///		Returns a string containing the settings of this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString() 
		{
			System.Text.StringBuilder attributes = new System.Text.StringBuilder();
			attributes.Append("Attributes->");
			attributes.AppendFormat("\t CellSpacing:{0};",cellSpacing.ToString());
			attributes.AppendFormat("\t CellPadding:{0};",cellPadding.ToString());
			// Border and Rules are read through their properties, so building this string creates
			// them if they are still null.
			attributes.AppendFormat("\t Border:{0};",this.Border.ToString());
			attributes.AppendFormat("\t Rules:{0};",this.Rules.ToString());
			attributes.AppendFormat("\t Width:{0};",width.ToString());
			attributes.AppendFormat("\t Height:{0};",height.ToString());
			return attributes.ToString();
		}
		#endregion Method Overridding - ToString()

		//----------------------------------------------------------------
		#region members of class & its processing functions
		private BaseTable table;

		string attrSummary = "";

		Spacing cellSpacing = new Spacing();
		Padding cellPadding = new Padding();
		Border border = null;
		Border rules = null;

		NumericUnit width = new NumericUnit();
		NumericUnit height = new NumericUnit();

		/// <summary>
		/// Single listener slot set by the owning code; a null value means changes are silently
		/// dropped.
		/// </summary>
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChangedHandler;

		/// <summary>
		/// Passes the original sender and event arguments unchanged, so a listener sees the inner
		/// object, for example the Spacing, as sender. The setters instead send this object with
		/// the property name.
		/// </summary>
		void TableAttributesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if( PropertyChangedHandler!=null)
				PropertyChangedHandler(sender, e);
		}
		#endregion members of class & its processing functions
		//----------------------------------------------------------------

		#region Properties
		/// <summary>
		/// The Summary property specifies the purpose and structure of the table. Nonvisual browsers such as speech synthesizers can use this information.
		/// </summary>
		public string Summary
		{
			get{return attrSummary;}
			set
			{
				// Assigning the same text raises no notification.
				if (attrSummary != value)
				{
					attrSummary = value;
					if(PropertyChangedHandler!=null) 
						PropertyChangedHandler(this,new System.ComponentModel.PropertyChangedEventArgs("Summary"));
				}
			}
		}

		/// <summary>
		/// This property defines CellSpacing property.
		/// </summary>
		public Spacing CellSpacing
		{
			get{return cellSpacing;}
			set
			{
				// Assigning a new Spacing moves the handler from the replaced object to the new one.
				if (cellSpacing != value)
				{
					if (cellSpacing != null)
						cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					cellSpacing = value;
					if (cellSpacing != null)
						cellSpacing.PropertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					if(PropertyChangedHandler!=null) 
						PropertyChangedHandler(this,new System.ComponentModel.PropertyChangedEventArgs("CellSpacing"));
				}
			}
		}

		/// <summary>
		/// This property defines distance between the cell border and its contents.
		/// </summary>
		public Padding CellPadding
		{
			get{return cellPadding;}
			set
			{
				// Null is accepted: the old padding is unhooked, null is stored, and a
				// "CellPadding" change is still raised.
				if (cellPadding != value)
				{
					if (cellPadding != null)
						cellPadding.PropertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					cellPadding = value;
					if (cellPadding != null)
						cellPadding.PropertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					if(PropertyChangedHandler!=null) 
						PropertyChangedHandler(this,new System.ComponentModel.PropertyChangedEventArgs("CellPadding"));
				}
			}
		}

		/// <summary>
		/// Sets and returns the Border object associated with the <see cref="BaseTable"/>.
		/// </summary>
		[Browsable(false)]
		public Border Border
		{
			get
			{
				// Lazily created on first read and subscribed at once, so a default border reports
				// its changes even without the internal constructor.
				if (border == null)
				{
					border = new Border();
					border.PropertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
				}
				return border;
			}
			set
			{
				if (this.border != value)
				{
					if (this.border != null)
						this.border.PropertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					this.border = value;
					if (this.border != null)
						this.border.PropertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					if (PropertyChangedHandler != null)
						PropertyChangedHandler(this, new PropertyChangedEventArgs("Border"));
				}
			}
		}

		/// <summary>
		/// Specifies which borders to display between table cells.
		/// </summary>
		public Border Rules
		{ 
			get
			{
				// Unlike Border, a rules object created here is not subscribed, so its changes are
				// forwarded only when it came through the internal constructor or the setter.
				if (rules == null)
				{
					rules = new Border();
				}
				return rules;
			}
			set
			{
				if (this.rules != value)
				{
					if (this.rules != null)
						this.rules.PropertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					this.rules = value;
					if (this.rules != null)
						this.rules.PropertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					if (PropertyChangedHandler != null)
						PropertyChangedHandler(this, new PropertyChangedEventArgs("Rules"));
				}
			}
		}

		/// <summary>
		/// This property defines width of the BaseTable.
		/// </summary>
		public NumericUnit Width
		{
			get{return width;}
			set
			{
				// Replacing the unit moves the subscription; changing the existing unit in place
				// is reported by the unit itself through the forwarder.
				if (width != value)
				{
					if (width != null)
						width.propertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					width = value;
					if (width != null)
						width.propertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					if(PropertyChangedHandler!=null) 
						PropertyChangedHandler(this,new System.ComponentModel.PropertyChangedEventArgs("Width"));
				}
			}
		}

		/// <summary>
		/// Sets and returns the height of the BaseTable.
		/// </summary>
		public NumericUnit Height
		{
			get { return height; }
			set
			{
				if (height != value)
				{
					if (height != null)
						height.propertyChanged -= new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					height = value;
					if (height != null)
						height.propertyChanged += new PropertyChangedEventHandler(TableAttributesPropertyChanged);
					if (PropertyChangedHandler != null)
						PropertyChangedHandler(this, new PropertyChangedEventArgs("Height"));
				}
			}
		}
		#endregion Properties

		#region Serialization & Deserialization functions
		//==========================================================================================
		internal void WriteData(BinaryWriter b, Int16 version)
		{
			// The write order here must match ReadData field for field, since the binary stream
			// carries no names.
			b.Write(attrSummary);
			cellSpacing.WriteBinary(b, version);
			cellPadding.WriteBinary(b, version);
			// Streams of version 7 or lower hold no table border, so it is written only for later
			// versions; ReadData applies the same test.
			if (version > 7)
			{
				// Goes through the property, so a default border is created and written when none
				// has been set.
				Border.Write(b,version);
			}
			Rules.Write(b,version);
			// Width and height are written without the version, so their format does not change
			// with the stream version.
			width.WriteBinary(b);
			height.WriteBinary(b);
		}

		internal void ReadData(BinaryReader b, Int16 version)
		{
			// Reads back in exactly the order WriteData used; any new field must be added at the
			// same position in both methods.
			attrSummary = b.ReadString();
			cellSpacing.ReadBinary(b, version);
			cellPadding.ReadBinary(b, version);
			if (version > 7)
			{
				// Reads into the object returned by Border, creating it first if none exists.
				Border.Read(b, version);
			}
			Rules.Read(b,version);
			width.ReadBinary(b);
			height.ReadBinary(b);
		}

		internal bool WriteXml(XmlElement xmlElem)
		{
			XmlAttributeHelper.SetStringAttribute(xmlElem, "Summary", attrSummary);
			cellSpacing.WriteSpacingXml(xmlElem);
			cellPadding.WriteXml(xmlElem);
			// Rules is written inside a child element named "Border"; the Border property itself
			// is not part of the XML form.
			XmlElement tblBorderElem = xmlElem.OwnerDocument.CreateElement("Border");
			xmlElem.AppendChild(tblBorderElem);
			Rules.WriteXml(tblBorderElem);
			width.WriteXml("Width",xmlElem);
			height.WriteXml("Height", xmlElem);
			// Always returns true; no step reports failure through this value.
			return true;
		}

		internal bool ReadXml(XmlNode xmlElem)
		{
			// If the attribute is missing, the current summary is kept instead of being cleared.
			XmlAttributeHelper.TryGetStringAttribute(xmlElem, "Summary", ref attrSummary);
			cellSpacing.ReadSpacingXml(xmlElem);
			cellPadding.ReadXml(xmlElem);
			// Takes the first child node as the rules element, so any child element written before
			// the "Border" element would be read in its place.
			XmlNode tblBorderElem = xmlElem.FirstChild;
			Rules.ReadXml(tblBorderElem);
			width.ReadXml("Width",xmlElem);
			height.ReadXml("Height",xmlElem);
			// Always returns true, as WriteXml does.
			return true;
		}
		//==========================================================================================
		#endregion Serialization & Deserialization functions
	}
}
