/*
 * Reads and writes the TabStrip report element. On read, each Slider or NavigationItem child goes
 * to its surrogate reader and is stored on the TabStrip. On write, the element is emitted with
 * NavigationItem before Slider, and each child is written only when it is set.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal sealed class TabStripSerializer : ReportElementSerializer<TabStrip>
  {
    public TabStripSerializer(SerializationContext manager)
      : base(manager, "TabStrip")
    {
    }

    protected override void ReadItemContent2(NamespaceMappingXmlReader a, TabStrip b)
    {
      this.ReadAttributesAndChildren<TabStrip>(a, b, ReadTabStripChild, null);
    }

    /// <summary>
    /// This is the child handler given to ReadAttributesAndChildren. It returns true when it has
    /// consumed the child, and false for any other name, which leaves that element to the caller.
    /// </summary>
    private static bool ReadTabStripChild(TabStrip a, NamespaceMappingXmlReader b, ReportElementSerializer<TabStrip> c)
    {
      switch (b.LocalName)
      {
        case "Slider":
          a.Slider = c.ReadSurrogateNamed<Slider>(b.LocalName, b);
          break;
        case "NavigationItem":
          a.NavigationItem = c.ReadSurrogateNamed<NavigationItem>(b.LocalName, b);
          break;
        default:
          return false;
      }
      return true;
    }

    protected override void WriteItemContent2(XmlWriter a, TabStrip b)
    {
      a.WriteStartElement("TabStrip");
      if (b.NavigationItem != null)
        this.WriteSurrogateNamed(b.NavigationItem, "NavigationItem", a);
      if (b.Slider != null)
        this.WriteSurrogateNamed(b.Slider, "Slider", a);
      a.WriteEndElement();
    }
  }
}
