/*
 * Serializes a laid-out box tree into an XHTML string and, when a file name is given, also saves
 * it to that file. GenerateXhtml builds an XmlDocument with an empty html root, then calls
 * WriteStyles and then WriteBox, so any style element comes before the content. WriteBox maps each
 * box type to an element, text node or entity reference and recurses through WriteChildren.
 * WriteChildren joins runs of adjacent text boxes into one text node and calls WriteBox for every
 * other child.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets;
using StyleSheet = GrapeCity.QuaveRen.ReportsCore.FormattedText.SharpVectors.Dom.StyleSheets.StyleSheet;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
	/// <summary>
	/// The XhtmlWriter writes a box hierarchy to a Xhtml File.
	/// </summary>
	internal sealed class XhtmlWriter
	{
		/// <summary>
		/// Initializes a new instance of the XhtmlWriter class.
		/// </summary>
		private XhtmlWriter()
		{
		}

		/// <summary>
		/// Starts from the item's ContainingBlock as the root box. It returns the serialized markup
		/// even when nothing is saved.
		/// </summary>
		internal static string GenerateXhtml(FormattedTextReportItem formattedText, string filename)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><html></html>");
			WriteStyles(formattedText, doc, doc.DocumentElement);
			WriteBox(formattedText.ContainingBlock, doc, doc.DocumentElement);
			// A null or empty file name skips saving.
			if (!string.IsNullOrEmpty(filename))
				doc.Save(filename);
			return doc.OuterXml;
		}

		/// <summary>
		/// Writes the style sheet information of the box to an XmlElement.
		/// </summary>
		/// <param name="doc">The document to write to.</param>
		/// <param name="parentElement">The parent XmlElement.</param>
		private static void WriteStyles(FormattedTextReportItem formattedText, XmlDocument doc, XmlElement parentElement)
		{
			var styleElement = doc.CreateElement("style");

			XmlAttribute typeAttr = doc.CreateAttribute("type");
			typeAttr.Value = "text/css";
			styleElement.Attributes.Append(typeAttr);

			// The style sheets come from the document that owns the root content's element. Styles
			// are read only when that document is a CssXmlDocument.
			if (formattedText.ContainingBlock.Content != null && formattedText.ContainingBlock.Content.Element != null)
			{
				if (formattedText.ContainingBlock.Content.Element.OwnerDocument is CssXmlDocument content)
				{
					// The sheet list length is a ulong, so the index is a ulong as well.
					for (ulong i = 0; i < ((StyleSheetList)content.StyleSheets).Length; i++)
					{
						StyleSheet styleSheet = ((StyleSheetList)content.StyleSheets)[i] as StyleSheet;
						if (!string.IsNullOrEmpty(styleSheet.SheetContent))
							styleElement.InnerText += styleSheet.SheetContent;
					}
				}
			}

			// When no sheet has text, no empty style element is added.
			if (!string.IsNullOrEmpty(styleElement.InnerText))
				parentElement.AppendChild(styleElement);
		}

		/// <summary>
		/// Writes a Box and all its children to an XmlElement.
		/// </summary>
		/// <param name="box">The box to write.</param>
		/// <param name="doc">The document to append to.</param>
		/// <param name="parentElement">The parent XmlElement.</param>
		private static void WriteBox(Box box, XmlDocument doc, XmlElement parentElement)
		{
			// Each branch below uses the box's LocalName as the tag when one is set, and the
			// type's default HTML tag otherwise. The if-chain tests types in order, so a box that
			// matches several types takes the first branch that matches.
			XmlNode boxElement;
			string localName = box.LocalName;

			if (box is TableBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("table");
				else
					boxElement = doc.CreateElement(localName);
				WriteChildren(((TableBox)box).Children, doc, boxElement);
			}
			else if (box is TableCaptionBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("caption");
				else
					boxElement = doc.CreateElement(localName);
				WriteChildren(((TableCaptionBox)box).Children, doc, boxElement);
			}
			else if (box is TableCellBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("td");
				else
					boxElement = doc.CreateElement(localName);

				// A span attribute is written only above 1. A cell spanning one row or column gets
				// no rowspan or colspan.
				if (((TableCellBox)box).RowSpan > 1)
				{
					XmlAttribute attr = doc.CreateAttribute("rowspan");
					attr.Value = ((TableCellBox)box).RowSpan.ToString();
					boxElement.Attributes.Append(attr);
				}

				if (((TableCellBox)box).ColSpan > 1)
				{
					XmlAttribute attr = doc.CreateAttribute("colspan");
					attr.Value = ((TableCellBox)box).ColSpan.ToString();
					boxElement.Attributes.Append(attr);
				}
				WriteChildren(((TableCellBox)box).Children, doc, boxElement);
			}
			else if (box is TableRowBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("tr");
				else
					boxElement = doc.CreateElement(localName);

				WriteChildren(((TableRowBox)box).Children, doc, boxElement);
			}
			else if (box is HyperLinkBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("a");
				else
					boxElement = doc.CreateElement(localName);
				if (!string.IsNullOrEmpty(((HyperLinkBox)box).Href))
				{
					XmlAttribute attr = doc.CreateAttribute("href");
					attr.Value = ((HyperLinkBox)box).Href;
					boxElement.Attributes.Append(attr);
				}
				WriteChildren(((HyperLinkBox)box).Children, doc, boxElement);
			}
			else if (box is ImageBox)
			{
				// Image boxes have no children written, only an optional src attribute.
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("img");
				else
					boxElement = doc.CreateElement(localName);

				if (!string.IsNullOrEmpty(((ImageBox)box).Src))
				{
					XmlAttribute attr = doc.CreateAttribute("src");
					attr.Value = ((ImageBox)box).Src;
					boxElement.Attributes.Append(attr);
				}
			}
			else if (box is ListItemBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("li");
				else
					boxElement = doc.CreateElement(localName);
				WriteChildren(((ListItemBox)box).Children, doc, boxElement);
			}
			else if (box is BreakBox)
			{
				if (string.IsNullOrEmpty(localName))
					boxElement = doc.CreateElement("br");
				else
					boxElement = doc.CreateElement(localName);
			}
			else if (box is EntityBox)
			{
				// The entity name comes from the box and is written as an entity reference rather
				// than as text.
				boxElement = doc.CreateEntityReference(((EntityBox)box).Entity);
			}
			else if (box is ContainingBlock)
			{
				// A containing block whose content is a text range becomes a bare text node with
				// no element, and no children are written for it.
				if (box.Content is TextContentRange)
					boxElement = doc.CreateTextNode(((TextContentRange)box.Content).Text);
				else
				{
					if (string.IsNullOrEmpty(localName))
						boxElement = doc.CreateElement("p");
					else
						boxElement = doc.CreateElement(localName);
					WriteChildren(((ContainingBlock)box).Children, doc, boxElement);
				}
			}
			else
				return;

			if (boxElement is CssXmlElement)
				WriteStyleInfo(box, (CssXmlElement)boxElement);
			if (boxElement != null)
			{
				// Class and id attributes are added after the type-specific attributes, and the
				// node is attached to its parent only after that.
				if (!string.IsNullOrEmpty(box.Class))
				{
					XmlAttribute attr = doc.CreateAttribute("class");
					attr.Value = box.Class;
					boxElement.Attributes.Append(attr);
				}
				if (!string.IsNullOrEmpty(box.Id))
				{
					XmlAttribute attr = doc.CreateAttribute("id");
					attr.Value = box.Id;
					boxElement.Attributes.Append(attr);
				}

				parentElement.AppendChild(boxElement);
			}
		}

		/// <summary>
		/// Writes a BoxCollection and all their children to an XmlElement.
		/// </summary>
		/// <param name="children">The children to write.</param>
		/// <param name="doc">The document to append to.</param>
		/// <param name="collectionElement">The parent XmlNode.</param>
		private static void WriteChildren(BoxCollection children, XmlDocument doc, XmlNode collectionElement)
		{
			// Holds text from adjacent text boxes until a non-text child or the end of the list.
			// For example, children "Hello", " world", a break box and then "!" give the text node
			// "Hello world", a br element and the text node "!".
			string previousTextToAppend = String.Empty;

			foreach (Box child in children)
			{
				if (child is TextBox)
					// Consecutive text chunks are merged into one to not write additional spaces afterwards.
					previousTextToAppend += ((TextBox)child).Text;
				else
				{
					// Pending text is flushed before the non-text child is written, which keeps
					// the text ahead of that child in document order.
					if (!string.IsNullOrEmpty(previousTextToAppend))
					{
						XmlText textElement = doc.CreateTextNode(previousTextToAppend);
						collectionElement.AppendChild(textElement);
						previousTextToAppend = String.Empty;
					}

					// WriteBox needs an XmlElement parent, so non-text children of any other node
					// type are not written.
					if (collectionElement is XmlElement)
						WriteBox(child, doc, (XmlElement)collectionElement);
				}
			}

			// Text left at the end of the list is flushed here, because the loop only flushes when
			// a non-text child follows.
			if (!string.IsNullOrEmpty(previousTextToAppend))
			{
				XmlText textElement = doc.CreateTextNode(previousTextToAppend);
				collectionElement.AppendChild(textElement);
				previousTextToAppend = String.Empty;
			}
		}

		/// <summary>
		/// Converts the style information of a box to CSS.
		/// </summary>
		/// <param name="box">The box to write.</param>
		/// <param name="boxElement">The CssXmlElement to append the style info to.</param>
		private static void WriteStyleInfo(Box box, CssXmlElement boxElement)
		{
			// The element's style declaration is copied as CSS text into its style attribute.
			// Nothing is written when the declaration is null or its text is empty.
			ICssStyleDeclaration style = boxElement.Style;
			if (style != null)
			{
				string cssText = style.CssText;
				if (!string.IsNullOrEmpty(cssText))
				{
					boxElement.SetAttribute("style", cssText);
				}
			}
		}
	}
}
