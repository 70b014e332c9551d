/*
 * Models a banded list made of header, footer, group and detail bands, and turns it into a
 * CustomReportItem of type BandedList for the page report. The CustomReportItem getter places
 * header and footer items directly on the item. It also builds a chain of nested DataGroupings
 * from the groups that have an expression, with the detail items in the innermost one. An XML
 * configuration from WriteXml is stored in InnerXml; it lists each band's settings and refers to
 * report items only by name. Band supplies the height, page-break, keep-together and grow/shrink
 * settings and the item collection for every band.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using System.IO;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions;
using CrystalDecisions.CrystalReports.Engine;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
    /// <summary>
    /// A new list starts with empty detail, header and footer bands and no groups; Top, Left and
    /// Width start as Length.Empty, while Style stays null until set.
    /// </summary>
    internal class BandedList
    {
        /// <summary>
        /// The counter is static and shared by all instances, so unnamed lists get BandedList1,
        /// BandedList2 and so on in creation order; nothing resets it.
        /// </summary>
        private static int _nameIndex = 1;
        private const string DEFAULT_NAME = "BandedList";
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
        
        #region ctor

        public BandedList()
            : this("")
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
            // Null and empty names both take the generated name, and only those cases advance the
            // counter.
            if (string.IsNullOrEmpty(name))
            {
                _name = DEFAULT_NAME + _nameIndex.ToString();
                _nameIndex++;
            }
            else
            {
                _name = name;
            }
        }
        #endregion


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
        /// Height is computed on every read rather than stored: it adds each group's header and
        /// footer heights to the list's header, footer and detail heights. For example, a 0.25in
        /// header, one group with a 0.2in header and 0.1in footer, and a 0.5in detail with no
        /// footer give 1.05in.
        /// </summary>
        public Length Height
        {
            get
            {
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

        public void WriteXml(XmlWriter writer)
        {
            // Children are written in the order header, footer, Groups, then Details.
            writer.WriteStartElement("BandedListConfig", "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/");

            // HeaderFooterBand's overload takes the band type, while the detail band uses the base
            // Band.WriteXml.
            _header.WriteXml(writer, BandType.HeaderBand);
            _footer.WriteXml(writer, BandType.FooterBand);
            // The Groups element is written even when the collection is empty, and it then has no
            // children.
            writer.WriteStartElement("Groups");
            foreach (Group g in _groups)
            {
                // A null entry ends the loop, so later groups are not written. Groups without an
                // expression are left out, which matches how RecursiveGroupCreation skips them.
                if (g == null)
                    break;
                if (g.GroupExpression != null)
                    g.WriteXml(writer);
            }
            writer.WriteEndElement();
            // Details is omitted only when the Detail setter was given null.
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
                // The invariant culture keeps any formatting done through the text writer
                // independent of the machine's locale.
                StringWriter textWriter = new StringWriter(CultureInfo.InvariantCulture);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                // Line breaks inside values are written as character references rather than raw
                // newlines.
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.OmitXmlDeclaration = true;
                // The writer must be disposed before the text is read, so that all buffered output
                // has been flushed into textWriter.
                using (XmlWriter writer = XmlWriter.Create(textWriter, settings))
                {
                    WriteXml(writer);
                }
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// A new item is built on every read, each filled from the current band contents and
        /// groups.
        /// </summary>
        public CustomReportItem CustomReportItem
        {
            get
            {
                CustomReportItem item = new CustomReportItem();
                item.Name = _name;
                item.Top = _top;
                item.Left = _left;
                item.Height = Height;
                item.Width = _width;
                item.Style = _style;
                // Header and footer items sit directly on the item, while group and detail items
                // go only into the data groupings built below.
                AddReportItems(_header, item.ReportItems);            
                AddReportItems(_footer, item.ReportItems);

                item.CustomData = new CustomData();
                item.CustomData.DataSetName = _dataSetName;
                // Exactly one top-level grouping is added, and all further groups nest inside it.
                item.CustomData.DataRowGroupings.Add(RecursiveGroupCreation(0, item));
                item.InnerXml = InnerXml;
                item.Type = DEFAULT_NAME;
                return item;
            }
        }

        /// <summary>
        /// Adds each item of the band to the target, in the band's order.
        /// </summary>
        private static void AddReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            foreach (ReportItem reportItem in currentBand.ReportItems)
            {
                targetContainer.Add(reportItem);
            }
        }

        private static void AddGroupReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            foreach (ReportItem reportItem in currentBand.ReportItems)
            {
                targetContainer.Add(reportItem);
            }
        }

        /// <summary>
        /// Returns the grouping for the first group at or after index that has an expression, nests
        /// the rest under it, and ends with a grouping that holds the detail items. For example,
        /// groups A (expression), B (none) and C (expression) give A containing C containing the
        /// detail grouping; with no groups the result is just the detail grouping.
        /// </summary>
        private DataGrouping RecursiveGroupCreation(int index, CustomReportItem owner)
        {
            DataGrouping result = null;

            // The scan stops at the first group that has an expression. A group with no
            // expression is skipped.
            for (;index != _groups.Count;index++)
                if (_groups[index].GroupExpression != null)
                    break;

            //if index is past the group count, then add the detail grouping
            if (index == _groups.Count)
            {
                result = new DataGrouping();
                AddGroupReportItems(_detail, result.ReportItems);
            }
            //if the index is pointing at a group, process it.
            else if (index < _groups.Count)
            {
                result = new DataGrouping();
                // Each level carries its group's name, expression and sort settings, plus both its
                // header and footer items.
                result.Grouping.Name = _groups[index].Name;
                AddGroupReportItems(_groups[index].Header, result.ReportItems);
                AddGroupReportItems(_groups[index].Footer, result.ReportItems);
                result.Grouping.GroupExpressions.Add(_groups[index].GroupExpression);
                foreach (SortBy s in _groups[index].Sorting)
                {
                    result.Sorting.Add(s);
                }
                // Moving past the current group before recursing makes the nested call start at
                // the next group.
                index++;
                result.DataGroupings.Add(RecursiveGroupCreation(index, owner));
            }
            //Something went wrong - this should not happen.
            else
            {
                throw new Exception("Group does not exist");
            }
            return result;
        }
    }

    /// <summary>
    /// Adds no members; it gives the detail band a type of its own beside HeaderFooterBand.
    /// </summary>
    internal class DetailBand : Band
    {
    }

    /// <summary>
    /// A new band has a height of 0in, all flags false and an empty item collection.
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

        #region ctor

        public Band()
        {
            _height = (Length)"0in";
            _reportItems = new ReportItemCollection();
        }
        #endregion

        /// <summary>
        /// Gets or sets height property
        /// </summary>
        public Length Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets or sets pagebreakatstart property
        /// </summary>
        public bool PageBreakAtStart
        {
            get { return _pageBreakAtStart; }
            set { _pageBreakAtStart = value; }
        }

        /// <summary>
        /// Gets or sets pagebreakatend property
        /// </summary>
        public bool PageBreakAtEnd
        {
            get { return _pageBreakAtEnd; }
            set { _pageBreakAtEnd = value; }
        }

        /// <summary>
        /// Gets or sets keeptogether property
        /// </summary>
        public bool KeepTogether
        {
            get { return _keepTogether; }
            set { _keepTogether = value; }
        }

        /// <summary>
        /// Gets or sets cangrow property
        /// </summary>
        public bool CanGrow
        {
            get { return _canGrow; }
            set { _canGrow = value; }
        }

        /// <summary>
        /// Gets or sets canshrink property
        /// </summary>
        public bool CanShrink
        {
            get { return _canShrink; }
            set { _canShrink = value; }
        }

        /// <summary>
        /// Gets report items
        /// </summary>
        public ReportItemCollection ReportItems
        {
            get { return _reportItems; }
        }

        /// <summary>
        /// Writes a child element only for a value that is set, so default settings produce no
        /// elements.
        /// </summary>
        internal virtual void WriteXml(XmlWriter writer)
        {
            // Height is skipped when it is undefined or not valid.
            if (!_height.IsUndefined && _height.IsValid)
            {
                writer.WriteStartElement("Height");
                writer.WriteString(_height.ToString());
                writer.WriteEndElement();
            }

            // Flags appear only when true, and their text comes from bool.ToString, for example
            // "True".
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
            // Items are written as ReportItemReference elements that carry only the Name
            // attribute; the items themselves are not serialized here.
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
