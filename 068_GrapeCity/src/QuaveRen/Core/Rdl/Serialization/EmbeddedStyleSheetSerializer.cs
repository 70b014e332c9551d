/*
 * Reads and writes an embedded style sheet whose name is an attribute and whose content is the
 * text of a single Data child element.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class EmbeddedStyleSheetSerializer : ElementSerializer<EmbeddedStyleSheet>
	{
		public EmbeddedStyleSheetSerializer(SerializationContext manager)
			:
			base(manager, "EmbeddedStyleSheet")
		{
		}
		protected override void ReadElement(XmlElementReader reader, EmbeddedStyleSheet element)
		{
			this.wvk(reader, element, (EmbeddedStyleSheet s, XmlElementReader r, ElementSerializer<EmbeddedStyleSheet> a) =>
			{
				// Any child other than Data is reported as not handled by returning false.
				if (r.LocalName != "Data") return false;
				s.Data = r.ReadString();
				return true;

			}, (s, r) => s.Name = r.GetAttribute("Name"));
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, EmbeddedStyleSheet embeddedStyleSheet)
		{
			// The Name attribute is written inside the callback, ahead of the Data child.
			wvp(writer, "EmbeddedStyleSheet", embeddedStyleSheet, (XmlWriter w, EmbeddedStyleSheet sheet, ElementSerializer<EmbeddedStyleSheet> surr) =>
			{
				w.WriteAttributeString("Name", sheet.Name);
				wwc(w, "Data", sheet.Data, wvw);
			});
		}
	}
}
