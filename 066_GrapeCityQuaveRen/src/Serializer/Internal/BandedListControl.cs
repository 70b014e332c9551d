/*
 * Collects a header, a footer, a detail band and a list of groups, then packs them into one
 * CustomReportItem of type "BandedList". That item's InnerXml holds a config document written in
 * this order: header, footer, groups that have an expression, then details. The header and footer
 * items go into the item's flat ReportItems. Groups become a chain of nested DataGroupings that
 * ends with the detail items at the innermost level. Height is not stored but is summed from every
 * band, so changing band heights changes the item's size.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal class BandedListControl
    {
        private const string DEFAULT_NAME = "BandedList";
        /// <summary>
        /// Shared by all instances and never reset, so the first unnamed control is "BandedList1"
        /// and the next is "BandedList2".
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
        

        public BandedListControl() :this("") { }

        public BandedListControl(string name)
        {
            _top = Length.Empty;
            _left = Length.Empty;
            _width = Length.Empty;

            _detail = new DetailBand();
            _header = new HeaderFooterBand();
            _footer = new HeaderFooterBand();
            _groups = new GroupCollection();

            if (string.IsNullOrEmpty(name))
            {
                _name = DEFAULT_NAME + _nameIndex;
                _nameIndex++;
                
            }
            else
            {
                _name = name;
            }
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
        /// Example: a 0.25in header, a 0.25in footer, a 0.5in detail and one group with 0.2in
        /// header and footer give 1.4in.
        /// </summary>
        public Length Height
        {
            get
            {
                Length result = new Length("0in");

                foreach (Group group in _groups)
                {
                    result = result + group.Header.Height;
                    result = result + group.Footer.Height;
                }

                result = result + _header.Height;
                result = result + _footer.Height;
                result = result + _detail.Height;

                return result;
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
            // Header and footer come first, then a Groups element that is always written, even
            // when empty. Details is written only when a detail band is set.
            writer.WriteStartElement("BandedListConfig", "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/");
            _header.WriteXml(writer, BandType.Header);
            _footer.WriteXml(writer, BandType.Footer);
            writer.WriteStartElement("Groups");
            foreach (Group group in _groups)
            {
                // A null entry stops the loop, so groups after it are not written.
                if (group == null)
                    break;
                // Groups without an expression are left out of the config.
                if ( group.GroupExpression != null)
                {
                    group.WriteXml(writer);
                }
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
                var sb = new StringWriter(CultureInfo.InvariantCulture);
                // Disposing the writer flushes it into the StringWriter. Reading sb before the
                // using block ends could return incomplete XML.
                using (var xw = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize, OmitXmlDeclaration = true }))
                {
                    WriteXml(xw);
                }
                return sb.ToString();
            }
            
        }

        /// <summary>
        /// A new item is built on every access, and the same band items are added again to each new
        /// result.
        /// </summary>
        public CustomReportItem CustomReportItem
        {
            get
            {
                CustomReportItem result = new CustomReportItem
                {
                    Name = _name,
                    Top = _top,
                    Left = _left,
                    Height = Height,
                    Width = _width,
                    Style = _style
                };

                AddReportItems(_header, result.ReportItems);
                AddReportItems(_footer, result.ReportItems);

                result.CustomData = new CustomData();
                result.CustomData.DataSetName = _dataSetName;
                // Starts the group chain at index 0. The innermost level always holds the detail
                // items.
                result.CustomData.DataRowGroupings.Add(RecursiveGroupCreation(0, result));

                result.InnerXml = InnerXml;
                result.Type = DEFAULT_NAME;

                return result;
            }
        }

        private static void AddReportItems(ReportBand currentBand, ReportItemCollection targetContainer)
        {
            foreach (ReportItem item in currentBand.ReportItems)
            {
                targetContainer.Add(item);
            }
        }

        private static void AddGroupReportItems(ReportBand currentBand, ReportItemCollection targetContainer)
        {
            foreach (ReportItem item in currentBand.ReportItems)
            {
                targetContainer.Add(item);
            }
        }

        /// <summary>
        /// Skips groups that have a name but no expression. It stops at the first group that has an
        /// empty name or has an expression. Example: groups A(expr) and B(expr) give A containing B
        /// containing a detail grouping. With no groups at all, it returns only the detail
        /// grouping.
        /// </summary>
        private DataGrouping RecursiveGroupCreation(int index, CustomReportItem owner)
        {
            DataGrouping result = null;
            while (index != _groups.Count)
            {
                if (string.IsNullOrEmpty(_groups[index].Name))
                {
                    break;
                }

                if (_groups[index].GroupExpression != null)
                {
                    break;
                }
                index++;
            }
            if (index == _groups.Count)
            {
                result = new DataGrouping();

                AddGroupReportItems(_detail, result.ReportItems);
            }
            else if (index < _groups.Count)
            {
                result = new DataGrouping();
                // The group's header and footer items go into this level's ReportItems. Its
                // sorting entries are copied in order.
                result.Grouping.Name = _groups[index].Name;

                AddGroupReportItems(_groups[index].Header, result.ReportItems);
                AddGroupReportItems(_groups[index].Footer, result.ReportItems);

                result.Grouping.GroupExpressions.Add(_groups[index].GroupExpression);
                foreach (var group in _groups[index].Sorting)
                {
                    result.Sorting.Add(group);
                }
                index++;
                // Recursion goes one level deeper and moves past this group, so the nesting depth
                // is one more than the number of groups used.
                result.DataGroupings.Add(RecursiveGroupCreation(index, owner));
            }
            else
            {
                throw new System.Exception("Group does not exist");
            }

            return result;
        }
    }
}
