/*
 * Translates paragraph-level WordprocessingML between the OpenXML SDK tree and the document model,
 * in both directions. On import, ImportParagraphProperties and ImportParagraphFormatChildren pass
 * each child element to ImportParagraphFormatElement, which switches on the element's local name
 * and writes into a ParagraphFormat, handing indentation, spacing, borders, shading, tabs and
 * numbering to sibling readers. Picture bullets take a similar path: ImportPictureBullet builds a
 * PictureBullet from its children and appends it to the template collection, while
 * AppendPictureBullets and CreatePictureBullet write them back out. Section breaks update the
 * shared currentSection field, so paragraphs have to be imported in document order.
 */
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Core
{
    // The spreadsheet engine's ParagraphProperties stands in the global namespace, which outranks this file's usings.
    using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;

    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Copies legacy list indentation into the paragraph's indentation. Both legacy values are
        /// strings, and each is applied independently, so a document may set one without the other.
        /// </summary>
        private void ApplyLegacyNumbering(LegacyNumbering legacyNumbering, GrapeCity.Documents.Word.ParagraphFormat format)
        {
            if (legacyNumbering == null)
            {
                return;
            }

            // A missing Legacy attribute is treated as enabled; only an explicit false stops the
            // import.
            if (legacyNumbering.Legacy != null && !legacyNumbering.Legacy.Value)
            {
                return;
            }

            // Parsing uses the invariant culture so that "1.5" reads the same under any current
            // culture. A value that fails to parse leaves FirstLineIndent unchanged instead of
            // throwing. For example, "360" parses to 360 and is passed through TwipsToPoints
            // before it is stored.
            if (legacyNumbering.LegacyIndent != null && float.TryParse(legacyNumbering.LegacyIndent.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float indent))
            {
                format.Indentation.FirstLineIndent = TwipsToPoints(indent);
            }

            // LegacySpace is stored as the left indent, not as a gap after the number.
            if (legacyNumbering.LegacySpace != null && float.TryParse(legacyNumbering.LegacySpace.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float space))
            {
                format.Indentation.LeftIndent = TwipsToPoints(space);
            }
        }

        /// <summary>
        /// Builds one model picture bullet from a numPicBullet element and appends it to the
        /// template collection. keepAlt is stored as IsLinked and is also passed down to the
        /// content readers.
        /// </summary>
        private void ImportPictureBullet(NumberingPictureBullet source, GrapeCity.Documents.Word.ListTemplateCollection templates, bool keepAlt)
        {
            if (source == null)
            {
                return;
            }

            // Without an id, nothing can refer to the bullet, so the element is skipped entirely
            // and nothing is appended.
            if (source.NumberingPictureBulletId == null)
            {
                return;
            }

            var bullet = new GrapeCity.Documents.Word.PictureBullet(templates.Document);
            // IsCopying stays true while the children are read and is cleared before the bullet
            // joins the collection, so the child reads happen only while the flag is set.
            bullet.IsCopying = true;
            bullet.IsLinked = keepAlt;
            bullet.Id = source.NumberingPictureBulletId;

            // Any child other than pict or drawing is ignored by ImportPictureBulletContent.
            foreach (var child in source.Elements())
            {
                this.ImportPictureBulletContent(child, bullet, keepAlt);
            }

            bullet.IsCopying = false;
            templates.PictureBullets.AppendBullet(bullet);
        }

        private void ImportPictureBulletContent(OpenXmlElement element, GrapeCity.Documents.Word.PictureBullet bullet, bool keepAlt)
        {
            switch (element.LocalName)
            {
                case "pict":
                    this.ReadPictureBullet(element as PictureBulletBase, bullet, keepAlt);
                    break;
                case "drawing":
                    // The drawing is deep-cloned, so the stored node does not stay attached to the
                    // source tree.
                    bullet.PrimaryFormat = new AdjustValueCollection(element.CloneNode(true));
                    break;
            }
        }

        /// <summary>
        /// Writes the picture bullets back under the numbering element, in collection order,
        /// skipping any that the cached predicate rejects. A null collection writes nothing.
        /// </summary>
        private void AppendPictureBullets(DocumentFormat.OpenXml.Wordprocessing.Numbering numbering, GrapeCity.Documents.Word.ListTemplateCollection templates)
        {
            if (templates.PictureBullets == null)
            {
                return;
            }

            foreach (var bullet in templates.PictureBullets.Where(DelegateCache.Instance.TestPictureBulletNotHidden))
            {
                numbering.AppendChild(this.CreatePictureBullet(bullet));
            }
        }

        /// <summary>
        /// Only one form of the bullet is exported. A stored drawing takes precedence, and
        /// CreatePictureBulletBase runs only when PrimaryFormat is null.
        /// </summary>
        private NumberingPictureBullet CreatePictureBullet(GrapeCity.Documents.Word.PictureBullet bullet)
        {
            var result = new NumberingPictureBullet();
            result.NumberingPictureBulletId = bullet.Id;
            if (bullet.PrimaryFormat != null)
            {
                // The element comes from PrimaryFormat.Clone() and not from the stored element
                // itself, and it is cast to Drawing, so PrimaryFormat is expected to wrap a
                // drawing element.
                result.Drawing = (DocumentFormat.OpenXml.Wordprocessing.Drawing)bullet.PrimaryFormat.Clone().Element;
            }
            else
            {
                result.PictureBulletBase = this.CreatePictureBulletBase(bullet);
            }

            return result;
        }

        /// <summary>
        /// Reads pPr into the paragraph's own format. The paragraph is passed along so that pStyle,
        /// rPr and sectPr can reach the paragraph itself.
        /// </summary>
        private void ImportParagraphProperties(ParagraphProperties properties, GrapeCity.Documents.Word.Paragraph paragraph)
        {
            var format = paragraph.Format;
            // The children are snapshotted with ToList because the sectPr case removes its element
            // from this same parent; removing it while enumerating Elements() directly would
            // disturb the enumeration.
            foreach (var child in properties.Elements().ToList())
            {
                this.ImportParagraphFormatElement(child, format, paragraph);
            }
        }

        /// <summary>
        /// Reads format children for cases with no paragraph. Here paragraph is null, so pStyle is
        /// silently ignored.
        /// </summary>
        private void ImportParagraphFormatChildren(OpenXmlCompositeElement element, GrapeCity.Documents.Word.ParagraphFormat format)
        {
            foreach (var child in element.Elements())
            {
                this.ImportParagraphFormatElement(child, format, null);
            }
        }

        /// <summary>
        /// Maps one pPr child onto the format. Unknown local names fall through and change nothing.
        /// Most boolean cases follow the on/off rule: a present element with no Val means true. So
        /// a bare keepNext sets KeepWithNext to true, while keepNext with Val false sets it to
        /// false.
        /// </summary>
        private void ImportParagraphFormatElement(OpenXmlElement element, GrapeCity.Documents.Word.ParagraphFormat format, GrapeCity.Documents.Word.Paragraph paragraph)
        {
            switch (element.LocalName)
            {
                case "adjustRightInd":
                    var adjustRightIndent = element as AdjustRightIndent;
                    if (adjustRightIndent == null)
                    {
                        break;
                    }

                    var adjustRightIndentValue = adjustRightIndent.Val;
                    format.Indentation.AutoAdjustRightIndent = adjustRightIndentValue != null ? adjustRightIndentValue.Value : true;
                    break;
                case "autoSpaceDE":
                    var autoSpaceDE = element as AutoSpaceDE;
                    if (autoSpaceDE == null)
                    {
                        break;
                    }

                    var autoSpaceDEValue = autoSpaceDE.Val;
                    format.Spacing.AddSpaceBetweenFarEastAndAlpha = autoSpaceDEValue != null ? autoSpaceDEValue.Value : true;
                    break;
                case "autoSpaceDN":
                    var autoSpaceDN = element as AutoSpaceDN;
                    if (autoSpaceDN == null)
                    {
                        break;
                    }

                    var autoSpaceDNValue = autoSpaceDN.Val;
                    format.Spacing.AddSpaceBetweenFarEastAndDigit = autoSpaceDNValue != null ? autoSpaceDNValue.Value : true;
                    break;
                case "bidi":
                    var bidi = element as BiDi;
                    if (bidi == null)
                    {
                        break;
                    }

                    var bidiValue = bidi.Val;
                    // Same on/off rule as the cases above: a bare bidi element turns Bidi on.
                    format.Bidi = bidiValue != null ? bidiValue.Value : true;
                    break;
                case "contextualSpacing":
                    var contextualSpacing = element as ContextualSpacing;
                    if (contextualSpacing == null)
                    {
                        break;
                    }

                    var contextualSpacingValue = contextualSpacing.Val;
                    format.Spacing.NoSpaceBetweenParagraphsOfSameStyle = contextualSpacingValue != null ? contextualSpacingValue.Value : true;
                    break;
                case "ind":
                    this.ApplyIndentation(element as Indentation, format.Indentation);
                    break;
                case "jc":
                    var justification = element as Justification;
                    if (justification == null)
                    {
                        break;
                    }

                    var justificationValue = justification.Val;
                    if (justificationValue == null)
                    {
                        break;
                    }

                    // The cast maps by underlying number, so this assignment depends on
                    // ParagraphAlignment having the same numeric layout as the SDK's justification
                    // values. A jc element without Val leaves Alignment unchanged.
                    format.Alignment = (GrapeCity.Documents.Word.ParagraphAlignment)(justificationValue.Value);
                    break;
                case "keepLines":
                    var keepLines = element as KeepLines;
                    if (keepLines == null)
                    {
                        break;
                    }

                    var keepLinesValue = keepLines.Val;
                    format.KeepTogether = keepLinesValue != null ? keepLinesValue.Value : true;
                    break;
                case "keepNext":
                    var keepNext = element as KeepNext;
                    if (keepNext == null)
                    {
                        break;
                    }

                    var keepNextValue = keepNext.Val;
                    format.KeepWithNext = keepNextValue != null ? keepNextValue.Value : true;
                    break;
                case "kinsoku":
                    var kinsoku = element as Kinsoku;
                    if (kinsoku == null)
                    {
                        break;
                    }

                    var kinsokuValue = kinsoku.Val;
                    format.FarEastLineBreakControl = kinsokuValue != null ? kinsokuValue.Value : true;
                    break;
                case "mirrorIndents":
                    var mirrorIndents = element as MirrorIndents;
                    if (mirrorIndents == null)
                    {
                        break;
                    }

                    var mirrorIndentsValue = mirrorIndents.Val;
                    format.Indentation.MirrorIndents = mirrorIndentsValue != null ? mirrorIndentsValue.Value : true;
                    break;
                case "numPr":
                    this.ApplyNumberingProperties(element as NumberingProperties, format.ListFormatInternal);
                    break;
                case "outlineLvl":
                    var outlineLevel = element as OutlineLevel;
                    if (outlineLevel == null)
                    {
                        break;
                    }

                    var outlineLevelValue = outlineLevel.Val;
                    if (outlineLevelValue == null)
                    {
                        break;
                    }

                    // The outline level integer is cast straight to the model enum without a range
                    // check. For example, Val 0 becomes whichever OutlineLevel member has the
                    // value 0.
                    format.OutlineLevel = (GrapeCity.Documents.Word.OutlineLevel)outlineLevelValue.Value;
                    break;
                case "overflowPunct":
                    var overflowPunctuation = element as OverflowPunctuation;
                    if (overflowPunctuation == null)
                    {
                        break;
                    }

                    var overflowPunctuationValue = overflowPunctuation.Val;
                    format.HangingPunctuation = overflowPunctuationValue != null ? overflowPunctuationValue.Value : true;
                    break;
                case "pageBreakBefore":
                    var pageBreakBefore = element as PageBreakBefore;
                    if (pageBreakBefore == null)
                    {
                        break;
                    }

                    var pageBreakBeforeValue = pageBreakBefore.Val;
                    format.PageBreakBefore = pageBreakBeforeValue != null ? pageBreakBeforeValue.Value : true;
                    break;
                case "pBdr":
                    this.ReadBorders(element as ParagraphBorders, format.Borders);
                    break;
                case "pStyle":
                    var styleId = element as ParagraphStyleId;
                    if (styleId == null)
                    {
                        break;
                    }

                    var styleIdValue = styleId.Val;
                    if (styleIdValue != null && paragraph != null)
                    {
                        // The style id is stored as StyleName without being resolved against the
                        // style table.
                        paragraph.StyleName = styleIdValue.Value;
                    }

                    break;
                case "shd":
                    this.ReadShading(element as Shading, format.Shading);
                    break;
                case "snapToGrid":
                    var snapToGrid = element as SnapToGrid;
                    if (snapToGrid == null)
                    {
                        break;
                    }

                    var snapToGridValue = snapToGrid.Val;
                    // The sense is inverted here. snapToGrid with Val false gives
                    // DisableLineHeightGrid true, and a bare snapToGrid gives false, because an
                    // element with no Val counts as snapping on.
                    format.DisableLineHeightGrid = snapToGridValue != null ? !snapToGridValue.Value : false;
                    break;
                case "spacing":
                    this.ApplySpacing(element as SpacingBetweenLines, format.Spacing);
                    break;
                case "suppressAutoHyphens":
                    var suppressAutoHyphens = element as SuppressAutoHyphens;
                    if (suppressAutoHyphens == null)
                    {
                        break;
                    }

                    var suppressAutoHyphensValue = suppressAutoHyphens.Val;
                    // This case is also inverted: suppressAutoHyphens with no Val means
                    // suppression is on, so Hyphenation becomes false. Val false gives Hyphenation
                    // true.
                    format.Hyphenation = suppressAutoHyphensValue != null ? !suppressAutoHyphensValue.Value : false;
                    break;
                case "suppressLineNumbers":
                    var suppressLineNumbers = element as SuppressLineNumbers;
                    if (suppressLineNumbers == null)
                    {
                        break;
                    }

                    var suppressLineNumbersValue = suppressLineNumbers.Val;
                    format.NoLineNumber = suppressLineNumbersValue != null ? suppressLineNumbersValue.Value : true;
                    break;
                case "tabs":
                    this.ApplyTabStops(element as Tabs, format.TabStops);
                    break;
                case "textAlignment":
                    var textAlignment = element as TextAlignment;
                    if (textAlignment == null)
                    {
                        break;
                    }

                    var textAlignmentValue = textAlignment.Val;
                    if (textAlignmentValue == null)
                    {
                        break;
                    }

                    // Like jc, this numeric cast relies on BaseLineAlignment matching the SDK's
                    // text alignment values member for member.
                    format.BaseLineAlignment = (GrapeCity.Documents.Word.BaseLineAlignment)(textAlignmentValue.Value);
                    break;
                case "textboxTightWrap":
                    var tightWrap = element as TextBoxTightWrap;
                    if (tightWrap == null)
                    {
                        break;
                    }

                    var tightWrapValue = tightWrap.Val;
                    if (tightWrapValue == null)
                    {
                        break;
                    }

                    // This is another numeric enum cast, so TextboxTightWrap has to stay aligned
                    // with the SDK values.
                    format.TextboxTightWrap = (GrapeCity.Documents.Word.TextboxTightWrap)(tightWrapValue.Value);
                    break;
                case "textDirection":
                    // ToTextFlowRotation returns null for input it cannot map, and in that case
                    // TextFlowDirection is left as it was.
                    var rotation = this.ToTextFlowRotation(element as TextDirection);
                    if (!rotation.HasValue)
                    {
                        break;
                    }

                    format.TextFlowDirection = (GrapeCity.Documents.Word.TextFlowDirection)rotation.Value;
                    break;
                case "topLinePunct":
                    var topLinePunctuation = element as TopLinePunctuation;
                    if (topLinePunctuation == null)
                    {
                        break;
                    }

                    var topLinePunctuationValue = topLinePunctuation.Val;
                    format.HalfWidthPunctuationOnTopOfLine = topLinePunctuationValue != null ? topLinePunctuationValue.Value : true;
                    break;
                case "widowControl":
                    var widowControl = element as WidowControl;
                    if (widowControl == null)
                    {
                        break;
                    }

                    var widowControlValue = widowControl.Val;
                    format.WidowControl = widowControlValue != null ? widowControlValue.Value : true;
                    break;
                case "wordWrap":
                    var wordWrap = element as WordWrap;
                    if (wordWrap == null)
                    {
                        break;
                    }

                    var wordWrapValue = wordWrap.Val;
                    format.WordWrap = wordWrapValue != null ? wordWrapValue.Value : true;
                    break;
                case "rPr":
                    // Reads the paragraph mark's run properties into paragraph.Mark instead of
                    // into the format.
                    this.ReadParagraphMarkElements(element, paragraph.Mark);
                    break;
                case "sectPr":
                    // A paragraph-level sectPr ends the current section at this paragraph. Its
                    // properties are read into the section that is closing, and only then does the
                    // break open a new section, which later paragraphs fill. Removing the element
                    // afterwards keeps it from being processed again with the paragraph.
                    var sectionProperties = element as SectionProperties;
                    this.ReadSectionProperties(sectionProperties, this.currentSection);
                    this.currentSection = paragraph.AddSectionBreak(GrapeCity.Documents.Word.SectionStart.NewPage);
                    sectionProperties.Remove();
                    break;
                case "cnfStyle":
                    // The conditional-format bits are kept as flags; CreateParagraphProperties
                    // turns them back into cnfStyle.
                    format._formatFlags = ReadConditionalFormatStyle(element as ConditionalFormatStyle);
                    break;
                case "divId":
                    // The divId, pPrChange, framePr and suppressOverlap elements are not
                    // interpreted. Each one is stored as a deep clone so that it can be written
                    // out again unchanged. The divId clone goes into _cnfStyle and the pPrChange
                    // clone into _numPr, and CreateParagraphProperties reads them back from those
                    // same fields.
                    format._cnfStyle = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "framePr":
                    format.FramePropertiesInternal = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "pPrChange":
                    format._numPr = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "suppressOverlap":
                    format.SuppressOverlap = new AdjustValueCollection(element.CloneNode(true));
                    break;
            }
        }

        /// <summary>
        /// Builds the pPr for export and returns null when the paragraph has nothing to write. Each
        /// optional part creates the properties object only when it is first needed.
        /// </summary>
        private ParagraphProperties CreateParagraphProperties(GrapeCity.Documents.Word.Paragraph paragraph)
        {
            GrapeCity.Documents.Word.ParagraphFormat format = null;
            ParagraphProperties properties = null;

            // ToParagraphProperties runs only for paragraphs with formatting, and format stays
            // null otherwise. That means the conditional-format, divId and pPrChange parts below
            // are written only when HasFormatting is true.
            if (paragraph.HasFormatting)
            {
                format = paragraph.Format;
                properties = this.ToParagraphProperties(format);
            }

            // The mark's run properties are added only when HasMarkFormatting is true and
            // CreateParagraphMarkRunProperties returns something.
            if (paragraph.HasMarkFormatting && this.CreateParagraphMarkRunProperties(paragraph.Mark) != null)
            {
                properties = properties ?? new ParagraphProperties();
                properties.ParagraphMarkRunProperties = this.CreateParagraphMarkRunProperties(paragraph.Mark);
            }

            // The style id is written whenever StyleName is non-empty, even for a paragraph
            // without other formatting.
            if (!string.IsNullOrEmpty(paragraph.StyleName))
            {
                properties = properties ?? new ParagraphProperties();
                properties.ParagraphStyleId = new ParagraphStyleId() { Val = paragraph.StyleName };
            }

            // Zero flags means no conditional formatting, so cnfStyle is omitted.
            if (format != null && format._formatFlags != 0)
            {
                properties = properties ?? new ParagraphProperties();
                properties.ConditionalFormatStyle = this.CreateConditionalFormatStyle(format._formatFlags);
            }

            if (format?._cnfStyle != null)
            {
                properties = properties ?? new ParagraphProperties();
                // The element read in as divId is written back from _cnfStyle, matching the import
                // side.
                properties.DivId = (DivId)format._cnfStyle.Clone().Element;
            }

            if (format?._numPr != null)
            {
                properties = properties ?? new ParagraphProperties();
                // The pPrChange captured on import comes back from _numPr as
                // ParagraphPropertiesChange.
                properties.ParagraphPropertiesChange = (ParagraphPropertiesChange)format._numPr.Clone().Element;
            }

            return properties;
        }
    }
}
