using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Summary description for Band.
	/// </summary>
	internal class Band
	{
		#region Private Fields (8) 

		private Length _height;
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _keepTogether;
		private bool _canGrow;
		private bool _canShrink;

		private ReportItemCollection _reportItems;

		#endregion Private Fields

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="Band"/> class.
		/// </summary>
		public Band()
		{
			// Height starts at zero so builders can add section heights to it.
			_height = (Length)"0in";
			// just have to load up
			_reportItems = new ReportItemCollection();
		}

		#endregion Constructors

		#region Public Properties (7) 

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public Length Height
		{
			get { return _height; }
			set { _height = value; }
		}
        
		/// <summary>
		/// Gets or sets a value indicating whether [page break at start].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [page break at start]; otherwise, <c>false</c>.
		/// </value>
		public bool PageBreakAtStart
		{
			get { return _pageBreakAtStart; }
			set { _pageBreakAtStart = value; }
		}
        
		/// <summary>
		/// Gets or sets a value indicating whether [page break at end].
		/// </summary>
		/// <value><c>true</c> if [page break at end]; otherwise, <c>false</c>.</value>
		public bool PageBreakAtEnd
		{
			get { return _pageBreakAtEnd; }
			set { _pageBreakAtEnd = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [keep together].
		/// </summary>
		/// <value><c>true</c> if [keep together]; otherwise, <c>false</c>.</value>
		public bool KeepTogether
		{
			get { return _keepTogether; }
			set { _keepTogether = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Band"/> can grow.
		/// </summary>
		/// <value><c>true</c> if can grow; otherwise, <c>false</c>.</value>
		public bool CanGrow
		{
			get { return _canGrow; }
			set { _canGrow = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Band"/> can shrink.
		/// </summary>
		/// <value><c>true</c> if can shrink; otherwise, <c>false</c>.</value>
		public bool CanShrink
		{
			get { return _canShrink; }
			set { _canShrink = value;}
		}

		/// <summary>
		/// Gets the report items.
		/// </summary>
		/// <value>The report items.</value>
		public ReportItemCollection ReportItems
		{
			get { return _reportItems; }
		}

		#endregion Public Properties
	    
		#region Internal Methods (1) 

		internal virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			// Height is written only when it is defined and valid. Flags below are written only
			// when true, so false stays at its default.
			if(!_height.IsUndefined && _height.IsValid)				
			{
				writer.WriteStartElement("Height");
				writer.WriteString(_height.ToString());
				writer.WriteEndElement();
			}

			if(_pageBreakAtStart)
			{
				writer.WriteStartElement("PageBreakAtStart");
				writer.WriteString(_pageBreakAtStart.ToString());
				writer.WriteEndElement();
			}

			if(_pageBreakAtEnd)
			{
				writer.WriteStartElement("PageBreakAtEnd");
				writer.WriteString(_pageBreakAtEnd.ToString());
				writer.WriteEndElement();
			}

			if(_keepTogether)
			{
				writer.WriteStartElement("KeepTogether");
				writer.WriteString(_keepTogether.ToString());
				writer.WriteEndElement();
			}

			if(_canGrow)
			{
				writer.WriteStartElement("CanGrow");
				writer.WriteString(_canGrow.ToString());
				writer.WriteEndElement();
			}

			if(_canShrink)
			{
				writer.WriteStartElement("CanShrink");
				writer.WriteString(_canShrink.ToString());
				writer.WriteEndElement();
			}

			// Items are written as name references only, so the names must match the items added
			// to the custom report item.
			if(ReportItems != null && ReportItems.Count > 0)
			{
				writer.WriteStartElement("ReportItems");

				foreach (ReportItem ri in ReportItems)
				{
					// Each reference links by Name, so item names must be unique inside the
					// report.
					writer.WriteStartElement("ReportItemReference");
					writer.WriteAttributeString("Name", ri.Name);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

		}
        
		#endregion Internal Methods
	}
}
