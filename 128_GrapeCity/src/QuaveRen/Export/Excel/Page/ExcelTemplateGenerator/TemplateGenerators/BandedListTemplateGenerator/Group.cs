using System.Xml;
using drawing = GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
    /// <summary>
    /// A class representing a group in BandedList.
    /// </summary>
    internal sealed class Group
    {
        private HeaderFooterBand _header;
        private HeaderFooterBand _footer;
        private readonly BandedListWrapper _bandedList;
        private string _name;

        ///<summary>
        /// An expression collection to gather group expressions.
        /// </summary>
        private readonly ExpressionInfoCollection _groupExpressions;
        public ExpressionInfoCollection GroupExpressions => _groupExpressions;

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets the header of the group.
        /// </summary>
        /// <value>
        /// The header of the group.
        /// </value>
        public HeaderFooterBand Header => _header;

        /// <summary>
        /// Gets the footer of the group.
        /// </summary>
        /// <value>
        /// The footer of the group.
        /// </value>
        public HeaderFooterBand Footer => _footer;

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <param name="bandedList">The banded list the group belongs to.</param>
        public Group(BandedListWrapper bandedList)
        {
            this._bandedList = bandedList;
            this._groupExpressions = new ExpressionInfoCollection();
        }

        /// <summary>
        /// Reads properties of the group from the XmlTextReader object. Current position of the XmlTextReader must be
        /// on node that belongs to this group.
        /// </summary>
        /// <param name="reader">The XmlTextReader object to read XML.</param>
        internal void ReadXml(XmlTextReader reader)
        {
            if (!reader.IsStartElement("Group"))
                return;

            // Reads until the closing Group tag; nested band readers are expected to leave the
            // reader on their own end element so this loop can continue.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "HeaderBand":
                                // A repeated HeaderBand element is read into the same band instead
                                // of replacing it, so later elements add to or overwrite what the
                                // first one set.
                                if(_header == null)
                                    _header = new HeaderFooterBand(BandType.HeaderBand, this._bandedList);
                                _header.ReadXml(reader);
                                break;
                            case "FooterBand":
                                // As with the header, one footer band is created lazily and reused
                                // for every FooterBand element inside this group.
                                if (_footer == null)
                                    _footer = new HeaderFooterBand(BandType.FooterBand, this._bandedList);
                                _footer.ReadXml(reader);
                                break;
                            default:
                                // Unknown child elements are logged and skipped rather than
                                // rejected, so definitions with extra nodes still load.
                                System.Diagnostics.Trace.TraceInformation("Unused node for {0}: {1}", "Group", reader.LocalName);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Only the Group end tag stops reading; end tags of nested elements are
                        // passed over.
                        if ("Group" == reader.LocalName)
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// Initializes the report items to generate output.
        /// </summary>
        internal void InitializeBands()
        {
            // Either band may be absent when the XML had no matching element, so each is checked
            // before use.
            if (_header != null)
            {
                _header.InitializeReportItems();
            }
            if (_footer != null)
            {
                _footer.InitializeReportItems();
            }
        }
    }
}
