using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support the serialization and deserialization
	/// of objects of type <see cref="PageHeaderFooter"/>.
	/// </summary>
	internal sealed class PageHeaderFooterSerializer : ReportElementSerializer<PageHeaderFooter>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PageHeaderFooterSerializer"/> class.
		/// </summary>
		/// <param name="manager">
		/// The <see cref="SerializationContext"/> object that manages serialization and
		/// deserialization.
		/// </param>
		public PageHeaderFooterSerializer(SerializationContext manager)
			: base(manager, "PageHeaderFooter")
		{
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="PageHeaderFooter"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="element">
		/// An instance of <see cref="PageHeaderFooter"/>
		/// to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, PageHeaderFooter element)
		{
			ReadAttributesAndChildren(reader, element, (pageHeaderFooter, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "Style":
						pageHeaderFooter.Style = surr.ReadSurrogate<Style>(r);
						break;

					case "ReportItems":
						// The items read here are appended to the existing collection instead of
						// replacing it. If "ReportItems" appears twice, both sets are kept.
						pageHeaderFooter.ReportItems.AddRange(surr.ReadSurrogateNamed<ICollection<ReportItem>>("ReportItems", r));
						break;

					case "Height":
						pageHeaderFooter.Height = ReadLength(r, 0, 160);
						break;

					case "PrintOnFirstPage":
						pageHeaderFooter.PrintOnFirstPage = RdlReaderExtensions.Read(r, pageHeaderFooter.PrintOnFirstPage);
						break;

					case "PrintOnLastPage":
						pageHeaderFooter.PrintOnLastPage = RdlReaderExtensions.Read(r, pageHeaderFooter.PrintOnLastPage);
						break;

					default:
						return false;
				}

				return true;
			});
		}

		/// <summary>
		/// Serializes an object of type <see cref="PageHeaderFooter"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to output the RDL file.
		/// </param>
		/// <param name="pageHeaderFooter">
		/// The page header or footer to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, PageHeaderFooter pageHeaderFooter)
		{
			string headerFooterType = string.Empty;
			// The caller is expected to push the element name, header or footer, onto the context
			// stack before writing. It is popped here, so each push matches exactly one write.
			var info = Manager2.Context.Count > 0 ? Manager2.Context.Peek() as string : null;
			if (info != null)
			{
				// Pop is called only after Peek has shown a string on top, so a non-string entry
				// is never taken off the stack.
				headerFooterType = Manager2.Context.Pop().ToString();
			}
			else
			{
				// If no name is found, the element is written under the generic name. A reader
				// that expects a header or footer element will not recognise it.
				Manager2.RegisterWarning("PageHeaderFooterSurrogate: Unable to detect if the element is a page header or footer.", Array.Empty<object>());
				headerFooterType = ElementName;
			}

			writer.WriteStartElement(headerFooterType);

			// Height is always written, even when it is undefined.
			writer.WriteElementString("Height", (string)pageHeaderFooter.Height);
			// These values are written only when they differ from the defaults in the context, so
			// layouts that keep the defaults stay small.
			WriteValue(writer, "PrintOnFirstPage", pageHeaderFooter.PrintOnFirstPage, NotDefaultPredicate(Manager2.Defaults.PrintOnFirstPageDefault));
			WriteValue(writer, "PrintOnLastPage", pageHeaderFooter.PrintOnLastPage, NotDefaultPredicate(Manager2.Defaults.PrintOnLastPageDefault));

			WriteSurrogateNamed(pageHeaderFooter.ReportItems, "ReportItems", writer);
			WriteSurrogateNamed(pageHeaderFooter.Style, "Style", writer);

			writer.WriteEndElement();
		}
	}
}
