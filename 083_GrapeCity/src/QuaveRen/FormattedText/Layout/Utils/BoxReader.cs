/*
 * Serializes a laid-out box tree into an XML document, saves it to a file when a name is given,
 * and returns the XML text. DumpBoxes creates the root element and starts a recursive walk at the
 * containing block. DumpBox picks an element name from the box's runtime type, writes attributes
 * for that type through the DumpBoxTypeSpecific overloads, and recurses through DumpChildren into
 * any child collections. When a box has content with an element and a computed style, that style
 * becomes a "Styles" list covering every known CSS property. All values are turned into text while
 * the thread culture is invariant, so the output does not depend on the machine's locale.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    internal static class BoxReader
    {
        internal static String DumpBoxes(FormattedTextReportItem formattedText, String filename)
        {
            XmlDocument doc = new XmlDocument();

            // Loading a fixed document gives DocumentElement, the empty root that the top-level
            // box element is appended to.
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
            "<FormattedTextBoxLayout></FormattedTextBoxLayout>");

            // Every attribute value comes from ToString. With the invariant culture,
            // culture-sensitive values such as floating-point numbers use a period as the decimal
            // separator, e.g. 12.5 rather than 12,5, so the output compares equally across
            // machines.
            CultureInfo originalCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Dump all boxes, starting from ContainingBlock
                DumpBox(formattedText.ContainingBlock, doc, doc.DocumentElement);
            }
            finally
            {
                // Restoring the culture in finally means an exception thrown during the walk
                // cannot leave the calling thread stuck on the invariant culture.
                Thread.CurrentThread.CurrentCulture = originalCulture;
            }

            // A null or empty name skips writing the file, but the XML string is still returned.
            if (!String.IsNullOrEmpty(filename))
                doc.Save(filename);

            return doc.InnerXml;
        }

        /// <summary>
        /// Each branch builds an element, adds its type-specific attributes, and then appends child
        /// containers. The common attributes are added after the chain, and the element joins its
        /// parent last. The is-checks run in order and the first match wins, so if one of these
        /// types derives from another, the more derived check must stay above it. A box of any
        /// other type yields no element, and nothing beneath it is visited.
        /// </summary>
        private static void DumpBox(Box box, XmlDocument doc, XmlElement parentElement)
        {
            XmlElement boxElement;
            if (box is TableBox)
            {
                boxElement = doc.CreateElement("Table");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as TableBox, doc, boxElement);
                // Table children are recursed into a detached "Children" element, which is
                // attached once it is filled.
                XmlElement children = doc.CreateElement("Children");
                DumpChildren(((TableBox)box).Children, doc, children);
                boxElement.AppendChild(children);
            }
            else if (box is TableCaptionBox)
            {
                boxElement = doc.CreateElement("TableCaption");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as TableCaptionBox, doc, boxElement);
                // Captions, cells and list items expose line boxes rather than general children,
                // so their content goes under "Lines" through the LineBoxCollection overload of
                // DumpChildren.
                XmlElement children = doc.CreateElement("Lines");
                DumpChildren(((TableCaptionBox)box).Lines, doc, children);
                boxElement.AppendChild(children);
            }
            else if (box is TableCellBox)
            {
                boxElement = doc.CreateElement("Cell");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as TableCellBox, doc, boxElement);
                XmlElement children = doc.CreateElement("Lines");
                DumpChildren(((TableCellBox)box).Lines, doc, children);
                boxElement.AppendChild(children);
            }
            else if (box is TableRowBox)
            {
                boxElement = doc.CreateElement("Row");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as TableRowBox, doc, boxElement);
                XmlElement children = doc.CreateElement("Children");
                DumpChildren(((TableRowBox)box).Children, doc, children);
                boxElement.AppendChild(children);
            }
            else if (box is ContainingBlock)
            {
                // A containing block always gets all three container elements, so empty Lines,
                // Floats or PositionedBoxes elements still show up in the output.
                boxElement = doc.CreateElement("Block");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as ContainingBlock, doc, boxElement);
                XmlElement lines = doc.CreateElement("Lines");
                DumpChildren(((ContainingBlock)box).Lines, doc, lines);
                boxElement.AppendChild(lines);
                XmlElement floats = doc.CreateElement("Floats");
                DumpChildren(((ContainingBlock)box).Floats, doc, floats);
                boxElement.AppendChild(floats);
                XmlElement positionedBoxes = doc.CreateElement("PositionedBoxes");
                DumpChildren(((ContainingBlock)box).PositionedBoxes, doc, positionedBoxes);
                boxElement.AppendChild(positionedBoxes);
            }
            else if (box is HyperLinkBox)
            {
                // Hyperlink, image, line and list marker boxes get no child container here. A
                // line's boxes are added inside its DumpBoxTypeSpecific overload instead.
                boxElement = doc.CreateElement("HyperLink");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as HyperLinkBox, doc, boxElement);
            }
            else if (box is ImageBox)
            {
                boxElement = doc.CreateElement("Image");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as ImageBox, doc, boxElement);
            }
            else if (box is LineBox)
            {
                boxElement = doc.CreateElement("Line");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as LineBox, doc, boxElement);
            }
            else if (box is ListItemBox)
            {
                boxElement = doc.CreateElement("List");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as ListItemBox, doc, boxElement);
                XmlElement children = doc.CreateElement("Lines");
                DumpChildren(((ListItemBox)box).Lines, doc, children);
                boxElement.AppendChild(children);
            }
            else if (box is ListMarkerBox)
            {
                boxElement = doc.CreateElement("ListMarker");
                DumpStyleInfo(box, doc, boxElement);
                DumpBoxTypeSpecific(box as ListMarkerBox, doc, boxElement);
            }
            else if (box is TextBox)
            {
                // The text box branch skips DumpStyleInfo because its overload sets InnerText,
                // which replaces all child nodes. The styles are therefore added afterwards and
                // prepended so that they come before the text node. Adding them first would let
                // InnerText wipe them out.
                boxElement = doc.CreateElement("TextBox");
                DumpBoxTypeSpecific(box as TextBox, doc, boxElement);
                if (box.Content != null && box.Content.Element != null)
                {
                    ICssStyleDeclaration style = box.ComputedStyle();
                    if (style != null)
                    {
                        XmlElement styles = doc.CreateElement("Styles");
                        GatherStyleInfo(style, doc, styles);
                        boxElement.PrependChild(styles);
                    }
                }
            }
            else
            {
                // Unrecognized box types return before the common attributes, so no partial
                // element is ever added to the parent.
                return;
            }

            // These attributes apply to every recognized box type and are set after the
            // type-specific ones.
            boxElement.SetAttribute("Location", box.Location.ToString());
            boxElement.SetAttribute("Baseline", box.Baseline.ToString());
            boxElement.SetAttribute("Size", box.Size.ToString());
            boxElement.SetAttribute("Type", box.Type.ToString());
            boxElement.SetAttribute("PseudoSelectors", box.PseudoSelectors.ToString());
            parentElement.AppendChild(boxElement);
        }

        /// <summary>
        /// A table writes its Borders value under "Borders". Captions and cells write their BoxInfo
        /// under the same attribute name.
        /// </summary>
        private static void DumpBoxTypeSpecific(TableBox box, XmlDocument doc, XmlElement boxElement)
        {
            boxElement.SetAttribute("Borders", box.Borders.ToString());
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
        }

        private static void DumpBoxTypeSpecific(TableCaptionBox box, XmlDocument doc, XmlElement boxElement)
        {
            // The attribute name matches the table's, but the value comes from BoxInfo.
            boxElement.SetAttribute("Borders", box.BoxInfo.ToString());
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
            boxElement.SetAttribute("Orphans", box.OrphanMinimum.ToString());
            boxElement.SetAttribute("Widows", box.WidowMinimum.ToString());
            boxElement.SetAttribute("PageBreakBefore", box.PageBreakBefore.ToString());
            boxElement.SetAttribute("PageBreakAfter", box.PageBreakAfter.ToString());
            boxElement.SetAttribute("PageBreakInside", box.PageBreakInside.ToString());
        }

        /// <summary>
        /// Cells add grid placement (row, column, spans) and vertical alignment on top of the
        /// page-break attributes shared with captions.
        /// </summary>
        private static void DumpBoxTypeSpecific(TableCellBox box, XmlDocument doc, XmlElement boxElement)
        {
            boxElement.SetAttribute("Borders", box.BoxInfo.ToString());
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
            boxElement.SetAttribute("Orphans", box.OrphanMinimum.ToString());
            boxElement.SetAttribute("Widows", box.WidowMinimum.ToString());
            boxElement.SetAttribute("PageBreakBefore", box.PageBreakBefore.ToString());
            boxElement.SetAttribute("PageBreakAfter", box.PageBreakAfter.ToString());
            boxElement.SetAttribute("PageBreakInside", box.PageBreakInside.ToString());
            boxElement.SetAttribute("ColumnIndex", box.ColumnIndex.ToString());
            boxElement.SetAttribute("RowIndex", box.RowIndex.ToString());
            boxElement.SetAttribute("RowSpan", box.RowSpan.ToString());
            boxElement.SetAttribute("ColSpan", box.ColSpan.ToString());
            boxElement.SetAttribute("VerticalAlignment", box.VerticalAlignment.ToString());
        }

        /// <summary>
        /// Rows and containing blocks record only the child size and the maximum size.
        /// </summary>
        private static void DumpBoxTypeSpecific(TableRowBox box, XmlDocument doc, XmlElement boxElement)
        {
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
        }

        private static void DumpBoxTypeSpecific(ContainingBlock box, XmlDocument doc, XmlElement boxElement)
        {
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
        }

        /// <summary>
        /// Hyperlinks record the page-break settings as well as the Href value.
        /// </summary>
        private static void DumpBoxTypeSpecific(HyperLinkBox box, XmlDocument doc, XmlElement boxElement)
        {
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
            boxElement.SetAttribute("Orphans", box.OrphanMinimum.ToString());
            boxElement.SetAttribute("Widows", box.WidowMinimum.ToString());
            boxElement.SetAttribute("PageBreakBefore", box.PageBreakBefore.ToString());
            boxElement.SetAttribute("PageBreakAfter", box.PageBreakAfter.ToString());
            boxElement.SetAttribute("PageBreakInside", box.PageBreakInside.ToString());
            boxElement.SetAttribute("Href", box.Href.ToString());
        }

        private static void DumpBoxTypeSpecific(ImageBox box, XmlDocument doc, XmlElement boxElement)
        {
            // An image with no Content gets no ImageLocation attribute at all, rather than an
            // empty one.
            if (box.Content != null)
                boxElement.SetAttribute("ImageLocation", box.Content.ToString());
        }

        private static void DumpBoxTypeSpecific(ListItemBox box, XmlDocument doc, XmlElement boxElement)
        {
            boxElement.SetAttribute("ChildSize", box.ChildSize.ToString());
            boxElement.SetAttribute("MaxSize", box.MaxSize.ToString());
            boxElement.SetAttribute("Orphans", box.OrphanMinimum.ToString());
            boxElement.SetAttribute("Widows", box.WidowMinimum.ToString());
            boxElement.SetAttribute("PageBreakBefore", box.PageBreakBefore.ToString());
            boxElement.SetAttribute("PageBreakAfter", box.PageBreakAfter.ToString());
            boxElement.SetAttribute("PageBreakInside", box.PageBreakInside.ToString());
        }

        /// <summary>
        /// The empty overload still exists so that the ListMarkerBox branch in DumpBox resolves to
        /// a matching call.
        /// </summary>
        private static void DumpBoxTypeSpecific(ListMarkerBox box, XmlDocument doc, XmlElement boxElement)
        {
            // No implementation required currently
        }

        private static void DumpBoxTypeSpecific(TextBox box, XmlDocument doc, XmlElement boxElement)
        {
            // When IsEmpty(false) reports true, the literal "white_space" is written in place of
            // the box text.
            boxElement.InnerText = box.IsEmpty(false) ? "white_space" : box.Text;
        }

        private static void DumpBoxTypeSpecific(LineBox box, XmlDocument doc, XmlElement boxElement)
        {
            // The boxes sitting on a line are nested under "BoxesOnLine", so inline content
            // appears beneath its Line element.
            XmlElement boxes = doc.CreateElement("BoxesOnLine");
            DumpChildren(box.Boxes, doc, boxes);
            boxElement.AppendChild(boxes);
        }

        /// <summary>
        /// Each child is dumped in collection order into the given container, and each call
        /// recurses through DumpBox. An empty collection leaves the container empty.
        /// </summary>
        private static void DumpChildren(BoxCollection children, XmlDocument doc, XmlElement collectionElement)
        {
            foreach (Box childBox in children)
                DumpBox(childBox, doc, collectionElement);
        }

        /// <summary>
        /// The foreach casts each item to LineBox, and each one takes the "Line" branch of DumpBox.
        /// </summary>
        private static void DumpChildren(LineBoxCollection lines, XmlDocument doc, XmlElement collectionElement)
        {
            foreach (LineBox childBox in lines)
                DumpBox(childBox, doc, collectionElement);
        }

        /// <summary>
        /// Boxes without content, or whose content has no element, get no "Styles" child. A null
        /// computed style also adds nothing.
        /// </summary>
        private static void DumpStyleInfo(Box box, XmlDocument doc, XmlElement boxElement)
        {
            if (box.Content == null || box.Content.Element == null)
                return;

            ICssStyleDeclaration style = box.ComputedStyle();
            if (style != null)
            {
                XmlElement styles = doc.CreateElement("Styles");
                GatherStyleInfo(style, doc, styles);
                boxElement.AppendChild(styles);
            }
        }

        // Adds a "Style" element for every known CSS property, sorted by name, to the given "Styles" element
        private static String GatherStyleInfo(ICssStyleDeclaration style, XmlDocument doc, XmlElement stylesElement)
        {
            String classList = String.Empty;

            // The property list comes from the profile, not from the declaration, so every known
            // property is written, including ones the style does not set.
            CssPropertyProfile cpp = CssPropertyProfile.Instance;
            ICollection propertiesCollection = cpp.GetAllPropertyNames();
            var properties = new ArrayList(propertiesCollection);
            // Sorting gives a fixed property order, so dumps of different layouts can be compared
            // line by line. Because GatherStyleInfo runs inside DumpBoxes, the sort happens under
            // the invariant culture.
            properties.Sort();
            foreach (String property in properties)
            {
                XmlElement styleElement = doc.CreateElement("Style");
                styleElement.SetAttribute("Property", property);
                // Each property's value comes from the computed style declaration through
                // GetPropertyValue.
                styleElement.SetAttribute("Value", style.GetPropertyValue(property));
                stylesElement.AppendChild(styleElement);
            }

            return classList;
        }
    }
}
