/*
 * Serializes the workbook's book views into SpreadsheetML. WriteBookViews opens the container
 * element, passes each non-null BookViewModel to WriteWorkbookView in list order, and closes the
 * container. WriteWorkbookView writes one workbookView element and omits each optional attribute
 * whose value equals the default it is tested against, so only non-default settings appear. Both
 * methods write into the caller's open XmlWriter and close every element they open.
 */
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

      for (int i = 0; i < bookViews.Items.Count; i++)
      {
        // Null slots are skipped rather than written as empty views, so the output can hold fewer
        // workbookView elements than Items.Count.
        if (bookViews.Items[i] != null)
        {
          BookViewsWriter.WriteWorkbookView(wr, "", "workbookView", "", bookViews.Items[i]);
        }
      }

      wr.WriteEndElement();
    }

    public static void WriteWorkbookView(System.Xml.XmlWriter wr, string namespaceUri, string localName,
      string attrNameSpace, BookViewModel bookView)
    {
      TableXmlWriter.WriteStartElementWithOptionalNs(wr, namespaceUri, localName, attrNameSpace);

      // Visibility is written as its enum name passed through StringHelper.ToCamelCase, and only
      // when it differs from Visible.
      if (bookView.Visibility != Visibility.Visible)
      {
        wr.WriteAttributeString("visibility", StringHelper.ToCamelCase(bookView.Visibility.ToString()));
      }

      if (bookView.Minimized)
        wr.WriteAttributeString("minimized", bookView.Minimized ? "1" : "0");

      if (!bookView.ShowHorizontalScroll)
        wr.WriteAttributeString("showHorizontalScroll", bookView.ShowHorizontalScroll ? "1" : "0");

      if (!bookView.ShowVerticalScroll)
        wr.WriteAttributeString("showVerticalScroll", bookView.ShowVerticalScroll ? "1" : "0");

      if (!bookView.ShowSheetTabs)
        wr.WriteAttributeString("showSheetTabs", bookView.ShowSheetTabs ? "1" : "0");

      // Window position and size are always written, formatted with the invariant culture so the
      // output does not depend on the current culture.
      wr.WriteAttributeString("xWindow", bookView.XWindow.ToString(InvariantFormats.Culture));
      wr.WriteAttributeString("yWindow", bookView.YWindow.ToString(InvariantFormats.Culture));
      wr.WriteAttributeString("windowWidth", bookView.WindowWidth.ToString(InvariantFormats.Culture));
      wr.WriteAttributeString("windowHeight", bookView.WindowHeight.ToString(InvariantFormats.Culture));

      if (bookView.TabRatio != 600)
        wr.WriteAttributeString("tabRatio", bookView.TabRatio.ToString(InvariantFormats.Culture));

      if (bookView.FirstSheet != 0)
        wr.WriteAttributeString("firstSheet", bookView.FirstSheet.ToString(InvariantFormats.Culture));

      if (bookView.ActiveTab != 0)
        wr.WriteAttributeString("activeTab", bookView.ActiveTab.ToString(InvariantFormats.Culture));

      if (!bookView.AutoFilterDateGrouping)
        wr.WriteAttributeString("autoFilterDateGrouping", bookView.AutoFilterDateGrouping ? "1" : "0");

      // extLst must stay after every WriteAttributeString call, because XmlWriter rejects
      // attributes once child content has started.
      if (bookView.Extensions != null)
        TableXmlWriter.WriteExtensionList(wr, "", "extLst", "", bookView.Extensions);

      wr.WriteEndElement();
    }
  }
}
