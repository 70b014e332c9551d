/*
 * Converts tab stops, paragraph-mark run properties and section properties between Open XML
 * wordprocessing elements and the Word document model, in both directions. On reading,
 * ApplyTabStops, ReadParagraphMarkElements and ReadSectionProperties fill model objects, and
 * ReadSectionProperties hands most section children to ReadSectionChildElement, which routes each
 * one by local name to a per-element reader. On writing, CreateTabs,
 * CreateParagraphMarkRunProperties and AttachSectionProperties build new elements from the model.
 * Elements the model keeps only as raw XML, such as duplicate tab stops, revision marks and
 * printer settings, are stored as cloned nodes in AdjustValueCollection and cloned again on
 * output. ReadSectionProperties writes page setup through the shared currentSection field and sets
 * IsPendingInsert.
 */
using DocumentFormat.OpenXml;
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;
using WP = DocumentFormat.OpenXml.Office2010.Word;
using W15 = DocumentFormat.OpenXml.Office2013.Word;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Maps the model's text flow direction to the Open XML enum; left-to-right top-to-bottom
        /// and any value not listed fall to the default branch.
        /// </summary>
        private W.TextDirectionValues ToOpenXmlTextDirection(TextFlowDirection direction)
        {
            switch (direction)
            {
                case TextFlowDirection.BottomToTopLeftToRight:
                    return W.TextDirectionValues.BottomToTopLeftToRight;
                case TextFlowDirection.LeftToRightTopToBottomRotated:
                    return W.TextDirectionValues.LefttoRightTopToBottomRotated;
                case TextFlowDirection.TopToBottomLeftToRightRotated:
                    return W.TextDirectionValues.TopToBottomLeftToRightRotated;
                case TextFlowDirection.TopToBottomRightToLeftRotated:
                    return W.TextDirectionValues.TopToBottomRightToLeftRotated;
                case TextFlowDirection.TopToBottomRightToLeft:
                    return W.TextDirectionValues.TopToBottomRightToLeft;
                default:
                    return W.TextDirectionValues.LefToRightTopToBottom;
            }
        }

        /// <summary>
        /// Merges w:tab children into the collection by position, converted from twips to points
        /// (720 twips becomes 36 pt). The first stop at a position sets its alignment and leader. A
        /// later stop at a position already present is not applied; its clone is appended to that
        /// stop's UnparsedXml so CreateTabs can write it back. Elements that are not w:tab, or have
        /// no position, are skipped.
        /// </summary>
        private void ApplyTabStops(W.Tabs tabs, TabStopCollection out_tabStopCollection)
        {
            if (tabs == null)
                return;
            foreach (OpenXmlElement elem in tabs.Elements())
            {
                if (elem is W.TabStop docxTabStop && docxTabStop.Position != null)
                {
                    var posInPoints = TwipsToPoints(docxTabStop.Position.Value);
                    // Taken before EnsureTabStop, so it reports whether the position existed
                    // before this element was seen.
                    bool hasL = out_tabStopCollection.ContainsPosition(posInPoints);
                    var tabStop = out_tabStopCollection.EnsureTabStop(posInPoints);
                    if (hasL)
                    {
                        // Reuses the list from earlier duplicates at this position, so three stops
                        // at the same position leave two clones in the list.
                        var removeValWhenConflict = tabStop.UnparsedXml ?? new List<AdjustValueCollection>();
                        removeValWhenConflict.Add(new AdjustValueCollection(elem.CloneNode(true)));
                        tabStop.UnparsedXml = removeValWhenConflict;
                    }
                    else if (tabStop != null)
                    {
                        // Start is read as Left and End as Right, so CreateTabs later writes Left
                        // and Right. A missing or unlisted Val leaves the alignment as it was.
                        if (docxTabStop.Val != null)
                            switch (docxTabStop.Val.Value)
                            {
                                case W.TabStopValues.Clear:
                                    tabStop.Alignment = TabStopAlignment.Clear;
                                    break;
                                case W.TabStopValues.Left:
                                case W.TabStopValues.Start:
                                    tabStop.Alignment = TabStopAlignment.Left;
                                    break;
                                case W.TabStopValues.Center:
                                    tabStop.Alignment = TabStopAlignment.Center;
                                    break;
                                case W.TabStopValues.Right:
                                case W.TabStopValues.End:
                                    tabStop.Alignment = TabStopAlignment.Right;
                                    break;
                                case W.TabStopValues.Decimal:
                                    tabStop.Alignment = TabStopAlignment.Decimal;
                                    break;
                                case W.TabStopValues.Bar:
                                    tabStop.Alignment = TabStopAlignment.Bar;
                                    break;
                                case W.TabStopValues.Number:
                                    tabStop.Alignment = TabStopAlignment.List;
                                    break;
                            }
                        // The leader is converted by a plain cast, so the numeric values of the
                        // two leader enums have to line up.
                        if (docxTabStop.Leader != null)
                            tabStop.Leader = (GrapeCity.Documents.Word.TabStopLeader)(docxTabStop.Leader.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Writes every non-default tab stop as a w:tab and returns null when none remain, so the
        /// caller can leave w:tabs out entirely.
        /// </summary>
        private W.Tabs CreateTabs(TabStopCollection tabStopCollection)
        {
            var list = tabStopCollection.Where(tabStop => !tabStop.IsDefaultTabStop).ToArray();
            if (list == null || list.Length == 0)
            {
                return null;
            }

            var tabs = new W.Tabs();
            foreach (var tabStop in list)
            {
                var docxTabStop = tabs.AppendChild(new W.TabStop());
                // Points back to twips: 36 pt becomes 720.
                docxTabStop.Position = PointsToTwips(tabStop.Position);
                // Only the directly set alignment is written; an alignment not listed here leaves
                // Val unset on the element.
                switch (tabStop.DirectAlignment)
                {
                    case TabStopAlignment.Clear:
                        docxTabStop.Val = W.TabStopValues.Clear;
                        break;
                    case TabStopAlignment.Left:
                        docxTabStop.Val = W.TabStopValues.Left;
                        break;
                    case TabStopAlignment.Center:
                        docxTabStop.Val = W.TabStopValues.Center;
                        break;
                    case TabStopAlignment.Right:
                        docxTabStop.Val = W.TabStopValues.Right;
                        break;
                    case TabStopAlignment.Decimal:
                        docxTabStop.Val = W.TabStopValues.Decimal;
                        break;
                    case TabStopAlignment.Bar:
                        docxTabStop.Val = W.TabStopValues.Bar;
                        break;
                    case TabStopAlignment.List:
                        docxTabStop.Val = W.TabStopValues.Number;
                        break;
                }

                // An inherited leader is not written, only one set on this stop.
                if (tabStop.HasDirectLeader)
                    docxTabStop.Leader = (DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues)(tabStop.Leader);
                // Duplicates captured by ApplyTabStops are appended straight after their stop, as
                // fresh clones so the stored nodes are never moved into this tree.
                if (tabStop.UnparsedXml != null)
                {
                    foreach (var rm in tabStop.UnparsedXml)
                    {
                        tabs.AppendChild(rm.Clone().Element as OpenXmlElement);
                    }
                }
            }

            return tabs;
        }

        /// <summary>
        /// Revision, conflict and math children of the paragraph mark's run properties are kept as
        /// cloned XML; every other child is read as a font property by ApplyRunPropertyToFont. If a
        /// name repeats, the last element wins.
        /// </summary>
        private void ReadParagraphMarkElements(OpenXmlElement runPropertiesElem, ParagraphMark outMark)
        {
            foreach (var elem in runPropertiesElem.Elements())
            {
                switch (elem.LocalName)
                {
                    case "conflictDel":
                        outMark.ConflictDeletion = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "conflictIns":
                        outMark.ConflictInsertion = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "ins":
                        outMark.Inserted = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "del":
                        outMark.Deleted = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "moveFrom":
                        outMark.MoveFrom = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "moveTo":
                        outMark.MoveTo = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "oMath":
                        outMark.OfficeMath = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    case "rPrChange":
                        outMark.RunPropertyChange = new AdjustValueCollection(elem.CloneNode(true));
                        break;
                    default:
                        ApplyRunPropertyToFont(elem, outMark.Font, outMark);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the paragraph mark's rPr from the formatting produced by BuildRunProperties plus
        /// the stored revision and math elements. Children of the built rPr are cloned because an
        /// Open XML element that already has a parent cannot be appended elsewhere. Each stored
        /// element is cast to its expected type, so a stored element of a different type throws
        /// InvalidCastException here.
        /// </summary>
        private W.ParagraphMarkRunProperties CreateParagraphMarkRunProperties(ParagraphMark paraMark)
        {
            List<OpenXmlElement> elems = new List<OpenXmlElement>();
            var rPr = BuildRunProperties(paraMark);
            if (rPr != null)
            {
                elems.AddRange(rPr.ChildElements.Select(e => (OpenXmlElement)e.CloneNode(true)));
            }

            if (paraMark.ConflictDeletion != null)
            {
                elems.Add((WP.ConflictDeletion)paraMark.ConflictDeletion.Clone().Element);
            }
            if (paraMark.ConflictInsertion != null)
            {
                elems.Add((WP.ConflictInsertion)paraMark.ConflictInsertion.Clone().Element);
            }
            if (paraMark.Inserted != null)
            {
                elems.Add((W.Inserted)paraMark.Inserted.Clone().Element);
            }

            if (paraMark.MoveFrom != null)
            {
                elems.Add((W.MoveFrom)paraMark.MoveFrom.Clone().Element);
            }

            if (paraMark.MoveTo != null)
            {
                elems.Add((W.MoveTo)paraMark.MoveTo.Clone().Element);
            }

            if (paraMark.OfficeMath != null)
            {
                elems.Add((W.OfficeMath)paraMark.OfficeMath.Clone().Element);
            }

            if (paraMark.RunPropertyChange != null)
            {
                elems.Add((W.ParagraphMarkRunPropertiesChange)paraMark.RunPropertyChange.Clone().Element);
            }

            if (paraMark.Deleted != null)
            {
                elems.Add((W.Deleted)paraMark.Deleted.Clone().Element);
            }

            // With neither formatting nor stored elements, null is returned so no empty rPr is
            // written.
            if (elems.Count == 0)
                return null;

            var paraMarkRPr = new W.ParagraphMarkRunProperties();
            // The final order is set by ElementComparer keyed on ElementOrderKey, not by the order
            // of the additions above; Deleted, added last, is placed by the comparer like the
            // rest.
            elems.Sort(new ElementComparer(new ElementOrderKey()));
            paraMarkRPr.Append(elems);
            return paraMarkRPr;
        }

        /// <summary>
        /// Reads a sectPr into the model; null input changes nothing. Revision ids go to the
        /// docSection argument, while page setup and form protection go to currentSection.
        /// </summary>
        private void ReadSectionProperties(W.SectionProperties outSectPr, Section docSection)
        {
            if (outSectPr == null)
                return;
            IsPendingInsert = true;
            var pageSetup = currentSection.PageSetup;
            // Rsid values are hex strings parsed as invariant-culture ints: "0012AB34" becomes
            // 1223476, and eight digits with the top bit set parse to a negative int. A value that
            // fails to parse leaves the id unchanged.
            if (outSectPr.RsidR != null && int.TryParse(outSectPr.RsidR.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var r))
                docSection.RevisionId.AdditionId = r;
            if (outSectPr.RsidDel != null && int.TryParse(outSectPr.RsidDel.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var d))
                docSection.RevisionId.DeletionId = d;
            if (outSectPr.RsidSect != null && int.TryParse(outSectPr.RsidSect.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var s))
                docSection.RevisionId.PropertiesId = s;
            if (outSectPr.RsidRPr != null && int.TryParse(outSectPr.RsidRPr.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var p))
                docSection.RevisionId.MarkerPropertiesId = p;
            foreach (var elem in outSectPr.Elements())
            {
                // formProt is handled here because it sets a section flag, not a page setup
                // property; all other children go to ReadSectionChildElement.
                if (elem.LocalName == "formProt")
                {
                    var formProt = elem as W.FormProtection;
                    if (formProt != null)
                    {
                        var val = formProt.Val;
                        // An absent val counts as on, so a bare formProt element protects the
                        // section.
                        currentSection.ProtectedForForms = (val == null || val.Value);
                    }
                }
                else
                {
                    ReadSectionChildElement(elem, pageSetup);
                }
            }
        }

        /// <summary>
        /// Routes one sectPr child by local name to the matching page setup property; unknown names
        /// are ignored. For the on/off elements an absent val means true. The sub-readers get elem
        /// cast with as, which yields null when the local name matches but the element is of
        /// another type.
        /// </summary>
        private void ReadSectionChildElement(OpenXmlElement elem, PageSetup outPageSetup)
        {
            switch (elem.LocalName)
            {
                case "bidi":
                    if (elem is W.BiDi docxBiDi)
                    {
                        var val = docxBiDi.Val;
                        // bidi with no val, or val true, sets Bidi to true; an explicit false sets
                        // it to false.
                        outPageSetup.Bidi = (val == null || val.Value);
                    }
                    break;
                case "type":
                    if (elem is W.SectionType docxType && docxType.Val is var val2 && val2 != null)
                    {
                        // Section start is copied by casting the Open XML value to the model enum;
                        // an absent val leaves it unchanged.
                        outPageSetup.SectionStart = (GrapeCity.Documents.Word.SectionStart)(val2.Value);
                    }
                    break;
                case "noEndnote":
                    if (elem is W.NoEndnote docxNoEndnote)
                    {
                        var val = docxNoEndnote.Val;
                        outPageSetup.SuppressEndnotes = (val == null || val.Value);
                    }
                    break;
                case "titlePg":
                    if (elem is W.TitlePage docxTitlePage)
                    {
                        var val = docxTitlePage.Val;
                        outPageSetup.DifferentFirstPageHeaderFooter = (val == null || val.Value);
                    }
                    break;
                case "rtlGutter":
                    if (elem is W.GutterOnRight docxGutterRight)
                    {
                        var val = docxGutterRight.Val;
                        // A bare rtlGutter or a true val puts the gutter on the right; val false
                        // puts it on the left.
                        outPageSetup.Margin.GutterPosition = val == null || val ? GutterPosition.Right : GutterPosition.Left;
                    }
                    break;
                case "vAlign":
                    if (elem is W.VerticalTextAlignmentOnPage docxAlign && docxAlign.Val is var val3 && val3 != null)
                    {
                        // Vertical alignment is also copied by a cast; an absent val leaves it as
                        // it was.
                        outPageSetup.VerticalAlignment = (GrapeCity.Documents.Word.VerticalAlignment)(val3.Value);
                    }
                    break;
                case "textDirection":
                    // ToTextFlowRotation returns a nullable value; null leaves the flow direction
                    // unchanged.
                    var direction = ToTextFlowRotation(elem as W.TextDirection);
                    if (direction != null)
                        outPageSetup.TextFlowDirection = (TextFlowDirection)direction.Value;
                    break;
                case "footnoteColumns":
                    if (elem is W15.FootnoteColumns docxFtCols && docxFtCols.Val is var v && v != null)
                        outPageSetup.FootnoteOptions.LayoutColumns = v.Value;
                    break;
                case "pgSz":
                    ReadPageSize(elem as W.PageSize, outPageSetup.Size);
                    break;
                case "pgMar":
                    ReadPageMargin(elem as W.PageMargin, outPageSetup.Margin);
                    break;
                case "cols":
                    ReadColumns(elem as W.Columns, outPageSetup.TextColumns);
                    break;
                case "pgBorders":
                    ReadPageBorders(elem as W.PageBorders, outPageSetup.Borders);
                    break;
                case "docGrid":
                    ReadDocGrid(elem as W.DocGrid, outPageSetup.Grid);
                    break;
                case "lnNumType":
                    ReadLineNumbering(elem as W.LineNumberType, outPageSetup.LineNumbering);
                    break;
                case "pgNumType":
                    ReadPageNumbering(elem as W.PageNumberType, outPageSetup.PageNumbering);
                    break;
                case "paperSrc":
                    ReadPaperSource(elem as W.PaperSource, outPageSetup.PaperSource);
                    break;
                case "endnotePr":
                    ReadEndnoteProperties(elem as W.EndnoteProperties, outPageSetup.EndnoteOptions);
                    break;
                case "footnotePr":
                    ReadFootnoteProperties(elem as W.FootnoteProperties, outPageSetup.FootnoteOptions);
                    break;
                case "headerReference":
                    // Header and footer references attach to the owning section, not to the page
                    // setup itself.
                    ReadHeaderReference(elem as W.HeaderReference, outPageSetup.ParentSection);
                    break;
                case "footerReference":
                    ReadFooterReference(elem as W.FooterReference, outPageSetup.ParentSection);
                    break;
                case "printerSettings":
                    // Printer settings and section property changes are not parsed; their cloned
                    // XML is kept in PrimaryStyle and SecondaryStyle.
                    outPageSetup.PrimaryStyle = new AdjustValueCollection(elem.CloneNode(true));
                    break;
                case "sectPrChange":
                    outPageSetup.SecondaryStyle = new AdjustValueCollection(elem.CloneNode(true));
                    break;
            }
        }

        /// <summary>
        /// Ensures the paragraph has paragraph properties, replaces any sectPr already there with a
        /// new one from CreateSectionProperties, and returns the element now attached.
        /// </summary>
        private W.SectionProperties AttachSectionProperties(W.Paragraph outParagraph, Section inSection)
        {
            // section prop是放在paragraph property里的
            if (outParagraph.ParagraphProperties == null)
            {
                outParagraph.ParagraphProperties = new W.ParagraphProperties();
            }

            outParagraph.ParagraphProperties.SectionProperties = CreateSectionProperties(inSection);
            return outParagraph.ParagraphProperties.SectionProperties;
        }
    }
}
