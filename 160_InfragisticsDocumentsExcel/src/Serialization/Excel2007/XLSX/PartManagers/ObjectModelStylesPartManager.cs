/*
 * Reads the workbook styles part into the load manager and the workbook, and starts saving it. The
 * constructor maps each styles element name to a handler. Start handlers build info objects for
 * borders, fills, fonts, xfs, dxfs and table styles and push them on the part manager's
 * ContextStack; child handlers find their parent's object with ContextStack.Get<T> and return
 * without effect when it is absent. Borders, fills, xfs and cell styles are appended to the load
 * manager's lists, whose positions are the ids that other records use. When styleSheet closes,
 * LoadStyleSheetEndElement resolves fonts, then style xfs, then named styles, then cell xfs,
 * because each step uses the previous one's results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using Infragistics.Documents.OfficeOpenXml;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal partial class ObjectModelStylesPartManager : StylesPartManager
    {

        /// <summary>
        /// Element-loaded handlers start an element's work. The children-loaded handlers,
        /// registered for dxf, indexedColors, styleSheet and tableStyles, finish work that needs
        /// the element's children first. Keys are the strict-namespace element names. All border
        /// sides share LoadBorderSideElement, with a lambda choosing which BorderInfo side to fill:
        /// left and start both feed Left, right and end both feed Right.
        /// </summary>
        protected ObjectModelStylesPartManager()
        {
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/alignment", LoadAlignmentElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/bgColor", LoadBgColorElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/border", LoadBorderElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/borders", LoadBordersElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/bottom", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadBottomElement, b => b.Bottom), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cellStyle", LoadCellStyleElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cellStyles", LoadCellStylesElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cellStyleXfs", LoadCellStyleXfsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/cellXfs", LoadCellXfsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/colors", LoadColorsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/diagonal", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadDiagonalElement, b => b.Diagonal), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dxf", LoadDxfElement, true);
            RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dxf", LoadDxfEndElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/dxfs", LoadDxfsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/end", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadEndElement, b => b.Right, ST_ConformanceClass.Strict), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/fgColor", LoadFgColorElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/fill", LoadFillElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/fills", LoadFillsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/font", LoadFontElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/fonts", LoadFontsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/gradientFill", LoadGradientFillElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/horizontal", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadHorizontalElement, b => b.Horizontal), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/indexedColors", LoadIndexedColorsElement, true);
            RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/indexedColors", LoadIndexedColorsEndElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/left", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadLeftElement, b => b.Left, ST_ConformanceClass.Transitional), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/numFmt", LoadNumFmtElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/numFmts", LoadNumFmtsElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/patternFill", LoadPatternFillElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/protection", LoadProtectionElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/rgbColor", LoadRgbColorElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/right", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadRightElement, b => b.Right, ST_ConformanceClass.Transitional), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/start", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadStartElement, b => b.Left, ST_ConformanceClass.Strict), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/stop", LoadStopElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/styleSheet", LoadStyleSheetElement, true);
            RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/styleSheet", LoadStyleSheetEndElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableStyle", LoadTableStyleElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableStyleElement", LoadTableStyleElementElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableStyles", LoadTableStylesElement, true);
            RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/tableStyles", LoadTableStylesEndElement, true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/top", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadTopElement, b => b.Top), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/vertical", p => LoadBorderSideElement(p, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.ReadVerticalElement, b => b.Vertical), true);
            RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/xf", LoadXfElement, true);

            // BuiltIn font related callbacks
            ObjectModelCommonPartHelpers.RegisterFontPropertyElementCallbacks(this, "http://purl.oclc.org/ooxml/spreadsheetml/main/name", NamespaceDefinitions.SpreadsheetMLMain.ReadNameElement);
        }

        protected override Infragistics.Documents.Core.WorkItem SaveCore(object context)
        {
            // The whole part is written synchronously, and no follow-up work item is returned.
            this.SaveStyleSheetElement(ExcelDocumentManager.SaveManager);
            return null;
        }

        internal static void LoadAlignmentElement(XmlPartManagerBase partManager)
        {
            // An alignment may sit in an xf or in a dxf, and whichever is on the stack receives
            // it. An alignment anywhere else is ignored without being read.
            var formatInfo = partManager.ContextStack.Get<FormatInfo>();
            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            if (formatInfo == null && dxfInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadAlignmentElement(
                partManager,
                out ST_HorizontalAlignment? __horizontal,
                out ST_VerticalAlignment? __vertical,
                out uint? __textRotation,
                out bool __wrapText,
                out uint? __indent,
                out int? __relativeIndent,
                out bool __justifyLastLine,
                out bool __shrinkToFit,
                out uint? __readingOrder);

            // Missing attributes take the defaults: horizontal General, vertical Bottom.
            var horizontal = __horizontal == null ?
                HorizontalCellAlignment.General : __horizontal.Value.ToHorizontalCellAlignment();
            var vertical = __vertical == null ?
                VerticalCellAlignment.Bottom : __vertical.Value.ToVerticalCellAlignment();

            var alignmentInfo = new AlignmentInfo
            {
                Horizontal = horizontal,
                Vertical = vertical,
                TextRotation = __textRotation,
                WrapText = __wrapText,
                Indent = __indent,
                RelativeIndent = __relativeIndent,
                JustifyLastLine = __justifyLastLine,
                ShrinkToFit = __shrinkToFit,
                ReadingOrder = __readingOrder
            };

            if (formatInfo != null)
                formatInfo.Alignment = alignmentInfo;
            if (dxfInfo != null)
                dxfInfo.Alignment = alignmentInfo;
        }

        internal static void LoadBgColorElement(XmlPartManagerBase partManager)
        {
            var patternInfo = partManager.ContextStack.Get<PatternFillInfo>();
            if (patternInfo == null)
                return;
            // Color parsing is shared, and the result replaces the pattern's background color.
            patternInfo.BackgroundColor =
                ObjectModelCommonPartHelpers.LoadColorInfoInternal(
                            partManager,
                            NamespaceDefinitions.SpreadsheetMLMain.ReadBgColorElement);
        }

        internal static void LoadBorderElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadBorderElement(
                partManager,
                out bool __diagonalUp,
                out bool __diagonalDown,
                out bool __outline);
            var borderInfo = new BorderInfo
            {
                DiagonalUp = __diagonalUp,
                DiagonalDown = __diagonalDown,
                Outline = __outline
            };

            var docManager = GetExcelDocumentManager(partManager);

            // Inside a dxf the border belongs to that dxf and never enters the Borders list, so
            // dxf borders do not shift borderId positions.
            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            if (dxfInfo != null)
            {
                dxfInfo.Border = borderInfo;
            }
            else if (docManager.LoadManager.Borders.Count == 0)
            {
                // Since we seem to have continuous reference the border index of 0
                // even though we don't encounter an explicit 'border' element there,
                // we add a single element to our list, and ignore it.
                // Otherwise, we'd need to create surrogate borders and initialize
                // all their sides' border style info values to 'None' (so as to match
                // the spreadsheet app's appearance).
                var bi = new BorderInfo();
                bi.Bottom.BorderStyle = CellBorderLineStyle.None;
                bi.Diagonal.BorderStyle = CellBorderLineStyle.None;
                bi.Left.BorderStyle = CellBorderLineStyle.None;
                bi.Right.BorderStyle = CellBorderLineStyle.None;
                bi.Top.BorderStyle = CellBorderLineStyle.None;
                docManager.LoadManager.Borders.Add(bi);
            }
            else
            {
                // Border ids index this list directly, so the file's second border lands at
                // Borders[1].
                docManager.LoadManager.Borders.Add(borderInfo);
            }
            // The border read from the file is pushed in every branch, so its side children fill
            // this object. When the placeholder was stored instead, those sides are read into an
            // object that is not kept in Borders.
            partManager.ContextStack.Push(borderInfo);
        }

        private static void LoadBordersElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadBordersElement(
                partManager,
                out uint? __count);
        }

        internal delegate void ReadCT_BorderElement(XmlPartManagerBase partManager, out ST_BorderStyle style);

        /// <summary>
        /// This is the shared handler for the border side elements. It reads the style attribute
        /// through the supplied reader, stores it in the side chosen by getBorderStyleInfo, and
        /// pushes that side's ColorInfo so a following color child fills it. A side outside a
        /// border element is ignored.
        /// </summary>
        internal static void LoadBorderSideElement(
            XmlPartManagerBase partManager,
            ReadCT_BorderElement readElement,
            Func<BorderInfo, BorderStyleInfo> getBorderStyleInfo,
            ST_ConformanceClass? expectedConformance = null)
        {
            var borderInfo = partManager.ContextStack.Get<BorderInfo>();
            if (borderInfo == null)
                return;

            readElement(partManager, out ST_BorderStyle __style);
            var borderStyleInfo = getBorderStyleInfo(borderInfo);
            borderStyleInfo.BorderStyle = __style.ToCellBorderLineStyle();
            partManager.ContextStack.Push(borderStyleInfo.ColorInfo);
        }

        private static void LoadCellStyleElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadCellStyleElement(
                partManager,
                out uint __xfId,
                out string __name,
                out uint? __builtinId,
                out uint? __outlineLevel,
                out bool __hidden,
                out bool __customBuiltin);

            var docManager = GetExcelDocumentManager(partManager);
            // This only records the StyleInfo. Workbook styles are created when styleSheet ends,
            // after the style xfs they point to have been parsed, and the xfId is kept as an int
            // for the range check made there.
            docManager.LoadManager.CellStyles.Add(
                new StyleInfo
                {
                    CellStyleXfId = (int)__xfId,
                    Name = __name,
                    BuiltinId = __builtinId,
                    OutlineStyle = __outlineLevel,
                    Hidden = __hidden,
                    CustomBuiltin = __customBuiltin
                });
        }

        private static void LoadCellStylesElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadCellStylesElement(
                partManager,
                out uint? __count);
        }

        private static void LoadCellStyleXfsElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadCellStyleXfsElement(
                partManager,
                out uint? __count);

            var docManager = GetExcelDocumentManager(partManager);
            // Pushing the list itself lets LoadXfElement add to it and tell by reference
            // comparison whether it is filling style xfs or cell xfs.
            partManager.ContextStack.Push(
                docManager.LoadManager.CellStyleXfs);
        }

        private static void LoadCellXfsElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadCellXfsElement(
                partManager,
                out uint? __count);

            var docManager = GetExcelDocumentManager(partManager);
            partManager.ContextStack.Push(
                docManager.LoadManager.CellXfs);
        }

        private static void LoadColorsElement(XmlPartManagerBase partManager)
        {
            // Read the normal contents -- namely the indexedColors element.
        }

        private static void LoadDxfElement(XmlPartManagerBase partManager)
        {
            // The DxfInfo pushed here collects the font, numFmt, fill, alignment, border and
            // protection children. It becomes a cell format only in LoadDxfEndElement.
            partManager.ContextStack.Push(new DxfInfo());
        }

        private static void LoadDxfEndElement(XmlPartManagerBase partManager)
        {
            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            if (dxfInfo == null)
                return;

            var docManager = GetExcelDocumentManager(partManager);
            // Dxfs are appended in file order, so list position equals dxfId.
            // LoadTableStyleElementElement indexes this list, which works because dxfs precede
            // tableStyles in the part.
            docManager.LoadManager.Dxfs.Add(
                dxfInfo.ToCellFormat(docManager.LoadManager));
        }

        private static void LoadDxfsElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadDxfsElement(
                partManager,
                out uint? __count);
        }

        internal static void LoadFgColorElement(XmlPartManagerBase partManager)
        {
            var patternInfo = partManager.ContextStack.Get<PatternFillInfo>();
            if (patternInfo == null)
                return;
            patternInfo.ForegroundColor =
                ObjectModelCommonPartHelpers.LoadColorInfoInternal(
                            partManager,
                            NamespaceDefinitions.SpreadsheetMLMain.ReadFgColorElement);
        }

        internal static void LoadFillElement(XmlPartManagerBase partManager)
        {
            var fillInfo = new FillInfo();
            // The fill is pushed before it is attached, so patternFill and gradientFill children
            // can find it. A fill inside a dxf goes only to that dxf; other fills are appended,
            // which makes their position the fillId.
            partManager.ContextStack.Push(fillInfo);

            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            if (dxfInfo != null)
            {
                dxfInfo.Fill = fillInfo;
            }
            else
            {
                var docManager = GetExcelDocumentManager(partManager);
                docManager.LoadManager.Fills.Add(fillInfo);
            }
        }

        private static void LoadFillsElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadFillsElement(
                partManager,
                out uint? __count);
        }

        internal static void LoadFontElement(XmlPartManagerBase partManager)
        {
            var docManager = GetExcelDocumentManager(partManager);
            var workbook = docManager.Workbook;

            var fontData = new WorkbookFontData(workbook);
            // The font data and a ColorInfo linked to it are both pushed, so font property
            // children and the color child each find their target.
            partManager.ContextStack.Push(fontData);

            var colorInfo = new ColorInfo
            {
                FontDataObject = fontData
            };
            partManager.ContextStack.Push(colorInfo);

            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            // A dxf font is kept on the DxfInfo. Top-level fonts are only queued here and become
            // workbook fonts in ParseFontInfos when styleSheet ends.
            if (dxfInfo != null)
            {
                dxfInfo.FontColorInfo = colorInfo;
                dxfInfo.Font = fontData;
            }
            else
            {
                docManager.LoadManager.FontColorInfos.Add(colorInfo);
            }
        }

        private static void LoadFontsElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadFontsElement(
                partManager,
                out uint? __count);
        }

        internal static void LoadGradientFillElement(XmlPartManagerBase partManager)
        {
            var fillInfo = partManager.ContextStack.Get<FillInfo>();
            if (fillInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadGradientFillElement(
                partManager,
                out ST_GradientType __fillType,
                out double __degree,
                out double __left,
                out double __right,
                out double __top,
                out double __bottom);

            var info = new GradientFillInfo
            {
                FillType = __fillType,
                Degree = __degree,
                Left = __left,
                Right = __right,
                Top = __top,
                Bottom = __bottom
            };
            // The gradient is pushed so its stop children can find it. A gradient outside a fill
            // is ignored.
            fillInfo.GradientFill = info;
            partManager.ContextStack.Push(info);
        }

        private static void LoadIndexedColorsElement(XmlPartManagerBase partManager)
        {
            // This list collects the rgbColor children in file order until the end handler applies
            // them.
            partManager.ContextStack.Push(new List<Color>());
        }

        private static void LoadIndexedColorsEndElement(XmlPartManagerBase partManager)
        {
            var indexedColors = partManager.ContextStack.Get<List<Color>>();
            if (indexedColors == null)
                return;

            var workbook = GetExcelDocumentManager(partManager).Workbook;
            var palette = workbook.Palette;
            // The first eight colors read are skipped and the rest shift down eight slots. For
            // example, with 64 entries, entry 8 goes to palette[0] and entry 63 to palette[55].
            // With eight or fewer entries the palette is left unchanged.
            for (int i = 8; i < indexedColors.Count; i++)
            {
                palette[i - 8] = indexedColors[i];
            }
        }

        internal static void LoadNumFmtElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadNumFmtElement(
                partManager,
                out uint __formatId,
                out string __formatCode);

            var numberFormatInfo = new SerializationNumberFormatInfo();
            // A numFmt inside a dxf has its id mapped back with FromDxfIndex, undoing ToDxfIndex
            // from saving, and is attached to that DxfInfo.
            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            if (dxfInfo != null)
            {
                dxfInfo.NumberFormat = numberFormatInfo;
                __formatId = WorkbookFormatCollection.FromDxfIndex(__formatId);
            }
            numberFormatInfo.FormatCode = __formatCode;
            numberFormatInfo.FormatId = __formatId;

            var workbook = GetExcelDocumentManager(partManager).Workbook;
            // Every numFmt, whether top-level or in a dxf, is registered with the workbook's
            // formats under the resulting id.
            workbook.Formats.AddLoadedFormat(
                (int)numberFormatInfo.FormatId,
                numberFormatInfo.FormatCode);
        }

        private static void LoadNumFmtsElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadNumFmtsElement(
                partManager,
                out uint? __count);
        }

        internal static void LoadPatternFillElement(XmlPartManagerBase partManager)
        {
            var fillInfo = partManager.ContextStack.Get<FillInfo>();
            if (fillInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadPatternFillElement(
                partManager,
                out ST_PatternType? __patternType);
            var patternInfo = new PatternFillInfo();
            // A missing patternType attribute reaches the conversion as null.
            patternInfo.PatternStyle = __patternType.ToFillPatternStyle();
            fillInfo.PatternFill = patternInfo;
            partManager.ContextStack.Push(patternInfo);
        }

        internal static void LoadProtectionElement(XmlPartManagerBase partManager)
        {
            var formatInfo = partManager.ContextStack.Get<FormatInfo>();
            var dxfInfo = partManager.ContextStack.Get<DxfInfo>();
            // Like alignment, protection attaches to an xf or dxf on the stack and is ignored
            // elsewhere. Locked and hidden stay null when their attributes are absent.
            if (formatInfo == null && dxfInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadProtectionElement(
                partManager,
                out bool? __locked,
                out bool? __hidden);
            var protectionInfo = new ProtectionInfo()
            {
                Locked = __locked,
                Hidden = __hidden
            };

            if (formatInfo != null)
                formatInfo.Protection = protectionInfo;
            if (dxfInfo != null)
                dxfInfo.Protection = protectionInfo;
        }

        private static void LoadRgbColorElement(XmlPartManagerBase partManager)
        {
            var indexedColors = partManager.ContextStack.Get<List<Color>>();
            if (indexedColors == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadRgbColorElement(
                partManager,
                out ST_UnsignedIntHex? __color);

            try
            {
                // A missing value is read as 0, and the alpha byte is always forced on. For
                // example, 0x00FF0000 becomes 0xFFFF0000, and an absent value becomes 0xFF000000.
                uint argb = (uint)(__color ?? (ST_UnsignedIntHex)0u);
                argb |= 0xFF000000u;
                indexedColors.Add(Utilities.ColorFromArgb((int)argb));
            }
            catch (Exception)
            {
                // Move along...
            }
        }

        private static void LoadStopElement(XmlPartManagerBase partManager)
        {
            var gradInfo = partManager.ContextStack.Get<GradientFillInfo>();
            if (gradInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadStopElement(
                partManager,
                out double __position);

            var stopInfo = new StopInfo
            {
                Position = __position
            };
            // Each stop gets a fresh ColorInfo, pushed so that the stop's color child fills it.
            stopInfo.ColorInfo = new ColorInfo();
            partManager.ContextStack.Push(stopInfo.ColorInfo);
            gradInfo.Stops.Add(stopInfo);
        }

        private static void LoadStyleSheetElement(XmlPartManagerBase partManager)
        {
            // A part written in the strict namespace while the document manager still assumes
            // transitional switches the document's conformance to Strict.
            if (partManager.DocumentManager.Conformance == ST_ConformanceClass.Transitional &&
                partManager.XmlReadManager.NamespaceUriRaw == Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.Instance.GetNamespaceUri(ST_ConformanceClass.Strict))
                partManager.DocumentManager.UpdateConformance(ST_ConformanceClass.Strict);
        }

        private static void LoadStyleSheetEndElement(XmlPartManagerBase partManager)
        {
            // Make sure we're in a consistent state. Excel seems to always assume
            // that there is at least 1 'Normal' style, and that the first 'xf'
            // record in the 'cellXfs' collection uses the settings of the nomal style...
            var loadManager = GetExcelDocumentManager(partManager).LoadManager;
            if (loadManager.CellStyles.Count == 0)
            {
                loadManager.CellStyles.Add(new StyleInfo());
                // Replacing xf 0 with a fresh FormatInfo keeps the first cell xf in line with the
                // Normal style added just above. When there are no cell xfs, nothing is replaced.
                if (loadManager.CellXfs.Count != 0)
                    loadManager.CellXfs[0 /* xf 'Normal' */] = new FormatInfo();
            }
            if (loadManager.CellStyleXfs.Count == 0)
            {
                loadManager.CellStyleXfs.Add(new FormatInfo());
            }

            // Fonts are resolved first so that loadManager.Fonts is filled before any format data
            // is created.
            ParseFontInfos(loadManager);

            // First parse the cellStyleXfs so that we can use them to in the 
            // the cellStyles collection.
            ParseFormatInfos(loadManager, loadManager.CellStyleXfs);

            // Now create the built-in and named style instances.
            foreach (var styleInfo in loadManager.CellStyles)
            {
                // A style whose xfId is negative or past the end of cellStyleXfs is skipped
                // entirely and produces no workbook style.
                if (styleInfo.CellStyleXfId <= -1 ||
                    styleInfo.CellStyleXfId >= loadManager.CellStyleXfs.Count)
                    continue;
                var cellFormatData =
                    loadManager.CellStyleXfs[styleInfo.CellStyleXfId].FormatDataObject;

                // If the builtinId isn't specified on the 'cellStyle' element, try
                // to guess the style by name.
                if (styleInfo.BuiltinId == null &&
                    WorkbookStyleCollection.StyleTypesByName.TryGetValue(styleInfo.Name, out var builtinInfo))
                {
                    // For example, a cellStyle without builtinId whose name appears in
                    // StyleTypesByName takes that entry's type and outline level, and is then
                    // created as a built-in style below.
                    styleInfo.BuiltinId = (uint)builtinInfo.Type;
                    styleInfo.OutlineStyle = (uint)builtinInfo.OutlineLevel;
                }

                WorkbookStyle style;
                if (styleInfo.BuiltinId != null)
                {
                    // Convert.ToByte receives the nullable outline level boxed as an object, so
                    // null becomes 0 and a value above 255 throws OverflowException.
                    var builtinStyle =
                        new WorkbookBuiltInStyle(loadManager.Workbook,
                            cellFormatData,
                            (BuiltInStyleType)styleInfo.BuiltinId.Value,
                            Convert.ToByte(styleInfo.OutlineStyle));
                    builtinStyle.IsCustomized = styleInfo.CustomBuiltin;
                    if (styleInfo.Hidden)
                    {
                        style = loadManager.Workbook.Styles.AddHiddenStyle(builtinStyle);
                    }
                    else
                    {
                        style = loadManager.Workbook.Styles.Add(builtinStyle);
                    }
                }
                else if (styleInfo.Hidden)
                {
                    style =
                        loadManager.Workbook.Styles.AddHiddenUserDefinedStyle(
                            cellFormatData,
                            styleInfo.Name);
                }
                else
                {
                    style =
                        loadManager.Workbook.Styles.AddUserDefinedStyle(
                            (IWorksheetCellFormat)cellFormatData,
                            styleInfo.Name);
                }
                // When several cellStyles share an xfId, the first one loaded keeps the mapping.
                if (loadManager.StylesByCellStyleXfId.ContainsKey(styleInfo.CellStyleXfId) == false)
                    loadManager.StylesByCellStyleXfId.Add(styleInfo.CellStyleXfId, style);
            }

            // Now we can parse the regular 'cellXfs'
            ParseFormatInfos(loadManager, loadManager.CellXfs);

            // NOTE: We're now ready to read the actual cells in the worksheets.
        }

        private static void LoadTableStyleElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadTableStyleElement(
                partManager,
                out string __name,
                out bool __pivot,
                out bool __table,
                out uint? __count);

            var docManager = GetExcelDocumentManager(partManager);
            // While preset table styles are loading, nothing is pushed or added. Otherwise the new
            // style is pushed for its tableStyleElement children and joins CustomTableStyles only
            // when table is true, so a pivot-only style is built but not kept in the workbook.
            if (!docManager.LoadManager.IsLoadingPresetTableStyles)
            {
                var tableStyle = new WorksheetTableStyle(__name, true);
                partManager.ContextStack.Push(tableStyle);

                if (__table)
                    docManager.Workbook.CustomTableStyles.Add(tableStyle);
            }
        }

        private static void LoadTableStyleElementElement(XmlPartManagerBase partManager)
        {
            var tableStyle = partManager.ContextStack.Get<WorksheetTableStyle>();
            if (tableStyle == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadTableStyleElementElement(
                partManager,
                out ST_TableStyleType __type,
                out uint __size,
                out uint? __dxfId);
            // The schema type is cast straight to the area enum, and a value the enum does not
            // define makes the whole element ignored.
            var area = (WorksheetTableStyleArea)__type;
            if (!Enum.IsDefined(typeof(WorksheetTableStyleArea), area))
                return;

            // Only the four stripe areas take a size; other areas ignore it. A size of 1 leaves
            // the stripe value untouched.
            if (__size != 1)
            {
                switch (area)
                {
                    case WorksheetTableStyleArea.RowStripe:
                        tableStyle.RowStripeHeight = (int)__size;
                        break;
                    case WorksheetTableStyleArea.AlternateRowStripe:
                        tableStyle.AlternateRowStripeHeight = (int)__size;
                        break;
                    case WorksheetTableStyleArea.ColumnStripe:
                        tableStyle.ColumnStripeWidth = (int)__size;
                        break;
                    case WorksheetTableStyleArea.AlternateColumnStripe:
                        tableStyle.AlternateColumnStripeWidth = (int)__size;
                        break;
                }
            }

            var docManager = GetExcelDocumentManager(partManager);
            if (__dxfId != null && docManager.LoadManager.IsLoadingPresetTableStyles)
                __dxfId--; // preset table styles use a 1-based index while all other dxfids use a 0-based index
            WorksheetCellFormatData dxf = null;
            // For example, a preset dxfId of 3 reads Dxfs[2]. An id past the end of Dxfs makes the
            // list indexer throw ArgumentOutOfRangeException.
            if (__dxfId != null)
                dxf = docManager.LoadManager.Dxfs[(int)__dxfId.Value];
            // An empty dxf contributes nothing to a workbook style, but presets copy it anyway.
            // For presets the format proxy is also built without a workbook.
            if (dxf != null &&
                (!dxf.IsEmpty || docManager.LoadManager.IsLoadingPresetTableStyles))
            {
                var workbook = docManager.Workbook;
                if (docManager.LoadManager.IsLoadingPresetTableStyles)
                    workbook = null;
                var proxy = tableStyle.AreaFormats.GetFormatProxy(workbook, area);
                // The loop walks CellFormatValue one bit at a time by left shifts from Alignment
                // until _EndValue, so it relies on these members being single-bit flags with
                // _EndValue reachable by shifting. Values a table style area cannot hold are
                // skipped, and the rest are copied from the dxf into the area's format.
                for (var value = CellFormatValue.Alignment; value != CellFormatValue._EndValue; value = (CellFormatValue)((int)value << 1))
                {
                    if (!WorksheetTableStyle.CanAreaFormatValueBeSet(value))
                        continue;

                    Utilities.CopyCellFormatValue(dxf, proxy, value);
                }
            }
        }

        private static void LoadTableStylesElement(XmlPartManagerBase partManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.ReadTableStylesElement(
                partManager,
                out uint? __count,
                out string __defaultTableStyle,
                out string __defaultPivotTableStyle);

            // The default name waits on the stack until the end handler, by which time the
            // tableStyle children have added the custom styles it may name. The pivot default is
            // read but not kept.
            partManager.ContextStack.Push(
                new TableStylesCollectionInfo(__defaultTableStyle));
        }

        private static void LoadTableStylesEndElement(XmlPartManagerBase partManager)
        {
            // Presets carry no workbook default, so their end handler does nothing.
            if (GetExcelDocumentManager(partManager).LoadManager.IsLoadingPresetTableStyles)
                return;

            var tableStylesInfo = partManager.ContextStack.Get<TableStylesCollectionInfo>();
            if (tableStylesInfo == null)
                return;

            var defaultTableStyleName = tableStylesInfo.DefaultTableStyle;

            var workbook = GetExcelDocumentManager(partManager).Workbook;
            var defaultTableStyle = workbook.GetTableStyle(defaultTableStyleName);
            // A named default that cannot be found leaves the workbook's current default alone.
            // Otherwise the lookup result is assigned, which also covers a file that names no
            // default at all.
            if (defaultTableStyle == null && defaultTableStyleName != null)
                return; // If we can't find the cusotm table style, don't do anything.
            workbook.DefaultTableStyle = defaultTableStyle;
        }

        private static void LoadXfElement(XmlPartManagerBase partManager)
        {
            // Only xfs inside cellStyleXfs or cellXfs find their list on the stack; an xf anywhere
            // else is ignored.
            var cellXfs = partManager.ContextStack.Get<List<FormatInfo>>();
            if (cellXfs == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.ReadXfElement(
                partManager,
                out uint? numFmtId,
                out uint? fontId,
                out uint? fillId,
                out uint? borderId,
                out uint? xfId,
                out bool quotePrefix,
                out bool pivotButton,
                out bool? applyNumberFormat,
                out bool? applyFont,
                out bool? applyFill,
                out bool? applyBorder,
                out bool? applyAlignment,
                out bool? applyProtection);

            var docManager = GetExcelDocumentManager(partManager);

            var isStyleXfCollection = cellXfs == docManager.LoadManager.CellStyleXfs;
            // If the apply* attributes are unspecified, we will infer their values...
            var applyUnspecified = isStyleXfCollection;

            var formatOptions = WorksheetCellFormatOptions.None;

            // For example, an xf in cellStyleXfs without applyFont gets ApplyFontFormatting, the
            // same xf in cellXfs does not, and an explicit attribute always wins. SaveXfElement
            // omits exactly the flags that match this inference.
            if (applyAlignment ?? applyUnspecified)
                formatOptions |= WorksheetCellFormatOptions.ApplyAlignmentFormatting;
            if (applyBorder ?? applyUnspecified)
                formatOptions |= WorksheetCellFormatOptions.ApplyBorderFormatting;
            if (applyFont ?? applyUnspecified)
                formatOptions |= WorksheetCellFormatOptions.ApplyFontFormatting;
            if (applyNumberFormat ?? applyUnspecified)
                formatOptions |= WorksheetCellFormatOptions.ApplyNumberFormatting;
            if (applyFill ?? applyUnspecified)
                formatOptions |= WorksheetCellFormatOptions.ApplyFillFormatting;
            if (applyProtection ?? applyUnspecified)
                formatOptions |= WorksheetCellFormatOptions.ApplyProtectionFormatting;

            var formatInfo = new FormatInfo
            {
                FormatOptions = formatOptions,
                BorderId = borderId,
                FillId = fillId,
                FontId = fontId,
                NumFmtId = numFmtId,
                PivotButton = pivotButton,
                QuotePrefix = quotePrefix,
                CellStyleXfId = xfId,
            };

            // The position in the list is the xf index that cells and cellStyles refer to. The
            // pushed FormatInfo receives the alignment and protection children.
            cellXfs.Add(formatInfo);
            partManager.ContextStack.Push(formatInfo);
        }

        private static void ParseFontInfos(WorkbookLoadManagerExcel2007 loadManager)
        {
            // Each queued font gets its color resolved now, after the whole part has been read.
            // The first font becomes the workbook's default font, and list order gives font ids,
            // so the third top-level font element ends up at Fonts[2].
            foreach (var item in loadManager.FontColorInfos)
            {
                var fontData = item.FontDataObject;
                fontData.ColorInfo = item.ResolveColorInfo(loadManager);

                if (loadManager.Fonts.Count == 0)
                {
                    loadManager.Workbook.Fonts.DefaultElement = fontData;
                }
                loadManager.Fonts.Add(fontData);
            }
        }

        private static void ParseFormatInfos(
            WorkbookLoadManagerExcel2007 loadManager,
            List<FormatInfo> formatInfos)
        {
            // Note whether we're parsing the CellStyleXfs or regular CellXfs.
            bool isStyleXfCollection = formatInfos == loadManager.CellStyleXfs;

            // Parse out the worksheet cell format collection.
            for (int i = 0; i < formatInfos.Count; i++)
            {
                // Only index 0 is special. In cellXfs it becomes the workbook's default cell
                // format; in cellStyleXfs it is created with inheritAllValues set. For example,
                // cellXfs[0] sets CellFormats.DefaultElement, while cellStyleXfs[1] gets neither
                // treatment.
                var inheritInteriorValue = (isStyleXfCollection == false && i == 0);
                bool inheritAllValues = (isStyleXfCollection && i == 0);

                var item = formatInfos[i];
                // For style xfs, the styles loop in LoadStyleSheetEndElement reads
                // FormatDataObject back, so this pass over cellStyleXfs must run before that loop.
                item.FormatDataObject = item.CreateWorksheetCellFormatData(
                    loadManager,
                    isStyleXfCollection,
                    inheritAllValues);
                if (inheritInteriorValue)
                {
                    loadManager.Workbook.CellFormats.DefaultElement =
                        item.FormatDataObject;
                }
            }
        }
    }
}
