/*
 * Converts section-level and style-level WordprocessingML settings between Open XML SDK elements
 * and the document model, in both directions. Read methods copy values from SDK elements into
 * model objects, and Build or Create methods produce SDK elements. The builders for page
 * numbering, paper source and note properties return null when nothing needs writing, so a caller
 * can leave the element out. Enum values move between the two models by their numeric value,
 * through direct casts or ConvertEnum. Style loading runs from WriteMainDocumentStyles or
 * WriteGlossaryStyles through WriteStyleDefinitions and ReadStyleElement, and it shares the
 * currentPart field with CreateStyleDefinitionsPart.
 */
namespace GrapeCity.Documents.Core {
    internal partial class BuiltInEquationBuilder {
        /// <summary>
        /// The body never reads current; the argument exists only so the compiler can infer TEnum
        /// from the target property. The value is widened to its numeric value and rebuilt as a
        /// TEnum with the same number. For example, a source member whose underlying value is 2
        /// becomes whichever TEnum member is 2. Enum.ToObject does not check that a matching member
        /// exists.
        /// </summary>
        private static TEnum ConvertEnum<TEnum>(TEnum current, System.Enum value) where TEnum : struct {
            return (TEnum)System.Enum.ToObject(typeof(TEnum), System.Convert.ToInt64(value));
        }
        /// <summary>
        /// Returns null unless at least one of the three groups of settings applies. Each group
        /// creates the element on first use through the null-coalescing assignment. For example,
        /// NumberStyle 0 with no chapter number and no restart yields null, while a restart alone
        /// yields an element that carries only Start.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.PageNumberType BuildPageNumberType(GrapeCity.Documents.Word.PageNumbering numbering) {
            DocumentFormat.OpenXml.Wordprocessing.PageNumberType pageNumberType = null;
            if (numbering.IncludeChapterNumber) {
                pageNumberType = pageNumberType ?? new DocumentFormat.OpenXml.Wordprocessing.PageNumberType();
                pageNumberType.ChapterStyle = (DocumentFormat.OpenXml.ByteValue)numbering.HeadingLevelForChapter;
                // A zero separator is treated as unset and produces no attribute. The separator is
                // only considered when chapter numbering is included.
                if (numbering.ChapterPageSeparator != 0) {
                    pageNumberType.ChapterSeparator = (DocumentFormat.OpenXml.Wordprocessing.ChapterSeparatorValues)numbering.ChapterPageSeparator;
                }
            }
            // The casts in this method assume that the model enums and the SDK enums share numeric
            // values.
            if (numbering.NumberStyle != 0) {
                pageNumberType = pageNumberType ?? new DocumentFormat.OpenXml.Wordprocessing.PageNumberType();
                pageNumberType.Format = (DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues)numbering.NumberStyle;
            }
            if (numbering.RestartPageNumbering) {
                pageNumberType = pageNumberType ?? new DocumentFormat.OpenXml.Wordprocessing.PageNumberType();
                pageNumberType.Start = (DocumentFormat.OpenXml.Int32Value)numbering.StartingNumber;
            }
            return pageNumberType;
        }
        /// <summary>
        /// A null source leaves target unchanged. Each attribute is copied on its own, so an
        /// element that carries only First does not touch target.Other.
        /// </summary>
        private void ReadPaperSource(DocumentFormat.OpenXml.Wordprocessing.PaperSource source, GrapeCity.Documents.Word.PaperSource target) {
            if (source == null) {
                return;
            }
            if (source.First != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<ushort>)null) {
                target.First = (GrapeCity.Documents.Word.PaperTray)source.First.Value;
            }
            if (source.Other != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<ushort>)null) {
                target.Other = (GrapeCity.Documents.Word.PaperTray)source.Other.Value;
            }
        }
        /// <summary>
        /// DefaultBin is never written. If both trays are DefaultBin, the result is null and no
        /// paper source element is needed.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.PaperSource BuildPaperSource(GrapeCity.Documents.Word.PaperSource source) {
            DocumentFormat.OpenXml.Wordprocessing.PaperSource paperSource = null;
            if (source.First != GrapeCity.Documents.Word.PaperTray.DefaultBin) {
                paperSource = paperSource ?? new DocumentFormat.OpenXml.Wordprocessing.PaperSource();
                paperSource.First = (ushort)source.First;
            }
            if (source.Other != GrapeCity.Documents.Word.PaperTray.DefaultBin) {
                paperSource = paperSource ?? new DocumentFormat.OpenXml.Wordprocessing.PaperSource();
                paperSource.Other = (ushort)source.Other;
            }
            return paperSource;
        }
        /// <summary>
        /// Every child is handed to ReadEndnoteElement. Elements it does not recognise are skipped,
        /// so the properties keep whatever values they had before.
        /// </summary>
        private void ReadEndnoteProperties(DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties properties, GrapeCity.Documents.Word.EndnoteOptions options) {
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in properties.Elements()) {
                ReadEndnoteElement(child, options);
            }
        }
        /// <summary>
        /// Dispatches on the local name. The as casts guard each case, so a child whose name
        /// matches but whose SDK type differs is ignored rather than throwing.
        /// </summary>
        private void ReadEndnoteElement(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.EndnoteOptions options) {
            switch (element.LocalName) {
                case "pos":
                    DocumentFormat.OpenXml.Wordprocessing.EndnotePosition position = element as DocumentFormat.OpenXml.Wordprocessing.EndnotePosition;
                    if (position != null && (object)position.Val != null) {
                        options.Location = ConvertEnum(options.Location, position.Val.Value);
                    }
                    break;
                // Val and Format are applied independently. A numFmt element that carries only a
                // custom format string leaves NumberStyle at its earlier value.
                case "numFmt":
                    DocumentFormat.OpenXml.Wordprocessing.NumberingFormat format = element as DocumentFormat.OpenXml.Wordprocessing.NumberingFormat;
                    if (format == null) {
                        break;
                    }
                    if ((object)format.Val != null) {
                        options.NumberStyle = ConvertEnum(options.NumberStyle, format.Val.Value);
                    }
                    if (format.Format != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null) {
                        options.CustomNumberStyle = format.Format.Value;
                    }
                    break;
                case "numRestart":
                    DocumentFormat.OpenXml.Wordprocessing.NumberingRestart restart = element as DocumentFormat.OpenXml.Wordprocessing.NumberingRestart;
                    if (restart != null && (object)restart.Val != null) {
                        options.NumberingRule = ConvertEnum(options.NumberingRule, restart.Val.Value);
                    }
                    break;
                case "numStart":
                    DocumentFormat.OpenXml.Wordprocessing.NumberingStart start = element as DocumentFormat.OpenXml.Wordprocessing.NumberingStart;
                    if (start != null && start.Val != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<ushort>)null) {
                        options.StartingNumber = start.Val.Value;
                    }
                    break;
                // A special endnote reference only places its id into the document's endnote
                // store, with a null entry. No options value changes.
                case "endnote":
                    DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference reference = element as DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference;
                    if (reference != null && reference.Id != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null) {
                        options.Document.EndnoteStore.NotesById[reference.Id.Value] = null;
                    }
                    break;
            }
        }
        /// <summary>
        /// Each property is written when the base options set it explicitly, or when its value
        /// differs from the base. Inherited, unchanged values are therefore left out. Example: the
        /// base has no explicit location and both Locations are equal, so no pos element is
        /// produced. If no property qualifies, the result is null.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties BuildEndnoteProperties(GrapeCity.Documents.Word.EndnoteOptions options, GrapeCity.Documents.Word.EndnoteOptions baseOptions) {
            DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties properties = null;
            if (baseOptions.HasLocation || options.Location != baseOptions.Location) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
                properties.EndnotePosition = new DocumentFormat.OpenXml.Wordprocessing.EndnotePosition();
                properties.EndnotePosition.Val = (DocumentFormat.OpenXml.Wordprocessing.EndnotePositionValues)options.Location;
            }
            // Once this element is emitted, Val always holds the current NumberStyle. The Format
            // attribute is added only when the custom string differs from the base, so an
            // explicitly set but equal custom style is written without it.
            if (baseOptions.HasNumberStyle || baseOptions.HasCustomNumberStyle || options.NumberStyle != baseOptions.NumberStyle || options.CustomNumberStyle != baseOptions.CustomNumberStyle) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
                properties.NumberingFormat = new DocumentFormat.OpenXml.Wordprocessing.NumberingFormat();
                properties.NumberingFormat.Val = (DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues)options.NumberStyle;
                if (options.CustomNumberStyle != baseOptions.CustomNumberStyle) {
                    properties.NumberingFormat.Format = (DocumentFormat.OpenXml.StringValue)options.CustomNumberStyle;
                }
            }
            // StartingNumber is cast to UInt16Value. This matches the ushort that
            // ReadEndnoteElement reads back from numStart.
            if (baseOptions.HasStartingNumber || options.StartingNumber != baseOptions.StartingNumber) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
                properties.NumberingStart = new DocumentFormat.OpenXml.Wordprocessing.NumberingStart();
                properties.NumberingStart.Val = (DocumentFormat.OpenXml.UInt16Value)options.StartingNumber;
            }
            if (baseOptions.HasNumberingRule || options.NumberingRule != baseOptions.NumberingRule) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
                properties.NumberingRestart = new DocumentFormat.OpenXml.Wordprocessing.NumberingRestart();
                properties.NumberingRestart.Val = (DocumentFormat.OpenXml.Wordprocessing.RestartNumberValues)options.NumberingRule;
            }
            return properties;
        }
        /// <summary>
        /// This mirrors ReadEndnoteProperties for footnotes. It uses the same child names and the
        /// same fall-through for unknown elements.
        /// </summary>
        private void ReadFootnoteProperties(DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties properties, GrapeCity.Documents.Word.FootnoteOptions options) {
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in properties.Elements()) {
                ReadFootnoteElement(child, options);
            }
        }
        /// <summary>
        /// The cases match ReadEndnoteElement, except that the SDK types are the footnote ones and
        /// special references go to the footnote store.
        /// </summary>
        private void ReadFootnoteElement(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.FootnoteOptions options) {
            switch (element.LocalName) {
                case "pos":
                    DocumentFormat.OpenXml.Wordprocessing.FootnotePosition position = element as DocumentFormat.OpenXml.Wordprocessing.FootnotePosition;
                    if (position != null && (object)position.Val != null) {
                        options.Location = ConvertEnum(options.Location, position.Val.Value);
                    }
                    break;
                case "numFmt":
                    DocumentFormat.OpenXml.Wordprocessing.NumberingFormat format = element as DocumentFormat.OpenXml.Wordprocessing.NumberingFormat;
                    if (format == null) {
                        break;
                    }
                    if ((object)format.Val != null) {
                        options.NumberStyle = ConvertEnum(options.NumberStyle, format.Val.Value);
                    }
                    if (format.Format != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null) {
                        options.CustomNumberStyle = format.Format.Value;
                    }
                    break;
                case "numRestart":
                    DocumentFormat.OpenXml.Wordprocessing.NumberingRestart restart = element as DocumentFormat.OpenXml.Wordprocessing.NumberingRestart;
                    if (restart != null && (object)restart.Val != null) {
                        options.NumberingRule = ConvertEnum(options.NumberingRule, restart.Val.Value);
                    }
                    break;
                case "numStart":
                    DocumentFormat.OpenXml.Wordprocessing.NumberingStart start = element as DocumentFormat.OpenXml.Wordprocessing.NumberingStart;
                    if (start != null && start.Val != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<ushort>)null) {
                        options.StartingNumber = start.Val.Value;
                    }
                    break;
                // Only the footnote store receives this id, with a null entry. The footnote
                // options themselves are not changed.
                case "footnote":
                    DocumentFormat.OpenXml.Wordprocessing.FootnoteSpecialReference reference = element as DocumentFormat.OpenXml.Wordprocessing.FootnoteSpecialReference;
                    if (reference != null && reference.Id != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<long>)null) {
                        options.Document.FootnoteStore.NotesById[reference.Id.Value] = null;
                    }
                    break;
            }
        }
        /// <summary>
        /// This uses the same inclusion rule as BuildEndnoteProperties: a property is written when
        /// the base sets it explicitly or when the value differs. It returns null when nothing
        /// qualifies.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties BuildFootnoteProperties(GrapeCity.Documents.Word.FootnoteOptions options, GrapeCity.Documents.Word.FootnoteOptions baseOptions) {
            DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties properties = null;
            if (baseOptions.HasLocation || options.Location != baseOptions.Location) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties();
                properties.FootnotePosition = new DocumentFormat.OpenXml.Wordprocessing.FootnotePosition();
                properties.FootnotePosition.Val = (DocumentFormat.OpenXml.Wordprocessing.FootnotePositionValues)options.Location;
            }
            if (baseOptions.HasNumberStyle || baseOptions.HasCustomNumberStyle || options.NumberStyle != baseOptions.NumberStyle || options.CustomNumberStyle != baseOptions.CustomNumberStyle) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties();
                properties.NumberingFormat = new DocumentFormat.OpenXml.Wordprocessing.NumberingFormat();
                properties.NumberingFormat.Val = (DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues)options.NumberStyle;
                if (options.CustomNumberStyle != baseOptions.CustomNumberStyle) {
                    properties.NumberingFormat.Format = (DocumentFormat.OpenXml.StringValue)options.CustomNumberStyle;
                }
            }
            if (baseOptions.HasStartingNumber || options.StartingNumber != baseOptions.StartingNumber) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties();
                properties.NumberingStart = new DocumentFormat.OpenXml.Wordprocessing.NumberingStart();
                properties.NumberingStart.Val = (DocumentFormat.OpenXml.UInt16Value)options.StartingNumber;
            }
            if (baseOptions.HasNumberingRule || options.NumberingRule != baseOptions.NumberingRule) {
                properties = properties ?? new DocumentFormat.OpenXml.Wordprocessing.FootnoteProperties();
                properties.NumberingRestart = new DocumentFormat.OpenXml.Wordprocessing.NumberingRestart();
                properties.NumberingRestart.Val = (DocumentFormat.OpenXml.Wordprocessing.RestartNumberValues)options.NumberingRule;
            }
            return properties;
        }
        /// <summary>
        /// A reference is dropped without error when it is null, has no id, or names a relationship
        /// id that is not a key in headerParts. A missing type attribute falls back to Primary.
        /// </summary>
        private void ReadHeaderReference(DocumentFormat.OpenXml.Wordprocessing.HeaderReference reference, GrapeCity.Documents.Word.Section section) {
            if (reference == null) {
                return;
            }
            if (reference.Id == (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null) {
                return;
            }
            string id = reference.Id.Value;
            if (!headerParts.ContainsKey(id)) {
                return;
            }
            GrapeCity.Documents.Word.HeaderFooterType type = GrapeCity.Documents.Word.HeaderFooterType.Primary;
            if ((object)reference.Type != null) {
                // The cast maps the SDK header/footer value to the model type by number, so both
                // enums must keep the same ordering.
                type = (GrapeCity.Documents.Word.HeaderFooterType)reference.Type.Value;
            }
            section.Headers.Add(headerParts[id], type);
        }
        /// <summary>
        /// Every HeaderFooterType value is visited in the order Enum.GetValues returns, which is
        /// ascending by underlying value. A reference is appended for each header that has content,
        /// after any children already in properties.
        /// </summary>
        private void WriteHeaderReferences(DocumentFormat.OpenXml.Wordprocessing.SectionProperties properties, GrapeCity.Documents.Word.Section section) {
            if (!section.HasHeaders) {
                return;
            }
            foreach (GrapeCity.Documents.Word.HeaderFooterType type in System.Enum.GetValues(typeof(GrapeCity.Documents.Word.HeaderFooterType))) {
                GrapeCity.Documents.Word.HeaderFooter header = section.Headers[type];
                if (header.HasContent) {
                    DocumentFormat.OpenXml.Wordprocessing.HeaderReference reference = properties.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.HeaderReference());
                    // The story key is written as the relationship id. It must match the id under
                    // which the header part was added, or the reference will not resolve.
                    reference.Id = (DocumentFormat.OpenXml.StringValue)header.Story.Key;
                    reference.Type = (DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues)header.Type;
                }
            }
        }
        /// <summary>
        /// This follows the same skip rules as ReadHeaderReference, but looks up footerParts and
        /// adds to the section's footers.
        /// </summary>
        private void ReadFooterReference(DocumentFormat.OpenXml.Wordprocessing.FooterReference reference, GrapeCity.Documents.Word.Section section) {
            if (reference == null) {
                return;
            }
            if (reference.Id == (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null) {
                return;
            }
            string id = reference.Id.Value;
            if (!footerParts.ContainsKey(id)) {
                return;
            }
            GrapeCity.Documents.Word.HeaderFooterType type = GrapeCity.Documents.Word.HeaderFooterType.Primary;
            if ((object)reference.Type != null) {
                type = (GrapeCity.Documents.Word.HeaderFooterType)reference.Type.Value;
            }
            section.Footers.Add(footerParts[id], type);
        }
        /// <summary>
        /// This matches WriteHeaderReferences for footers. Footers without content produce no
        /// reference, and when HasFooters is false nothing is appended at all.
        /// </summary>
        private void WriteFooterReferences(DocumentFormat.OpenXml.Wordprocessing.SectionProperties properties, GrapeCity.Documents.Word.Section section) {
            if (!section.HasFooters) {
                return;
            }
            foreach (GrapeCity.Documents.Word.HeaderFooterType type in System.Enum.GetValues(typeof(GrapeCity.Documents.Word.HeaderFooterType))) {
                GrapeCity.Documents.Word.HeaderFooter footer = section.Footers[type];
                if (footer.HasContent) {
                    DocumentFormat.OpenXml.Wordprocessing.FooterReference reference = properties.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.FooterReference());
                    reference.Id = (DocumentFormat.OpenXml.StringValue)footer.Story.Key;
                    reference.Type = (DocumentFormat.OpenXml.Wordprocessing.HeaderFooterValues)footer.Type;
                }
            }
        }
        /// <summary>
        /// When appending, or when the main part has no styles part, partId stays null. In that
        /// case WriteStyleDefinitions does not replace the collection's Label.
        /// </summary>
        private void WriteMainDocumentStyles(DocumentFormat.OpenXml.Packaging.MainDocumentPart mainPart, GrapeCity.Documents.Word.BrabeVelDocument document, bool append) {
            string partId = !append && mainPart.StyleDefinitionsPart != null ? mainPart.GetIdOfPart(mainPart.StyleDefinitionsPart) : null;
            WriteStyleDefinitions(mainPart.StyleDefinitionsPart, partId, document, append);
        }
        /// <summary>
        /// Glossary styles are always loaded in non-append mode, so the glossary document's default
        /// font and paragraph format are cleared first.
        /// </summary>
        private void WriteGlossaryStyles(DocumentFormat.OpenXml.Packaging.GlossaryDocumentPart glossaryPart, GrapeCity.Documents.Word.GlossaryDocument document) {
            string partId = glossaryPart.StyleDefinitionsPart != null ? glossaryPart.GetIdOfPart(glossaryPart.StyleDefinitionsPart) : null;
            WriteStyleDefinitions(glossaryPart.StyleDefinitionsPart, partId, document, false);
        }
        /// <summary>
        /// In non-append mode the defaults are cleared before the null checks. A document with no
        /// styles part, or a part with no Styles root, therefore ends up with empty defaults.
        /// </summary>
        private void WriteStyleDefinitions(DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart part, string partId, GrapeCity.Documents.Word.DocumentBase document, bool append) {
            GrapeCity.Documents.Word.StyleCollection styles = document.Styles;
            if (!append) {
                styles.DefaultFont.ClearFormatting();
                styles.DefaultParagraphFormat.ClearFormatting();
            }
            if (part == null) {
                return;
            }
            // currentPart is set before any element is read. It is the same field that
            // CreateStyleDefinitionsPart sets when it builds a new part.
            currentPart = part;
            if (partId != null) {
                styles.Label = partId;
            }
            DocumentFormat.OpenXml.Wordprocessing.Styles root = part.Styles;
            if (root == null) {
                return;
            }
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in root.Elements()) {
                ReadStyleElement(child, styles, append);
            }
            // Links are resolved only after every child has been applied. A style can refer to
            // another style that appears later in the part.
            styles.ResolveLinks(append);
            // The part is removed from pendingParts only on this path. The earlier returns for a
            // null part or a null root leave pendingParts unchanged.
            pendingParts.Remove(part);
        }
        /// <summary>
        /// Only doc defaults, latent styles and style elements are handled. Any other child of the
        /// styles root is ignored. The as casts pass null to the handler when the SDK type does not
        /// match.
        /// </summary>
        private void ReadStyleElement(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.StyleCollection styles, bool append) {
            switch (element.LocalName) {
                case "docDefaults":
                    ReadDocDefaults(element as DocumentFormat.OpenXml.Wordprocessing.DocDefaults, styles);
                    break;
                case "latentStyles":
                    ApplyLatentStyles(element as DocumentFormat.OpenXml.Wordprocessing.LatentStyles, styles, append);
                    break;
                case "style":
                    ApplyStyle(element as DocumentFormat.OpenXml.Wordprocessing.Style, styles, append);
                    break;
            }
        }
        /// <summary>
        /// Passing styles.Label as the id reuses an id read earlier. When the label is null the
        /// package assigns one, and that id is then stored back into Label so later references use
        /// it.
        /// </summary>
        private DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart CreateStyleDefinitionsPart(DocumentFormat.OpenXml.Packaging.OpenXmlPart parent, GrapeCity.Documents.Word.DocumentBase document) {
            GrapeCity.Documents.Word.StyleCollection styles = document.Styles;
            DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart part = parent.AddNewPart<DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart>(styles.Label);
            currentPart = part;
            if (styles.Label == null) {
                styles.Label = parent.GetIdOfPart(part);
            }
            DocumentFormat.OpenXml.Wordprocessing.Styles root = part.Styles = new DocumentFormat.OpenXml.Wordprocessing.Styles();
            // These prefix declarations sit on the root. Every prefix named in the Ignorable list
            // below must be declared in scope for the markup compatibility attribute to be valid.
            root.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            root.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            root.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            root.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            root.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            root.AddNamespaceDeclaration("w16cid", "http://schemas.microsoft.com/office/word/2016/wordml/cid");
            root.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
            root.MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes() { Ignorable = "w14 w15 w16se w16cid" };
            root.DocDefaults = BuildDocDefaults(styles);
            root.LatentStyles = CreateLatentStyles(styles);
            // A style with a negative NumberingLevel has its list template given a fresh id and a
            // ListIndex of -1, and registered with the document's templates. This happens before
            // CreateStyle, so the written style carries the new TemplateId.
            foreach (GrapeCity.Documents.Word.Style style in styles.GetAllUsedStyles()) {
                if (style.NumberingLevel < 0) {
                    GrapeCity.Documents.Word.ListTemplate template = style.ListFormat.Template;
                    template.Id = document.ListTemplates.NextTemplateId();
                    template.ListIndex = -1;
                    document.ListTemplates.AddTemplate(template);
                    style.ListFormat.TemplateId = template.Id;
                }
                root.AppendChild(CreateStyle(style));
            }
            // Save writes the built DOM into the part's stream. Without it the part would stay as
            // it was when added.
            root.Save();
            return part;
        }
        /// <summary>
        /// Only rPrDefault and pPrDefault are processed. Other children of the doc defaults element
        /// are skipped.
        /// </summary>
        private void ReadDocDefaults(DocumentFormat.OpenXml.Wordprocessing.DocDefaults docDefaults, GrapeCity.Documents.Word.StyleCollection styles) {
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in docDefaults.Elements()) {
                switch (child.LocalName) {
                    case "rPrDefault":
                        ReadRunPropertiesDefault(child as DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault, styles);
                        break;
                    case "pPrDefault":
                        ApplyDefaultParagraphProperties(child as DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault, styles);
                        break;
                }
            }
        }
        /// <summary>
        /// Both children are always produced, whatever the defaults contain, so the written doc
        /// defaults element is never empty of them.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.DocDefaults BuildDocDefaults(GrapeCity.Documents.Word.StyleCollection styles) {
            return new DocumentFormat.OpenXml.Wordprocessing.DocDefaults() { RunPropertiesDefault = CreateDefaultRunProperties(styles), ParagraphPropertiesDefault = CreateDefaultParagraphProperties(styles) };
        }
        /// <summary>
        /// Nothing changes if the run defaults or their inner run properties are missing. The
        /// default font then keeps its existing state, which is cleared earlier in non-append mode.
        /// </summary>
        private void ReadRunPropertiesDefault(DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault runDefaults, GrapeCity.Documents.Word.StyleCollection styles) {
            if (runDefaults == null) {
                return;
            }
            DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle baseStyle = runDefaults.RunPropertiesBaseStyle;
            if (baseStyle == null) {
                return;
            }
            GrapeCity.Documents.Word.FontBase font = styles.DefaultFont;
            // Each child run property is applied in document order to the same default font
            // object. If a property appears twice, the later one is applied last.
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in baseStyle.Elements()) {
                ApplyRunPropertyToFontBase(child, font);
            }
        }
    }
}
