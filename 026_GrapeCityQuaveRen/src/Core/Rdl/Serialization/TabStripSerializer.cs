/*
 * Reads and writes a TabStrip report element as XML: reading hands the Slider and NavigationItem
 * child elements to their own surrogates, and writing wraps those children in a TabStrip element.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class TabStripSerializer : ElementSurrogate<TabStrip>
    {
        public TabStripSerializer(RdlManager manager) : base(manager, "TabStrip")
        {
        }

        protected override void ReadContent(ReportXmlReader reader, TabStrip tabStrip)
        {
            // The callback returns true only when it has consumed a Slider or NavigationItem
            // child, so any other element name is reported back as not handled here.
            ReadRdlElements(reader, tabStrip, (report, rdlReader, surrogate) =>
            {
                switch (rdlReader.LocalName)
                {
                    case "Slider":
                        report.Slider = surrogate.ReadSurrogate<Slider>(rdlReader.LocalName, rdlReader);
                        return true;
                    case "NavigationItem":
                        report.NavigationItem = surrogate.ReadSurrogate<NavigationItem>(rdlReader.LocalName, rdlReader);
                        return true;
                }

                return false;
            }, null);
        }

        protected override void WriteContent(XmlWriter writer, TabStrip tabStrip)
        {
            writer.WriteStartElement("TabStrip");
            // Children that are null are skipped entirely, so reading that output never assigns
            // them; NavigationItem is always written before Slider.
            if (tabStrip.NavigationItem != null)
                WriteSurrogate(tabStrip.NavigationItem, "NavigationItem", writer);
            if (tabStrip.Slider != null)
                WriteSurrogate(tabStrip.Slider, "Slider", writer);
            writer.WriteEndElement();
        }
    }
}
