/*
 * Adds a repeat-on-new-page flag to a band. When the flag is set, it is written just before a
 * HeaderBand or FooterBand element that wraps the base Band's XML.
 */
using System.Xml;
using GrapeCity.QuaveRen.Serializer.Internal;

namespace GrapeCity.QuaveRen.Imports.Access.CustomControls
{
	internal class HeaderFooterBand : Band
	{
		public bool RepeatOnNewPage
		{
			get
			{
				return _repeatOnNewPage;
			}
			set
			{
				_repeatOnNewPage = value;
			}
		}
		internal void WriteXml(XmlWriter writer, BandType bandType)
		{
			if (this._repeatOnNewPage)
			{
				writer.WriteStartElement("RepeatOnNewPage");
				writer.WriteString(_repeatOnNewPage.ToString());
				writer.WriteEndElement();
			}
			writer.WriteStartElement((bandType == BandType.HeaderBand) ? "HeaderBand" : "FooterBand");
			base.WriteXml(writer);
			writer.WriteEndElement();
		}

		private bool _repeatOnNewPage;
	}
}
