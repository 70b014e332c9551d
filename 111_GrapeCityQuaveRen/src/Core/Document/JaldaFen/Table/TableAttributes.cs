using System;
using System.Text;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    /// <summary>
    /// Attribute for the table: cell spacing, cell padding, and border,rules.
    /// </summary>
    [ToolboxItem(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class TableAttributes : Component
	{
		#region constructors and destructor
		/// <summary>
		/// Initializes a new instance of the TableAttributes class.
		/// </summary>
		public TableAttributes()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the TableAttributes class.
		/// </summary>
		internal TableAttributes(BaseTable table) : base()
		{
			// The owning table is kept here; the handlers below forward every nested change
			// through this object's PropertyChanged.
			this.table = table;
			cellSpacing.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			// Using the Border property getter creates the border on first use and subscribes it
			// there, so it is unsubscribed first and one change is forwarded once.
			Border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
			Border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			// Unlike Border, the Rules getter does not subscribe a lazily made instance, so this
			// is the only subscription a default Rules gets.
			Rules.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		}
	
		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (cellSpacing != null) 
				{
					cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing.Dispose();
					cellSpacing = null;
				}
				if (cellPadding != null) 
				{
					cellPadding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellPadding.Dispose();
					cellPadding = null;
				}
                if (width != null)
                {
                    width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    width.Dispose();
                    width = null;
                }
                if (height != null)
                {
                    height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
                    height.Dispose();
                    height = null;
                }
				// Border and Rules are unsubscribed but not disposed, unlike the spacing, padding
				// and size objects above.
				if (border != null) 
				{
					border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					border = null;
				}
				if (rules != null) 
				{
					rules.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					rules = null;
				}
			}
			base.Dispose (disposing);
		}
		#endregion constructors and destructor

		#region attributes
		/// <summary>
		/// Prints out the attributes to a string.
		/// </summary>
		/// <returns>A string containing the attributes.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("\tTable Attribute\r\n");
			sb.AppendFormat("\t\tCellSpacing: {0}\r\n", cellSpacing.ToString());
			sb.AppendFormat("\t\tCellPadding: {0}\r\n", cellPadding.ToString());
			sb.AppendFormat("\t\tBorder: {0}\r\n", Border.ToString());
			sb.AppendFormat("\t\tRules: {0}\r\n", Rules.ToString());
			sb.AppendFormat("\t\tWidth: {0}\r\n", width.ToString());
			sb.AppendFormat("\t\tHeight: {0}\r\n", height.ToString());

			return sb.ToString();
		}
		
		private string summary = "";	// summary for the table.
		/// <summary>
		/// Gets or sets table summary.
		/// </summary>
		public string Summary 
		{
			get { return summary;  }   
			set	
			{	
				// Events fire only on a real change; setting the same summary again raises
				// nothing.
				if (summary != value)	
				{	
					summary = value;	
					if	(PropertyChanged != null)	
						PropertyChanged(this, new PropertyChangedEventArgs("Summary"));	
				}	
			}	
		}
		
		private Spacing cellSpacing = new Spacing(); // cell inter-spacing.
		/// <summary>
		/// Gets or sets the cell spacing.
		/// </summary>
		public Spacing CellSpacing
		{
            get { return cellSpacing; }
			set
			{
				// Replacing the Spacing instance moves the OnPropertyChanged subscription to the
				// new instance.
				if (cellSpacing != value)
				{
					if (cellSpacing != null)
						cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing = value;	
					if (cellSpacing != null)
						cellSpacing.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if	(PropertyChanged != null)	
						PropertyChanged(this, new PropertyChangedEventArgs("CellSpacing"));	
				}
			}
		}
		
        private Padding cellPadding = new Padding();
		/// <summary>
		/// Gets or sets the cell padding.
		/// </summary>
		public Padding CellPadding
		{
            get { return cellPadding; }
            set
			{
				if (cellPadding != value)
				{	
					if (cellPadding != null)
						cellPadding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellPadding = value;
					if (cellPadding != null)
						cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) 
						PropertyChanged(this, new PropertyChangedEventArgs("CellPadding"));	
				}
			}
		}
		
		private Border border;
		/// <summary>
		/// Gets or sets the table border.
		/// </summary>
		[Browsable(false)]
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
				if (border != value)
				{	
					// The old border is unsubscribed before the swap so it can no longer raise
					// events through this table.
					if (border != null)
						border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged); 
					border = value;
					// Null is allowed; a later read of Border then builds and subscribes a fresh
					// default border.
					if (border != null)
						border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged); 
					if (PropertyChanged != null) 
						PropertyChanged(this, new PropertyChangedEventArgs("Border"));	
				}
			}	
		}
		
		private Border rules;
		/// <summary>
		/// Gets or sets the table rules.
		/// </summary>
		public Border Rules 
		{ 
			get 
			{
				// A Rules made here is not subscribed, so its edits raise nothing unless a table
				// constructor or setter subscribed it.
				if (rules == null)
					rules = new Border();
				return rules;
			}
			set
			{
				if (rules != value)
				{	
					if (rules != null)
						rules.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged); 
					rules = value;
					if (rules != null)
						rules.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged); 
					if (PropertyChanged != null) 
						PropertyChanged(this, new PropertyChangedEventArgs("Rules"));	
				}
			}
		}

		private NumericUnit width = new NumericUnit(); // The suggested width of the table
		/// <summary>
		/// Gets or sets the table width.
		/// </summary>
		public NumericUnit Width 
		{ 
			get { return width; } 
			set 
			{ 
				if (width != value) 
				{ 
					if (width != null)
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width = value; 
					if (width != null)
						width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) 
						PropertyChanged(this, new PropertyChangedEventArgs("Width"));	
				} 
			} 
		}
		/// <summary>
		/// Field order here must match Load exactly: summary, spacing, padding, border (only for
		/// version above 7), rules, width, height.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write(summary);
			cellSpacing.Save(writer, fileVersion);
			cellPadding.Save(writer, fileVersion);
			// Files at version 7 or lower carry no table border, so it is neither written nor read
			// for them.
			if (fileVersion > 7) 
			{
				Border.Write(writer, fileVersion);
			}
			Rules.Write(writer, fileVersion);
			width.Save(writer);
			height.Save(writer);
		}
		internal void Load(BinaryReader reader, short fileVersion)
		{
			// Reads in the same order Save writes; any change must be mirrored in Save and keyed
			// on fileVersion.
			summary = reader.ReadString();
			cellSpacing.Load(reader, fileVersion);
			cellPadding.Load(reader, fileVersion);
			if (fileVersion > 7) 
			{
				Border.Read(reader, fileVersion);
			}
			Rules.Read(reader, fileVersion);
			width.Load(reader);
			height.Load(reader);
		}

		/// <summary>
		/// Gets or sets the suggested height of the table.
		/// </summary>
		public NumericUnit Height 
		{
            get { return height; }
			set
			{ 
				if (height != value)
				{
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
        #endregion attributes

        internal PropertyChangedEventHandler PropertyChanged;
		BaseTable table;
		/// <summary>
		/// Declared after the members that use it, but field initialisers run before the
		/// constructor, so it is never null in the constructor.
		/// </summary>
		private NumericUnit height  = new NumericUnit(); // The suggested height of the table

        internal bool WriteXml(System.Xml.XmlElement controlNode)
        {
            XmlAttributeHelper.WriteStringAttr(controlNode, "Summary", summary);
            cellSpacing.WriteXml(controlNode);
            cellPadding.WriteXml(controlNode);

            // Rules go in their own child element; ReadXml finds it as the first child, so no
            // child may be appended to controlNode before it.
            XmlElement rulesNode = controlNode.OwnerDocument.CreateElement("Rules");
            controlNode.AppendChild(rulesNode);
            Rules.WriteXml(rulesNode);
            width.WriteXml("width", controlNode);
            height.WriteXml("height", controlNode);
            return true;
        }
        internal bool ReadXml(XmlNode controlNode)
        {
            XmlAttributeHelper.ReadString(controlNode, "Summary", ref summary);
            cellSpacing.ReadXml(controlNode);
            cellPadding.ReadXml(controlNode);

            // Relies on Rules being the first child written by WriteXml; spacing and padding must
            // therefore be written as attributes or after it.
            XmlNode rulesNode = controlNode.FirstChild;
            Rules.ReadXml(rulesNode);
            width.ReadXml("width", controlNode);
            height.ReadXml("height", controlNode);
            return true;
        }

        /// <summary>
        /// Handles property changes of the data model. Raises the PropertyChanged event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Arguments that are passed to the event.</param>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(sender, e);
        }

	}
}
