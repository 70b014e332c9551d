/*
 * Turns a BandedList into a CustomReportItem of type "BandedList" whose InnerXml holds a
 * BandedListConfig XML fragment describing its bands and groups. BandedListToCustomReportItem
 * copies position, size, style and custom data, then calls GetXml, which runs WriteXml through an
 * indented writer over an invariant-culture string. WriteXml emits the list's header, footer,
 * groups and details in that order, handing each band to WriteHeader, WriteFooter or WriteDetail,
 * which share WriteCommonProperties and small per-flag writers. Most flags are written only in one
 * state, so an element missing from the output means the flag held the other value.
 */
using System;
using System.Xml;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    internal static class BandedListXmlSerializer
    {
        /// <summary>
        /// bandedList.CustomData must be non-null, because its DataSetName is read while copying.
        /// </summary>
        internal static CustomReportItem BandedListToCustomReportItem(BandedList bandedList)
        {
            var bl = new CustomReportItem();
            bl.Name = bandedList.Name;
            bl.Top = bandedList.Top;
            bl.Left = bandedList.Left;
            bl.Height = bandedList.Height;
            bl.Width = bandedList.Width;
            bl.Style = bandedList.Style;
            bl.CustomData = bandedList.CustomData;
            bl.CustomData.DataSetName = bandedList.CustomData.DataSetName;
            // The band layout is carried as serialized XML text in InnerXml, not as properties of
            // the wrapper item.
            bl.InnerXml = GetXml(bandedList);
            bl.Type = "BandedList";
            return bl;
        }

        /// <summary>
        /// Writes into a StringWriter using the invariant culture with one tab per indent level;
        /// Flush and Close come before ToString so buffered output reaches the string.
        /// </summary>
        internal static string GetXml(BandedList bandedList)
        {
            var stringWriter = new System.IO.StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter)
            {
                Indentation = 1,
                IndentChar = '\t',
                Formatting = Formatting.Indented
            };
            WriteXml(xmlWriter, bandedList);
            xmlWriter.Flush();
            xmlWriter.Close();
            return stringWriter.ToString();
        }
        private static void WriteXml(XmlTextWriter writer, BandedList bandedList)
        {

            // Nested WriteStartElement calls pass no namespace, so every child element falls under
            // this default namespace.
            writer.WriteStartElement("BandedListConfig", "http://schemas.reportvendor.example/reporting/2005/02/reportdefinition/");
            // Null, empty or whitespace-only names count as absent, so no OverflowName element is
            // written.
            if (!string.IsNullOrWhiteSpace(bandedList.OverflowName))
            {
                writer.WriteElementString("OverflowName", bandedList.OverflowName);
            }
            // Header and Footer are optional; a null band emits nothing rather than an empty
            // element.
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
            // Groups is always written, as an empty element when the list has no groups.
            writer.WriteStartElement("Groups");
            foreach (var group in bandedList.Groups)
            {
                // A null entry ends the loop, so any groups after it are not written.
                if (group == null)
                    break;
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
        /// For a group, only the Name attribute and the optional header and footer bands are
        /// written.
        /// </summary>
        private static void WriteGroupXml(XmlWriter writer, BandedListGroup group)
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
        /// Writes the settings shared by all three band kinds. Example: a band with a defined,
        /// valid height, CanGrow true, CanShrink false and not hidden yields only a Height element,
        /// because CanGrow is written only when false and CanShrink and Hidden only when true.
        /// </summary>
        private static void WriteCommonProperties(XmlWriter writer, Band band)
        {
            if (!band.Height.IsUndefined)
            {
                if (band.Height.IsValid)
                {
                    writer.WriteElementString("Height", band.Height.ToString());
                }
            }
            if (!band.CanGrow)
            {
                writer.WriteElementString("CanGrow", band.CanGrow.ToString());
            }
            if (band.CanShrink)
            {
                writer.WriteElementString("CanShrink", band.CanShrink.ToString());
            }
            // Hidden is tested through its string form, so only a value that prints as "True"
            // produces the Visibility element.
            if (band.Visibility.Hidden.ToString().Equals("True"))
            {
                writer.WriteStartElement("Visibility");
                writer.WriteElementString("Hidden", band.Visibility.Hidden.ToString());
                writer.WriteEndElement();
            }
            // Only each contained item's Name is recorded as a ReportItemReference; the item's own
            // properties are not part of this fragment.
            if (band.ReportItems != null && band.ReportItems.Count > 0)
            {
                writer.WriteStartElement("ReportItems");
                foreach (var item in band.ReportItems)
                {
                    writer.WriteStartElement("ReportItemReference");
                    writer.WriteAttributeString("Name", item.Name);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The call order fixes the order of child elements inside HeaderBand.
        /// </summary>
        private static void WriteHeader(XmlWriter writer, Band header)
        {
            WriteCommonProperties(writer, header);
            WriteKeepTogether(writer, header);
            WriteRepeatStyle(writer, header);
            WriteNewPage(writer, header);
            WriteRepeatOnNewPage(writer, header);
        }

        /// <summary>
        /// Footers add PrintAtBottom after the page-break elements and before RepeatOnNewPage.
        /// </summary>
        private static void WriteFooter(XmlWriter writer, Band footer)
        {
            WriteCommonProperties(writer, footer);
            WriteKeepTogether(writer, footer);
            WriteNewPage(writer, footer);
            WritePrintAtBottom(writer, footer);
            WriteRepeatOnNewPage(writer, footer);
        }

        /// <summary>
        /// Details get the common properties, KeepTogether and page-break elements, in that order.
        /// </summary>
        private static void WriteDetail(XmlWriter writer, Band detail)
        {
            WriteCommonProperties(writer, detail);
            WriteKeepTogether(writer, detail);
            WriteRepeatToFill(writer, detail);
            WriteNewPage(writer, detail);
        }

        /// <summary>
        /// Each page-break flag is written only when true, so the element text is always "True".
        /// </summary>
        private static void WriteNewPage(XmlWriter writer, Band band)
        {
            if (band.PageBreakAtStart)
            {
                writer.WriteElementString("PageBreakAtStart", band.PageBreakAtStart.ToString());
            }
            if (band.PageBreakAtEnd)
            {
                writer.WriteElementString("PageBreakAtEnd", band.PageBreakAtEnd.ToString());
            }
        }

        /// <summary>
        /// KeepTogether is written only when false, so the output holds "False" or nothing.
        /// </summary>
        private static void WriteKeepTogether(XmlWriter writer, Band band)
        {
            if (!band. KeepTogether)
            {
                writer.WriteElementString("KeepTogether", band.KeepTogether.ToString());
            }
        }

        private static void WriteRepeatStyle(XmlWriter writer, Band band)
        {
            WriteRepeatOnNewPage(writer, band);
        }

        /// <summary>
        /// PrintAtBottom appears only when true.
        /// </summary>
        private static void WritePrintAtBottom(XmlWriter writer, Band band)
        {
            if (band.PrintAtBottom)
            {
                writer.WriteElementString("PrintAtBottom", band.PrintAtBottom.ToString());
            }
        }

        private static void WriteRepeatToFill(XmlWriter writer, Band detail)
        {
        }

        /// <summary>
        /// Unlike the other flag writers this has no condition, so RepeatOnNewPage is written as
        /// "True" or "False" on every call.
        /// </summary>
        private static void WriteRepeatOnNewPage(XmlWriter writer, Band band)
        {
                writer.WriteElementString("RepeatOnNewPage", band.RepeatOnNewPage.ToString());
        }
    }
}
