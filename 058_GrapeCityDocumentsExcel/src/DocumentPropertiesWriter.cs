/*
 * Serializes the workbook's document metadata into up to three package parts: docProps/app.xml and
 * docProps/core.xml when BuiltInDocumentProperties holds anything, and docProps/custom.xml when
 * CustomDocumentProperties does. Each part is written by its own XmlWriter over a fresh entry
 * stream, in a fixed element order drawn from workbook properties. Optional text values are
 * skipped when null or empty and counts when zero or less, while DocSecurity and the boolean flags
 * are always written. PackageContentTypes checks the same counts to decide whether to list these
 * parts, so the two must stay in step.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
    internal static class DocumentPropertiesWriter
    {
        internal const string CorePropertiesPrefix = "cp";
        internal const string DublinCorePrefix = "dc";
        internal const string DublinCoreTermsPrefix = "dcterms";
        internal const string DublinCoreTypePrefix = "dcmitype";
        internal const string XsiPrefix = "xsi";
        /// <summary>
        /// Fallback fmtid attribute for a custom property whose own j value is null.
        /// </summary>
        internal const string DefaultFormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

        internal static void WriteDocumentProperties(IPackageArchive archive, WorkbookDocument workbook)
        {
            // app.xml and core.xml share this gate, so a workbook with only custom properties gets
            // neither part.
            if (workbook.BuiltInDocumentProperties.Count > 0)
            {
                IPackageEntry entry = archive.GetEntry("docProps/app.xml");
                var wsettings = new XmlWriterSettings();
                // The parameterless UTF8Encoding emits no byte order mark, so the part starts
                // directly with the XML declaration.
                wsettings.Encoding = new UTF8Encoding();
                using (var stream = entry.OpenStream())
                {
                    using (var writer = XmlWriter.Create(stream, wsettings))
                    {
                        // Passing true adds standalone="yes" to the XML declaration.
                        writer.WriteStartDocument(true);
                        writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");
                        // Declares the vt prefix on the root so the vector and variant elements
                        // below can use it without redeclaring it.
                        writer.WriteAttributeString("xmlns", "vt", null, "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");

                        // Each optional element is written only when its source has a value
                        // (strings non-null and non-empty, numbers greater than zero). Element
                        // names and the workbook properties feeding them are paired exactly as
                        // written here, e.g. Author goes to Template.
                        if (!string.IsNullOrEmpty(workbook.Author))
                            writer.WriteElementString("Template", workbook.Author);

                        if (workbook.Revision > 0)
                            writer.WriteElementString("TotalTime", workbook.Revision.ToString());

                        if (workbook.Pages > 0)
                            writer.WriteElementString("Pages", workbook.Pages.ToString());

                        if (workbook.Words > 0)
                            writer.WriteElementString("Words", workbook.Words.ToString());

                        if (workbook.Characters > 0)
                            writer.WriteElementString("Characters", workbook.Characters.ToString());

                        if (!string.IsNullOrEmpty(workbook.Company))
                            writer.WriteElementString("Application", workbook.Company);

                        // DocSecurity is always emitted, from workbook.Lines, even when that value
                        // is zero.
                        writer.WriteElementString("DocSecurity", workbook.Lines.ToString());

                        if (!string.IsNullOrEmpty(workbook.Format))
                            writer.WriteElementString("PresentationFormat", workbook.Format);

                        if (workbook.Bytes > 0)
                            writer.WriteElementString("Lines", workbook.Bytes.ToString());

                        if (workbook.Paragraphs > 0)
                            writer.WriteElementString("Paragraphs", workbook.Paragraphs.ToString());

                        if (workbook.HiddenSlides > 0)
                            writer.WriteElementString("Slides", workbook.HiddenSlides.ToString());

                        if (workbook.Notes > 0)
                            writer.WriteElementString("Notes", workbook.Notes.ToString());

                        if (workbook.MultimediaClips > 0)
                            writer.WriteElementString("HiddenSlides", workbook.MultimediaClips.ToString());

                        if (workbook.Presentations > 0)
                            writer.WriteElementString("MMClips", workbook.Presentations.ToString());

                        // ScaleCrop is always written as the literal text true or false, as are
                        // LinksUpToDate, SharedDoc and HyperlinksChanged below.
                        writer.WriteElementString("ScaleCrop", workbook.IsShared ? "true" : "false");

                        writer.WriteStartElement("HeadingPairs");
                        // The named-item collection both sizes HeadingPairs and supplies the
                        // captions listed in TitlesOfParts.
                        INameCollection titles = workbook.CalculationEngine.Workbook;
                        writer.WriteStartElement("vt", "vector", null);
                        // Each heading pair is two variants, a label and a count. With no named
                        // items only the Worksheets pair is written (size 2); otherwise a Named
                        // Ranges pair follows (size 4). The size must match the variants written
                        // below.
                        writer.WriteAttributeString("size", titles.Count > 0 ? "4" : "2");
                        writer.WriteAttributeString("baseType", "variant");

                        writer.WriteStartElement("vt", "variant", null);
                        writer.WriteElementString("vt", "lpstr", null, "Worksheets");
                        writer.WriteEndElement();

                        writer.WriteStartElement("vt", "variant", null);
                        // The count of every sheet in workbook.Sheets; it matches the number of
                        // sheet names listed in TitlesOfParts.
                        writer.WriteElementString("vt", "i4", null, workbook.Sheets.Count.ToString());
                        writer.WriteEndElement();

                        if (titles.Count > 0)
                        {
                            writer.WriteStartElement("vt", "variant", null);
                            writer.WriteElementString("vt", "lpstr", null, "Named Ranges");
                            writer.WriteEndElement();

                            writer.WriteStartElement("vt", "variant", null);
                            writer.WriteElementString("vt", "i4", null, titles.Count.ToString());
                            writer.WriteEndElement();
                        }
                        // Closes vt:vector; the next line closes HeadingPairs.
                        writer.WriteEndElement();
                        writer.WriteEndElement();//HeadingPairs

                        writer.WriteStartElement("TitlesOfParts");
                        writer.WriteStartElement("vt", "vector", null);
                        // The vector size is the sheet count plus the named-item count, e.g. 3
                        // sheets and 2 items give size 5. It must equal the number of lpstr
                        // elements the two loops below write.
                        writer.WriteAttributeString("size", (workbook.Sheets.Count + titles.Count).ToString());
                        writer.WriteAttributeString("baseType", "lpstr");

                        foreach (Worksheet3 sheet in workbook.Sheets)
                        {
                            // Sheet names go through XmlHelper.EncodeEscapes before the writer's
                            // own escaping; captions in the next loop are passed as they are.
                            writer.WriteElementString("vt", "lpstr", null, XmlHelper.EncodeEscapes(sheet.Name));
                        }
                        foreach (ViewState2 title in titles)
                        {
                            writer.WriteElementString("vt", "lpstr", null, title.Caption);
                        }
                        // Closes vt:vector and then TitlesOfParts.
                        writer.WriteEndElement();
                        writer.WriteEndElement();

                        if (!string.IsNullOrEmpty(workbook.Manager))
                            writer.WriteElementString("Manager", workbook.Manager);

                        if (!string.IsNullOrEmpty(workbook.Category))
                            writer.WriteElementString("Company", workbook.Category);

                        writer.WriteElementString("LinksUpToDate", workbook.IsLinked ? "true" : "false");

                        if (workbook.Slides > 0)
                            writer.WriteElementString("CharactersWithSpaces", workbook.Slides.ToString());

                        writer.WriteElementString("SharedDoc", workbook.HasHyperlinks ? "true" : "false");

                        if (!string.IsNullOrEmpty(workbook.Subject))
                            writer.WriteElementString("HyperlinkBase", workbook.Subject);

                        writer.WriteElementString("HyperlinksChanged", workbook.IsTemplate ? "true" : "false");

                        if (!string.IsNullOrEmpty(workbook.Keywords))
                            writer.WriteElementString("AppVersion", workbook.Keywords);

                        // WriteEndDocument closes the root and any element still open.
                        writer.WriteEndDocument();
                    }
                }
            }

            // Same gate as app.xml; core.xml is written second into the same archive.
            if (workbook.BuiltInDocumentProperties.Count > 0)
            {
                IPackageEntry entry = archive.GetEntry("docProps/core.xml");
                var wsettings = new XmlWriterSettings();
                wsettings.Encoding = new UTF8Encoding();
                using (var stream = entry.OpenStream())
                {
                    using (var writer = XmlWriter.Create(stream, wsettings))
                    {
                        writer.WriteStartDocument(true);
                        // Root element in the core-properties namespace under the cp prefix; the
                        // four declarations that follow bind dc, dcterms, dcmitype and xsi for the
                        // child elements.
                        writer.WriteStartElement("cp", "coreProperties", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
                        writer.WriteAttributeString("xmlns", DublinCorePrefix, null, "http://purl.org/dc/elements/1.1/");
                        writer.WriteAttributeString("xmlns", DublinCoreTermsPrefix, null, "http://purl.org/dc/terms/");
                        writer.WriteAttributeString("xmlns", DublinCoreTypePrefix, null, "http://purl.org/dc/dcmitype/");
                        writer.WriteAttributeString("xmlns", XsiPrefix, null, "http://www.w3.org/2001/XMLSchema-instance");

                        // Optional core fields, each skipped when its string is null or empty.
                        // Prefixes and element names are paired with workbook properties exactly
                        // as listed, e.g. Title to dc:title and Description to dc:subject.
                        if (!string.IsNullOrEmpty(workbook.Title))
                            writer.WriteElementString(DublinCorePrefix, "title", null, workbook.Title);

                        if (!string.IsNullOrEmpty(workbook.Description))
                            writer.WriteElementString(DublinCorePrefix, "subject", null, workbook.Description);

                        if (!string.IsNullOrEmpty(workbook.ActiveSheetName))
                            writer.WriteElementString(DublinCorePrefix, "creator", null, workbook.ActiveSheetName);

                        if (!string.IsNullOrEmpty(workbook.LastAuthor))
                            writer.WriteElementString(CorePropertiesPrefix, "keywords", null, workbook.LastAuthor);

                        if (!string.IsNullOrEmpty(workbook.Comments))
                            writer.WriteElementString(DublinCorePrefix, "description", null, workbook.Comments);

                        if (!string.IsNullOrEmpty(workbook.Language))
                            writer.WriteElementString(CorePropertiesPrefix, "lastModifiedBy", null, workbook.Language);

                        if (!string.IsNullOrEmpty(workbook.Version))
                            writer.WriteElementString(CorePropertiesPrefix, "revision", null, workbook.Version);

                        // A date equal to DateTime.MinValue counts as unset. A set date is
                        // converted to UTC and formatted with the sortable "s" pattern
                        // (yyyy-MM-ddTHH:mm:ss) plus a literal Z, so fractional seconds are
                        // dropped.
                        if (workbook.CreatedDate != DateTime.MinValue)
                            writer.WriteElementString(CorePropertiesPrefix, "lastPrinted", null, workbook.CreatedDate.ToUniversalTime().ToString("s") + "Z");

                        if (workbook.ModifiedDate != DateTime.MinValue)
                        {
                            // The dcterms date elements carry xsi:type="dcterms:W3CDTF";
                            // cp:lastPrinted above is written without that attribute.
                            writer.WriteStartElement(DublinCoreTermsPrefix, "created", null);
                            writer.WriteAttributeString(XsiPrefix, "type", null, "dcterms:W3CDTF");
                            writer.WriteValue(workbook.ModifiedDate.ToUniversalTime().ToString("s") + "Z");
                            writer.WriteEndElement();
                        }

                        if (workbook.PrintedDate != DateTime.MinValue)
                        {
                            writer.WriteStartElement(DublinCoreTermsPrefix, "modified", null);
                            writer.WriteAttributeString(XsiPrefix, "type", null, "dcterms:W3CDTF");
                            writer.WriteValue(workbook.PrintedDate.ToUniversalTime().ToString("s") + "Z");
                            writer.WriteEndElement();
                        }

                        if (!string.IsNullOrEmpty(workbook.Owner))
                            writer.WriteElementString(CorePropertiesPrefix, "category", null, workbook.Owner);

                        if (!string.IsNullOrEmpty(workbook.Location))
                            writer.WriteElementString(CorePropertiesPrefix, "contentType", null, workbook.Location);

                        if (!string.IsNullOrEmpty(workbook.Tags))
                            writer.WriteElementString(CorePropertiesPrefix, "contentStatus", null, workbook.Tags);

                        if (!string.IsNullOrEmpty(workbook.Status))
                            writer.WriteElementString(DublinCorePrefix, "language", null, workbook.Status);

                        if (!string.IsNullOrEmpty(workbook.Identifier))
                            writer.WriteElementString(CorePropertiesPrefix, "version", null, workbook.Identifier);

                        writer.WriteEndDocument();
                    }
                }
            }

            // custom.xml is gated separately, on CustomDocumentProperties alone.
            if (workbook.CustomDocumentProperties.Count > 0)
            {
                IPackageEntry entry = archive.GetEntry("docProps/custom.xml");
                var wsettings = new XmlWriterSettings();
                wsettings.Encoding = new UTF8Encoding();
                using (var stream = entry.OpenStream())
                {
                    using (var writer = XmlWriter.Create(stream, wsettings))
                    {
                        writer.WriteStartDocument(true);
                        writer.WriteStartElement("Properties", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
                        writer.WriteAttributeString("xmlns", "vt", null, "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");

                        // Property ids start at 2 and rise by one per property in collection
                        // order, e.g. the third property gets pid 4. The id is never taken from
                        // the property itself.
                        var pid = 2;
                        foreach (CustomDocumentProperty cprop in workbook.CustomDocumentProperties)
                        {
                            writer.WriteStartElement("property");
                            // The property's own j value is used when set; otherwise
                            // DefaultFormatId is used.
                            writer.WriteAttributeString("fmtid", cprop.j ?? DefaultFormatId);
                            writer.WriteAttributeString("pid", pid.ToString());
                            pid++;
                            // i supplies the name attribute.
                            writer.WriteAttributeString("name", cprop.i);
                            // When l is set, m is written as linkTarget; the value element is
                            // still written by the switch below.
                            if (cprop.l)
                                writer.WriteAttributeString("linkTarget", cprop.m);
                            // h selects the vt element, and k is cast to the matching CLR type, so
                            // k must hold that type or the cast throws. Any other h value leaves
                            // the property element with no value child.
                            switch (cprop.h)
                            {
                                case CellValueType.Int32: writer.WriteElementString("vt", "i4", null, ((Int32)cprop.k).ToString()); break;
                                case CellValueType.Boolean: writer.WriteElementString("vt", "bool", null, (bool)cprop.k ? "true" : "false"); break;
                                // DateTime values are formatted with the "s" pattern plus Z as
                                // they stand; there is no ToUniversalTime call on this path.
                                case CellValueType.DateTime: writer.WriteElementString("vt", "filetime", null, ((DateTime)cprop.k).ToString("s") + "Z"); break;
                                case CellValueType.String: writer.WriteElementString("vt", "lpwstr", null, (string)cprop.k); break;
                                // Doubles use the invariant culture, so the decimal separator is
                                // always a period, e.g. 1.5 never becomes 1,5.
                                case CellValueType.Double: writer.WriteElementString("vt", "r8", null, ((double)(cprop.k)).ToString(CultureInfo.InvariantCulture)); break;
                            }

                            writer.WriteEndElement();
                        }
                        writer.WriteEndDocument();
                    }
                }
            }
        }
    }
}
