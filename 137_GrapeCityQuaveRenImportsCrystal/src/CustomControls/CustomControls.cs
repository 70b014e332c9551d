/*
 * Converts areas of a source report into bands, then packs them into one custom report item.
 * BandBuilder walks an area's sections, stacks their heights into its band, and turns each report
 * object into a page-report item through Controls, logging a warning for each kind it drops or
 * replaces. BandedList holds a header, a footer, a detail band and ordered groups. Its
 * CustomReportItem getter copies items onto the result, nests groups into data groupings that end
 * in the detail items, and attaches XML from WriteXml. Band, HeaderFooterBand and Group write
 * their settings as elements, listing items only by name reference.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using System.Globalization;
using ALIGN = GrapeCity.QuaveRen.PageReportModel.TextAlign;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	#region BandBuilder
	/// <summary>
	/// No code here assigns the protected fields, so _band, _messageLogger and _formulaFields must
	/// be set before BuildBand runs; otherwise the first use of _band throws.
	/// </summary>
	internal abstract class BandBuilder  
	{		
		protected BandBuilder() {}
		
		protected Band _band;
		protected IMessageLogger _messageLogger;
		protected FormulaFieldDefinitions _formulaFields;

		public virtual void BuildBand( CrystalDecisions.CrystalReports.Engine.Area area, bool isFpl ) 
		{
			foreach( CrystalDecisions.CrystalReports.Engine.Section section in area.Sections ) 
			{
				// Each section starts where the previous ones end. With sections of 720 and 1440
				// twips, the second starts at 0.5in and the band ends at 1.5in tall.
				Length top = _band.Height;
				_band.Height += Length.FromTwips( section.Height );

				ReportItemCollection rc = _band.ReportItems;
				// With several sections, each gets its own container named after the section and
				// placed at its offset, so its items are positioned within that container. A
				// single section puts its items straight into the band.
				if( area.Sections.Count > 1 )
				{
                    GrapeCity.QuaveRen.PageReportModel.Container container = new GrapeCity.QuaveRen.PageReportModel.Container();
					container.Name = section.Name;
					container.Top = top;
                    container.Height = Length.FromTwips(section.Height);
					rc.Add(container);
					rc = container.ReportItems;
				}
				CopyControls(section, rc, isFpl);
			}
		}
		
		public Band Band 
		{
			get { return _band; }
		}

		private void CopyControls(CrystalDecisions.CrystalReports.Engine.Section section, ReportItemCollection parentContainer, bool isFpl) 
		{
            GrapeCity.QuaveRen.PageReportModel.ReportItem ra;
			foreach( ReportObject ro in section.ReportObjects ) 
			{
				ra = null;
				// A new Controls is made for each object; all of them share the one message
				// logger.
				Controls controls = new Controls (_messageLogger);
				switch( ro.Kind ) 
				{
					case ReportObjectKind.FieldObject : 
						ra = controls.CreateTextbox( ro as FieldObject, _formulaFields );
						break;
					case ReportObjectKind.TextObject :
						ra = controls.CreateTextbox( ro as TextObject );
						break;
					case ReportObjectKind.BoxObject : 
						ra = controls.CreateRectangle( ro as BoxObject );
						break;
					case ReportObjectKind.LineObject :
						ra = controls.CreateLine( ro as LineObject );
						break;
					// OLE and picture objects produce no item, only a "not imported" warning.
					case ReportObjectKind.OleObject :
						LogUnsupportedControl(ro.Kind);
						break;
					case ReportObjectKind.PictureObject :
						LogUnsupportedControl(ro.Kind);
						break;
					case ReportObjectKind.SubreportObject :
						ra = controls.CreateSubreport( ro as SubreportObject, isFpl ) ;
						// A null result means the subreport was dropped. A TextBox result means a
						// text box stands in for it, so it is logged as replaced rather than
						// dropped.
						if( ra == null ) 
						{
							LogUnsupportedControl( ro.Kind );
						}
						else if (ra is GrapeCity.QuaveRen.PageReportModel.TextBox)
						{
							LogUnsupportedReplacedControl(ro.Kind);
						}
						break;
					default :
						// Every other kind becomes the rectangle from CreateUnsupportedRectangle
						// and is logged as replaced, so it still takes up its place in the layout.
						ra = controls.CreateUnsupportedRectangle( ro );
						LogUnsupportedReplacedControl(ro.Kind);
						break;
				}
				if( ra != null ) 
				{
					parentContainer.Add( ra );
				}
			}
		}
		
		private void LogUnsupportedControl(ReportObjectKind reportObjectKind) 
		{
			// The enum member's name becomes the message's placeholder argument.
			_messageLogger.LogImportMessage(MessageSeverity.Warning, Resources.ControlTypeNotImported(reportObjectKind.ToString(CultureInfo.InvariantCulture)));
		}
		private void LogUnsupportedReplacedControl(ReportObjectKind reportObjectKind) 
		{
			_messageLogger.LogImportMessage(MessageSeverity.Warning, Resources.ControlTypeReplacedWhileImporting(reportObjectKind.ToString(CultureInfo.InvariantCulture)));
		}
	}// class BandBuilder
	#endregion

	#region BandedList
	/// <summary>
	/// Summary description for BandedList.
	/// </summary>
	internal class BandedList
	{
		/// <summary>
		/// An empty name makes the other constructor assign an automatic name.
		/// </summary>
		public BandedList() : this( "" ) {}
		
		public BandedList( string name ) 
		{
			_top = Length.Empty;
			_left = Length.Empty;
			_width = Length.Empty;

			_detail = new DetailBand();
			_header = new HeaderFooterBand();
			_footer = new HeaderFooterBand();
			_groups = new GroupCollection();
			// The counter is static and shared by all BandedList instances. The first unnamed list
			// is "BandedList1", the next "BandedList2", and explicitly named lists do not advance
			// it.
			if( string.IsNullOrEmpty( name ) ) 
			{
				_name = DEFAULT_NAME + _nameIndex.ToString();
				_nameIndex += 1;
			}
			else 
			{
				_name = name;
			}
		}

		public string Name 
		{
			get 
			{
				return _name;
			}
			set 
			{
				_name = value;
			}
		}

		public string DataSetName
		{
			get
			{
				return _dataSetName;
			}
			set
			{
				_dataSetName = value;
			}
		}

		public Length Top 
		{
			get 
			{
				return _top;
			}
			set 
			{
				_top = value;
			}
		}
		
		public Length Left 
		{
			get 
			{
				return _left;
			}
			set 
			{
				_left = value;
			}
		}
		
		public Length Height 
		{
			get 
			{
				// Height is computed on each read, never stored. For a header of 0.5in, a detail
				// band of 1in and one group with a 0.25in header and a 0.25in footer, it returns
				// 2in.
				Length height = "0in";
				foreach( Group group in _groups ) 
				{
					height += group.Header.Height;
					height += group.Footer.Height;
				}
				height += _header.Height;
				height += _footer.Height;
				height += _detail.Height;
				return height;
			}
		}

		public Length Width 
		{
			get 
			{
				return _width;
			}
			set 
			{
				_width = value;
			}
		}	
		
		public Style Style 
		{
			get 
			{
				return _style;
			}
			set 
			{
				_style = value;
			}
		}	
		
		public DetailBand Detail 
		{
			get 
			{
				return _detail;
			}
			set 
			{
				_detail = value;
			}
		}	
		
		public HeaderFooterBand Header 
		{
			get 
			{
				return _header;
			}
			set 
			{
				_header = value;
			}
		}	

		public HeaderFooterBand Footer 
		{
			get 
			{
				return _footer;
			}
			set 
			{
				_footer = value;
			}
		}

		public GroupCollection Groups
		{
			get
			{
				return _groups;
			}
		}

		public void WriteXml( XmlWriter writer ) 
		{
			// Child order is header band, footer band, Groups, then Details.
			writer.WriteStartElement( "BandedListConfig", "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/" );

			Header.WriteXml( writer, BandType.HeaderBand );		
			Footer.WriteXml( writer, BandType.FooterBand );
      
			writer.WriteStartElement( "Groups" );
			foreach( Group group in _groups ) 
			{
				// A null entry ends the loop, so no group after it is written. Groups without a
				// group expression are skipped but do not stop the loop.
				if( group == null ) 
				{
					break;
				}

				if( group.GroupExpression != null ) 
				{
					group.WriteXml( writer );
				}
			}
			writer.WriteEndElement(); //end of Groups

			if( _detail != null ) 
			{
				writer.WriteStartElement( "Details" );
				_detail.WriteXml( writer );
				writer.WriteEndElement();
			}

			writer.WriteEndElement(); //end of BandedList
		}

		public string InnerXml 
		{
			get 
			{
				StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;

                // Entitizing newlines keeps line breaks in text values as character references.
                // The declaration is omitted because the result is assigned as inner XML of
                // another element.
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.OmitXmlDeclaration = true;
				using ( XmlWriter writer = XmlWriter.Create( stringWriter, settings ) ) 
				{
					WriteXml( writer );
				}
				// The using block disposes the writer first, which flushes all output into
				// stringWriter before it is read.
				return stringWriter.ToString();
			}
		}

        /// <summary>
        /// Provides access to the CustomReportItem instance which can be added
        /// to a Page Report.
        /// </summary>
        public CustomReportItem CustomReportItem
        {
            get
            {
                // Every read builds a new item. The header's items are added to its ReportItems
                // before the footer's.
                CustomReportItem cri = new CustomReportItem();
                cri.Name = _name;
                cri.Top = _top;
                cri.Left = _left;
                cri.Height = this.Height;
                cri.Width = _width;
                cri.Style = _style;
                AddReportItems(_header, cri.ReportItems);
                AddReportItems(_footer, cri.ReportItems);

                cri.CustomData = new CustomData();
                cri.CustomData.DataSetName = _dataSetName;
                // A single top-level grouping holds the whole nested chain built from group index
                // 0; the detail items sit at its innermost level.
                cri.CustomData.DataRowGroupings.Add(RecursiveGroupCreation( 0, cri));
                cri.InnerXml = InnerXml;
                cri.Type = DEFAULT_NAME;
                return cri;
            }
        }

        static void AddReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            foreach (GrapeCity.QuaveRen.PageReportModel.ReportItem item in currentBand.ReportItems)
            {
                targetContainer.Add(item);
            }
        }

        /// <summary>
        /// Same loop as AddReportItems; used for group bands and the detail band when building data
        /// groupings.
        /// </summary>
        static void AddGroupReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            foreach (GrapeCity.QuaveRen.PageReportModel.ReportItem item in currentBand.ReportItems)
            {
                targetContainer.Add(item);
            }
        }

        //generate data groupings recursively
        DataGrouping RecursiveGroupCreation(int index, CustomReportItem owner )
        {
            DataGrouping group = null;

            // Skips groups that have a name but no group expression. It stops at the first group
            // whose name is empty or whose expression is set, or at the end of the list.
            for( ;  index != _groups.Count;  index++)
            {
                if (string.IsNullOrEmpty(_groups[index].Name) || _groups[index].GroupExpression != null)
                {
                    break;
                }
            }

            //set new details information if the end of recursion has been reached
            if (index == _groups.Count)
            {
                group = new DataGrouping();

                //add data elements
                AddGroupReportItems(_detail, group.ReportItems);

            }

            //recursively set groups
            else if (index < _groups.Count)
            {
                group = new DataGrouping();
                // For groups [A, B], both with expressions, the result is grouping A (A's header
                // and footer items), containing grouping B, containing a grouping with the detail
                // items. That makes one level per group used plus one.
                group.Grouping.Name = _groups[index].Name;

                //add the headers and footers of this group to the ReportItems collection                               
                AddGroupReportItems(_groups[index].Header, group.ReportItems);
                AddGroupReportItems(_groups[index].Footer, group.ReportItems);

                group.Grouping.GroupExpressions.Add(_groups[index].GroupExpression);

                foreach (SortBy order in _groups[index].Sorting)
                {
                    group.Sorting.Add(order);
                }

                // Recursion resumes after the group just used, so each group is visited at most
                // once and the chain always ends with the details grouping.
                index++;
                group.DataGroupings.Add(RecursiveGroupCreation(index, owner));
            }

            else
            {
                throw new Exception("Group does not exist");
            }

            return group;
        }
		
		private string		_name;
        private string      _dataSetName;
		private Length		_top;
		private Length		_left;
		private Length		_width;
		private Style		_style;
		private DetailBand  _detail;
		private HeaderFooterBand _header;
		private HeaderFooterBand _footer;
		private GroupCollection _groups;

		/// <summary>
		/// Starts at 1, so automatic names begin with "BandedList1".
		/// </summary>
		private static int _nameIndex = 1;
		private const string DEFAULT_NAME = "BandedList";
	}
	#endregion

	#region Band
	internal class Band
	{
		public Band() 
		{
			// "0in" converts implicitly to a zero Length, so Height sums in BandedList start from
			// zero, not from an undefined value.
			_height = "0in";
			_reportItems = new ReportItemCollection();
		}
		
		public Length Height 
		{
			get 
			{
				return _height;
			}
			set 
			{
				_height = value;
			}
		}	

		public bool PageBreakAtStart 
		{
			get 
			{
				return _pageBreakAtStart;
			}
			set 
			{
				_pageBreakAtStart = value;
			}
		}	

		public bool PageBreakAtEnd 
		{
			get 
			{
				return _pageBreakAtEnd;
			}
			set 
			{
				_pageBreakAtEnd = value;
			}
		}	

		public bool KeepTogether 
		{
			get 
			{
				return _keepTogether;
			}
			set 
			{
				_keepTogether = value;
			}
		}	
		
		public bool CanGrow 
		{
			get 
			{
				return _canGrow;
			}
			set 
			{
				_canGrow = value;
			}
		}

		public bool CanShrink 
		{
			get 
			{
				return _canShrink;
			}
			set 
			{
				_canShrink = value;
			}
		}

		public ReportItemCollection ReportItems 
		{
			get 
			{
				return _reportItems;
			}
		}
		
		internal virtual void WriteXml( XmlWriter writer ) 
		{
			// Height is written only when set and valid. Each flag below is written only when
			// true, as "True".
			if( !_height.IsUndefined && _height.IsValid ) 
			{
				writer.WriteStartElement( "Height" );
				writer.WriteString( _height.ToString() );
				writer.WriteEndElement();
			}
			if( _pageBreakAtStart ) 
			{
				writer.WriteStartElement( "PageBreakAtStart" );
				writer.WriteString( _pageBreakAtStart.ToString() );
				writer.WriteEndElement(); 
			}
			if( _pageBreakAtEnd ) 
			{
				writer.WriteStartElement( "PageBreakAtEnd" );
				writer.WriteString( _pageBreakAtEnd.ToString() );
				writer.WriteEndElement();
			}
			if( _keepTogether ) 
			{
				writer.WriteStartElement( "KeepTogether" );
				writer.WriteString( _keepTogether.ToString() );
				writer.WriteEndElement();
			}
			if( _canGrow ) 
			{
				writer.WriteStartElement( "CanGrow" );
				writer.WriteString( _canGrow.ToString() );
				writer.WriteEndElement();
			}
			if( _canShrink ) 
			{
				writer.WriteStartElement( "CanShrink" );
				writer.WriteString( _canShrink.ToString() );
				writer.WriteEndElement();
			}
			if( this.ReportItems != null && this.ReportItems.Count > 0 ) 
			{
				writer.WriteStartElement( "ReportItems" );
				foreach( GrapeCity.QuaveRen.PageReportModel.ReportItem ra in this.ReportItems ) 
				{
                    // Items are listed only by name, and the CustomReportItem getter adds the
                    // actual items to the custom item. Each name written here must therefore match
                    // an item's name there.
                    writer.WriteStartElement("ReportItemReference");
					writer.WriteAttributeString( "Name", ra.Name );
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		private Length		_height;
		private bool		_pageBreakAtStart;
		private bool		_pageBreakAtEnd;
		private bool		_keepTogether;
		private bool		_canGrow;
		private bool		_canShrink;
		private ReportItemCollection	_reportItems;
	}
	#endregion

	#region DetailBand
	internal class DetailBand : Band
	{
		public DetailBand() 
		{
		}
	}
	#endregion

	#region HeaderFooterBand
	internal class HeaderFooterBand : Band
	{
		public bool RepeatOnNewPage 
		{
			get 
			{
				return _repeatOnNewPage;
			}
			set 
			{
				_repeatOnNewPage = value;
			}
		}

		/// <summary>
		/// RepeatOnNewPage is written before the HeaderBand or FooterBand element opens, so it
		/// lands in the enclosing element. The single-argument WriteXml call inside resolves to
		/// Band's version.
		/// </summary>
		internal void WriteXml( XmlWriter writer, BandType bandType ) 
		{
			if( _repeatOnNewPage ) 
			{
				writer.WriteStartElement( "RepeatOnNewPage" );
				writer.WriteString( _repeatOnNewPage.ToString() );
				writer.WriteEndElement(); 
			}
			if( bandType == BandType.HeaderBand ) 
			{
				writer.WriteStartElement( "HeaderBand" );
			}
			else 
			{
				writer.WriteStartElement( "FooterBand" );
			}
			WriteXml( writer );
			writer.WriteEndElement(); //Band
		}

		private bool _repeatOnNewPage;
	}
	#endregion

	#region Group
	internal class Group
	{
		public Group() : this("") {}
		public Group(string name) 
		{
			_header = new HeaderFooterBand();
			_footer = new HeaderFooterBand();
			_sorting = new SortByCollection();
			if( string.IsNullOrEmpty( name ) ) 
			{
				// Same naming scheme as BandedList, with its own counter: unnamed groups become
				// "Group1", "Group2", and so on.
				_name = DEFAULT_NAME + _nameIndex.ToString();
				_nameIndex += 1;
			}
			else 
			{
				_name = name;
			}
		}

		public HeaderFooterBand Header 
		{
			get 
			{
				return _header;
			}
			set 
			{
				_header = value;
			}
		}	

		public HeaderFooterBand Footer 
		{
			get 
			{
				return _footer;
			}
			set 
			{
				_footer = value;
			}
		}	
		
		public string Name 
		{
			get 
			{
				return _name;
			}
			set 
			{
				_name = value;
			}
		}

		public ExpressionInfo GroupExpression 
		{
			get 
			{
				return _groupExpression;
			}
			set 
			{
				_groupExpression = value;
			}
		}

		public bool PageBreakAtStart 
		{
			get 
			{
				return _pageBreakAtStart;
			}
			set 
			{
				_pageBreakAtStart = value;
			}
		}

		public bool PageBreakAtEnd 
		{
			get 
			{
				return _pageBreakAtEnd;
			}
			set 
			{
				_pageBreakAtEnd = value;
			}
		}

		public bool KeepTogether 
		{
			get 
			{
				return _keepTogether;
			}
			set 
			{
				_keepTogether = value;
			}
		}

		public SortByCollection Sorting 
		{
			get 
			{
				return _sorting;
			}
		}

		internal void WriteXml( XmlWriter writer ) 
		{
			// Writes the element name, the Name attribute, true flags and both bands. The group
			// expression and sorting are not written here; RecursiveGroupCreation puts them on the
			// DataGrouping.
			writer.WriteStartElement( DEFAULT_NAME );
			writer.WriteAttributeString( "Name", _name );
			if( _pageBreakAtStart ) 
			{
				writer.WriteStartElement( "PageBreakAtStart" );
				writer.WriteString( _pageBreakAtStart.ToString() );
				writer.WriteEndElement();
			}
			if( _pageBreakAtEnd ) 
			{
				writer.WriteStartElement( "PageBreakAtEnd" );
				writer.WriteString( _pageBreakAtEnd.ToString() );
				writer.WriteEndElement();
			}
			if( _keepTogether ) 
			{
				writer.WriteStartElement( "KeepTogether" );
				writer.WriteString( _keepTogether.ToString() );
				writer.WriteEndElement();
			}
			
			if( _header != null ) 
			{
				_header.WriteXml( writer, BandType.HeaderBand );
			}
			if( _footer != null ) 
			{
				_footer.WriteXml( writer , BandType.FooterBand );
			}
			writer.WriteEndElement(); //end of groups
		}

		private HeaderFooterBand _header;
		private HeaderFooterBand _footer;
		private string	_name;
		private bool	_pageBreakAtStart;
		private bool	_pageBreakAtEnd;
		private bool	_keepTogether;
		private ExpressionInfo		_groupExpression;
		private SortByCollection	_sorting;

		private static int _nameIndex = 1;
		private const string DEFAULT_NAME = "Group";
	}
	#endregion
}// namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
