/*
 * Holds one section of a banded list as read from report XML: its height and the names of the
 * report items it references. ReadXml walks the band's child elements and passes each one to
 * ReadXmlProperty until it reaches the closing tag named after the band. ReadReportItems collects
 * ReportItemReference names into a pending list. InitializeReportItems must run after reading: it
 * resolves those names through the owning BandedListWrapper into the ReportItems collection and
 * then empties the pending list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
    internal abstract class Band
    {
        /// <summary>
        /// Zero height used until a Height element is read.
        /// </summary>
        private static readonly Length DefaultHeight = new Length("0in");
        private Length _height;
        private readonly ReportItemCollection _reportItems;
        /// <summary>
        /// Names collected by ReadReportItems. They stay here until InitializeReportItems resolves
        /// them and clears the list.
        /// </summary>
        private readonly List<string> _reportItemNames;
        private readonly BandedListWrapper _bandedList;
        /// <summary>
        /// Element name that ends ReadXml, also used in trace messages.
        /// </summary>
        private readonly string _bandName;

        protected Band(BandedListWrapper bandedList, string bandName)
        {
            _bandedList = bandedList;
            _bandName = bandName;
            _height = DefaultHeight;
            _reportItems = new ReportItemCollection();
            _reportItemNames = new List<string>();
        }

        internal Length Height { get { return _height; } set { _height = value; } }
        internal ReportItemCollection ReportItems { get { return _reportItems; } }

        /// <summary>
        /// Subclasses may override this to handle further child elements. Unknown names are only
        /// traced.
        /// </summary>
        protected virtual void ReadXmlProperty(XmlTextReader reader)
        {
            switch (reader.LocalName)
            {
                case "ReportItems":
                    ReadReportItems(reader);
                    break;
                case "Height":
                    // ReadString returns the element's text content, such as "0.5in", which is
                    // parsed into a Length.
                    Height = new Length(reader.ReadString());
                    break;
                default:
                    Trace.TraceInformation("Unexpected node for {0}: {1}", _bandName, reader.LocalName);
                    break;
            }
        }

        internal void ReadXml(XmlTextReader reader)
        {
            // An empty element such as <Detail/> has no end tag, so reading on would run past the
            // band into its siblings.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            ReadXmlProperty(reader);
                            break;
                        case XmlNodeType.EndElement:
                            // Closing tags with other names belong to nested elements, so the loop
                            // continues past them.
                            if (_bandName == reader.LocalName)
                            {
                                return;
                            }
                            break;
                    }
                }
            }
        }

        protected void ReadReportItems(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
                return;
            // Remembers the container's name, normally "ReportItems", so the loop stops at its own
            // end tag.
            var itemsStart = reader.LocalName;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.LocalName == "ReportItemReference")
                        {
                            var name = reader.GetAttribute("Name");
                            // References with a missing or empty Name attribute are dropped.
                            if (name != null && name.Length > 0)
                                _reportItemNames.Add(name);
                        }
                        else
                            Trace.TraceInformation("Unused node for ReportItems: {0},", reader.LocalName);
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == itemsStart)
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// Call only after ReadXml. Names that FindReportItem cannot resolve are skipped without
        /// notice.
        /// </summary>
        internal void InitializeReportItems()
        {
            foreach (var itemName in _reportItemNames)
            {
                if (String.IsNullOrEmpty(itemName))
                    continue;
                ReportItem item = _bandedList.FindReportItem(itemName);
                if (item == null)
                    continue;
                // An item with no height is stretched to the band's bottom edge. For example, a
                // 1in band and an item at Top 0.25in give a height of 0.75in.
                if (item.Height.IsUndefined)
                    item.Height = Height - item.Top;
                _reportItems.Add(item);
            }
            // Clearing the names stops a second call from adding the same items again.
            _reportItemNames.Clear();
        }
    }
}
