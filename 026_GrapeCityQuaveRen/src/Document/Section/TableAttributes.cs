/*
 * TableAttributes bundles a table's summary, cell spacing, cell padding, border, rules, width and
 * height. It relays every child's PropertyChanged through OnPropertyChanged, with the child still
 * as sender. Only the constructor taking a BaseTable hooks all the children; the parameterless one
 * hooks none, though the Border getter hooks a Border when it first creates it. Save and Load, and
 * WriteXml and ReadXml, handle the parts in matching order, and Border's binary block is present
 * only above file version 7.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class TableAttributes : System.ComponentModel.Component
	{
		private BaseTable table;
		private string summary = "";
		private Spacing cellSpacing = new Spacing();
		private Padding cellPadding = new Padding();
        private Border border;
		private Border rules;
		private NumericUnit width = new NumericUnit();
		private NumericUnit height = new NumericUnit();
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public TableAttributes()
		{
		}
	
		internal TableAttributes(BaseTable table)
		{
			this.table = table;
			cellSpacing.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			cellPadding.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
            // Going through the Border and Rules getters creates them. The Border getter has
            // already hooked the handler, so it is unhooked first and Border changes pass on once.
            Border.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
            Border.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			// The Rules getter creates the object without hooking it, so this line is what relays
			// changes from the default Rules.
			Rules.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			width.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
			height.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
		}

		/// <summary>
		/// Each child is unhooked before it is released. Spacing, Padding and the two units are
		/// also disposed, while Border and Rules are only unhooked and dropped. A later read of
		/// Border or Rules then builds new objects, and only the new Border gets hooked.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (cellSpacing != null)
				{
					cellSpacing.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing.Dispose();
					cellSpacing = null;
				}
				if (cellPadding != null)
				{
					cellPadding.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					cellPadding.Dispose();
					cellPadding = null;
				}
				if (width != null)
				{
					width.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					width.Dispose();
					width = null;
				}
				if (height != null)
				{
					height.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					height.Dispose();
					height = null;
				}
				if (border != null)
                {
					border.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					border = null;
				}
				if (rules != null)
				{
					rules.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					rules = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Reads Border and Rules through their getters, so printing can create them.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("\tTable Attribute\r\n");
			sb.AppendFormat("\t\tCellSpacing: {0}\r\n", cellSpacing.ToString());
			sb.AppendFormat("\t\tCellPadding: {0}\r\n", cellPadding.ToString());
			sb.AppendFormat("\t\tBorder: {0}\r\n", Border.ToString());
			sb.AppendFormat("\t\tRules: {0}\r\n", Rules.ToString());
			sb.AppendFormat("\t\tWidth: {0}\r\n", width.ToString());
			sb.AppendFormat("\t\tHeight: {0}\r\n", height.ToString());
			return sb.ToString();
		}

		public string Summary
		{
			get { return summary; }
			set
			{
				if (summary != value)
				{
					summary = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Summary"));
				}
			}
		}

		/// <summary>
		/// Every child setter here follows one pattern: the same instance is ignored, the old child
		/// is unhooked, the new one is hooked, and then this object raises the property's own name.
		/// </summary>
		public Spacing CellSpacing
		{
			get { return cellSpacing; }
			set
			{
				if (cellSpacing != value)
				{
					if (cellSpacing != null)
						cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing = value;
					if (cellSpacing != null)
						cellSpacing.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CellSpacing"));
				}
			}
		}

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
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CellPadding"));
				}
			}
		}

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
					if (border != null) border.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					border = value;
					if (border != null) border.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Border"));
				}
			}
		}

		/// <summary>
		/// Unlike Border, a Rules created here gets no handler; only the constructor taking a
		/// table, or the setter, hooks one.
		/// </summary>
		public Border Rules
		{
			get 
			{ 
				if (rules == null)
				{
					rules = new Border();
				}
				return rules; 
			}
			set
			{
				if (rules != value)
				{
					if (rules != null) rules.PropertyChanged -=new PropertyChangedEventHandler(OnPropertyChanged);
					rules = value;
					if (rules != null) rules.PropertyChanged +=new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Rules"));
				}
			}
		}

		public NumericUnit Width
		{
			get
			{
				return width;
			}
			set
			{
				if (width != value)
				{
					if (width != null)
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width = value;
					if (width != null)
						width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Width"));
				}
			}
		}

		public NumericUnit Height
		{
			get
			{
				return height;
			}
			set
			{
				if (height != value)
				{
					if (height != null)
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height = value;
					if (height != null)
						height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Height"));
				}
			}
		}

		/// <summary>
		/// The order is summary, spacing, padding, Border when fileVersion &gt; 7, Rules, width and
		/// height. Load applies the same version test, so in a version 7 stream the read after
		/// padding goes straight to Rules.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			writer.Write(summary);
			cellSpacing.Save(writer, fileVersion);
			cellPadding.Save(writer, fileVersion);
            if (fileVersion > 7) Border.Write(writer, fileVersion);
			Rules.Write(writer, fileVersion);
			width.Save(writer, fileVersion);
			height.Save(writer, fileVersion);
		}

		internal void Load(BinaryReader reader, short fileVersion)
		{
			summary = reader.ReadString();
			cellSpacing.Load(reader, fileVersion);
			cellPadding.Load(reader, fileVersion);
            if (fileVersion > 7) Border.Read(reader, fileVersion);
			Rules.Read(reader, fileVersion);
			width.Load(reader, fileVersion);
			height.Load(reader, fileVersion);
		}

		/// <summary>
		/// Summary, spacing, padding, width and height become attributes on controlNode, for
		/// example widthType and widthData, while Rules goes into a child element named Rules.
		/// Border is not written here.
		/// </summary>
		internal bool WriteXml(XmlElement controlNode)
		{
			DataDynamics.Utility.XmlUtility.WriteStringAttr(controlNode, "Summary", summary);
			cellSpacing.WriteXml(controlNode);
			cellPadding.WriteXml(controlNode);
			
			XmlElement ruleNode = controlNode.OwnerDocument.CreateElement("Rules");
			controlNode.AppendChild(ruleNode);
			Rules.WriteXml(ruleNode);
			
			width.WriteXml("width", controlNode);
			height.WriteXml("height", controlNode);
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			DataDynamics.Utility.XmlUtility.ReadString(controlNode, "Summary", ref summary);
			cellSpacing.ReadXml(controlNode);
			cellPadding.ReadXml(controlNode);
			// The first child is taken as the Rules element, which matches WriteXml only while
			// Rules is the first child appended under controlNode.
			XmlNode ruleNode = controlNode.FirstChild;
			Rules.ReadXml(ruleNode);

			width.ReadXml("width", controlNode);
			height.ReadXml("height", controlNode);
			return true;
		}
	
		/// <summary>
		/// Passes on the child's own sender, not this object, so a listener sees the Spacing,
		/// Padding, Border or NumericUnit that raised the event. For a Spacing edit, the sender is
		/// the Spacing itself, because Edges resends the event with itself as sender.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}
	}
}
