using System.Xml;
namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Writes out extended bookViews information.
  /// </summary>
  internal class BookViewsWriter
  {
    public static void WriteBookViews(System.Xml.XmlWriter wr, string namespaceUri, string localName,
      string attrNameSpace, BookViewCollection bookViews)
    {
      TableXmlWriter.WriteStartElementWithOptionalNs(wr, namespaceUri, localName, attrNameSpace);

      // Null entries are skipped, so the written views can be fewer than the collection count.
      for (int i = 0; i < bookViews.c.Count; i++)
      {
        if (bookViews.c[i] != null)
        {
          BookViewsWriter.WriteWorkbookView(wr, "", "workbookView", "", bookViews.c[i]);
        }
      }

      wr.WriteEndElement();
    }

    public static void WriteWorkbookView(System.Xml.XmlWriter wr, string namespaceUri, string localName,
      string attrNameSpace, BookViewModel bookView)
    {
      TableXmlWriter.WriteStartElementWithOptionalNs(wr, namespaceUri, localName, attrNameSpace);

      if (bookView.u != Visibility.Visible)
      {
        wr.WriteAttributeString("visibility", StringHelper.ToCamelCase(bookView.u.ToString()));
      }

      // Each boolean is written only when it differs from its default, so the inner conditional
      // always yields the non-default value.
      if (bookView.v)
        wr.WriteAttributeString("minimized", bookView.v ? "1" : "0");

      if (!bookView.w)
        wr.WriteAttributeString("showHorizontalScroll", bookView.w ? "1" : "0");

      if (!bookView.x)
        wr.WriteAttributeString("showVerticalScroll", bookView.x ? "1" : "0");

      if (!bookView.y)
        wr.WriteAttributeString("showSheetTabs", bookView.y ? "1" : "0");

      wr.WriteAttributeString("xWindow", bookView.z.ToString(hv.e));
      wr.WriteAttributeString("yWindow", bookView.ab.ToString(hv.e));
      wr.WriteAttributeString("windowWidth", bookView.ad.ToString(hv.e));
      wr.WriteAttributeString("windowHeight", bookView.af.ToString(hv.e));

      // tabRatio is omitted at 600; firstSheet and activeTab are omitted at 0.
      if (bookView.ah != 600)
        wr.WriteAttributeString("tabRatio", bookView.ah.ToString(hv.e));

      if (bookView.ai != 0)
        wr.WriteAttributeString("firstSheet", bookView.ai.ToString(hv.e));

      if (bookView.aj != 0)
        wr.WriteAttributeString("activeTab", bookView.aj.ToString(hv.e));

      if (!bookView.ak)
        wr.WriteAttributeString("autoFilterDateGrouping", bookView.ak ? "1" : "0");

      // The extension list comes last, after all attributes, because attributes cannot follow
      // child content.
      if (bookView.t != null)
        TableXmlWriter.WriteExtensionList(wr, "", "extLst", "", bookView.t);

      wr.WriteEndElement();
    }
  }
}
