/*
 * Holds the layout, visibility and style settings of one band of a banded list, together with the
 * report items placed in it. Each property setter stores its value and then calls the owning
 * list's UpdateCustomReportItemAndNotify, while SetHeight and SetName change state without that
 * call. WriteXml writes an element named after the band that holds only the values that differ
 * from the constructor defaults, and ReadXml feeds each child element back through the overridable
 * ReadXmlProperty. Report items are read as names only and become real items when
 * InitializeReportItems looks them up on the banded list, so that call has to follow ReadXml.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
    /// <summary>
    /// Subclasses pass the element name used for XML and can extend WriteXmlProperties and
    /// ReadXmlProperty with their own elements.
    /// </summary>
    internal abstract class Band
    {
        private static readonly Length DefaultHeight = Length.Zero;
        /// <summary>
        /// Starts as the constant expression built from Boolean.FalseString, which IsDefaultHidden
        /// treats as the default, so a new band writes no Visibility element.
        /// </summary>
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _hidden = Enterprise.Data.Expressions.ExpressionInfo.FromString(Boolean.FalseString);
        private string _toggleItem = string.Empty;
        private Length _height;
        private bool _pageBreakAtStart;
        private bool _pageBreakAtEnd;
        private bool _keepTogether;
        private bool _canGrow;
        private bool _canShrink;
        private string _name;
        private Style _style;
        /// <summary>
        /// Resolved items; it fills only through InitializeReportItems and is serialized as
        /// references by name.
        /// </summary>
        private readonly ReportItemCollection _reportItems;
        /// <summary>
        /// Names read from XML that wait here until InitializeReportItems resolves them against the
        /// banded list.
        /// </summary>
        private readonly List<string> _reportItemNames;
        private readonly BandedListComponent _bandedList;
        private readonly string _bandName;
        /// <summary>
        /// The defaults match what WriteXmlProperties leaves out: KeepTogether and CanGrow are
        /// written only when false, and the page breaks and CanShrink only when true.
        /// </summary>
        protected Band(BandedListComponent bandedList, string bandName)
        {
            _bandedList = bandedList;
            _bandName = bandName;
            _height = DefaultHeight;
            _canGrow = true;
            _keepTogether = true;
            _reportItems = new ReportItemCollection();
            _reportItemNames = new List<string>();
            _style = new Style();
        }
        internal String ToggleItem
        {
            get
            {
                return _toggleItem;
            }
            set
            {
                _toggleItem = value;
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        internal GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                _hidden = value;
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        internal Length Height
        {
            get
            {
                return _height;
            }
            set
            {
                SetHeight(value);
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        /// <summary>
        /// Changes the height without notifying the list; the descriptor uses this when it
        /// resynchronizes the list on its own.
        /// </summary>
        internal void SetHeight(Length height)
        {
            _height = height;
        }
        internal bool PageBreakAtStart
        {
            get
            {
                return _pageBreakAtStart;
            }
            set
            {
                _pageBreakAtStart = value;
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        internal bool PageBreakAtEnd
        {
            get
            {
                return _pageBreakAtEnd;
            }
            set
            {
                _pageBreakAtEnd = value;
                // On a header or footer band, turning on PageBreakAtEnd turns off RepeatOnNewPage.
                // Turning it off again does not restore RepeatOnNewPage.
                var band = this as HeaderFooterBand;
                if (band != null)
                {
                    if (value && band.RepeatOnNewPage)
                    {
                        band.RepeatOnNewPage = false;
                    }
                }

                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        internal bool KeepTogether
        {
            get
            {
                return _keepTogether;
            }
            set
            {
                _keepTogether = value;
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        internal bool CanGrow
        {
            get
            {
                return _canGrow;
            }
            set
            {
                _canGrow = value;
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        internal bool CanShrink
        {
            get
            {
                return _canShrink;
            }
            set
            {
                _canShrink = value;
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }

        internal string Name
        {
            get
            {
                return _name;
            }
        }
        /// <summary>
        /// Sets the name without notifying the list; the name is not part of the XML this class
        /// writes.
        /// </summary>
        internal void SetName(string name)
        {
            _name = name;
        }
        internal ReportItemCollection ReportItems
        {
            get
            {
                return _reportItems;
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
                _bandedList.UpdateCustomReportItemAndNotify();
            }
        }
        protected virtual void WriteXmlProperties(XmlWriter writer)
        {
            // An undefined or invalid height is skipped, so on reading the band keeps its zero
            // default.
            if (Height.IsUndefined == false)
                if (Height.IsValid)
                    writer.WriteElementString("Height", Height.ToString());
            if (PageBreakAtStart)
                writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(PageBreakAtStart));
            if (PageBreakAtEnd)
                writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(PageBreakAtEnd));
            if (KeepTogether == false)
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(KeepTogether));
            if (CanGrow == false)
                writer.WriteElementString("CanGrow", XmlConvert.ToString(CanGrow));
            if (CanShrink)
                writer.WriteElementString("CanShrink", XmlConvert.ToString(CanShrink));
            // Only the name of each item is stored; the item itself is serialized elsewhere and
            // found again by name.
            if (ReportItems != null && ReportItems.Count > 0)
            {
                writer.WriteStartElement("ReportItems");
                foreach (var reportItem in ReportItems)
                {
                    writer.WriteStartElement("ReportItemReference");
                    writer.WriteAttributeString("Name", reportItem.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (Style != null)
            {
                writer.WriteStartElement("Style");
                // BackgroundColor is the only style value written, and ReadStyle recognizes only
                // that element.
                writer.WriteElementString("BackgroundColor", (string)Style.BackgroundColor);
                writer.WriteEndElement();
            }

            // The Visibility element and each of its two children appear only when they differ
            // from the defaults, so a band with neither setting changed writes nothing here.
            if (!IsDefaultHidden || !IsDefaultToggleItem)
            {
                writer.WriteStartElement("Visibility");
                if (!IsDefaultHidden)
                {
                    writer.WriteStartElement("Hidden");
                    writer.WriteString(Hidden.ToString());
                    writer.WriteEndElement();
                }
                if (!IsDefaultToggleItem)
                {
                    writer.WriteStartElement("ToggleItem");
                    writer.WriteString(ToggleItem);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private bool IsDefaultHidden
        {
            get
            {
                var e = Hidden;
                if (!e.IsConstant) return false;
                // The comparison ignores case, so a constant "false" or "FALSE" also counts as
                // default; any expression that is not constant is never the default.
                if (String.Compare(e.Expression, Boolean.FalseString, true) != 0) return false;
                return true;
            }
        }

        private bool IsDefaultToggleItem
        {
            get
            {
                return String.IsNullOrEmpty(ToggleItem);
            }
        }

        internal void WriteXml(XmlWriter writer)
        {
            // The same band name is what ReadXml looks for to find the end of this element.
            writer.WriteStartElement(_bandName);
            WriteXmlProperties(writer);
            writer.WriteEndElement();
        }

        protected virtual void ReadXmlProperty(XmlTextReader reader)
        {
            switch (reader.LocalName)
            {
                case "PageBreakAtStart":
                    // Values go through the public setters, so every element read notifies the
                    // list, and reading PageBreakAtEnd as true can clear RepeatOnNewPage.
                    // Convert.ToBoolean accepts the "true" and "false" that XmlConvert writes, in
                    // any case, and throws FormatException for other text.
                    PageBreakAtStart = Convert.ToBoolean(reader.ReadString());
                    break;
                case "PageBreakAtEnd":
                    PageBreakAtEnd = Convert.ToBoolean(reader.ReadString());
                    break;
                case "KeepTogether":
                    KeepTogether = Convert.ToBoolean(reader.ReadString());
                    break;
                case "Height":
                    Height = new Length(reader.ReadString());
                    break;
                case "CanGrow":
                    CanGrow = Convert.ToBoolean(reader.ReadString());
                    break;
                case "CanShrink":
                    CanShrink = Convert.ToBoolean(reader.ReadString());
                    break;
                case "ReportItems":
                    ReadReportItems(reader);
                    break;
                case "Style":
                    Style = ReadStyle(reader);
                    break;
                case "Visibility":
                    ReadVisibility(reader);
                    break;
                default:
                    // An unknown element is only traced and not skipped, so ReadXml keeps reading
                    // and hands its child elements to this method one by one.
                    System.Diagnostics.Trace.TraceWarning("Unexpected node for {0}: {1}", _bandName, reader.LocalName);
                    break;
            }
        }

        internal void ReadXml(XmlTextReader reader)
        {
            // An empty element has no matching end element, so without this return the loop would
            // read past the band.
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                // Simple values end on their own end element, which has a different name and falls
                // through. Nested sections are read to their own end by ReadStyle, ReadVisibility
                // or ReadReportItems, so the loop resumes after them.
                if (reader.NodeType == XmlNodeType.EndElement && _bandName == reader.LocalName)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadXmlProperty(reader);
                }
            }
        }

        /// <summary>
        /// Reads up to the end element that matches the name it started on and returns a new Style.
        /// The caller assigns it, which replaces the whole existing style.
        /// </summary>
        protected Style ReadStyle(XmlTextReader reader)
        {
            var style = new Style();
            var nodeName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    if (reader.LocalName == nodeName)
                        break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "BackgroundColor")
                    {
                        // Converts the text to an expression with the explicit cast from string.
                        style.BackgroundColor = (Enterprise.Data.Expressions.ExpressionInfo)reader.ReadString();
                    }
                    else
                        System.Diagnostics.Trace.TraceWarning("Unexpected node for ReportItems: {0},", reader.LocalName);
                }
            }
            return style;
        }

        /// <summary>
        /// Visibility children other than Hidden and ToggleItem are ignored without a trace. Both
        /// values go through their setters, so each one notifies the list.
        /// </summary>
        private void ReadVisibility(XmlTextReader reader)
        {
            var nodeName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    if (reader.LocalName == nodeName)
                        break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "Hidden":
                            Hidden = Enterprise.Data.Expressions.ExpressionInfo.FromString(reader.ReadString());
                            break;
                        case "ToggleItem":
                            ToggleItem = reader.ReadString();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the names are recorded here. An element with a missing or empty Name attribute is
        /// skipped, and repeated names are kept.
        /// </summary>
        protected void ReadReportItems(XmlTextReader reader)
        {
            var nodeName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    if (reader.LocalName == nodeName)
                        break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "ReportItemReference")
                    {
                        var name = reader.GetAttribute("Name");
                        if (String.IsNullOrEmpty(name) == false)
                            _reportItemNames.Add(name);
                    }
                    else
                        System.Diagnostics.Trace.TraceWarning("Unexpected node for ReportItems: {0},", reader.LocalName);
                }
            }
        }

        /// <summary>
        /// Looks up each pending name on the banded list and silently drops any name that is not
        /// found. An item whose height is undefined gets the band height minus its Top, so an item
        /// at Top 0.25in in a 1in band becomes 0.75in tall. Found items are added to those already
        /// present.
        /// </summary>
        internal void InitializeReportItems()
        {
            foreach (var itemName in _reportItemNames)
            {
                if (itemName != null && itemName.Length > 0)
                {
                    var item = _bandedList.FindReportItem(itemName);
                    if (item != null)
                    {
                        if (item.Height.IsUndefined)
                        {
                            item.Height = Height - item.Top;
                        }
                        _reportItems.Add(item);
                    }
                }
            }
            // The pending list is emptied, so a second call adds nothing until more XML is read.
            _reportItemNames.Clear();
        }
        /// <summary>
        /// Gives subclasses access to the owning list, for example to send notifications.
        /// </summary>
        protected BandedListComponent BandedListComponent
        {
            get
            {
                return _bandedList;
            }
        }
    }
}
