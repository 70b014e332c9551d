/*
 * Turns laid-out formatted text into an HTML string that carries mso- style properties and VML
 * markup. GenerateHtml starts at the owning report item's containing block. WriteBox then maps
 * each layout box type to an element or node, and WriteChildren walks a container's children,
 * calling back into WriteBox. Both methods share contentRange.CurrentBoxStatus: WriteChildren
 * points it at a child status node before recursing and restores it afterwards, and WriteBox reads
 * it to skip boxes. Lengths are divided by 1440 and written in inches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.Rendering.Bidi;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
	public static class WHtmlChunkWriter
	{
		/// <summary>
		/// Namespace of the v:rect element that a box named "body" becomes.
		/// </summary>
		private const string VmlNamespace = "urn:schemas-microsoft-com:vml";

		/// <summary>
		/// GetWHTMLStyle tests a property name with IndexOf against this whole string, so any name
		/// that is a substring of it counts as listed.
		/// </summary>
		private static string attributesToExclude = "margin-left;margin-right;margin-top;margin-bottom";
		/// <summary>
		/// Comma-separated list of properties that WriteTextBoxFontInfo copies, in this order, onto
		/// a text span.
		/// </summary>
		private static string FontProperties = "color,font-style,text-decoration,font-weight,font-family,font-size,vertical-align,white-space";

		/// <summary>
		/// When the content range is not a FormattedTextRange, the result is just the serialized
		/// "&lt;html&gt;&lt;/html&gt;" document.
		/// </summary>
		public static string GenerateHtml(ILayoutArea ftLayoutArea)
		{
			FormattedTextRange range = ftLayoutArea.ContentRange as FormattedTextRange;
			FormattedTextReportItem report = range != null ? range.Owner as FormattedTextReportItem : null;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<html></html>");
			if (range != null)
				WriteBox(report.ContainingBlock, doc, doc.DocumentElement, range, ftLayoutArea);
			return doc.OuterXml;
		}

		/// <summary>
		/// Returns null when the box has no computed style, which lets callers skip the attribute.
		/// A null or empty property value is written as "0".
		/// </summary>
		static XmlAttribute GetStyle(XmlDocument doc, string styleItem, LayoutBox box)
		{
			XmlAttribute attr = null;
			if (box.ComputedStyle() != null)
			{
				var styleValue = box.ComputedStyle().GetPropertyValue(styleItem);
				attr = doc.CreateAttribute(styleItem);
				attr.Value = string.IsNullOrEmpty(styleValue) ? "0" : styleValue;
			}
			return attr;
		}

		/// <summary>
		/// Alpha is dropped. For example, R=255, G=0, B=16 gives "#ff0010".
		/// </summary>
		static string GetCssColor(System.Drawing.Color color)
		{
			return string.Format(CultureInfo.InvariantCulture, "#{0}{1}{2}", 
				color.R.ToString("x2"),
				color.G.ToString("x2"),
				color.B.ToString("x2"));
		}

		/// <summary>
		/// Indexes the decoration arrays by the BoxSide value cast to int. The result is color,
		/// enum name, then width, so a width of 720 is written as "0.5in".
		/// </summary>
		static string GetBorderInfo(BoxDecoration info, BoxSide side)
		{
			System.Drawing.Color color = info.BorderColors[(int)side];
			BorderStyle style = info.BorderStyles[(int)side];
			float width = info.BorderWidths[(int)side] / 1440.0f;
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}in", GetCssColor(color), style.ToString(), width);
		}

		/// <summary>
		/// Padding indices 0 to 3 fill the CSS shorthand in top, right, bottom, left order. Width
		/// adds BorderWidths[3] and [1] to the box width, so 2880 plus two 20-unit borders gives
		/// about 2.0278in.
		/// </summary>
		static string GetTableCellStyle(TableCellBox box)
		{
			BoxDecoration edges = ((LayoutBox2)box).Edges;
			float pt = edges.Paddings[0] / 1440.0f;
			float pr = edges.Paddings[1] / 1440.0f;
			float pb = edges.Paddings[2] / 1440.0f;
			float pl = edges.Paddings[3] / 1440.0f;
			float width = box.Size.Width / 1440.0f + edges.BorderWidths[3] / 1440.0f
				+ edges.BorderWidths[1] / 1440.0f;
			return string.Format(CultureInfo.InvariantCulture, "padding:{0}in {1}in {2}in {3}in;width:{4}in;"
				+ "mso-border-left-alt:{5};mso-border-top-alt:{6};mso-border-right-alt:{7};mso-border-bottom-alt:{8};",
				pt, pr, pb, pl, width,
				GetBorderInfo(edges, BoxSide.Left),
				GetBorderInfo(edges, BoxSide.Top),
				GetBorderInfo(edges, BoxSide.Right),
				GetBorderInfo(edges, BoxSide.Bottom));
		}

		static void WriteBox(LayoutBox box, XmlDocument doc, XmlElement parentElement, FormattedTextRange contentRange, ILayoutArea ftArea)
		{
			// WriteChildren has already pointed this status at the node for this box. Skipped and
			// Empty drop the box and its whole subtree before any node is created.
			BoxLayoutStatus status = contentRange.CurrentBoxStatus.Status;
			if (status == BoxLayoutStatus.Skipped)
				return;

			if (contentRange.CurrentBoxStatus.Status == BoxLayoutStatus.Empty)
				return;

			if (box == null)
				return;

			XmlNode boxElement = null;
			// In most branches a non-empty LocalName replaces the default tag for the box type.
			string boxType = box.LocalName;
			if (box is TableBox)
			{
				boxElement = doc.CreateElement(string.IsNullOrEmpty(boxType) ? "table" : boxType);
				var cellspacing = GetStyle(doc, "cellspacing", box);
				if (cellspacing != null)
					boxElement.Attributes.Append(cellspacing);
				var cellpadding = GetStyle(doc, "cellpadding", box);
				if (cellpadding != null)
					boxElement.Attributes.Append(cellpadding);
				var width = doc.CreateAttribute("width");
				// The value already ends in "in", so the style string below reuses it as is.
				width.Value = string.Format(CultureInfo.InvariantCulture, "{0}in", box.Size.Width / 1440.0f);
				boxElement.Attributes.Append(width);

				var ss = box.ComputedStyle() != null ? box.ComputedStyle().CssText : string.Empty;
				var mso = doc.CreateAttribute("style");
				// Without a computed style, cellspacing and cellpadding are null, and 0 is
				// written for them.
				mso.Value = string.Format(CultureInfo.InvariantCulture, "{0};mso-cellspacing:{1}in;mso-cellpadding:{2}in;width:{3};mso-padding-alt:0in 0in 0in 0in;", ss, cellspacing?.Value ?? "0", cellpadding?.Value ?? "0", width.Value);
				boxElement.Attributes.Append(mso);
				WriteChildren((TableBox)box, doc, boxElement, contentRange, ftArea);
			}
			else if (box is InlineContainerBox)
			{
				boxElement = doc.CreateElement(string.IsNullOrEmpty(boxType) ? "tbody" : boxType);
				WriteChildren((InlineContainerBox)box, doc, boxElement, contentRange, ftArea);
			}
			else if (box is TableBox2)
			{
				boxElement = doc.CreateElement(string.IsNullOrEmpty(boxType) ? "caption" : boxType);
				WriteChildren((TableBox2)box, doc, boxElement, contentRange, ftArea);
			}
			else if (box is TableCellBox)
			{
				boxElement = doc.CreateElement(string.IsNullOrEmpty(boxType) ? "td" : boxType);
				TableCellBox tableCell = (TableCellBox)box;
				// Spans are written only when they are above 1.
				if (tableCell.RowSpan > 1)
				{
					XmlAttribute rowSpanAttr = doc.CreateAttribute("rowspan");
					rowSpanAttr.Value = tableCell.RowSpan.ToString();
					boxElement.Attributes.Append(rowSpanAttr);
				}
				if (tableCell.ColSpan > 1)
				{
					XmlAttribute colSpanAttr = doc.CreateAttribute("colspan");
					colSpanAttr.Value = tableCell.ColSpan.ToString();
					boxElement.Attributes.Append(colSpanAttr);
				}
				XmlAttribute mso = doc.CreateAttribute("style");
				mso.Value = GetTableCellStyle(tableCell);
				boxElement.Attributes.Append(mso);
				WriteChildren(tableCell, doc, boxElement, contentRange, ftArea);
			}
			else if (box is BlockBox2)
			{
				boxElement = doc.CreateElement(string.IsNullOrEmpty(boxType) ? "tr" : boxType);
				WriteChildren((BlockBox2)box, doc, boxElement, contentRange, ftArea);
			}
			else if (box is LinkBox)
			{
				if (string.IsNullOrEmpty(boxType))
				{
					boxElement = doc.CreateElement("a");
				}
				else
				{
					boxElement = doc.CreateElement(boxType);
				}

				if (!string.IsNullOrEmpty(((LinkBox)box).Href))
				{
					var targetAttr = doc.CreateAttribute("href");
					targetAttr.Value = ((LinkBox)box).Href;
					boxElement.Attributes.Append(targetAttr);
				}
				WriteChildren((LinkBox)box, doc, boxElement, contentRange, ftArea);
			}
			else if (box is ImageBox)
			{
				if (string.IsNullOrEmpty(boxType))
				{
					boxElement = doc.CreateElement("img");
				}
				else
				{
					boxElement = doc.CreateElement(boxType);
				}

				// No children are written for an image; only src is set, and only when a name
				// exists.
				if (!string.IsNullOrEmpty(((ImageBox)box).ImageSourceName))
				{
					var sourceAttr = doc.CreateAttribute("src");
					sourceAttr.Value = ((ImageBox)box).ImageSourceName;
					boxElement.Attributes.Append(sourceAttr);
				}
			}
			else if (box is ListItemBox)
			{
				if (string.IsNullOrEmpty(boxType))
				{
					boxElement = doc.CreateElement("li");
				}
				else
				{
					boxElement = doc.CreateElement(boxType);
				}
				WriteChildren((ListItemBox)box, doc, boxElement, contentRange, ftArea);
			}
			else if (box is LineBreakBox)
			{
				if (string.IsNullOrEmpty(boxType))
				{
					boxElement = doc.CreateElement("br");
				}
				else
				{
					boxElement = doc.CreateElement(boxType);
				}
			}
			else if (box is TextBox2)
			{
				// Always becomes a span, whatever the LocalName is.
				boxElement = doc.CreateElement("span");

				string boxText = (box as TextBox2).Text;
				// A box that does not allow splitting is what Rtl treats as right-to-left, and its
				// text passes through Helper.MirrorUnicodeString.
				if (!box.AllowsSplit) { boxText = Helper.MirrorUnicodeString(boxText); }

				XmlText text = doc.CreateTextNode(boxText);
				WriteTextBoxFontInfo(box, (XmlElement)boxElement);
				boxElement.AppendChild(text);
			}
			else if (box is EntityReferenceBox)
			{
				// This is an entity reference node, not an element, so the StyledElement step
				// below never applies to it.
				boxElement = doc.CreateEntityReference(((EntityReferenceBox)box).EntityName);
			}
			else if (box is LayoutBox2)
			{
				// A box holding a TextContentRange becomes a bare text node with no tag.
				if (box.Content is TextContentRange)
				{
					boxElement = doc.CreateTextNode(((TextContentRange)box.Content).Text);
				}
				else if (string.Compare("body", boxType, true, CultureInfo.InvariantCulture) == 0)
				{
					// Position is the area offset plus the box location, converted to inches,
					// minus the report margin. For example, area Left 1440 plus X 720 with a 1in
					// margin gives margin-left 0.5in.
					boxElement = doc.CreateElement("v", "rect", WHtmlChunkWriter.VmlNamespace);
					IReport report = ftArea.GetReport();
					float l = (ftArea.Left + box.Location.X) / 1440f - report.LeftMargin.ToInches();
					float t = (ftArea.Top + box.Location.Y) / 1440f - report.TopMargin.ToInches();
					float w = box.Size.Width / 1440f;
					float h = box.Size.Height / 1440f;
					// A fresh GUID ties the rect's id to the inner div's shape attribute. Children
					// go into that div, not into the rect.
					Guid backgroundId = Guid.NewGuid();
					string style = string.Format(CultureInfo.InvariantCulture, "position:absolute;mso-element-anchor-horizontal:margin;mso-element-anchor-vertical:margin;margin-left:{0}in;margin-top:{1}in;width:{2}in;height:{3}in", l, t, w, h);
					((XmlElement)boxElement).SetAttribute("style", style);
					((XmlElement)boxElement).SetAttribute("filled", "f");
					((XmlElement)boxElement).SetAttribute("stroked", "f");
					((XmlElement)boxElement).SetAttribute("id", backgroundId.ToString());
					XmlElement shape = doc.CreateElement("div");
					shape.SetAttribute("shape", backgroundId.ToString());
					shape.SetAttribute("class", "shape");
					boxElement.AppendChild(shape);
					WriteChildren((LayoutBox2)box, doc, shape, contentRange, ftArea);
				}
				else if (string.IsNullOrEmpty(boxType))
				{
					// An unnamed box that has children is flattened: its children go straight into
					// the parent, and boxElement stays null so nothing more is appended here.
					if (box.HasChildren)
					{
						boxElement = null;
						WriteChildren((LayoutBox2)box, doc, parentElement, contentRange, ftArea);
					}
					else
					{
						boxElement = doc.CreateElement("p");
					}
				}
				else
				{
					// An h1 is flattened the same way, compared without regard to case. The early
					// return also skips the CRLF that is normally added after a node.
					if (string.Compare(boxType, "h1", true, CultureInfo.InvariantCulture) == 0)
					{
						WriteChildren((LayoutBox2)box, doc, parentElement, contentRange, ftArea);
						return;
					}
					boxElement = doc.CreateElement(boxType);
					var s = GetWHTMLStyle(box);
					if (!string.IsNullOrEmpty(s))
					{
						((XmlElement)boxElement).SetAttribute("style", s);
					}
					WriteChildren((LayoutBox2)box, doc, boxElement, contentRange, ftArea);
				}
			}
			else
			{
				return;
			}

			// Only a StyledElement gets its own CssText written. When that text is non-empty, it
			// replaces any style attribute set above.
			if (boxElement is StyledElement)
			{
				WriteStyleInfo((StyledElement)boxElement);
			}

			if (boxElement != null)
			{
				parentElement.AppendChild(boxElement);

				//fix wordwrapping within <pre></pre>
				if (parentElement.Name != "pre")
				{
					parentElement.AppendChild(doc.CreateSignificantWhitespace("\r\n"));
				}
			}
		}

		static void WriteChildren(BoxContainer container, XmlDocument doc, XmlNode collectionElement,
			FormattedTextRange contentRange, ILayoutArea ftArea)
		{
			// The container's own status node is kept here so it can be restored after each child
			// container's node has been swapped in.
			BoxLayoutNode sp = contentRange.CurrentBoxStatus;
			int childIndex = 0;

			for (int i = 0; i < container.SortedChildren.Count; i++)
			{
				BoxContainer childContainer = container.SortedChildren[i] as BoxContainer;
				// Child containers that have their own children use up the status node's children
				// in order. childIndex counts only these containers, so the Nth such container
				// gets status child N.
				if (childContainer != null && childContainer.SortedChildren.Count > 0
					&& sp.HasChildren && sp.Children.Count > childIndex)
				{
					contentRange.CurrentBoxStatus = sp.Children[childIndex];
					WriteBox(container.SortedChildren[i], doc, (XmlElement)collectionElement, contentRange, ftArea);
					childIndex++;
					contentRange.CurrentBoxStatus = sp;
					continue;
				}

				// Other children are filtered by position. For example, StartPosition 2 and
				// EndPosition 4 keep children 2 to 4, and status All lifts the upper limit.
				LayoutBox child = container.SortedChildren[i];
				if (i < sp.StartPosition || (i > sp.EndPosition && sp.Status != BoxLayoutStatus.All))
					continue;

				// Only line boxes produce output. Their inline boxes are written with the
				// container's status node, not a child's.
				LineBox lineBox = child as LineBox;
				if (lineBox == null)
					continue;

				IEnumerable<LayoutBox> boxes = lineBox.Boxes.Cast<LayoutBox>();
				if (Rtl(lineBox))
				{
					// Rightmost box first, so a right-to-left line is written in reading order.
					boxes = boxes.OrderByDescending(x => x.Location.X);
				}
				foreach (LayoutBox box in boxes)
				{
					WriteBox(box, doc, (XmlElement)collectionElement, contentRange, ftArea);
				}
			}
		}

		/// <summary>
		/// A line counts as right-to-left when any of its boxes does not allow splitting. An empty
		/// line returns false.
		/// </summary>
		static bool Rtl(LineBox lb) => lb.Boxes.Cast<LayoutBox>().Any(x => !(x.AllowsSplit));
		
		private static void WriteStyleInfo(StyledElement boxElement)
		{
			CssStyle s = boxElement.Style;
			
			if (s != null)
			{
				string ss = s.CssText;
				if (!string.IsNullOrEmpty(ss))
				{
					boxElement.SetAttribute("style", ss);
				}
			}
		}

		/// <summary>
		/// Splits CssText on ';' and adds the mso- prefix to listed properties. For example,
		/// "color:red;margin-left:1in" becomes "color:red;mso-margin-left:1in;".
		/// </summary>
		static string GetWHTMLStyle(LayoutBox box)
		{
			string wHTMLStyle = string.Empty;
			CssStyle s = box.ComputedStyle();
			if (s != null)
			{
				string styleString = s.CssText;
				if (string.IsNullOrEmpty(styleString))
					return wHTMLStyle;
				string[] styles = styleString.Split(';');
				for (int j = 0; j < styles.Length; j++)
				{
					string style = styles[j];
					if (attributesToExclude.IndexOf(style.Split(':')[0]) < 0)
					{
						wHTMLStyle += style + ";";
					}
					else
					{
						wHTMLStyle += "mso-" + style + ";";
					}
				}
			}
			return wHTMLStyle;
		}

		/// <summary>
		/// Builds one "name:value;" pair for each non-empty property. For example, red color with
		/// bold weight gives "color:red;font-weight:bold;". No attribute is set when no property
		/// has a value.
		/// </summary>
		static void WriteTextBoxFontInfo(LayoutBox box, XmlElement boxElement)
		{
			CssStyle s = box.ComputedStyle();
			if (s == null)
				return;

			string style = string.Empty;
			string[] fontParams = WHtmlChunkWriter.FontProperties.Split(',');
			for (int i = 0; i < fontParams.Length; i++)
			{
				string paramName = fontParams[i];
				string value = s.GetPropertyValue(paramName);
				if (!string.IsNullOrEmpty(value))
				{
					style += string.Format("{0}:{1};", paramName, value);
				}
			}
			
			if (!string.IsNullOrEmpty(style))
			{
				boxElement.SetAttribute("style", style);
			}
		}
	}
}
