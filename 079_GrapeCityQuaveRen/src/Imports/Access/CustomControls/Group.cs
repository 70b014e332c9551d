/*
 * Describes one grouping level of a banded list: a name, a group expression, sort keys, page-break
 * and keep-together flags, and a header and footer band. BandedListControl reads these to build
 * its nested DataGrouping chain, and calls WriteXml only for groups whose GroupExpression is set.
 * Unnamed groups take their names from a counter shared by every Group instance.
 */
using System;
using System.Xml;

using BandedListHeaderFooter = GrapeCity.QuaveRen.Imports.Access.CustomControls.HeaderFooterBand;
using GrapeCity.QuaveRen.Serializer.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Imports.Access.CustomControls
{
	internal class Group
	{
		#region Constructors
		public Group():
			this("")
		{
		}
		public Group(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				// Example: the first unnamed group becomes "Group1" and the next "Group2", because
				// the static counter starts at 1, is shared across all instances and is never
				// reset.
				_name = DEFAULT_NAME + _nameIndex.ToString();
				_nameIndex++;
			}
			else
				_name = name;
		}
		#endregion

		public BandedListHeaderFooter Header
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
		public BandedListHeaderFooter Footer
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
		/// <summary>
		/// Read-only; callers add SortBy entries to the collection itself, and
		/// RecursiveGroupCreation copies them into the group's DataGrouping.
		/// </summary>
		public SortByCollection Sorting
		{
			get
			{
				return _sorting;
			}
		}
		#region Public
		/// <summary>
		/// Writes a "Group" element with a Name attribute. Each flag becomes a child element only
		/// when true, holding bool.ToString() text such as "True". The group expression and the
		/// sorting are not written here.
		/// </summary>
		internal void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(DEFAULT_NAME);
			writer.WriteAttributeString("Name", _name);
			if (_pageBreakAtStart)
			{
				writer.WriteStartElement("PageBreakAtStart");
				writer.WriteString(_pageBreakAtStart.ToString());
				writer.WriteEndElement();
			}
			if (_pageBreakAtEnd)
			{
				writer.WriteStartElement("PageBreakAtEnd");
				writer.WriteString(_pageBreakAtEnd.ToString());
				writer.WriteEndElement();
			}
			if (_keepTogether)
			{
				writer.WriteStartElement("KeepTogether");
				writer.WriteString(_keepTogether.ToString());
				writer.WriteEndElement();
			}
			// Header and footer start as new bands, but the setters accept null, so each is
			// written only when present, header first.
			if (_header != null)
				_header.WriteXml(writer, BandType.HeaderBand);
			if (_footer != null)
				_footer.WriteXml(writer, BandType.FooterBand);
			writer.WriteEndElement();
		}
		#endregion

		#region Member Declarations
		private BandedListHeaderFooter _header = new BandedListHeaderFooter();
		private BandedListHeaderFooter _footer = new BandedListHeaderFooter();
		private string _name;
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _keepTogether;
		private ExpressionInfo _groupExpression;
		private SortByCollection _sorting = new SortByCollection();
		#endregion
		static private int _nameIndex = 1;
		private const string DEFAULT_NAME = "Group";
	}
}
