using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.Documents.Word;
using A = DocumentFormat.OpenXml.Drawing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The package level of the docx reader and writer: which parts are read and written, and in
    /// what order; the theme part; borders, conditional formatting flags and cell properties.
    /// </summary>
    internal partial class BuiltInEquationBuilder
    {
        #region package

        /// <summary>
        /// Reads a docx package into <paramref name="document"/> (which has been reset to the
        /// built-in defaults). Parts that are not understood are kept and written back on save.
        /// </summary>
        internal void Load(BrabeVelDocument document, Stream stream)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // The package is opened from a copy, so a stream that is not seekable (or is closed by
            // the caller afterwards) can be read, and the caller's stream is never written.
            var data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;

            bool wasBuilding = document.IsBuilding;
            document.IsBuilding = true;
            try
            {
                using (var package = WordprocessingDocument.Open(data, false, new OpenSettings { AutoSave = false }))
                {
                    wordDocument = package;
                    var mainPart = package.MainDocumentPart;
                    if (mainPart == null)
                        throw new InvalidDataException("The package has no main document part.");

                    CollectRelationships(document);

                    currentPart = mainPart;
                    ReadMainTheme(mainPart, document, false);
                    WriteMainSettings(mainPart, document);
                    CollectMainNumberingParts(mainPart, document, false);
                    WriteMainDocumentStyles(mainPart, document, false);
                    WriteMainNumbering(mainPart, document, false);
                    ReadMainFontTable(mainPart, document);
                    SaveCustomXmlParts(mainPart, document);
                    ReadCustomProperties(document);

                    ReadMainComments(mainPart, document);
                    ReadMainCommentsEx(mainPart, document);
                    ImportMainFootnotes(mainPart, document);
                    ReadMainDocumentEndnotes(mainPart, document);

                    // Header and footer parts are read before the body, because the section
                    // properties in the body refer to them by relationship id.
                    LoadHeaderParts(mainPart, document);
                    LoadFooterParts(mainPart, document);

                    currentPart = mainPart;
                    CollectMainDocumentParts(mainPart, document);
                    ApplyMainDocument(mainPart, document);

                    ReadGlossaryDocument(mainPart, document);

                    pendingParts.Remove(mainPart);
                    BuildPartGraph(document);
                }
            }
            finally
            {
                document.IsBuilding = wasBuilding;
                wordDocument = null;
                currentPart = null;
            }
        }

        /// <summary>
        /// Writes <paramref name="document"/> as a docx package of the given type.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="stream">The stream written to.</param>
        /// <param name="type">The kind of package.</param>
        /// <param name="keepParts">True to write the parts kept from loading (the parts the
        /// object model does not represent); false for a pass that only collects information
        /// (such as the fonts in use).</param>
        internal void Save(BrabeVelDocument document, Stream stream, DocumentType type, bool keepParts)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var data = new MemoryStream();
            using (var package = WordprocessingDocument.Create(data, ToPackageType(type), false))
            {
                wordDocument = package;
                try
                {
                    fontRegistry.Reset();
                    fontRegistry.RegisterDocumentFonts(document);

                    var mainPart = package.AddMainDocumentPart();
                    currentPart = mainPart;

                    WriteTheme(mainPart, document.Theme);
                    CreateSettingsPart(mainPart, document);
                    CreateStyleDefinitionsPart(mainPart, document);
                    EnsureNumberingPart(mainPart, document);

                    WriteCommentsPart(mainPart, document);
                    WriteFootnotes(mainPart, document);
                    WriteEndnotes(mainPart, document);

                    // Header and footer parts are written first, so the section properties of the
                    // body can refer to their relationship ids.
                    WriteSectionHeaders(mainPart, document);
                    WriteSectionFooters(mainPart, document);
                    WriteMainDocument(mainPart, document);
                    WriteGlossaryDocument(mainPart, document);

                    // The font table lists the fonts used, which are known once everything else
                    // is written.
                    WriteDocumentAndGlossary(mainPart, document);

                    CreateCustomXmlParts(mainPart, document);
                    WriteCustomProperties(document);

                    if (keepParts)
                        ApplyPartGraph(document);
                }
                finally
                {
                    wordDocument = null;
                    currentPart = null;
                }
            }
            data.Position = 0;
            data.CopyTo(stream);
        }

        /// <summary>
        /// The fonts the last save used in the main document.
        /// </summary>
        internal Dictionary<string, HashSet<EmbeddedFontType>> FontsInUse => EmbeddedFontTypesPrimary;

        /// <summary>
        /// The fonts the last save used in the main document and in the building blocks.
        /// </summary>
        internal Dictionary<string, HashSet<EmbeddedFontType>> BuildingBlockFontsInUse => EmbeddedFontTypesSecondary;

        private static WordprocessingDocumentType ToPackageType(DocumentType type)
        {
            switch (type)
            {
                case DocumentType.Template:
                    return WordprocessingDocumentType.Template;
                case DocumentType.MacroEnabledDocument:
                    return WordprocessingDocumentType.MacroEnabledDocument;
                case DocumentType.MacroEnabledTemplate:
                    return WordprocessingDocumentType.MacroEnabledTemplate;
                default:
                    return WordprocessingDocumentType.Document;
            }
        }

        #endregion

        #region theme

        /// <summary>
        /// Reads the theme part of the main document into the document's theme.
        /// </summary>
        /// <param name="mainPart">The main document part.</param>
        /// <param name="document">The document.</param>
        /// <param name="isBuiltIn">True while the built-in formatting is read; the theme then
        /// replaces everything the document's theme holds.</param>
        private void ReadMainTheme(MainDocumentPart mainPart, BrabeVelDocument document, bool isBuiltIn)
        {
            var themePart = mainPart.ThemePart;
            if (themePart == null)
                return;
            currentPart = themePart;
            var theme = document.Theme;
            theme.SourcePath = isBuiltIn ? null : mainPart.GetIdOfPart(themePart);
            if (themePart.Theme != null)
                ReadTheme(themePart.Theme, theme);
            pendingParts.Remove(themePart);
            currentPart = mainPart;
        }

        private void ReadTheme(A.Theme source, Theme theme)
        {
            if (source.Name != null)
                theme.Name = source.Name.Value;
            var elements = source.ThemeElements;
            if (elements != null)
            {
                if (elements.ColorScheme != null)
                    ReadColorScheme(elements.ColorScheme, theme.ColorScheme);
                if (elements.FontScheme != null)
                    ReadFontScheme(elements.FontScheme, theme.FontScheme);
                if (elements.FormatScheme != null)
                    ReadFormatScheme(elements.FormatScheme, theme.FormatScheme);
                theme.SceneData = elements.ExtensionList != null ? new AdjustValueCollection(elements.ExtensionList.CloneNode(true)) : null;
            }
            theme.BackgroundData = source.ObjectDefaults != null ? new AdjustValueCollection(source.ObjectDefaults.CloneNode(true)) : null;
            theme.StyleData = source.ExtraColorSchemeList != null ? new AdjustValueCollection(source.ExtraColorSchemeList.CloneNode(true)) : null;
            theme.EffectData = source.CustomColorList != null ? new AdjustValueCollection(source.CustomColorList.CloneNode(true)) : null;
            theme.ExtraData = source.OfficeStyleSheetExtensionList != null ? new AdjustValueCollection(source.OfficeStyleSheetExtensionList.CloneNode(true)) : null;
        }

        private void ReadFontScheme(A.FontScheme source, FontScheme fontScheme)
        {
            if (source.Name != null)
                fontScheme.Name = source.Name.Value;
            if (source.MajorFont != null)
                ReadThemeFonts(source.MajorFont, fontScheme.MajorFont);
            if (source.MinorFont != null)
                ReadThemeFonts(source.MinorFont, fontScheme.MinorFont);
            fontScheme.Extensions = source.ExtensionList != null ? new AdjustValueCollection(source.ExtensionList.CloneNode(true)) : null;
            fontScheme.LoadFontNames();
        }

        private void ReadThemeFonts(A.FontCollectionType source, ThemeFontCollection fonts)
        {
            if (source.LatinFont != null)
                ReadTextFont(source.LatinFont, fonts.Latin);
            if (source.EastAsianFont != null)
                ReadTextFont(source.EastAsianFont, fonts.EastAsian);
            if (source.ComplexScriptFont != null)
                ReadTextFont(source.ComplexScriptFont, fonts.ComplexScript);
            foreach (var supplemental in source.Elements<A.SupplementalFont>())
            {
                string script = supplemental.Script?.Value;
                if (string.IsNullOrEmpty(script))
                    continue;
                fonts.Supplemental[script] = supplemental.Typeface?.Value ?? string.Empty;
            }
            var extensions = source.GetFirstChild<A.ExtensionList>();
            fonts.Extras = extensions != null ? new AdjustValueCollection(extensions.CloneNode(true)) : null;
        }

        /// <summary>
        /// Writes the theme part of the main document.
        /// </summary>
        private ThemePart WriteTheme(MainDocumentPart mainPart, Theme theme)
        {
            var themePart = mainPart.AddNewPart<ThemePart>(theme.SourcePath);
            if (theme.SourcePath == null)
                theme.SourcePath = mainPart.GetIdOfPart(themePart);
            var previous = currentPart;
            currentPart = themePart;
            var t = new A.Theme { Name = theme.Name ?? "Office Theme" };
            t.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            var elements = t.ThemeElements = new A.ThemeElements();
            elements.ColorScheme = CreateColorScheme(theme.ColorScheme);
            var fontScheme = theme.FontScheme;
            elements.FontScheme = new A.FontScheme
            {
                Name = fontScheme.Name ?? "Office",
                MajorFont = CreateFontCollection<A.MajorFont>(fontScheme.MajorFont),
                MinorFont = CreateFontCollection<A.MinorFont>(fontScheme.MinorFont),
            };
            if (fontScheme.Extensions != null)
                elements.FontScheme.ExtensionList = (A.ExtensionList)fontScheme.Extensions.Clone().Element;
            elements.FormatScheme = CreateFormatScheme(theme.FormatScheme);
            if (theme.SceneData != null)
                elements.ExtensionList = (A.ExtensionList)theme.SceneData.Clone().Element;
            t.ObjectDefaults = theme.BackgroundData != null ? (A.ObjectDefaults)theme.BackgroundData.Clone().Element : new A.ObjectDefaults();
            t.ExtraColorSchemeList = theme.StyleData != null ? (A.ExtraColorSchemeList)theme.StyleData.Clone().Element : new A.ExtraColorSchemeList();
            if (theme.EffectData != null)
                t.CustomColorList = (A.CustomColorList)theme.EffectData.Clone().Element;
            if (theme.ExtraData != null)
                t.OfficeStyleSheetExtensionList = (A.OfficeStyleSheetExtensionList)theme.ExtraData.Clone().Element;
            themePart.Theme = t;
            t.Save();
            currentPart = previous;
            return themePart;
        }

        #endregion

        #region borders

        /// <summary>
        /// Reads the border elements of a border container (pBdr, tblBorders, tcBorders,
        /// pgBorders) into <paramref name="borders"/>.
        /// </summary>
        private void ReadBorders(OpenXmlCompositeElement source, BorderCollection borders)
        {
            if (source == null || borders == null)
                return;
            foreach (var element in source.Elements())
            {
                var border = element as W.BorderType;
                if (border == null)
                    continue;
                Border target = null;
                switch (element.LocalName)
                {
                    case "top":
                        target = borders.Top;
                        break;
                    case "left":
                    case "start":
                        target = borders.Left;
                        break;
                    case "bottom":
                        target = borders.Bottom;
                        break;
                    case "right":
                    case "end":
                        target = borders.Right;
                        break;
                    case "between":
                        target = (borders as ParagraphBorderCollection)?.Inside;
                        break;
                    case "insideH":
                        target = (borders as TableBorderCollection)?.InsideHorizontal;
                        break;
                    case "insideV":
                        target = (borders as TableBorderCollection)?.InsideVertical;
                        break;
                    case "tl2br":
                        target = (borders as CellBorderCollection)?.TopLeftToBottomRight;
                        break;
                    case "tr2bl":
                        target = (borders as CellBorderCollection)?.TopRightToBottomLeft;
                        break;
                }
                if (target != null)
                    ReadBorder(border, target);
            }
        }

        private void ReadBorderCollection(W.TableCellBorders source, CellBorderCollection borders) => ReadBorders(source, borders);

        private void ReadTableBorders(W.TableBorders source, TableBorderCollection borders) => ReadBorders(source, borders);

        #endregion

        #region conditional formatting flags (cnfStyle)

        // The twelve flags of cnfStyle in the order of its val string.
        private static readonly CellFormatFlags[] s_cnfFlags =
        {
            CellFormatFlags.FirstRow, CellFormatFlags.LastRow, CellFormatFlags.CellFirstColumn, CellFormatFlags.CellLastColumn,
            CellFormatFlags.ColumnBand1, CellFormatFlags.ColumnBand2, CellFormatFlags.Band1Horizontal, CellFormatFlags.Band2Horizontal,
            CellFormatFlags.NorthWestCell, CellFormatFlags.NorthEastCell, CellFormatFlags.SouthWestCell, CellFormatFlags.SouthEastCell,
        };

        /// <summary>
        /// Reads the table parts a paragraph, row or cell is formatted as (cnfStyle): from the
        /// twelve-digit val string, then from the single flags, which win.
        /// </summary>
        private CellFormatFlags ReadConditionalFormatStyle(W.ConditionalFormatStyle source)
        {
            var flags = CellFormatFlags.None;
            if (source == null)
                return flags;
            string val = source.Val?.Value;
            if (!string.IsNullOrEmpty(val))
            {
                for (int i = 0; i < val.Length && i < s_cnfFlags.Length; i++)
                    if (val[i] == '1')
                        flags |= s_cnfFlags[i];
            }
            void Apply(OnOffValue v, CellFormatFlags f)
            {
                if (v == null || !v.HasValue)
                    return;
                if (v.Value)
                    flags |= f;
                else
                    flags &= ~f;
            }
            Apply(source.FirstRow, CellFormatFlags.FirstRow);
            Apply(source.LastRow, CellFormatFlags.LastRow);
            Apply(source.FirstColumn, CellFormatFlags.CellFirstColumn);
            Apply(source.LastColumn, CellFormatFlags.CellLastColumn);
            Apply(source.OddVerticalBand, CellFormatFlags.ColumnBand1);
            Apply(source.EvenVerticalBand, CellFormatFlags.ColumnBand2);
            Apply(source.OddHorizontalBand, CellFormatFlags.Band1Horizontal);
            Apply(source.EvenHorizontalBand, CellFormatFlags.Band2Horizontal);
            if (source.FirstRowFirstColumn?.Value == true)
                flags |= CellFormatFlags.NorthWestCell;
            if (source.FirstRowLastColumn?.Value == true)
                flags |= CellFormatFlags.NorthEastCell;
            if (source.LastRowFirstColumn?.Value == true)
                flags |= CellFormatFlags.SouthWestCell;
            if (source.LastRowLastColumn?.Value == true)
                flags |= CellFormatFlags.SouthEastCell;
            return flags;
        }

        private W.ConditionalFormatStyle CreateConditionalFormatStyle(CellFormatFlags flags)
        {
            var sb = new StringBuilder(12);
            foreach (var f in s_cnfFlags)
                sb.Append((flags & f) == f ? '1' : '0');
            return new W.ConditionalFormatStyle
            {
                Val = sb.ToString(),
                FirstRow = flags.HasFlag(CellFormatFlags.FirstRow),
                LastRow = flags.HasFlag(CellFormatFlags.LastRow),
                FirstColumn = flags.HasFlag(CellFormatFlags.CellFirstColumn),
                LastColumn = flags.HasFlag(CellFormatFlags.CellLastColumn),
                OddVerticalBand = flags.HasFlag(CellFormatFlags.ColumnBand1),
                EvenVerticalBand = flags.HasFlag(CellFormatFlags.ColumnBand2),
                OddHorizontalBand = flags.HasFlag(CellFormatFlags.Band1Horizontal),
                EvenHorizontalBand = flags.HasFlag(CellFormatFlags.Band2Horizontal),
                FirstRowFirstColumn = flags.HasFlag(CellFormatFlags.NorthWestCell),
                FirstRowLastColumn = flags.HasFlag(CellFormatFlags.NorthEastCell),
                LastRowFirstColumn = flags.HasFlag(CellFormatFlags.SouthWestCell),
                LastRowLastColumn = flags.HasFlag(CellFormatFlags.SouthEastCell),
            };
        }

        #endregion

        #region cell properties

        /// <summary>
        /// Reads one margin of a cell margins element (tcMar, tblCellMar) into the padding, in
        /// points. A margin given in another unit than twips is skipped.
        /// </summary>
        /// <param name="element">The margin element (top, left/start, bottom, right/end).</param>
        /// <param name="dest">The padding.</param>
        /// <param name="clearDests">True to drop a margin that has no width.</param>
        private void ApplyCellMarginElement(OpenXmlElement element, CellPadding dest, bool clearDests)
        {
            var width = element as W.TableWidthType;
            string text = width?.Width?.Value;
            bool isTwips = width?.Type == null || width.Type.Value == W.TableWidthUnitValues.Dxa;
            float points = 0;
            bool has = text != null && isTwips && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out points);
            if (!has && !clearDests)
                return;
            points = has ? TwipsToPoints(points) : 0;
            switch (element.LocalName)
            {
                case "top":
                    dest.Top = points;
                    break;
                case "left":
                case "start":
                    dest.Left = points;
                    break;
                case "bottom":
                    dest.Bottom = points;
                    break;
                case "right":
                case "end":
                    dest.Right = points;
                    break;
            }
        }

        /// <summary>
        /// Writes the properties of a cell (tcPr, or the tcPr of a table style part) in the order
        /// of the schema. Returns null when the cell has no property of its own.
        /// </summary>
        private T BuildCellProperties<T>(CellFormat c) where T : OpenXmlCompositeElement, new()
        {
            T p = null;
            T P() => p ?? (p = new T());

            if (c.FormatFlags != CellFormatFlags.None)
                P().AppendChild(CreateConditionalFormatStyle(c.FormatFlags));
            if (c.HasPreferredWidth)
            {
                var w = CreateWidthElement<W.TableCellWidth>(c.PreferredWidth);
                if (w != null)
                    P().AppendChild(w);
            }
            if (c.HasDirectGridSpan && c.DirectGridSpan > 1)
                P().AppendChild(new W.GridSpan { Val = (int)c.DirectGridSpan });
            if (c.HasDirectHorizontalMerge)
                P().AppendChild(new W.HorizontalMerge { Val = (W.MergedCellValues)c.DirectHorizontalMerge });
            if (c.HasDirectVerticalMerge)
                P().AppendChild(new W.VerticalMerge { Val = (W.MergedCellValues)c.DirectVerticalMerge });
            if (c.HasBorders)
            {
                var borders = WriteBorderCollection<W.TableCellBorders>(c.Borders);
                if (borders != null)
                    P().AppendChild(borders);
            }
            if (c.HasTableMerge)
                P().AppendChild(ConvertShading(c.Shading));
            if (c.HasDirectWordWrap)
            {
                var nw = P().AppendChild(new W.NoWrap());
                if (c.DirectWordWrap)
                    nw.Val = W.OnOffOnlyValues.Off;
            }
            if (c.HasTablePadding)
            {
                var margins = CreateCellMargins<W.TableCellMargin>(c.Padding);
                if (margins != null)
                    P().AppendChild(margins);
            }
            if (c.HasDirectTextFlowDirection)
                P().AppendChild(new W.TextDirection { Val = ToOpenXmlTextDirection(c.DirectTextFlowDirection) });
            if (c.HasDirectFitText)
                P().AppendChild(new W.TableCellFitText { Val = c.DirectFitText ? W.OnOffOnlyValues.On : W.OnOffOnlyValues.Off });
            if (c.HasDirectVerticalAlignment)
                P().AppendChild(new W.TableCellVerticalAlignment { Val = (W.TableVerticalAlignmentValues)c.DirectVerticalAlignment });
            if (c.HideMark != null)
                P().AppendChild(c.HideMark.Clone().Element);
            if (c.LeftMarkState != null)
                P().AppendChild(c.LeftMarkState.Clone().Element);
            if (c.RightMarkState != null)
                P().AppendChild(c.RightMarkState.Clone().Element);
            if (c.TopMarkState != null)
                P().AppendChild(c.TopMarkState.Clone().Element);
            if (c.BottomMarkState != null)
                P().AppendChild(c.BottomMarkState.Clone().Element);
            return p;
        }

        #endregion
    }
}
