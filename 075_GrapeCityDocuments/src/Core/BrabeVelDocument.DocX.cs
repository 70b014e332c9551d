using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DOX = DocumentFormat.OpenXml;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region SaveDocXPart()

        /// <summary>
        /// Save the contents of the BrabeVelDocument to a MainDocumentPart.
        /// </summary>
        /// <returns>MainDocumentPart containing the OpenXML document</returns>
        private DOX.Wordprocessing.Document WriteMainDocument(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            this.currentPart = a;

            // Create main document part
            DOX.Wordprocessing.Document item = a.Document = new DOX.Wordprocessing.Document();
            AddRootNamespaces(item);
            if (b.ExtensionList != null)
            {
                item.DocumentBackground = (DOX.Wordprocessing.DocumentBackground)b.ExtensionList.Clone().Element;
            }
            item.Body = new DOX.Wordprocessing.Body();
            WriteMainDocumentParts(a, b);
            WriteBody(item.Body, b.Body);
            item.Save();
            return item;
        }

        /// <summary>
        /// Loads all HeaderParts of the MainDocumentPart into header stories.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void LoadHeaderParts(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            if (a.HeaderParts == null)
                return;

            headerParts.Clear();

            foreach (DOX.Packaging.HeaderPart header in a.HeaderParts)
            {
                this.currentPart = header;

                // The relationship id is the key, so each header part gets its own entry in
                // headerParts.
                string key = a.GetIdOfPart(header);
                HeaderFooter.HeaderFooterStory headerInfo = new HeaderFooter.HeaderFooterStory(b, true, key);
                // Images of the part are gathered into the story's maps before the header body is
                // read.
                CollectPartImages(header, headerInfo.Body.NamedItemMap, headerInfo.Body.NamedValueMap, false);

                if (header.Header != null)
                {
                    ReadBodyElements(header.Header, headerInfo.Body);
                }

                headerParts.Add(key, headerInfo);
                // Removing the part from pendingParts records that it has been consumed here.
                pendingParts.Remove(header);
            }
        }

        /// <summary>
        /// Save the contents of the BrabeVelDocument to all new HeaderParts.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void WriteSectionHeaders(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            foreach (GrapeCity.Documents.Word.Section section in b.Body.Sections)
            {
                if (section.HasHeaders)
                {
                    foreach (HeaderFooterType headerFooterType in Enum.GetValues(typeof(HeaderFooterType)))
                    {
                        // Header types absent from the section are skipped, and so are headers
                        // without content, so no empty header parts are written.
                        if (!section.Headers.Entries.ContainsKey(headerFooterType))
                            continue;
                        HeaderFooter header = section.Headers[headerFooterType];
                        if (!header.HasContent)
                            continue;

                        // New header
                        DOX.Packaging.HeaderPart headerPart = a.AddNewPart<DOX.Packaging.HeaderPart>(header.Story.Key);
                        this.currentPart = headerPart;

                        WriteImageParts(headerPart, header.Story.Body.NamedItemMap);

                        if (header.Story.Key == null)
                        {
                            // The generated id is stored back on the story, which is then passed
                            // to AddNewPart on the next save.
                            header.Story.Key = a.GetIdOfPart(headerPart);
                        }

                        // Create header
                        DOX.Wordprocessing.Header item = headerPart.Header = new DOX.Wordprocessing.Header();

                        AddRootNamespaces(item);
                        WriteBodyContent(item, header.Story.Body);
                        item.Save();
                    }
                }
            }
        }


        /// <summary>
        /// Loads all FooterParts of the MainDocumentPart into footer stories.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void LoadFooterParts(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            if (a.FooterParts == null)
                return;

            footerParts.Clear();

            foreach (DOX.Packaging.FooterPart footer in a.FooterParts)
            {
                this.currentPart = footer;

                // Footers use the relationship id as key, the same as headers.
                string key = a.GetIdOfPart(footer);
                HeaderFooter.HeaderFooterStory footerInfo = new HeaderFooter.HeaderFooterStory(b, false, key);
                CollectPartImages(footer, footerInfo.Body.NamedItemMap, footerInfo.Body.NamedValueMap, false);

                if (footer.Footer != null)
                {
                    ReadBodyElements(footer.Footer, footerInfo.Body);
                }

                footerParts.Add(key, footerInfo);
                pendingParts.Remove(footer);
            }
        }

        /// <summary>
        /// Save the contents of the BrabeVelDocument to all new FooterParts.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void WriteSectionFooters(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            foreach (GrapeCity.Documents.Word.Section section in b.Body.Sections)
            {
                if (section.HasFooters)
                {
                    foreach (HeaderFooterType headerFooterType in Enum.GetValues(typeof(HeaderFooterType)))
                    {
                        // Same rules as for headers: absent types and footers without content
                        // produce no part.
                        if (!section.Footers.Entries.ContainsKey(headerFooterType))
                            continue;
                        HeaderFooter footer = section.Footers[headerFooterType];
                        if (!footer.HasContent)
                            continue;

                        DOX.Packaging.FooterPart footerPart = a.AddNewPart<DOX.Packaging.FooterPart>(footer.Story.Key);
                        this.currentPart = footerPart;

                        WriteImageParts(footerPart, footer.Story.Body.NamedItemMap);

                        if (footer.Story.Key == null)
                        {
                            // The generated id is kept on the story, as in WriteSectionHeaders.
                            footer.Story.Key = a.GetIdOfPart(footerPart);
                        }

                        // Create footer
                        DOX.Wordprocessing.Footer item = footerPart.Footer = new DOX.Wordprocessing.Footer();
                        AddRootNamespaces(item);
                        WriteBodyContent(item, footer.Story.Body);
                        item.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the elements of an OpenXmlCompositeElement into a Body object.
        /// </summary>
        /// <param name="composite"></param>
        /// <param name="body"></param>
        private void ReadBodyElements(DOX.OpenXmlCompositeElement a, GrapeCity.Documents.Word.Body b)
        {
            // make sure that we check for paragraphs or tables with section breaks.
            this.IsPendingInsert = false;
            // Headers and footers have no sections of their own, so no current section is set
            // while reading them.
            this.currentSection = (b.IsMainBody ? b.Sections.Last : null);

            foreach (DOX.OpenXmlElement item in a.Elements())
            {
                ConvertElement(item, null, b);
            }
            if (bodies.Contains(b))
                b.EnsureTextFrame();
        }

        /// <summary>
        /// Writes the contents of a Body object into an OpenXmlCompositeElement.
        /// </summary>
        /// <param name="composite"></param>
        /// <param name="body"></param>
        private void WriteBody(DOX.OpenXmlCompositeElement a, GrapeCity.Documents.Word.Body b)
        {
            this.currentSection = null;
            this.lastSection = b.Sections.Last;

            WordLicenseNotice docProp = b.Document.Document.LicenseContextProperty;

            if (!docProp.IsValid)
            {
                bool flag;
                string text = docProp.GetLicenseMessage(out flag);
                if (!string.IsNullOrEmpty(text))
                {
                    // add Watermark note
                    WriteLinkedText(a, b, text);
                }
            }

            // The limit is applied only to the main body; see WriteBodyContent.
            WriteBodyContent(a, b, docProp.ParagraphLimit);

            // The final section properties go after all content, as the last child of the body;
            // currentSection is whatever section the content conversion ended on.
            a.AppendChild(CreateSectionProperties(currentSection));
        }

        private void WriteBodyContent(DOX.OpenXmlCompositeElement a, GrapeCity.Documents.Word.Body b, int c = 2147483647)
        {
            // The count restarts for every body, so each header, footer and main body is counted
            // on its own.
            this.ParsedElementCount = 0;
            // The paragraph limit is held in lowestIdSeen; headers and footers get the default
            // int.MaxValue, so no limit applies to them.
            this.lowestIdSeen = c;
            if (b.IsMainBody)
                currentSection = b.Sections.First;
            foreach (GrapeCity.Documents.Word.ContentObject child in b.Children)
            {
                ConvertContent(a, child);
            }
        }

        /// <summary>
        /// Writes the font tables of the BrabeVelDocument and of its glossary document.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void WriteDocumentAndGlossary(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            this.fontRegistry.ApplyFontSaveOptions(b);
            WriteFontTable(a, b);

            // The glossary font table is written only when there are building blocks, each after
            // its own font save options are applied.
            if (!b.HasBuildingBlocks)
                return;

            this.fontRegistry.ApplyFontSaveOptions(b.GlossaryDocument);
            WriteFontTable(a.GlossaryDocumentPart, b.GlossaryDocument);
        }

        // method inserts watermark note at the doc's beginning
        private void WriteLinkedText(DOX.OpenXmlCompositeElement a, GrapeCity.Documents.Word.Body b, string c)
        {
            ParagraphCollection paragraphs = b.Sections.First.GetRange().Paragraphs;
            GrapeCity.Documents.Word.Paragraph paragraph = paragraphs.First;
            Paragraph paragraph2 = paragraphs.Insert(InsertLocation.Start);
            Range range = paragraph2.GetRange();
            // Segments are separated by '%'; a segment with '|' becomes a hyperlink whose target
            // is the text before the first bar and whose label is the text after it. For
            // "Note%uri|label%end" this gives run "Note", a link labelled "label", then run "end".
            // Text after a second bar is dropped, and new Uri throws if the target is not an
            // absolute URI.
            string[] array = c.Split('%');
            foreach (string text in array)
            {
                if (text.Contains('|'))
                {
                    string[] array2 = text.Split('|');
                    range.Hyperlinks.Add(new Uri(array2[0]), null, array2[1], null, null);
                }
                else
                {
                    // Plain segments become bold, 12 pt, red runs; an empty segment, as from "%%",
                    // still adds an empty run.
                    GrapeCity.Documents.Word.Run run = range.Runs.Add(text);
                    run.Font.Bold = true;
                    run.Font.Size = 12f;
                    run.Font.Color.RGB = Color.Red;
                }
            }
            // When the document already starts with an equivalent paragraph, the notice is not
            // written a second time.
            if (!paragraph2.IsEquivalentTo(paragraph))
            {
                ConvertContent(a, paragraph2);
            }
            // The inserted paragraph exists only to be converted; deleting it leaves the in-memory
            // body as it was before the save.
            paragraph2.Delete();
        }

        // returns the elements of the supported choice of an AlternateContent object, or else those of its fallback
        private IEnumerable<DOX.OpenXmlElement> GetAlternateContentChoices(DOX.AlternateContent a)
        {
            if (a == null)
            {
                return null;
            }
            // Only the first child is examined, so a second choice is never tried; a null result,
            // rather than an empty sequence, means nothing usable was found.
            DOX.AlternateContentChoice alternateContentChoice = a.FirstChild as DOX.AlternateContentChoice;
            if (alternateContentChoice == null || alternateContentChoice.Requires == null)
            {
                return null;
            }
            if (IgnorableNamespacePrefixes.Contains((string)alternateContentChoice.Requires))
            {
                return alternateContentChoice.Elements();
            }
            // The fallback is looked for only as the immediate next sibling of that first choice.
            DOX.AlternateContentFallback alternateContentFallback = alternateContentChoice.NextSibling() as DOX.AlternateContentFallback;
            if (alternateContentFallback == null)
            {
                return null;
            }
            return alternateContentFallback.Elements();
        }

        private T CloneFromSource<T>(AdjustValueCollection a) where T : DOX.OpenXmlElement, new()
        {
            return this.CopyElement<T>((DOX.OpenXmlElement)a.Clone().Element);
        }

        private T CopyElement<T>(DOX.OpenXmlElement a) where T : DOX.OpenXmlElement, new()
        {
            T result = Activator.CreateInstance<T>();
            // The copy takes the attributes and inner XML of the source, but the element type
            // comes from T, so the source's own element name is not kept.
            result.SetAttributes(a.GetAttributes());
            result.InnerXml = a.InnerXml;
            return result;
        }

        private T CreateUnprefixed<T>(Func<T> a) where T : DOX.OpenXmlElement
        {
            T val = a();
            // The element's declaration of its own prefix is removed so it is not repeated on the
            // element.
            val.RemoveNamespaceDeclaration(val.Prefix);
            return val;
        }

        /// <summary>
        /// Add namespaces to a OpenXmlPartRootElement (typically document roots) 
        /// (See section 11.3.9 "Common namespace prefixes" for a list of the namespaces).
        /// </summary>
        /// <param name="root"></param>
        private void AddRootNamespaces(DOX.OpenXmlPartRootElement a)
        {
            // Declaring all prefixes on the root lets descendants serialize with these prefixes
            // instead of redeclaring the namespaces on each element.
            a.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            a.AddNamespaceDeclaration("cx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
            a.AddNamespaceDeclaration("cx1", "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex");
            a.AddNamespaceDeclaration("cx2", "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex");
            a.AddNamespaceDeclaration("cx3", "http://schemas.microsoft.com/office/drawing/2016/5/9/chartex");
            a.AddNamespaceDeclaration("cx4", "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex");
            a.AddNamespaceDeclaration("cx5", "http://schemas.microsoft.com/office/drawing/2016/5/11/chartex");
            a.AddNamespaceDeclaration("cx6", "http://schemas.microsoft.com/office/drawing/2016/5/12/chartex");
            a.AddNamespaceDeclaration("cx7", "http://schemas.microsoft.com/office/drawing/2016/5/13/chartex");
            a.AddNamespaceDeclaration("cx8", "http://schemas.microsoft.com/office/drawing/2016/5/14/chartex");
            a.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            a.AddNamespaceDeclaration("aink", "http://schemas.microsoft.com/office/drawing/2016/ink");
            a.AddNamespaceDeclaration("am3d", "http://schemas.microsoft.com/office/drawing/2017/model3d");
            a.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            a.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            a.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            a.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            a.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            a.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            a.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            a.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            a.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            a.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            a.AddNamespaceDeclaration("w16cid", "http://schemas.microsoft.com/office/word/2016/wordml/cid");
            a.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
            a.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            a.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            a.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            a.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");
            // Every prefix listed in Ignorable must be declared on this root, or the
            // markup-compatibility attribute refers to unknown prefixes.
            a.MCAttributes = new DOX.MarkupCompatibilityAttributes
            {
                Ignorable = "w14 w15 w16se w16cid wp14"
            };
        }

        /// <summary>
        /// Loads the property parts and custom XML parts of the package into the BrabeVelDocument object.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void SaveCustomXmlParts(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            GrapeCity.Documents.Word.CustomXmlPartCollection customXmlParts = b.CustomXmlParts;
            // Clearing first keeps parts from a previous load from piling up; the two property
            // parts are added before the custom parts.
            customXmlParts.ClearParts();
            // With no package both property parts are still created, from default XML.
            AddBuiltInPropertiesPart(wordDocument?.CoreFilePropertiesPart, "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}", customXmlParts);
            AddBuiltInPropertiesPart(wordDocument?.ExtendedFilePropertiesPart, "{6668398D-A668-4E3E-A5EB-62B293D839F1}", customXmlParts);
            foreach (DOX.Packaging.CustomXmlPart part in a.CustomXmlParts)
            {
                string id = a.GetIdOfPart(part);
                ReadCustomXmlPart(part, id, customXmlParts);
            }
        }

        private bool IsInkContent(GrapeCity.Documents.Word.CustomXmlPart a)
        {
            // The content type is compared in lower case, so any casing of the ink type matches.
            return a.ContentType.ToLower() == "application/inkml+xml";
        }

        private void EnsureInkXml(GrapeCity.Documents.Word.CustomXmlPart a)
        {
            // adding the root node of an InkML document
            if (a.XmlDocument.DocumentElement == null)
            {
                // An ink part with no root element gets an empty ink root so that a well-formed
                // document is written.
                a.XmlDocument.InnerXml = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><inkml:ink xmlns:inkml=\"http://www.w3.org/2003/InkML\"></inkml:ink>";
            }
        }

        /// <summary>
        /// Writes the property parts and custom XML parts of the BrabeVelDocument object into the package.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        /// <returns></returns>
        private DOX.Packaging.CustomXmlPart[] CreateCustomXmlParts(DOX.Packaging.MainDocumentPart a, BrabeVelDocument b)
        {
            // Write document properties.
            AddPropertiesPart<DOX.Packaging.CoreFilePropertiesPart>(b.CustomXmlParts["{6C3C8BC8-F283-45AE-878A-BAB7291924A1}"]);
            // Property parts are written before custom XML parts; both are looked up under the
            // keys AddBuiltInPropertiesPart used when loading.
            AddPropertiesPart<DOX.Packaging.ExtendedFilePropertiesPart>(b.CustomXmlParts["{6668398D-A668-4E3E-A5EB-62B293D839F1}"]);

            // collect the custom XML parts that are added.
            List<DOX.Packaging.CustomXmlPart> list = new List<DOX.Packaging.CustomXmlPart>();
            this.currentPart = a;
            // Parts without XML content are skipped; the returned array keeps the order of the
            // collection.
            foreach (GrapeCity.Documents.Word.CustomXmlPart item in b.CustomXmlParts.Where(HasXmlContent))
            {
                if (IsInkContent(item))
                {
                    EnsureInkXml(item);
                }
                list.Add(AddCustomXmlPart(a, item));
            }
            return list.ToArray();
        }

        private void AddBuiltInPropertiesPart(DOX.Packaging.OpenXmlPart a, string b, GrapeCity.Documents.Word.CustomXmlPartCollection c)
        {
            // Load xml
            XmlDocument xmlDocument = new XmlDocument();
            // Load errors are swallowed so a damaged properties part falls back to the default XML
            // instead of stopping the load.
            try
            {
                if (a != null)
                {
                    xmlDocument.Load(a.GetStream());
                }
            }
            catch
            {
            }
            // Get content type
            string text = a?.ContentType;
            // Create default xml for part if loading failed or is incorrect
            if (xmlDocument.DocumentElement == null)
            {
                string id;
                if ((id = b) != null)
                {
                    if (!(id == "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}"))
                    {
                        if (id == "{6668398D-A668-4E3E-A5EB-62B293D839F1}")
                        {
                            text = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
                            xmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties\" xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\"></Properties>");
                        }
                    }
                    else
                    {
                        text = "application/vnd.openxmlformats-package.core-properties+xml";
                        xmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:dcterms=\"http://purl.org/dc/terms/\" xmlns:dcmitype=\"http://purl.org/dc/dcmitype/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"></cp:coreProperties>");
                    }
                }
            }
            GrapeCity.Documents.Word.CustomXmlPart customXmlPart = new GrapeCity.Documents.Word.CustomXmlPart
            {
                Id = b,
                BuiltIn = true,
                ContentType = text,
                XmlDocument = xmlDocument
            };
            if (a != null)
            {
                // The package relationship id is kept so AddPropertiesPart can recreate the part
                // under the same id.
                customXmlPart.ExplicitId = wordDocument.GetIdOfPart(a);
            }
            XPathNavigator xPathNavigator = xmlDocument.CreateNavigator();
            // An empty document has no element, so no schemas are recorded; otherwise every
            // namespace in scope on the root, filtered by TestNotXmlNamespace, becomes a schema.
            if (xPathNavigator.MoveToFollowing(XPathNodeType.Element))
            {
                customXmlPart.Schemas.AddRange(xPathNavigator.GetNamespacesInScope(XmlNamespaceScope.All).Values
                                               .Where(DelegateCache.Instance.TestNotXmlNamespace));
            }
            c.AddPart(customXmlPart);
            if (a != null)
            {
                pendingParts.Remove(a);
            }
        }

        private T AddPropertiesPart<T>(GrapeCity.Documents.Word.CustomXmlPart a) where T : DOX.Packaging.OpenXmlPart
        {
            T val = wordDocument.AddNewPart<T>(a.ContentType, a.ExplicitId);
            // With no stored id the package chooses one; it is stored back so a later save reuses
            // the same relationship id.
            if (a.ExplicitId == null)
            {
                a.ExplicitId = wordDocument.GetIdOfPart(val);
            }
            WriteXmlToPart(a, val);
            return val;
        }

        private void ReadCustomXmlPart(DOX.Packaging.CustomXmlPart a, string b, GrapeCity.Documents.Word.CustomXmlPartCollection c)
        {
            // Load parts
            XmlDocument xmlDocument = new XmlDocument();
            // A part that fails to parse is still added, with an empty XmlDocument, so its id and
            // content type survive a round trip.
            try
            {
                xmlDocument.Load(a.GetStream());
            }
            catch
            {
            }
            GrapeCity.Documents.Word.CustomXmlPart customXmlPart = new GrapeCity.Documents.Word.CustomXmlPart
            {
                BuiltIn = false,
                ContentType = a.ContentType,
                XmlDocument = xmlDocument,
                ExplicitId = b
            };
            DOX.Packaging.CustomXmlPropertiesPart customXmlPropertiesPart = a.CustomXmlPropertiesPart;
            if (customXmlPropertiesPart != null)
            {
                DOX.CustomXmlDataProperties.DataStoreItem dataStoreItem = customXmlPropertiesPart.DataStoreItem;
                if (dataStoreItem != null)
                {
                    // The item id is taken only when present; without it Id stays unset.
                    if (dataStoreItem.ItemId?.HasValue ?? false)
                    {
                        customXmlPart.Id = customXmlPropertiesPart.DataStoreItem.ItemId.Value;
                    }
                    if (dataStoreItem.SchemaReferences != null)
                    {
                        foreach (DOX.OpenXmlElement item in dataStoreItem.SchemaReferences)
                        {
                            DOX.CustomXmlDataProperties.SchemaReference schemaReference = (DOX.CustomXmlDataProperties.SchemaReference)item;
                            // Schema references without a Uri are skipped.
                            if (schemaReference.Uri?.HasValue ?? false)
                            {
                                customXmlPart.Schemas.Add(schemaReference.Uri.Value);
                            }
                        }
                    }
                }
                // ExplicitContentType receives the relationship id of the properties part, not a
                // content type; AddCustomXmlPart passes it back as that part's id so the same id
                // is kept on save.
                customXmlPart.ExplicitContentType = a.GetIdOfPart(customXmlPropertiesPart);
                pendingParts.Remove(customXmlPropertiesPart);
            }
            c.AddPart(customXmlPart);
            pendingParts.Remove(a);
        }

        private DOX.Packaging.CustomXmlPart AddCustomXmlPart(DOX.Packaging.MainDocumentPart a, GrapeCity.Documents.Word.CustomXmlPart b)
        {
            DOX.Packaging.CustomXmlPart customXmlPart = a.AddCustomXmlPart(b.ContentType, b.ExplicitId);
            // Same rule as AddPropertiesPart: a generated id is stored back for reuse on the next
            // save.
            if (b.ExplicitId == null)
            {
                b.ExplicitId = a.GetIdOfPart(customXmlPart);
            }
            WriteXmlToPart(b, customXmlPart);
            // A properties part is written only when there is an id, a stored relationship id or
            // at least one schema to put in it.
            if (b.ExplicitContentType != null || b.Id != null || b.Schemas.Count > 0)
            {
                DOX.Packaging.CustomXmlPropertiesPart customXmlPropertiesPart = customXmlPart.AddNewPart<DOX.Packaging.CustomXmlPropertiesPart>(b.ExplicitContentType);
                if (b.ExplicitContentType == null)
                {
                    b.ExplicitContentType = customXmlPart.GetIdOfPart(customXmlPropertiesPart);
                }
                DOX.CustomXmlDataProperties.DataStoreItem dataStoreItem = customXmlPropertiesPart.DataStoreItem = new DOX.CustomXmlDataProperties.DataStoreItem
                {
                    ItemId = (b.Id ?? string.Empty)
                };
                if (b.Schemas.Count > 0)
                {
                    DOX.CustomXmlDataProperties.SchemaReferences schemaReferences = dataStoreItem.SchemaReferences = new DOX.CustomXmlDataProperties.SchemaReferences();
                    foreach (string schema in b.Schemas)
                    {
                        // Blank schema names are skipped, but the SchemaReferences element is
                        // still created once any schema is listed.
                        if (!string.IsNullOrWhiteSpace(schema))
                        {
                            schemaReferences.AppendChild(new DOX.CustomXmlDataProperties.SchemaReference
                            {
                                Uri = schema
                            });
                        }
                    }
                }
                dataStoreItem.Save();
            }
            return customXmlPart;
        }

        private void WriteXmlToPart(GrapeCity.Documents.Word.CustomXmlPart a, DOX.Packaging.OpenXmlPart b)
        {
            // FileMode.Create truncates whatever the part held before, so the XML replaces earlier
            // content instead of overlaying it.
            using (Stream stream = b.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                stream.Position = 0L;
                // The writer is disposed before the stream so its buffered output reaches the
                // part.
                using (XmlWriter xmlWriter = XmlWriter.Create(stream))
                {
                    a.XmlDocument.Save(xmlWriter);
                }
            }
        }
        #endregion
    }
}
