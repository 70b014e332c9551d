/*
 * Converts between an Open XML word-processing package and the in-memory document model, covering
 * the main document, headers, footers, font tables and custom XML parts. Loading reads each
 * header, footer and custom XML part into model stories or parts keyed by relationship id, and
 * removes each handled part from pendingParts. Saving creates new package parts and writes model
 * content into them; when a model object has no stored relationship id, the id the package assigns
 * is written back to it. Every conversion sets the shared currentPart field first, so the
 * converters it calls work against the part being read or written.
 */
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
        private DOX.Wordprocessing.Document WriteMainDocument(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            // currentPart must point at the main part before any child parts or body content are
            // written, because the helpers called below act on whatever part it names.
            this.currentPart = mainDocumentPart;

            // Create main document part
            DOX.Wordprocessing.Document item = mainDocumentPart.Document = new DOX.Wordprocessing.Document();
            // The namespace prefixes and the Ignorable list must be on the root before content is
            // added, so that child elements can use those prefixes.
            AddRootNamespaces(item);
            // A stored background element is copied with Clone rather than attached directly, so
            // the model keeps its own instance.
            if (wpDoc.ExtensionList != null)
            {
                item.DocumentBackground = (DOX.Wordprocessing.DocumentBackground)wpDoc.ExtensionList.Clone().Element;
            }
            item.Body = new DOX.Wordprocessing.Body();
            // Child parts of the main part are written before the body is converted, and the body
            // is saved last.
            WriteMainDocumentParts(mainDocumentPart, wpDoc);
            WriteBody(item.Body, wpDoc.Body);
            item.Save();
            return item;
        }

        /// <summary>
        /// Loads all HeaderParts of the MainDocumentPart into header stories.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void LoadHeaderParts(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            // A null part collection returns early and leaves headerParts as it was. Otherwise the
            // map is cleared so that it holds only the headers of this package.
            if (mainDocumentPart.HeaderParts == null)
                return;

            headerParts.Clear();

            foreach (DOX.Packaging.HeaderPart header in mainDocumentPart.HeaderParts)
            {
                // currentPart is switched to each header in turn, so the images and relationships
                // read below resolve against this header rather than the main part.
                this.currentPart = header;

                // The relationship id of the part becomes the story key, so that section
                // properties that point to a header by this id can find the story in headerParts.
                string key = mainDocumentPart.GetIdOfPart(header);
                HeaderFooter.HeaderFooterStory headerInfo = new HeaderFooter.HeaderFooterStory(wpDoc, true, key);
                // Images are gathered into the story's maps before its elements are read, so both
                // maps are filled by the time the body content is converted.
                CollectPartImages(header, headerInfo.Body.NamedItemMap, headerInfo.Body.NamedValueMap, false);

                if (header.Header != null)
                {
                    ReadBodyElements(header.Header, headerInfo.Body);
                }

                headerParts.Add(key, headerInfo);
                // Removing the part from pendingParts marks it as handled.
                pendingParts.Remove(header);
            }
        }

        /// <summary>
        /// Save the contents of the BrabeVelDocument to all new HeaderParts.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void WriteSectionHeaders(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            foreach (GrapeCity.Documents.Word.Section section in wpDoc.Body.Sections)
            {
                if (section.HasHeaders)
                {
                    // Each HeaderFooterType value is checked in turn. Types that the section does
                    // not hold, or that have no content, get no part at all.
                    foreach (HeaderFooterType headerFooterType in Enum.GetValues(typeof(HeaderFooterType)))
                    {
                        if (!section.Headers.Entries.ContainsKey(headerFooterType))
                            continue;
                        HeaderFooter header = section.Headers[headerFooterType];
                        if (!header.HasContent)
                            continue;

                        // New header
                        DOX.Packaging.HeaderPart headerPart = mainDocumentPart.AddNewPart<DOX.Packaging.HeaderPart>(header.Story.Key);
                        this.currentPart = headerPart;

                        // currentPart is switched before images are written, so that image
                        // relationships are created under this header part.
                        WriteImageParts(headerPart, header.Story.Body.NamedItemMap);

                        if (header.Story.Key == null)
                        {
                            // A newly assigned id is stored on the story, so later section
                            // properties can refer to the same header part.
                            header.Story.Key = mainDocumentPart.GetIdOfPart(headerPart);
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
        private void LoadFooterParts(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            // Works like LoadHeaderParts, but for footers: the story is created with false in
            // place of true, and the results go into footerParts.
            if (mainDocumentPart.FooterParts == null)
                return;

            footerParts.Clear();

            foreach (DOX.Packaging.FooterPart footer in mainDocumentPart.FooterParts)
            {
                this.currentPart = footer;

                string key = mainDocumentPart.GetIdOfPart(footer);
                HeaderFooter.HeaderFooterStory footerInfo = new HeaderFooter.HeaderFooterStory(wpDoc, false, key);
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
        private void WriteSectionFooters(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            foreach (GrapeCity.Documents.Word.Section section in wpDoc.Body.Sections)
            {
                if (section.HasFooters)
                {
                    // Mirrors WriteSectionHeaders: footers that are missing or have no content are
                    // skipped, and a null story key is replaced by the relationship id the package
                    // assigns.
                    foreach (HeaderFooterType headerFooterType in Enum.GetValues(typeof(HeaderFooterType)))
                    {
                        if (!section.Footers.Entries.ContainsKey(headerFooterType))
                            continue;
                        HeaderFooter footer = section.Footers[headerFooterType];
                        if (!footer.HasContent)
                            continue;

                        DOX.Packaging.FooterPart footerPart = mainDocumentPart.AddNewPart<DOX.Packaging.FooterPart>(footer.Story.Key);
                        this.currentPart = footerPart;

                        WriteImageParts(footerPart, footer.Story.Body.NamedItemMap);

                        if (footer.Story.Key == null)
                        {
                            footer.Story.Key = mainDocumentPart.GetIdOfPart(footerPart);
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
        private void ReadBodyElements(DOX.OpenXmlCompositeElement composite, GrapeCity.Documents.Word.Body body)
        {
            // make sure that we check for paragraphs or tables with section breaks.
            this.IsPendingInsert = false;
            // For the main body, elements are read into the last existing section; for header and
            // footer bodies there is no section to track.
            this.currentSection = (body.IsMainBody ? body.Sections.Last : null);

            foreach (DOX.OpenXmlElement item in composite.Elements())
            {
                ConvertElement(item, null, body);
            }
            // EnsureTextFrame runs only for bodies listed in the bodies collection, and only after
            // all of their elements have been converted.
            if (bodies.Contains(body))
                body.EnsureTextFrame();
        }

        /// <summary>
        /// Writes the contents of a Body object into an OpenXmlCompositeElement.
        /// </summary>
        /// <param name="composite"></param>
        /// <param name="body"></param>
        private void WriteBody(DOX.OpenXmlCompositeElement composite, GrapeCity.Documents.Word.Body body)
        {
            this.currentSection = null;
            // lastSection holds the final section of the model, and currentSection is cleared
            // until WriteBodyContent sets it.
            this.lastSection = body.Sections.Last;

            WordLicenseNotice docProp = body.Document.Document.LicenseContextProperty;

            // When the license property is not valid and has a non-empty message, the message is
            // written as a paragraph before any body content, so it ends up at the start of the
            // document.
            if (!docProp.IsValid)
            {
                bool flag;
                string text = docProp.GetLicenseMessage(out flag);
                if (!string.IsNullOrEmpty(text))
                {
                    // add Watermark note
                    WriteLinkedText(composite, body, text);
                }
            }

            // The paragraph limit taken from the license property is passed on. Headers and
            // footers call WriteBodyContent without it and get int.MaxValue.
            WriteBodyContent(composite, body, docProp.ParagraphLimit);

            // The final section properties are appended after all content, built from whichever
            // section currentSection holds once conversion is done.
            composite.AppendChild(CreateSectionProperties(currentSection));
        }

        private void WriteBodyContent(DOX.OpenXmlCompositeElement composite, GrapeCity.Documents.Word.Body body, int paragraphLimit = int.MaxValue)
        {
            // Both counters are reset on every call, so each body, header or footer starts its
            // count from zero. The limit is stored in lowestIdSeen.
            this.ParsedElementCount = 0;
            this.lowestIdSeen = paragraphLimit;
            if (body.IsMainBody)
                currentSection = body.Sections.First;
            foreach (GrapeCity.Documents.Word.ContentObject child in body.Children)
            {
                ConvertContent(composite, child);
            }
        }

        /// <summary>
        /// Writes the font tables of the BrabeVelDocument and of its glossary document.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void WriteDocumentAndGlossary(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            // Font save options are applied to each document just before its font table is
            // written. The glossary table is written only when the document has building blocks,
            // and it goes to the glossary part.
            this.fontRegistry.ApplyFontSaveOptions(wpDoc);
            WriteFontTable(mainDocumentPart, wpDoc);

            if (!wpDoc.HasBuildingBlocks)
                return;

            this.fontRegistry.ApplyFontSaveOptions(wpDoc.GlossaryDocument);
            WriteFontTable(mainDocumentPart.GlossaryDocumentPart, wpDoc.GlossaryDocument);
        }

        // method inserts watermark note at the doc's beginning
        private void WriteLinkedText(DOX.OpenXmlCompositeElement composite, GrapeCity.Documents.Word.Body body, string noteText)
        {
            // The note is built as a temporary paragraph at the start of the first section, and
            // the original first paragraph is kept for comparison.
            ParagraphCollection paragraphs = body.Sections.First.GetRange().Paragraphs;
            GrapeCity.Documents.Word.Paragraph paragraph = paragraphs.First;
            Paragraph paragraph2 = paragraphs.Insert(InsertLocation.Start);
            Range range = paragraph2.GetRange();
            // The message is split on '%'. A segment that contains '|' becomes a hyperlink, with
            // the text before the bar as the URI and the text after it as the display text. Any
            // other segment becomes a bold, red, 12-point run. For example, "a%uri|b" yields a run
            // "a" followed by a link shown as "b".
            string[] array = noteText.Split('%');
            foreach (string text in array)
            {
                if (text.Contains('|'))
                {
                    string[] array2 = text.Split('|');
                    // Only the first two pieces of the bar split are used, and the segment before
                    // '|' must form a valid absolute URI for the Uri constructor.
                    range.Hyperlinks.Add(new Uri(array2[0]), null, array2[1], null, null);
                }
                else
                {
                    GrapeCity.Documents.Word.Run run = range.Runs.Add(text);
                    run.Font.Bold = true;
                    run.Font.Size = 12f;
                    run.Font.Color.RGB = Color.Red;
                }
            }
            // The temporary paragraph is written out only if it differs from the paragraph that
            // was first. It is then always deleted, so the model is left as it was before.
            if (!paragraph2.IsEquivalentTo(paragraph))
            {
                ConvertContent(composite, paragraph2);
            }
            paragraph2.Delete();
        }

        // returns the elements of the supported choice of an AlternateContent object, or else those of its fallback
        private IEnumerable<DOX.OpenXmlElement> GetAlternateContentChoices(DOX.AlternateContent alternateContent)
        {
            // Returns null when there is no choice, when the first child is not a choice with a
            // Requires value, or when the choice is not supported and no fallback follows it.
            if (alternateContent == null)
            {
                return null;
            }
            DOX.AlternateContentChoice alternateContentChoice = alternateContent.FirstChild as DOX.AlternateContentChoice;
            if (alternateContentChoice == null || alternateContentChoice.Requires == null)
            {
                return null;
            }
            // A choice whose Requires prefix is in IgnorableNamespacePrefixes is supported, so its
            // children are used. Only the first choice is checked, and the fallback must be the
            // sibling right after it.
            if (IgnorableNamespacePrefixes.Contains((string)alternateContentChoice.Requires))
            {
                return alternateContentChoice.Elements();
            }
            DOX.AlternateContentFallback alternateContentFallback = alternateContentChoice.NextSibling() as DOX.AlternateContentFallback;
            if (alternateContentFallback == null)
            {
                return null;
            }
            return alternateContentFallback.Elements();
        }

        /// <summary>
        /// The source is cloned first, and its attributes and inner XML are then copied into a new
        /// element of type T.
        /// </summary>
        private T CloneFromSource<T>(AdjustValueCollection source) where T : DOX.OpenXmlElement, new()
        {
            return this.CopyElement<T>((DOX.OpenXmlElement)source.Clone().Element);
        }

        /// <summary>
        /// Produces a T with the same attributes and inner XML as the given element, whatever the
        /// element's own type. Its child elements are parsed again from the XML text, not moved.
        /// </summary>
        private T CopyElement<T>(DOX.OpenXmlElement element) where T : DOX.OpenXmlElement, new()
        {
            T result = Activator.CreateInstance<T>();
            result.SetAttributes(element.GetAttributes());
            result.InnerXml = element.InnerXml;
            return result;
        }

        /// <summary>
        /// Builds an element with the factory, then removes the namespace declaration that matches
        /// the element's own prefix.
        /// </summary>
        private T CreateUnprefixed<T>(Func<T> factory) where T : DOX.OpenXmlElement
        {
            T val = factory();
            val.RemoveNamespaceDeclaration(val.Prefix);
            return val;
        }

        /// <summary>
        /// Add namespaces to a OpenXmlPartRootElement (typically document roots) 
        /// (See section 11.3.9 "Common namespace prefixes" for a list of the namespaces).
        /// </summary>
        /// <param name="root"></param>
        private void AddRootNamespaces(DOX.OpenXmlPartRootElement root)
        {
            root.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            root.AddNamespaceDeclaration("cx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
            root.AddNamespaceDeclaration("cx1", "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex");
            root.AddNamespaceDeclaration("cx2", "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex");
            root.AddNamespaceDeclaration("cx3", "http://schemas.microsoft.com/office/drawing/2016/5/9/chartex");
            root.AddNamespaceDeclaration("cx4", "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex");
            root.AddNamespaceDeclaration("cx5", "http://schemas.microsoft.com/office/drawing/2016/5/11/chartex");
            root.AddNamespaceDeclaration("cx6", "http://schemas.microsoft.com/office/drawing/2016/5/12/chartex");
            root.AddNamespaceDeclaration("cx7", "http://schemas.microsoft.com/office/drawing/2016/5/13/chartex");
            root.AddNamespaceDeclaration("cx8", "http://schemas.microsoft.com/office/drawing/2016/5/14/chartex");
            root.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            root.AddNamespaceDeclaration("aink", "http://schemas.microsoft.com/office/drawing/2016/ink");
            root.AddNamespaceDeclaration("am3d", "http://schemas.microsoft.com/office/drawing/2017/model3d");
            root.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            root.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            root.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            root.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            root.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            root.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            root.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            root.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            root.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            root.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            root.AddNamespaceDeclaration("w16cid", "http://schemas.microsoft.com/office/word/2016/wordml/cid");
            root.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
            root.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            root.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            root.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            root.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");
            // The prefixes listed as Ignorable are all declared above, and so is "mc", which the
            // Ignorable attribute itself needs. A consumer that does not know those namespaces may
            // skip their content instead of rejecting the file.
            root.MCAttributes = new DOX.MarkupCompatibilityAttributes
            {
                Ignorable = "w14 w15 w16se w16cid wp14"
            };
        }

        /// <summary>
        /// Loads the property parts and custom XML parts of the package into the BrabeVelDocument object.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        private void SaveCustomXmlParts(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            GrapeCity.Documents.Word.CustomXmlPartCollection customXmlParts = wpDoc.CustomXmlParts;
            // Despite its name, this method loads: it clears the model's collection and fills it
            // from the package. The two built-in property parts come first, each under a fixed key
            // that CreateCustomXmlParts later uses to look them up.
            customXmlParts.ClearParts();
            // When wordDocument or its property part is null, a null part is passed on, and
            // AddBuiltInPropertiesPart then builds default XML for that key.
            AddBuiltInPropertiesPart(wordDocument?.CoreFilePropertiesPart, "{6C3C8BC8-F283-45AE-878A-BAB7291924A1}", customXmlParts);
            AddBuiltInPropertiesPart(wordDocument?.ExtendedFilePropertiesPart, "{6668398D-A668-4E3E-A5EB-62B293D839F1}", customXmlParts);
            foreach (DOX.Packaging.CustomXmlPart part in mainDocumentPart.CustomXmlParts)
            {
                // The relationship id is kept as ExplicitId, so saving can recreate the part under
                // the same id.
                string id = mainDocumentPart.GetIdOfPart(part);
                ReadCustomXmlPart(part, id, customXmlParts);
            }
        }

        private bool IsInkContent(GrapeCity.Documents.Word.CustomXmlPart customXmlPart)
        {
            // The content type is lowercased before it is compared, so differences in case still
            // count as InkML.
            return customXmlPart.ContentType.ToLower() == "application/inkml+xml";
        }

        private void EnsureInkXml(GrapeCity.Documents.Word.CustomXmlPart customXmlPart)
        {
            // adding the root node of an InkML document
            if (customXmlPart.XmlDocument.DocumentElement == null)
            {
                customXmlPart.XmlDocument.InnerXml = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><inkml:ink xmlns:inkml=\"http://www.w3.org/2003/InkML\"></inkml:ink>";
            }
        }

        /// <summary>
        /// Writes the property parts and custom XML parts of the BrabeVelDocument object into the package.
        /// </summary>
        /// <param name="mainDocumentPart"></param>
        /// <param name="wpDoc"></param>
        /// <returns></returns>
        private DOX.Packaging.CustomXmlPart[] CreateCustomXmlParts(DOX.Packaging.MainDocumentPart mainDocumentPart, BrabeVelDocument wpDoc)
        {
            // Write document properties.
            AddPropertiesPart<DOX.Packaging.CoreFilePropertiesPart>(wpDoc.CustomXmlParts["{6C3C8BC8-F283-45AE-878A-BAB7291924A1}"]);
            AddPropertiesPart<DOX.Packaging.ExtendedFilePropertiesPart>(wpDoc.CustomXmlParts["{6668398D-A668-4E3E-A5EB-62B293D839F1}"]);

            // collect the custom XML parts that are added.
            List<DOX.Packaging.CustomXmlPart> list = new List<DOX.Packaging.CustomXmlPart>();
            this.currentPart = mainDocumentPart;
            // Only parts that pass HasXmlContent are written. Ink parts are given a root element
            // first, and the returned array follows the order of the collection.
            foreach (GrapeCity.Documents.Word.CustomXmlPart item in wpDoc.CustomXmlParts.Where(HasXmlContent))
            {
                if (IsInkContent(item))
                {
                    EnsureInkXml(item);
                }
                list.Add(AddCustomXmlPart(mainDocumentPart, item));
            }
            return list.ToArray();
        }

        private void AddBuiltInPropertiesPart(DOX.Packaging.OpenXmlPart part, string partId, GrapeCity.Documents.Word.CustomXmlPartCollection customXmlParts)
        {
            // Load xml
            XmlDocument xmlDocument = new XmlDocument();
            // Load errors are swallowed, so an unreadable or missing part leaves an empty
            // XmlDocument, which the check below then handles.
            try
            {
                if (part != null)
                {
                    xmlDocument.Load(part.GetStream());
                }
            }
            catch
            {
            }
            // Get content type
            string text = part?.ContentType;
            // Create default xml for part if loading failed or is incorrect
            if (xmlDocument.DocumentElement == null)
            {
                string id;
                if ((id = partId) != null)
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
                Id = partId,
                BuiltIn = true,
                ContentType = text,
                XmlDocument = xmlDocument
            };
            if (part != null)
            {
                // The relationship id is read from wordDocument, the package that owns the
                // property parts.
                customXmlPart.ExplicitId = wordDocument.GetIdOfPart(part);
            }
            XPathNavigator xPathNavigator = xmlDocument.CreateNavigator();
            // The namespace URIs in scope on the first element become the part's schemas, after
            // filtering with TestNotXmlNamespace. With Scope All, the built-in xml namespace is
            // included among them. For the default core document, that means the cp, dc, dcterms,
            // dcmitype and xsi URIs.
            if (xPathNavigator.MoveToFollowing(XPathNodeType.Element))
            {
                customXmlPart.Schemas.AddRange(xPathNavigator.GetNamespacesInScope(XmlNamespaceScope.All).Values
                                               .Where(DelegateCache.Instance.TestNotXmlNamespace));
            }
            customXmlParts.AddPart(customXmlPart);
            if (part != null)
            {
                pendingParts.Remove(part);
            }
        }

        private T AddPropertiesPart<T>(GrapeCity.Documents.Word.CustomXmlPart customXmlPart) where T : DOX.Packaging.OpenXmlPart
        {
            // The part is created under the stored relationship id if there is one. Otherwise the
            // id the package assigns is stored back on the model part.
            T val = wordDocument.AddNewPart<T>(customXmlPart.ContentType, customXmlPart.ExplicitId);
            if (customXmlPart.ExplicitId == null)
            {
                customXmlPart.ExplicitId = wordDocument.GetIdOfPart(val);
            }
            WriteXmlToPart(customXmlPart, val);
            return val;
        }

        private void ReadCustomXmlPart(DOX.Packaging.CustomXmlPart part, string explicitId, GrapeCity.Documents.Word.CustomXmlPartCollection customXmlParts)
        {
            // Load parts
            XmlDocument xmlDocument = new XmlDocument();
            // Parse failures are ignored here as well, leaving an empty document that
            // CreateCustomXmlParts later filters through HasXmlContent.
            try
            {
                xmlDocument.Load(part.GetStream());
            }
            catch
            {
            }
            GrapeCity.Documents.Word.CustomXmlPart customXmlPart = new GrapeCity.Documents.Word.CustomXmlPart
            {
                BuiltIn = false,
                ContentType = part.ContentType,
                XmlDocument = xmlDocument,
                ExplicitId = explicitId
            };
            DOX.Packaging.CustomXmlPropertiesPart customXmlPropertiesPart = part.CustomXmlPropertiesPart;
            if (customXmlPropertiesPart != null)
            {
                DOX.CustomXmlDataProperties.DataStoreItem dataStoreItem = customXmlPropertiesPart.DataStoreItem;
                if (dataStoreItem != null)
                {
                    // The item id and the schema URIs are taken only when they have values. Schema
                    // references without a Uri are skipped.
                    if (dataStoreItem.ItemId?.HasValue ?? false)
                    {
                        customXmlPart.Id = customXmlPropertiesPart.DataStoreItem.ItemId.Value;
                    }
                    if (dataStoreItem.SchemaReferences != null)
                    {
                        foreach (DOX.OpenXmlElement item in dataStoreItem.SchemaReferences)
                        {
                            DOX.CustomXmlDataProperties.SchemaReference schemaReference = (DOX.CustomXmlDataProperties.SchemaReference)item;
                            if (schemaReference.Uri?.HasValue ?? false)
                            {
                                customXmlPart.Schemas.Add(schemaReference.Uri.Value);
                            }
                        }
                    }
                }
                // ExplicitContentType holds the relationship id of the properties part, not a
                // content type. AddCustomXmlPart passes it back as that part's id.
                customXmlPart.ExplicitContentType = part.GetIdOfPart(customXmlPropertiesPart);
                pendingParts.Remove(customXmlPropertiesPart);
            }
            customXmlParts.AddPart(customXmlPart);
            pendingParts.Remove(part);
        }

        private DOX.Packaging.CustomXmlPart AddCustomXmlPart(DOX.Packaging.MainDocumentPart mainDocumentPart, GrapeCity.Documents.Word.CustomXmlPart part)
        {
            // The part is recreated under its stored relationship id, or under a new one that is
            // then written back to the model.
            DOX.Packaging.CustomXmlPart customXmlPart = mainDocumentPart.AddCustomXmlPart(part.ContentType, part.ExplicitId);
            if (part.ExplicitId == null)
            {
                part.ExplicitId = mainDocumentPart.GetIdOfPart(customXmlPart);
            }
            WriteXmlToPart(part, customXmlPart);
            // A properties part is added only when there is something to put in it: a stored id
            // for it, an item id, or at least one schema.
            if (part.ExplicitContentType != null || part.Id != null || part.Schemas.Count > 0)
            {
                DOX.Packaging.CustomXmlPropertiesPart customXmlPropertiesPart = customXmlPart.AddNewPart<DOX.Packaging.CustomXmlPropertiesPart>(part.ExplicitContentType);
                if (part.ExplicitContentType == null)
                {
                    part.ExplicitContentType = customXmlPart.GetIdOfPart(customXmlPropertiesPart);
                }
                DOX.CustomXmlDataProperties.DataStoreItem dataStoreItem = customXmlPropertiesPart.DataStoreItem = new DOX.CustomXmlDataProperties.DataStoreItem
                {
                    ItemId = (part.Id ?? string.Empty)
                };
                if (part.Schemas.Count > 0)
                {
                    DOX.CustomXmlDataProperties.SchemaReferences schemaReferences = dataStoreItem.SchemaReferences = new DOX.CustomXmlDataProperties.SchemaReferences();
                    foreach (string schema in part.Schemas)
                    {
                        // Blank or whitespace-only schema strings are left out. The
                        // SchemaReferences element is still created whenever Schemas is non-empty,
                        // even if all of its entries are blank.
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

        private void WriteXmlToPart(GrapeCity.Documents.Word.CustomXmlPart customXmlPart, DOX.Packaging.OpenXmlPart openXmlPart)
        {
            // FileMode.Create replaces any earlier content of the part. The XmlWriter is disposed
            // before the stream, so its buffered output is flushed into the part before the stream
            // closes.
            using (Stream stream = openXmlPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                stream.Position = 0L;
                using (XmlWriter xmlWriter = XmlWriter.Create(stream))
                {
                    customXmlPart.XmlDocument.Save(xmlWriter);
                }
            }
        }
        #endregion
    }
}
