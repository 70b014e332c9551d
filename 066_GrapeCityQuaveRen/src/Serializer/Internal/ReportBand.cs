/*
 * Holds the layout settings shared by all bands: height, page-break and keep-together flags, grow
 * and shrink flags, and the items placed in the band. WriteXml turns these into child elements of
 * whatever element the caller has already opened.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal class ReportBand
    {
        private Length _height;
        private bool _pageBreakAtStart;
        private bool _pageBreakAtEnd;
        private bool _keepTogether;
        private bool _canGrow;
        private bool _canShrink;
        private ReportItemCollection _reportItems;

        public ReportBand()
        {
            // New bands start at zero height with an empty item list. Adding heights in
            // BandConverter and summing them in BandedListControl both rely on this.
            _height = new Length("0in");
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

        /// <summary>
        /// The caller must have opened the enclosing element. This method writes only child
        /// elements and never closes anything.
        /// </summary>
        internal virtual void WriteXml(XmlWriter writer)
        {
            // Height is written only when it is both defined and valid. Otherwise the element is
            // omitted entirely.
            if (_height.IsUndefined == false)
            {
                if (_height.IsValid)
                {
                    writer.WriteStartElement("Height");
                    writer.WriteString(_height.ToString());
                    writer.WriteEndElement();
                }
            }

            //These entries are optional and only add if true.
            if (_pageBreakAtStart)
            {
                writer.WriteStartElement("PageBreakAtStart");
                // Because the element is written only when the flag is true, the text is always
                // "True".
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

            // Items are written only as name references, not as full definitions. The items
            // themselves must be serialized elsewhere under matching names.
            if (ReportItems != null && ReportItems.Count > 0)
            {
                writer.WriteStartElement("ReportItems");
                foreach (ReportItem reportItem in ReportItems)
                {
                    writer.WriteStartElement("ReportItemReference");
                    writer.WriteAttributeString("Name", reportItem.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

    }
}
