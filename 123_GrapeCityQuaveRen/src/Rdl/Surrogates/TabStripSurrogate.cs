/*
 * Reads and writes the TabStrip element of the report XML. On read, ReadNode passes each child
 * element to ReadTabStripProp, which sends Slider and NavigationItem to their registered
 * surrogates and returns false for any other name, leaving that element to ReadNode. On write,
 * NavigationItem comes before Slider, and either is skipped when null.
 */
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class TabStripSurrogate : SurrogateBase<TabStrip>
	{
		public TabStripSurrogate(Manager manager) : base(manager, "TabStrip")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, TabStrip tabStrip)
		{
			ReadNode(reader, tabStrip, ReadTabStripProp);
		}

		private static bool ReadTabStripProp(TabStrip tabStrip, ManagedXmlReader reader, SurrogateBase<TabStrip> surrogateBase)
		{
			switch (reader.LocalName)
			{
				case "Slider":
					tabStrip.Slider = surrogateBase.ReadUsingSurrogate<Slider>(reader.LocalName, reader);
					return true;
				case "NavigationItem":
					tabStrip.NavigationItem = surrogateBase.ReadUsingSurrogate<NavigationItem>(reader.LocalName, reader);
					return true;
				default:
					return false;
			}
		}

		protected override void WriteElement(XmlWriter writer, TabStrip tabStrip)
		{
			// The element name is written here as a literal, matching the "TabStrip" name given to
			// the base constructor.
			writer.WriteStartElement("TabStrip");

			if (tabStrip.NavigationItem != null)
			{
				WriteUsingSurrogate(tabStrip.NavigationItem, "NavigationItem", writer);
			}
			if(tabStrip.Slider != null)
				WriteUsingSurrogate(tabStrip.Slider, "Slider", writer);
			writer.WriteEndElement();
		}
	}
}
