using System;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Summary description for BandedList.
	/// </summary>
	internal class BandedList
	{		
		# region Constructors (2)

		/// <summary>
		/// Default constructor.
		/// </summary>
		public BandedList()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="BandedList"/> class.
		/// </summary>
		/// <param name="name">Name of the <see cref="BandedList"/>.</param>
		public BandedList(string name)
		{
			// Position and width start empty until the caller sets them; height is always computed
			// from the bands.
			_top = Length.Empty;
			_left = Length.Empty;
			_width = Length.Empty;
			_detail = new DetailBand();
			_header = new HeaderFooterBand();
			_footer = new HeaderFooterBand();
			_groups = new GroupCollection();

			if(string.IsNullOrEmpty(name))
			{
				// Unnamed lists get "BandedList1", "BandedList2", and so on. The counter is static
				// and unsynchronized, so numbering runs across all instances in the process.
				_name = DEFAULT_NAME + _nameIndex;
				_nameIndex++;
			}
			else
			{
				_name = name;
			}
		}

		#endregion

		#region Public Properties (11)

		/// <summary>
		/// Gets/Sets the name of the BandedList.
        /// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets/Sets the name of the dataset.
		/// </summary>
		public string DataSetName
		{
			get { return _dataSetName; }
			set { _dataSetName = value; }
		}

		/// <summary>
		/// Gets/Sets the top of the list.
		/// </summary>
		public Length Top
		{
			get { return _top; }
			set { _top = value; }
		}

		/// <summary>
		/// Gets/Sets the left of the list.
		/// </summary>
		public Length Left
		{
			get { return _left; }
			set { _left = value; }
		}
        
		/// <summary>
		/// Gets the height of the band list.
		/// </summary>
		/// <remarks>To return the net height for the band list in which the subtotal heights are included.</remarks>
		public Length Height
		{
			get
			{
				// Height is the sum of every band's height, including all group headers and
				// footers. Example: header 0.5in, detail 1in and one group with 0.25in header and
				// footer give 2in.
				Length height = (Length)"0in";

				foreach (Group g in _groups)
				{
					height += g.Header.Height;
					height += g.Footer.Height;
				}

				height += _header.Height;
				height += _footer.Height;
				height += _detail.Height;
				return height;
			}
		}
        
		/// <summary>
		/// Gets/Sets the width of the list.
		/// </summary>
		public Length Width
		{
			get { return _width; }
			set { _width = value; }
		}
        
		/// <summary>
		/// Gets/Sets the style of the list.
		/// </summary>
		public Style Style
		{
			get { return _style; }
			set { _style = value; }
		}
        
		/// <summary>
		/// Gets/Sets the detail band.
		/// </summary>
		public DetailBand Detail
		{
			get { return _detail; }
			set { _detail = value; }
		}
        
		/// <summary>
		/// Gets/Sets the header band.
		/// </summary>
		public HeaderFooterBand Header
		{
			get { return _header; }
			set { _header = value; }
		}
        
		/// <summary>
		/// Gets/Sets the footer band.
		/// </summary>
		public HeaderFooterBand Footer
		{
			get { return _footer; }
			set { _footer = value; }
		}
       
		/// <summary>
		/// Gets the collection of groups in the list.
		/// </summary>
		public GroupCollection Groups
		{
			get { return _groups; }
		}

		#endregion

		#region Public Methods (1)

		public void WriteXml(XmlWriter writer)
		{
			// Element order here (header, footer, groups, details) sets the layout of the XML
			// config.
			writer.WriteStartElement("BandedListConfig", Messages.XmlNS);

			_header.WriteXml(writer, BandType.HeaderBand);
            _footer.WriteXml(writer, BandType.FooterBand);
			
			writer.WriteStartElement("Groups");

				foreach (Group g in _groups)
				{
					// A null entry ends the group output; groups after it are not written.
					if (g == null)
						break;
                    // Groups without an expression are left out of the XML, as
                    // RecursiveGroupCreation also skips them.
                    if (g.GroupExpression != null)
					    g.WriteXml(writer);
				}

			writer.WriteEndElement();

			if (_detail != null)
			{
				writer.WriteStartElement("Details");
				_detail.WriteXml(writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		#endregion

		#region Public Properties (2)

		/// <summary>
		/// Gets the inner xml of the component.
		/// </summary>
		public string InnerXml
		{
			get
			{
				// Uses the invariant culture so the written config does not depend on the
				// machine's locale.
				StringWriter stringWriter = new StringWriter(
					CultureInfo.InvariantCulture);
				// Disposing the writer flushes it, so the string is read only after the using
				// block closes.
				using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter,
					new XmlWriterSettings { Indent = true, 
                        NewLineHandling = NewLineHandling.Entitize,
                        OmitXmlDeclaration = true }))
				{
					WriteXml(xmlWriter);
				}
			    return stringWriter.ToString(); 
			}
		}

        #endregion

		#region Public Properties (1)

		/// <summary>
		/// Gets the custom report item.
		/// </summary>
		public CustomReportItem CustomReportItem
		{
			get
			{
				CustomReportItem customReportItem = new CustomReportItem();
	            
				customReportItem.Name = _name;
				customReportItem.Top = _top;
				customReportItem.Left = _left;
				customReportItem.Height = Height;
				customReportItem.Width = _width;
				customReportItem.Style = _style;

				// Header and footer items sit directly on the custom item; group and detail items
				// go into the data groupings.
				AddReportItems(_header, customReportItem.ReportItems);
				AddReportItems(_footer, customReportItem.ReportItems);
				customReportItem.CustomData = new CustomData();
				customReportItem.CustomData.DataSetName = _dataSetName;
				// Builds the nested grouping chain starting at group 0, with detail innermost.
				customReportItem.CustomData.DataRowGroupings.Add(RecursiveGroupCreation(0, customReportItem));

				// The custom data must be filled first, because InnerXml serializes the current
				// bands and groups.
				customReportItem.InnerXml = InnerXml;
				// The type is the fixed DEFAULT_NAME, not the instance name.
				customReportItem.Type = DEFAULT_NAME;

				return customReportItem;
			} 
		}

		#endregion

		#region internal Methods (3)

		private static void AddReportItems(Band currentBand, ReportItemCollection targetContainer)
		{
			// adding headers and footers

			foreach (ReportItem item in currentBand.ReportItems)
			{
				targetContainer.Add(item);
			}
		}

		static void AddGroupReportItems(Band currentBand, ReportItemCollection targetContainer)
		{
			// adding group headers,groups footers

			foreach (ReportItem item in currentBand.ReportItems)
			{
				targetContainer.Add(item);
			}
		}

		/// <summary>
		/// Builds one DataGrouping per group that has an expression, each nesting the next; the
		/// last level holds the detail items.
		/// </summary>
		DataGrouping RecursiveGroupCreation(int index, CustomReportItem owner)
		{
			DataGrouping currentGroup = null;

			// skip named groups without a group expression
			while (index != _groups.Count)
			{
				// Skipping stops at a group with an expression or at one with no name; only named
				// groups without an expression are passed over.
				if (string.IsNullOrEmpty(_groups[index].Name) ||
					_groups[index].GroupExpression != null)
				{
					break;
				}

				index++;
			}

			// last Node
			if (index == _groups.Count) 
			{
				// Past the last group, the innermost level holds the detail band's items.
				currentGroup = new DataGrouping();
				AddGroupReportItems(_detail, currentGroup.ReportItems);
			}
			else if (index < _groups.Count)
			{
				currentGroup = new DataGrouping();
				currentGroup.Grouping.Name = _groups[index].Name;
				
				// adding headers
				AddGroupReportItems(_groups[index].Header, currentGroup.ReportItems);
				AddGroupReportItems(_groups[index].Footer, currentGroup.ReportItems);

				currentGroup.Grouping.GroupExpressions.Add(_groups[index].GroupExpression);

                foreach (SortBy sort in _groups[index].Sorting)
                {
 					currentGroup.Sorting.Add(sort);
                }

				// Moves past the group just used, so the recursion works on the rest and depth
				// equals the count of used groups plus one.
				index++;

				currentGroup.DataGroupings.Add(RecursiveGroupCreation(index, owner));
			}
			else
			{
				throw (new Exception("Group does not exist"));
			}

			return currentGroup;
		}

		#endregion

		#region Private Fields (11)

		private const string DEFAULT_NAME = "BandedList";

		private static int _nameIndex = 1;

		private string _name;

		private string _dataSetName;

		private Length _top;

		private Length _left;

		private Length _width;

		private Style _style;

		// Bands
		private DetailBand _detail;

		private HeaderFooterBand _header;

		private HeaderFooterBand _footer;

		private GroupCollection _groups;

		#endregion
	}
}
