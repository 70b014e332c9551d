/*
 * Turns a banded list into a custom report item whose inner XML describes its bands and groups.
 * BandedListToCustomReportItem copies the list's name, position, size, style and custom data, and
 * gets the XML from GetXml, which runs WriteXml on a tab-indented writer. WriteXml emits the list
 * header and footer, each group in order through WriteGroupXml, and then the details band. Each
 * band goes through a header, footer or detail writer that shares WriteCommonProperties and adds
 * band-specific flags. Most flags are written for only one of their two values, so the other value
 * is expressed by leaving the element out.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Serializer.Internal;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal static class BandedListConverter
	{
		/// <summary>
		/// The result is typed "BandedList" and holds the same CustomData object as the source, not
		/// a copy. CustomData must not be null, because its DataSetName is read after the item is
		/// built.
		/// </summary>
		internal static CustomReportItem BandedListToCustomReportItem(BandedList bandedList)
		{
			var customReportItem = new CustomReportItem
			{
				Name = bandedList.Name,
				Top = bandedList.Top,
				Left = bandedList.Left,
				Height = bandedList.Height,
				Width = bandedList.Width,
				Style = bandedList.Style,
				CustomData = bandedList.CustomData,
				InnerXml = GetXml(bandedList),
				Type = "BandedList",
			};

			customReportItem.CustomData.DataSetName = bandedList.CustomData.DataSetName;

			return customReportItem;
		}

		internal static string GetXml(BandedList bandedList)
		{
			// Formats with invariant culture and one tab per nesting level. The writer is flushed
			// and closed before the text is read, so nothing is left in its buffer.
			var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
			var writer = new XmlTextWriter(stringWriter)
			{
				Indentation = 1,
				IndentChar = '\t',
				Formatting = Formatting.Indented
			};
			WriteXml(writer, bandedList);
			writer.Flush();
			writer.Close();

			return stringWriter.ToString();
		}

		/// <summary>
		/// Child order is fixed: OverflowName, HeaderBand, FooterBand, Groups, Details.
		/// OverflowName is skipped when null or whitespace, and each band element appears only when
		/// that band is set. The Groups element is always written, and it is empty when there are
		/// no groups.
		/// </summary>
		private static void WriteXml(XmlTextWriter writer, BandedList bandedList)
		{
			writer.WriteStartElement("BandedListConfig", "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/");

			if (!string.IsNullOrWhiteSpace(bandedList.OverflowName))
				writer.WriteElementString("OverflowName", bandedList.OverflowName);

			if (bandedList.Header != null)
			{
				writer.WriteStartElement("HeaderBand");
				WriteHeader(writer, bandedList.Header);
				writer.WriteEndElement();
			}

			if (bandedList.Footer != null)
			{
				writer.WriteStartElement("FooterBand");
				WriteFooter(writer, bandedList.Footer);
				writer.WriteEndElement();
			}

			writer.WriteStartElement("Groups");
			foreach (BandedGroup group in bandedList.Groups)
			{
				// A null entry ends the loop, so no group after it is written.
				if (group == null) break;

				WriteGroupXml(writer, group);
			}
			writer.WriteEndElement();

			if (bandedList.Details != null)
			{
				writer.WriteStartElement("Details");
				WriteDetail(writer, bandedList.Details);
				writer.WriteEndElement();
			}


			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a Group element with a Name attribute, then its optional header and footer bands,
		/// using the same band writers as the list-level bands.
		/// </summary>
		private static void WriteGroupXml(XmlWriter writer, BandedGroup group)
		{
			writer.WriteStartElement("Group");
			writer.WriteAttributeString("Name", group.Name);

			if (group.Header != null)
			{
				writer.WriteStartElement("HeaderBand");
				WriteHeader(writer, group.Header);
				writer.WriteEndElement();
			}

			if (group.Footer != null)
			{
				writer.WriteStartElement("FooterBand");
				WriteFooter(writer, group.Footer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Emits the settings that every kind of band shares. Height appears only when it is both
		/// defined and valid. CanGrow is written only when false and CanShrink only when true, each
		/// as "True" or "False" from bool.ToString.
		/// </summary>
		private static void WriteCommonProperties(XmlWriter writer, ReportBand band)
		{
			var height = band.Height;
			if (!height.IsUndefined)
			{
				if (height.IsValid)
				{
					writer.WriteElementString("Height", band.Height.ToString());
				}
			}

			if (!band.CanGrow)
				writer.WriteElementString("CanGrow", band.CanGrow.ToString());
			if (band.CanShrink)
				writer.WriteElementString("CanShrink", band.CanShrink.ToString());

			// Visibility is emitted only when the text of Hidden is "True", and it then holds just
			// that Hidden value.
			if (band.Visibility.Hidden.ToString().Equals("True"))
			{
				writer.WriteStartElement("Visibility");
				writer.WriteElementString("Hidden", band.Visibility.Hidden.ToString());
				writer.WriteEndElement();
			}

			// Report items are listed by name only, as ReportItemReference elements. A null or
			// empty collection produces no ReportItems element at all.
			if (band.ReportItems == null) return;
			if (band.ReportItems.Count <= 0) return;

			writer.WriteStartElement("ReportItems");
			foreach (ReportItem reportItem in band.ReportItems)
			{
					writer.WriteStartElement("ReportItemReference");
                    writer.WriteAttributeString("Name", reportItem.Name);
		        	writer.WriteEndElement();				
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Header bands get common properties, KeepTogether, the repeat style, page breaks and
		/// RepeatOnNewPage, in that order, and this call order is the element order in the output.
		/// </summary>
		private static void WriteHeader(XmlWriter writer, ReportBand header)
		{
			WriteCommonProperties(writer, header);
			WriteKeepTogether(writer, header);
			WriteRepeatStyle(writer, header);
			WriteNewPage(writer, header);
			WriteRepeatOnNewPage(writer, header);
		}

		/// <summary>
		/// Footer bands have no repeat-style step, and they add PrintAtBottom between the page
		/// breaks and RepeatOnNewPage.
		/// </summary>
		private static void WriteFooter(XmlWriter writer, ReportBand footer)
		{
			WriteCommonProperties(writer, footer);
			WriteKeepTogether(writer, footer);
			WriteNewPage(writer, footer);
			WritePrintAtBottom(writer, footer);
			WriteRepeatOnNewPage(writer, footer);
		}

		/// <summary>
		/// Detail bands get common properties, KeepTogether, the repeat-to-fill step and page
		/// breaks, with no RepeatOnNewPage.
		/// </summary>
		private static void WriteDetail(XmlWriter writer, ReportBand detail)
		{
			WriteCommonProperties(writer, detail);
			WriteKeepTogether(writer, detail);
			WriteRepeatToFill(writer, detail);
			WriteNewPage(writer, detail);
		}

		/// <summary>
		/// Each page-break flag is written only when it is true.
		/// </summary>
		private static void WriteNewPage(XmlWriter writer, ReportBand band)
		{
			if (band.PageBreakAtStart)
				writer.WriteElementString("PageBreakAtStart", band.PageBreakAtStart.ToString());
			if (band.PageBreakAtEnd)
				writer.WriteElementString("PageBreakAtEnd", band.PageBreakAtEnd.ToString());
		}

		/// <summary>
		/// KeepTogether is written only when false, so it appears only as "False".
		/// </summary>
		private static void WriteKeepTogether(XmlWriter writer, ReportBand band)
		{
			if (!band.KeepTogether)
				writer.WriteElementString("KeepTogether", band.KeepTogether.ToString());
		}

		/// <summary>
		/// Delegates entirely to WriteRepeatOnNewPage.
		/// </summary>
		private static void WriteRepeatStyle(XmlWriter writer, ReportBand band)
		{
			WriteRepeatOnNewPage(writer, band);
		}

		/// <summary>
		/// PrintAtBottom is written only when it is true.
		/// </summary>
		private static void WritePrintAtBottom(XmlWriter writer, ReportBand band)
		{
			if (band.PrintAtBottom)
				writer.WriteElementString("PrintAtBottom", band.PrintAtBottom.ToString());
		}

		private static void WriteRepeatToFill(XmlWriter writer, ReportBand detail)
		{
		}

		/// <summary>
		/// Unlike the other band flags, RepeatOnNewPage is always written, as "True" or "False".
		/// </summary>
		private static void WriteRepeatOnNewPage(XmlWriter writer, ReportBand band)
		{
			writer.WriteElementString("RepeatOnNewPage", band.RepeatOnNewPage.ToString());
		}
	}
}
