using System.ComponentModel;
using DataDynamics.Utility;
using System.Xml;
using XmlUtility = DataDynamics.Utility.XmlUtility;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a row that is a header (<see cref="TableHeader"></see>) of a table (<see cref="BaseTable"></see>).
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]	
	public class HeaderRow : Row
	{
		#region Fields

		private bool repeatOnNewPage;

		#endregion Fields

		#region Constructors

		/// <summary>
        /// Initializes a new instance of the <see cref="HeaderRow"/> class.
		/// </summary>
        public HeaderRow() : base() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderRow"/> class of the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
		public HeaderRow( int type ) : base( type ) {}
		
		#endregion Constructors

		#region Properties

		/// <summary>
        /// Gets or sets a value indicating whether this <see cref="HeaderRow"/> is repeat on new page.
		/// </summary>
        /// <value>
        /// 	<c>true</c> if the header row is repeated on each page; otherwise, <c>false</c>.
        /// </value>
		public bool RepeatOnNewPage
		{
			get { return repeatOnNewPage; }
			set 
			{
				if ( repeatOnNewPage != value )
				{
					repeatOnNewPage = value;
					if ( PropertyChanged != null )
					{
						PropertyChanged(this, new PropertyChangedEventArgs("RepeatOnNewPage") );			
					}
				}
			}
        }
		#endregion Properties

		#region Methods

		internal override void Save( System.IO.BinaryWriter writer, short fileVersion )
		{
			base.Save( writer, fileVersion );
			// The flag is written after the base row data, and Load reads it in the same place.
			writer.Write( repeatOnNewPage );
		}

		internal override void Load( System.IO.BinaryReader reader, short fileVersion )
		{
			base.Load( reader, fileVersion );
			repeatOnNewPage = reader.ReadBoolean();
		}

        /// <summary>
        /// Used to persist properties of rendering components using fast mechanism.
        /// </summary>
        /// <param name="writer">Binary writer.</param>
        protected internal override void QuickSave(BinaryWriter writer)
        {
            base.QuickSave(writer);
            writer.Write(repeatOnNewPage);
        }

        /// <summary>
        /// Used to load collection's persisted properties.
        /// </summary>
        /// <param name="reader">BinaryReader.</param>
        protected internal override void QuickLoad(BinaryReader reader)
        {
            base.QuickLoad(reader);
            repeatOnNewPage = reader.ReadBoolean();
        }

		internal override bool WriteXml( System.Xml.XmlElement rowNode )
		{
			Attributes.WriteXml( rowNode );
			// Unlike the base row, this adds a RepeatOnNewPage attribute before the Cells child.
			XmlUtility.WriteBoolAttr( rowNode, "RepeatOnNewPage", repeatOnNewPage );
			XmlElement cellsNode = rowNode.OwnerDocument.CreateElement( "Cells" );
			rowNode.AppendChild( cellsNode );
			Cells.WriteXml( cellsNode );
			return true;
		}

		internal override bool ReadXml( System.Xml.XmlNode rowNode )
		{
			Attributes.ReadXml( rowNode );
			// If the attribute is missing, the current value is kept.
			XmlUtility.ReadBool( rowNode, "RepeatOnNewPage", ref repeatOnNewPage );

			XmlNode cellsNode = rowNode.FirstChild;
			Cells.ReadXml( cellsNode );
			return true;
		}		

		#endregion Methods

        /// <summary>
        /// Creates a shallow copy of the table row.
        /// </summary>
        /// <returns>new row with the same properties</returns>
        /// <remarks>In shallow cloning, only references are copied.</remarks>
        public override Row ShallowClone()
        {
            HeaderRow r = new HeaderRow();
            r.Cloned = true;
            r.table = table;
            // These go through the property setters, so the shared cells and attributes get this
            // clone's handler attached.
            r.Cells = Cells.ShallowClone();
            r.Attributes = Attributes;
            r.InternalShallowClone = true;
            // Setting the property may raise PropertyChanged, while Clone assigns the field
            // directly.
            r.RepeatOnNewPage = repeatOnNewPage;
            return r;
        }

        /// <summary>
        /// Creates a deep copy of the table header row.
        /// </summary>
        /// <returns>new row with the same properties</returns>
        /// <remarks>In deep cloning, the object itself and the entire graph of objects connect to it, are copied.</remarks>
        public override Row Clone()
		{
			HeaderRow r = new HeaderRow();
			r.Cloned = true;
			r.table = table;
			r.Cells = Cells.Clone();			
			if ( Attributes != null )
			{
				r.Attributes = Attributes.Clone();
			}
			r.repeatOnNewPage = repeatOnNewPage;
            return r;
		}
	}
}
