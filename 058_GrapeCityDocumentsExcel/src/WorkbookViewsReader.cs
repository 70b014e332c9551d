/*
 * Parses a bookViews element into a BookViewCollection, turning each workbookView child into a
 * BookViewModel built from its attributes and optional extLst. Both readers stop when the reader
 * climbs back to the depth of the element they began on. Both then call MoveToElement, so the
 * caller's Read loop resumes after the consumed subtree.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel
{
    internal class WorkbookViewsReader
    {
        /// <summary>
        /// An empty bookViews element yields an empty collection, whether or not it has attributes.
        /// </summary>
        public static BookViewCollection ReadBookViews(XmlReader reader)
        {
            var v = new BookViewCollection();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return v;
            if (reader.IsEmptyElement)
                return v;

            int depth = reader.Depth;
            bool depthChanged = false;
            // ReadElementContentAsBoolean already moves past the dumy element. depthChanged lets
            // the next pass examine that new current node without another Read, which would
            // otherwise skip it.
            while (depthChanged || reader.Read())
            {
                depthChanged = false;
                if (reader.Depth <= depth) break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "workbookView":
                            v.Items.Add(WorkbookViewsReader.ReadBookView(reader));
                            break;
                        case "dumy":
                            v.Dumy = reader.ReadElementContentAsBoolean();
                            depthChanged = true;
                            break;
                    }
                }
                // Checked again after a handler has moved the reader, so the loop stops as soon as
                // the bookViews end tag is reached.
                if (reader.Depth <= depth) break;
            }
            reader.MoveToElement();
            return v;
        }

        /// <summary>
        /// Reads one workbookView's attributes, then its extLst child when the element is not
        /// empty.
        /// </summary>
        public static BookViewModel ReadBookView(XmlReader reader)
        {
            var v = new BookViewModel();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return v;

            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "visibility":
                        // Parsed case-insensitively as a Visibility member name; an unknown name
                        // throws.
                        v.Visibility = (Visibility)Enum.Parse(typeof(Visibility), reader.ReadContentAsString(), true);
                        break;
                    case "minimized":
                        v.Minimized = reader.ReadContentAsBoolean();
                        break;
                    case "showHorizontalScroll":
                        v.ShowHorizontalScroll = reader.ReadContentAsBoolean();
                        break;
                    case "showVerticalScroll":
                        v.ShowVerticalScroll = reader.ReadContentAsBoolean();
                        break;
                    case "showSheetTabs":
                        v.ShowSheetTabs = reader.ReadContentAsBoolean();
                        break;
                    case "xWindow":
                        v.XWindow = reader.ReadContentAsInt();
                        break;
                    case "yWindow":
                        v.YWindow = reader.ReadContentAsInt();
                        break;
                    case "windowWidth":
                        // windowWidth, windowHeight and firstSheet use uint.Parse, so a negative
                        // value throws OverflowException.
                        v.WindowWidth = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "windowHeight":
                        v.WindowHeight = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "tabRatio":
                        // Rounded with Math.Round's default to-even rule: 600.5 gives 600, and
                        // 600.6 gives 601.
                        v.TabRatio = (int)Math.Round(reader.ReadContentAsDouble());
                        break;
                    case "firstSheet":
                        v.FirstSheet = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "activeTab":
                        v.ActiveTab = reader.ReadContentAsInt();
                        break;
                    case "autoFilterDateGrouping":
                        v.AutoFilterDateGrouping = reader.ReadContentAsBoolean();
                        break;

                }
            }
            reader.MoveToElement();

            // After the attributes have been read, an empty element has no children to scan.
            if (reader.IsEmptyElement)
                return v;

            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth) break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "extLst")
                    {
                        // Extensions are read by TableXmlLoader.ReadStyleExtensionList; other
                        // child elements are passed over.
                        v.Extensions = TableXmlLoader.ReadStyleExtensionList(reader);
                    }
                }
                if (reader.Depth <= depth) break;
            }
            reader.MoveToElement();
            return v;
        }
    }
}
