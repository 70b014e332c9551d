using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Summary description for Group.
	/// </summary>
	internal class Group
	{
		#region Constructors (2) 

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Group()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Creates an instance of <see cref="Group"/>.
		/// </summary>
		/// <param name="name">A string containing the name of the group.</param>
		public Group(string name)
		{
			// Header, footer and sorting always exist after construction, so callers may fill them
			// without null checks.
			_header = new HeaderFooterBand();
			_footer = new HeaderFooterBand();
			_sorting = new SortByCollection();

			if(string.IsNullOrEmpty(name))
			{
				// Unnamed groups become "Group1", "Group2", and so on, from a static counter
				// shared by all groups in the process.
				_name = DEFAULT_NAME + _nameIndex;
				_nameIndex++;
			}
			else
			{
				_name = name;
			}
		}

		#endregion Constructors

		#region Public Properties (9) 

		/// <summary>
		/// Gets/Sets the header band for the group.
		/// </summary>
		public HeaderFooterBand Header
		{
			get { return _header; }
			set { _header = value; }
		}
        
		/// <summary>
		/// Gets/Sets the footer band for the group.
		/// </summary>
		public HeaderFooterBand Footer
		{
			get { return _footer; }
			set { _footer = value; }
		}
        
		/// <summary>
		/// Gets/Sets the name of the group.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
        
		/// <summary>
		/// Gets/Sets the group expression for the group.
		/// </summary>
		public ExpressionInfo GroupExpression
		{
			get { return _groupExpression; }
			set { _groupExpression = value; }
		}
        
		/// <summary>
		/// Gets/Sets whether to place a page break at the start of the group.
		/// </summary>
		public bool PageBreakAtStart
		{
			get { return _pageBreakAtStart; }
			set { _pageBreakAtStart = value; }
		}

		/// <summary>
		/// Gets/Sets whether to place a page break at the end of the group.
		/// </summary>
		public bool PageBreakAtEnd
		{
			get { return _pageBreakAtEnd; }
			set { _pageBreakAtEnd = value; }
		}
        
		/// <summary>
		/// Gets/Sets a flag signifying whether to try to keep the contents of 
		/// the group on one page.
		/// </summary>
		public bool KeepTogether
		{
			get { return _keepTogether; }
			set { _keepTogether = value; }
		}
        
		/// <summary>
		/// Gets/Sets the sorting information for the group.
		/// </summary>
		public SortByCollection Sorting
		{
			get { return _sorting; }
		}

		#endregion Public Properties
        
		#region Internal Methods (1) 

		internal void WriteXml(XmlWriter writer)
		{
			// The element name is the fixed "Group"; the group's own name goes in the Name
			// attribute.
			writer.WriteStartElement(DEFAULT_NAME);
			writer.WriteAttributeString("Name", _name);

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

			// Header and footer are written only when not null, since the public setters allow
			// null.
			if(_header != null) _header.WriteXml(writer, BandType.HeaderBand);
			if(_footer != null) _footer.WriteXml(writer, BandType.FooterBand);

			writer.WriteEndElement();
		}

		#endregion Internal Methods

		#region Private Fields (7) 

		private const string DEFAULT_NAME = "Group";

		private static int _nameIndex = 1;

		private HeaderFooterBand _header;

		private HeaderFooterBand _footer;

		private string _name;

		private bool _pageBreakAtStart;

		private bool _pageBreakAtEnd;

		private bool _keepTogether;

		// Group elements		
		private ExpressionInfo _groupExpression;

		private SortByCollection _sorting;

		#endregion Private Fields
	}
}
