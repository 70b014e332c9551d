/*
 * Builds an in-memory banded-list layout (header, footer and detail bands plus a collection of
 * groups) and turns it into a CustomReportItem. The CustomReportItem getter assembles a new item
 * on each access. Header and footer items go directly into its ReportItems, while group and detail
 * items are nested into DataGroupings by RecursiveGroupCreation. The layout configuration is
 * serialized through WriteXml into InnerXml. Band holds the per-band settings, and its WriteXml
 * writes only the settings that are set.
 */
namespace GrapeCity.QuaveRen.Imports.Access.CustomControls
{
    using System;
    using System.Globalization;
    using System.IO;
    using GrapeCity.Enterprise.Data.Expressions;
    using PageReportModel;
    using Style = PageReportModel.Style;
    using System.Xml;

    internal class BandedList
    {
        private const string DEFAULT_NAME = "BandedList";

        /// <summary>
        /// Shared by every BandedList: the first unnamed instance becomes "BandedList1", the next
        /// "BandedList2", and so on.
        /// </summary>
        private static int _nameIndex = 1;
        private string _name;
        private string _dataSetName;
        private Length _top;
        private Length _left;
        private Length _width;
        private Style _style;
        private DetailBand _detail;
        private HeaderFooterBand _header;
        private HeaderFooterBand _footer;
        private GroupCollection _groups;

        public BandedList(): this("")
        {
        }


