/*
 * Groups the table-wide settings: summary text, cell spacing and padding, border, rules, width and
 * height. Each child object's PropertyChanged is routed through OnPropertyChanged, which re-raises
 * it on this object's own PropertyChanged with the child as sender, so one listener here hears
 * edits made inside any child. Setters for child objects move that subscription from the old
 * object to the new one before announcing the swap. Save and Load, and WriteXml and ReadXml, walk
 * the fields in matching order, so adding a field means changing both sides of each pair.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.ComponentModel;

using DataDynamics.Utility;

namespace GrapeCity.QuaveRen
{
	[ToolboxItem( false )]
	internal class TableAttributes : Component
	{
		#region fields
		/// <summary>
		/// Owning table, set only by the internal constructor.
		/// </summary>
		private BaseTable	table;
		private string		summary = "";
		private Spacing		cellSpacing = new Spacing();
		private Padding		cellPadding = new Padding();
		/// <summary>
		/// border and rules start null and are created on first read of the Border or Rules
		/// property.
		/// </summary>
		Border				border;
		Border				rules;
		private NumericUnit	width = new NumericUnit();
		private NumericUnit	height = new NumericUnit();
		#endregion

		/// <summary>
		/// Forwards both this object's own property changes and those relayed from its children.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Leaves the child objects unsubscribed; only the table constructor wires their events.
		/// </summary>
		public TableAttributes()
		{
		}

		internal TableAttributes(BaseTable table)
		{
			this.table = table;
			this.cellSpacing.PropertyChanged	+=new PropertyChangedEventHandler(OnPropertyChanged);
			this.cellPadding.PropertyChanged	+=new PropertyChangedEventHandler(OnPropertyChanged);
			// Reading Border creates it and already subscribes OnPropertyChanged, so removing
			// first leaves exactly one subscription.
			this.Border.PropertyChanged			-=new PropertyChangedEventHandler(OnPropertyChanged);
			this.Border.PropertyChanged			+=new PropertyChangedEventHandler(OnPropertyChanged);
			// The Rules getter does not subscribe when it creates the object, so this line gives
			// Rules its only subscription.
			this.Rules.PropertyChanged			+=new PropertyChangedEventHandler(OnPropertyChanged);
			this.width.PropertyChanged			+=new PropertyChangedEventHandler(OnPropertyChanged);
			this.height.PropertyChanged+=new PropertyChangedEventHandler(OnPropertyChanged);
		}

		/// <summary>
		/// Spacing, padding, width and height are unsubscribed and disposed, while border and rules
		/// are only unsubscribed and dropped. Each field is set to null, so a second call skips the
		/// work.
		/// </summary>
		protected override  void Dispose( bool disposing ) 
		{
			if( disposing )
			{
				if( this.cellSpacing != null )
				{
					this.cellSpacing.PropertyChanged	-=new PropertyChangedEventHandler(OnPropertyChanged);
					this.cellSpacing.Dispose();
					this.cellSpacing = null;
				}

				if( this.cellPadding != null )
				{
					this.cellPadding.PropertyChanged	-=new PropertyChangedEventHandler(OnPropertyChanged);
					this.cellPadding.Dispose();
					this.cellPadding = null;
				}

				if( this.width != null )
				{
					this.width.PropertyChanged			-=new PropertyChangedEventHandler(OnPropertyChanged);
					this.width.Dispose();
					this.width = null;
				}

				if(this.height != null)
				{
					this.height.PropertyChanged-=new PropertyChangedEventHandler(OnPropertyChanged);
					this.height.Dispose();
					this.height = null;
				}

				if(this.border!=null)
				{
					this.border.PropertyChanged-=new PropertyChangedEventHandler(OnPropertyChanged);
					this.border= null;
				}
				if(this.rules!=null)
				{
					this.rules.PropertyChanged-=new PropertyChangedEventHandler(OnPropertyChanged);
					this.rules= null;
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Reads Border and Rules through their properties, so logging creates them when they are
		/// still null.
		/// </summary>
		public override string ToString()
		{
			StringBuilder log = new StringBuilder();

			log.Append("\tTable Attribute\r\n");
			log.AppendFormat("\t\tCellSpacing: {0}\r\n", this.cellSpacing.ToString());
			log.AppendFormat("\t\tCellPadding: {0}\r\n", this.cellPadding.ToString());

			log.AppendFormat("\t\tBorder: {0}\r\n",this.Border.ToString());
			log.AppendFormat("\t\tRules: {0}\r\n",this.Rules.ToString());

			log.AppendFormat("\t\tWidth: {0}\r\n", this.width.ToString() );
			log.AppendFormat("\t\tHeight: {0}\r\n", this.height.ToString() );

			return log.ToString();
		}

		#region Properties
		public string Summary
		{
			get
			{
				return this.summary;
			}
			set
			{
				if( summary != value )
				{
					this.summary = value;
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "Summary" ) );
				}
			}
		}

		public Spacing CellSpacing
		{
			get
			{
				return cellSpacing;
			}
			set
			{
				if( cellSpacing != value )
				{
					// Detach from the old object first so it stops forwarding changes here once it
					// is replaced.
					if( cellSpacing != null )
						cellSpacing.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellSpacing = value;
					if( cellSpacing != null )
						cellSpacing.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "CellSpacing" ) );
				}
			}
		}

		public Padding CellPadding
		{
			get
			{
				return cellPadding;
			}
			set
			{
				if( cellPadding != value )
				{
					if( cellPadding != null )
						cellPadding.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					cellPadding = value;
					if( cellPadding != null )
						cellPadding.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "CellPadding" ) );
				}
			}
		}

		[Browsable(false)]
		public Border Border
		{
			get
			{
				// Lazy creation also subscribes, so a border created here reports changes just
				// like one assigned through the setter.
				if (this.border == null)
				{
					this.border = new Border();
					this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				}

				return this.border;
			}
			set
			{
				if( this.border != value )
				{
					if( this.border != null)
						this.border.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					this.border = value;
					if( this.border != null)
						this.border.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "Border" ) );
				}
			}
		}

		public Border Rules
		{
			get
				{
				   // Created without a subscription, so changes to a lazily created Rules are
				   // forwarded only if the constructor or the setter attached the handler.
				   if( this.rules == null)
						this.rules = new Border();
				
					return this.rules;
				}
				set
				{
					if( this.rules != value )
					{
						if( this.rules != null)
							this.rules.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
						this.rules = value;
						if( this.rules != null)
							this.rules.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
						if( this.PropertyChanged != null )
							this.PropertyChanged( this, new PropertyChangedEventArgs( "Rules" ) );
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
				if( width!= value )
				{
					if( width != null )
						width.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					width = value;
					if( width != null )
						width.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "Width" ) );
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
				if( height != value )
				{
					if( height != null )
						height.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					height = value;
					if( height != null )
						height.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
					if( this.PropertyChanged != null )
						this.PropertyChanged( this, new PropertyChangedEventArgs( "Height" ) );
				}
			}
		}
		#endregion

		#region Persistence
		/// <summary>
		/// Field order is the file format: summary, spacing, padding, border only when fileVersion
		/// is above 7, rules, width, height. A version 7 file therefore holds no border bytes, and
		/// Load skips the border for it in the same way.
		/// </summary>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// BinaryWriter prefixes the string with its length, which ReadString in Load relies
			// on.
			writer.Write(summary);
			cellSpacing.Save(writer, fileVersion);
			cellPadding.Save(writer, fileVersion);
			if (fileVersion > 7) Border.Write(writer, fileVersion);
			this.Rules.Write(writer, fileVersion);
			width.Save(writer, fileVersion);
			height.Save(writer, fileVersion);
		}

		internal void Load(BinaryReader reader, short fileVersion)
		{
			summary = reader.ReadString();
			cellSpacing.Load(reader, fileVersion);
			cellPadding.Load(reader, fileVersion);
			if (fileVersion > 7) Border.Read(reader, fileVersion);
			this.Rules.Read(reader, fileVersion);
			width.Load(reader, fileVersion);
			height.Load(reader, fileVersion);

		}

		/// <summary>
		/// Rules go into their own child element, while width and height become prefixed attributes
		/// such as widthType and widthData.
		/// </summary>
		internal bool WriteXml(XmlElement controlNode)
		{
			XmlUtility.WriteStringAttr(controlNode, "Summary", summary);
			cellSpacing.WriteXml(controlNode);
			cellPadding.WriteXml(controlNode);

			XmlElement rulesElement = controlNode.OwnerDocument.CreateElement("Rules");
			controlNode.AppendChild(rulesElement);
			this.Rules.WriteXml(rulesElement);
			width.WriteXml("width", controlNode);
			height.WriteXml("height", controlNode);
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			XmlUtility.ReadString(controlNode, "Summary", ref summary);
			cellSpacing.ReadXml(controlNode);
			cellPadding.ReadXml(controlNode);

			// Takes the node's first child as the Rules element that WriteXml appends.
			XmlNode rulesNode = controlNode.FirstChild;
			this.Rules.ReadXml(rulesNode);
			width.ReadXml("width", controlNode);
			height.ReadXml("height", controlNode);
			return true;
		}
		#endregion
		/// <summary>
		/// Passes the original sender through so listeners can tell which child changed; changes to
		/// this object's own properties use this as sender.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(sender, e);
			}
		}	
	}
}
