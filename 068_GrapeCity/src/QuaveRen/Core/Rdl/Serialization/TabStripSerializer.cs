/*
 * Maps a TabStrip model to and from XML: reading routes each child element through a static
 * callback that fills the Slider or NavigationItem property, and writing emits those two
 * properties back as child elements.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal sealed class TabStripSerializer : ElementSerializer<GrapeCity.QuaveRen.PageReportModel.TabStrip>
  {
    public TabStripSerializer(SerializationContext manager) : base(manager, "TabStrip")
    {
    }

    protected override void ReadContent(XmlElementReader reader, GrapeCity.QuaveRen.PageReportModel.TabStrip tabStrip)
    {
      this.ReadElements<GrapeCity.QuaveRen.PageReportModel.TabStrip>(reader, tabStrip, new System.Func<GrapeCity.QuaveRen.PageReportModel.TabStrip, XmlElementReader, ElementSerializer<GrapeCity.QuaveRen.PageReportModel.TabStrip>, bool>(TabStripSerializer.ReadChildElement), null);
    }

    /// <summary>
    /// Returns true for the two child names it assigns and false for any other, leaving that
    /// element to the caller; if a name appears twice, the later element overwrites the earlier
    /// value.
    /// </summary>
    private static bool ReadChildElement(GrapeCity.QuaveRen.PageReportModel.TabStrip tabStrip, XmlElementReader reader, ElementSerializer<GrapeCity.QuaveRen.PageReportModel.TabStrip> surr)
    {
      string localName = reader.LocalName;
      switch (localName)
      {
        case "Slider":
          tabStrip.Slider = surr.ReadChild<GrapeCity.QuaveRen.PageReportModel.Slider>(reader.LocalName, reader);
          return true;
        case "NavigationItem":
          tabStrip.NavigationItem = surr.ReadChild<GrapeCity.QuaveRen.PageReportModel.NavigationItem>(reader.LocalName, reader);
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Writes NavigationItem before Slider, whatever order they were read in; a null child is
    /// skipped, so a strip with neither writes an empty TabStrip element.
    /// </summary>
    protected override void WriteContent(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.TabStrip tabStrip)
    {
      writer.WriteStartElement("TabStrip");
      if (tabStrip.NavigationItem != null)
        this.WriteChild(tabStrip.NavigationItem, "NavigationItem", writer);
      if (tabStrip.Slider != null)
        this.WriteChild(tabStrip.Slider, "Slider", writer);
      writer.WriteEndElement();
    }
  }
}