        public BandedList(string name)
        {
            _top = Length.Empty;
            _left = Length.Empty;
            _width = Length.Empty;

            _detail = new DetailBand();
            _header = new HeaderFooterBand();
            _footer = new HeaderFooterBand();
            _groups = new GroupCollection();

            // Null and empty names both fall back to a generated name; only this path advances the
            // counter.
            if (String.IsNullOrEmpty(name))
            {
                _name = DEFAULT_NAME + _nameIndex;
                _nameIndex++;
            }
            else
                _name = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DataSetName
        {
            get { return _dataSetName; }
            set { _dataSetName = value; }
        }

        public Length Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public Length Left
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Gets the calculated overall height
        /// </summary>
        public Length Height
        {
            get
            {
                // Sums every band. For example, a header of 0.5in, a footer of 0.25in, a detail of
                // 1in and one group with a 0.3in header and 0.2in footer give 2.25in. Width, by
                // contrast, is whatever was set, Length.Empty by default.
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

        public Length Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public DetailBand Detail
        {
            get { return _detail; }
            set { _detail = value; }
        }

        public HeaderFooterBand Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public HeaderFooterBand Footer
        {
            get { return _footer; }
            set { _footer = value; }
        }

        public GroupCollection Groups
        {
            get { return _groups; }
        }

        public void WriteXml(XmlTextWriter writer)
        {
            // Elements are written in this order: header band, footer band, Groups, then Details;
            // Groups is written even when it is empty.
            writer.WriteStartElement("BandedListConfig", "http://schemas.reporting.example/reporting/2005/02/reportdefinition/");

            _header.WriteXml(writer, BandType.HeaderBand);
            _footer.WriteXml(writer, BandType.FooterBand);

            //WriteXml Groups
            writer.WriteStartElement("Groups");
            foreach (Group g in _groups)
            {
                // Only groups with a GroupExpression are written, and a null entry ends the loop,
                // so groups after it are not written.
                if (g == null) break;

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

        public string InnerXml
        {
            get
            {
                // Output is indented with one tab per level; the XmlTextWriter is flushed and
                // closed before the StringWriter is read, so all buffered output is included.
                StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
                XmlTextWriter xmlWriter = new XmlTextWriter(writer);
                xmlWriter.Indentation = 1;
                xmlWriter.IndentChar = '\t';
                xmlWriter.Formatting = Formatting.Indented;

                this.WriteXml(xmlWriter);

                xmlWriter.Flush();
                xmlWriter.Close();

                string value = writer.ToString();
                return value;
            }
        }

        public CustomReportItem CustomReportItem
        {
            get
            {
                // Each access builds a new item and serializes InnerXml again.
                CustomReportItem cri = new CustomReportItem();

                cri.Name = _name;
                cri.Top = _top;
                cri.Left = _left;
                cri.Height = Height;
                cri.Width = _width;
                cri.Style = _style;

                // Only header and footer items are placed at the top level; detail and group band
                // items are added inside the groupings built next.
                AddReportItems(_header, cri.ReportItems);
                AddReportItems(_footer, cri.ReportItems);

                cri.CustomData = new CustomData();
                cri.CustomData.DataSetName = _dataSetName;
                // Starts at group 0; the returned grouping is the outermost level, and the detail
                // band always ends up in the innermost one.
                cri.CustomData.DataRowGroupings.Add(RecursiveGroupCreation(0, cri));
                cri.InnerXml = InnerXml;
                cri.Type = "BandedList";

                return cri;
            }
        }

        private static void AddReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            foreach (ReportItem ri in currentBand.ReportItems)
                targetContainer.Add(ri);
        }

        private static void AddGroupReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            foreach (ReportItem ri in currentBand.ReportItems)
                targetContainer.Add(ri);
        }

        /// <summary>
        /// Builds one DataGrouping per usable group, nested in collection order, ending with a
        /// grouping that holds the detail items. A group is skipped only when it has a name but no
        /// GroupExpression. For groups A (with an expression), B (named, no expression) and C (with
        /// an expression), the result is A containing C containing the detail grouping.
        /// </summary>
        private DataGrouping RecursiveGroupCreation(int index, CustomReportItem owner)
        {
            DataGrouping grouping = null;
            while (index != _groups.Count)
            {
                // A group with an empty or null name also stops the scan and is used as a level,
                // whatever its expression.
                if (string.IsNullOrEmpty(_groups[index].Name) || _groups[index].GroupExpression != null)
                    break;

                index++;
            }
            // When no usable group remains, the innermost grouping has no Grouping name or
            // expression and carries only the detail band's items.
            if (index == _groups.Count)
            {
                grouping = new DataGrouping();
                AddGroupReportItems(_detail, grouping.ReportItems);
                return grouping;
            }
            else if (index < _groups.Count)
            {
                grouping = new DataGrouping();
                grouping.Grouping.Name = _groups[index].Name;
                AddGroupReportItems(_groups[index].Header, grouping.ReportItems);
                AddGroupReportItems(_groups[index].Footer, grouping.ReportItems);
                grouping.Grouping.GroupExpressions.Add(_groups[index].GroupExpression);
                foreach (SortBy sortby in _groups[index].Sorting)
                    grouping.Sorting.Add(sortby);
                // Recursion continues after this group, so each call adds one nesting level; the
                // depth equals the number of usable groups plus one.
                index += 1;
                grouping.DataGroupings.Add(RecursiveGroupCreation(index, owner));
                return grouping;
            }
            throw new Exception("Group does not exist");
        }
    }

    ///<summary>
    ///See Header and Footer.
    ///</summary>
    ///<seealso cref="HeaderFooterBand"/>
    internal class DetailBand : Band
    {
        /// <summary>
        /// Build a Detail instance
        /// </summary>
        public DetailBand()
            : base()
        {
        }
    }

    /// <summary>
    /// Holds one band's height, page-break, keep-together and grow/shrink settings and its report
    /// items. Height defaults to 0in so BandedList.Height can add it without checks.
    /// </summary>
    internal class Band
    {
        private Length _height;
        private bool _pageBreakAtStart;
        private bool _pageBreakAtEnd;
        private bool _keepTogether;
        private bool _canGrow;
        private bool _canShrink;
        private ReportItemCollection _reportItems;

        public Band()
        {
            _height = (Length)"0in";
            _reportItems = new ReportItemCollection();
        }

        public Length Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public bool PageBreakAtStart
        {
            get { return _pageBreakAtStart; }
            set { _pageBreakAtStart = value; }
        }

        public bool PageBreakAtEnd
        {
            get { return _pageBreakAtEnd; }
            set { _pageBreakAtEnd = value; }
        }

        public bool KeepTogether
        {
            get { return _keepTogether; }
            set { _keepTogether = value; }
        }

        public bool CanGrow
        {
            get { return _canGrow; }
            set { _canGrow = value; }
        }

        public bool CanShrink
        {
            get { return _canShrink; }
            set { _canShrink = value; }
        }

        public ReportItemCollection ReportItems
        {
            get { return _reportItems; }
        }

        internal virtual void WriteXml(XmlWriter writer)
        {
            // Height is written only when it is defined and valid; each boolean is written only
            // when true, so false settings are omitted.
            if (!_height.IsUndefined)

                if (_height.IsValid)
                {
                    writer.WriteStartElement("Height");
                    writer.WriteString(_height.ToString());
                    writer.WriteEndElement();
                }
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
            if (_canGrow)
            {
                writer.WriteStartElement("CanGrow");
                writer.WriteString(_canGrow.ToString());
                writer.WriteEndElement();
            }
            if (_canShrink)
            {
                writer.WriteStartElement("CanShrink");
                writer.WriteString(_canShrink.ToString());
                writer.WriteEndElement();
            }
            // Items are written only as ReportItemReference elements carrying each item's Name;
            // the items themselves reach the CustomReportItem through AddReportItems.
            if (ReportItems != null && ReportItems.Count > 0)
            {
                writer.WriteStartElement("ReportItems");
                foreach (ReportItem ri in ReportItems)
                {
                    writer.WriteStartElement("ReportItemReference");
                    writer.WriteAttributeString("Name", ri.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
