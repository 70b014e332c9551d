/*
 * Maps SpreadsheetML and DrawingML elements to and from the workbook object model for XLSX parts
 * that several part managers share. On load, the Register methods attach per-element callbacks to
 * a part manager. Each callback reads its element's attributes through T or
 * DrawingMLSpreadsheetDrawing, then either pushes a new object (anchor, marker, run font, color
 * info) onto the part manager's ContextStack or fills in the nearest matching object already
 * there, so a parent element's callback must run before its children's. Defined names become named
 * references with parsed formulas, and cell values are converted according to the ST_CellType on
 * the stack. On save, each writer opens an element through T and closes it with WriteEndElement,
 * covering colors, fonts, rich-text runs and defined names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core;
using System.Drawing;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using System.Globalization;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using T = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal static class ObjectModelCommonPartHelpers
    {
        /// <summary>
        /// Replaces both CRLF and bare LF line breaks with replacement. CRLF is handled first so
        /// that "a\r\nb" with "_" becomes "a_b" rather than "a\r_b". A null text is returned
        /// unchanged.
        /// </summary>
        internal static string EscapeNewLine(string text, string replacement)
        {
            if (null != text)
            {
                text = text.Replace("\r\n", replacement);
                text = text.Replace("\n", replacement);
            }

            return text;
        }


        

        #region Load

        #region DefinedNamesElements

        /// <summary>
        /// Casts the part manager's DocumentManager to the object-model manager that owns the
        /// Workbook and its load and save managers; any other manager type makes the cast throw.
        /// </summary>
        private static ObjectModelExcelDocumentManager GetExcelDocumentManager(XmlPartManagerBase partManager)
        {
            return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
        }

        /// <summary>
        /// Pushes an empty absolute anchor; the pos and ext callbacks that follow find it on the
        /// context stack and fill in its position and size.
        /// </summary>
        private static void LoadAbsoluteAnchorElement(
            XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(new CT_AbsoluteAnchor());
        }

        /// <summary>
        /// Handles the SpreadsheetML anchor element and does nothing unless a WorksheetShape is on
        /// the context stack.
        /// </summary>
        private static void LoadAnchorElement(XmlPartManagerBase partManager)
        {
            WorksheetShape shape = partManager.ContextStack.Get<WorksheetShape>();
            if (shape == null)
                return;

            T.ReadAnchorElement(partManager, out bool moveArg, out bool resizeArg);

            // Maps the two flags to an edit mode: move and resize gives TwoCell, move only gives
            // OneCell, and no move gives Absolute whatever the resize flag says.
            ST_EditAs editAs;
            if (moveArg)
                editAs = (resizeArg ? ST_EditAs.TwoCell : ST_EditAs.OneCell);
            else
                editAs = ST_EditAs.Absolute;

            // A two-cell anchor is pushed in every case, even for OneCell or Absolute edit modes,
            // so that later from and to markers attach to it.
            CT_TwoCellAnchor anchor = new CT_TwoCellAnchor()
            {
                EditAs = editAs
            };
            partManager.ContextStack.Push(anchor);
        }

        /// <summary>
        /// Sets bold on whatever font is on the context stack, either a style font or a rich-text
        /// run font, and skips the element when there is none.
        /// </summary>
        private static void LoadBElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            T.ReadBElement(partManager, out bool bold);

            font.Bold = XlsxUtilities.ToExcelDefaultableBoolean(bold);
        }

        /// <summary>
        /// Stores the lock and print flags from clientData on the enclosing anchor, and only when
        /// an anchor is on the context stack.
        /// </summary>
        private static void LoadClientDataElement(XmlPartManagerBase partManager)
        {
            EG_Anchor anchor = partManager.ContextStack.Get<EG_Anchor>();
            if (anchor == null)
                return;

            DrawingMLSpreadsheetDrawing.ReadClientDataElement(partManager, out bool fLocksWithSheet, out bool fPrintsWithSheet);
            {
                anchor.ClientData = new CT_AnchorClientData()
                {
                    FLocksWithSheet = fLocksWithSheet,
                    FPrintsWithSheet = fPrintsWithSheet
                };
            }
        }

        /// <summary>
        /// Writes the marker's column from the col element into the marker pushed by the from or to
        /// callback.
        /// </summary>
        private static void LoadColElement(XmlPartManagerBase partManager)
        {
            CT_Marker marker = partManager.ContextStack.Get<CT_Marker>();
            if (marker == null)
            {
                return;
            }

            DrawingMLSpreadsheetDrawing.ReadColElement(partManager, out int c);

            marker.Col = c;
        }

        /// <summary>
        /// Writes the column offset into the current marker; the value is read by ref into a
        /// default coordinate first.
        /// </summary>
        private static void LoadColOffElement(XmlPartManagerBase partManager)
        {
            CT_Marker marker = partManager.ContextStack.Get<CT_Marker>();
            if (marker == null)
                return;

            ST_Coordinate colOffArg = default(ST_Coordinate);
            DrawingMLSpreadsheetDrawing.ReadColOffElement(partManager, ref colOffArg);

            marker.ColOff = colOffArg;
        }


        /// <summary>
        /// A color element is handled by the worksheet part manager when it appears inside a
        /// conditional format. Otherwise its raw attributes are copied into the ColorInfo that
        /// LoadRPrElement pushed, and are resolved only when the rPr element ends.
        /// </summary>
        private static void LoadColorElement(XmlPartManagerBase partManager)
        {
            ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
            ConditionalFormatInfo cfInfo = wsPartManager != null ? wsPartManager.ContextStack.Get<ConditionalFormatInfo>() : null;
            if (cfInfo != null)
            {
                ObjectModelWorksheetPartManager.LoadColorElement(partManager);
                return;
            }

            ColorInfo colorInfo = partManager.ContextStack.Get<ColorInfo>();

            if (colorInfo == null)
            {
                return;
            }

            T.ReadColorElement(partManager,
                out bool? autoArg,
                out uint? indexedArg,
                out ST_UnsignedIntHex? rgbArg,
                out uint? themeArg,
                out double tintArg);

            colorInfo.Auto = autoArg;
            colorInfo.Indexed = indexedArg;
            colorInfo.RGB = rgbArg;
            colorInfo.Theme = themeArg;
            colorInfo.Tint = tintArg;
        }

        /// <summary>
        /// Resolves a color element into a WorkbookColorInfo with a fixed precedence: auto="1"
        /// wins, then rgb, then theme, then indexed. With none of them the result is Automatic.
        /// </summary>
        public static WorkbookColorInfo LoadColorInfo(
            XmlPartManagerBase partManager,
            ReadCT_ColorElementCallback callback)
        {
            callback(partManager,
                out bool? autoArg,
                out uint? indexedArg,
                out ST_UnsignedIntHex? rgbArg,
                out uint? themeArg,
                out double tintArg);

            if (autoArg == true)
                return WorkbookColorInfo.Automatic;

            // A tint of exactly 0 is treated as no tint, so an absent tint and tint="0" give the
            // same result. For example, theme=4 with tint=0.4 yields theme color type 4 with tint
            // 0.4.
            double? tint = (tintArg != 0 ? tintArg : new double?());

            if (rgbArg != null)
            {
                // The unsigned ARGB value is reinterpreted bit for bit as a signed int; 0xFF000000
                // becomes a negative int with the same bits.
                return new WorkbookColorInfo(
                    Utilities.ColorFromArgb(unchecked((int)(uint)rgbArg.Value)),
                    null,
                    tint,
                    true,
                    false);
            }
            else if (themeArg != null)
            {
                return new WorkbookColorInfo(
                    null,
                    (WorkbookThemeColorType)themeArg.Value,
                    tint,
                    true,
                    false);
            }
            else if (indexedArg != null)
            {
                // An indexed color is resolved against the workbook's palette through the
                // workbook-aware constructor.
                return new WorkbookColorInfo(
                    GetExcelDocumentManager(partManager).Workbook,
                    unchecked((int)indexedArg.Value));
            }

            return WorkbookColorInfo.Automatic;
        }

        /// <summary>
        /// Captures the color attributes exactly as read, without precedence or tint normalization,
        /// so that a later save can write them back unchanged.
        /// </summary>
        public static ColorInfo LoadColorInfoInternal(
            XmlPartManagerBase partManager,
            ReadCT_ColorElementCallback callback)
        {
            callback(partManager,
                out bool? autoArg,
                out uint? indexedArg,
                out ST_UnsignedIntHex? rgbArg,
                out uint? themeArg,
                out double tintArg);

            return new ColorInfo()
            {
                Auto = autoArg,
                Indexed = indexedArg,
                RGB = rgbArg,
                Theme = themeArg,
                Tint = tintArg
            };
        }

        /// <summary>
        /// Loads one definedName element. Inside an external link part an ExternalWorkbookReference
        /// is on the context stack, and the name goes to the external-workbook path instead.
        /// </summary>
        private static void LoadDefinedNameElement(XmlPartManagerBase partManager)
        {
            var manager = GetExcelDocumentManager(partManager);

            Workbook workbook = manager.Workbook;

            var wbRef = partManager.ContextStack.Get<ExternalWorkbookReference>();
            if (wbRef != null)
            {
                LoadDefinedNameElement_External(partManager, manager, workbook, wbRef);
                return;
            }

            T.ReadDefinedNameElement(partManager,
                out string rawRefersToArg,
                out string name,
                out string commentArg,
                out string customMenuArg,
                out string descriptionArg,
                out string helpArg,
                out string statusBarArg,
                out uint? scopeArg,
                out bool hiddenArg,
                out bool isFunctionArg,
                out bool isVbaAreaArg,
                out bool isXLMArg,
                out uint? functionGroupIdArg,
                out string shortcutKeyArg,
                out bool publishToServerArg,
                out bool workbookParameterArg);

            bool isBuiltInName = false;
            // Built-in names carry the "_xlnm." prefix in the file; it is stripped here, so
            // "_xlnm.Print_Area" becomes "Print_Area". The save path adds the prefix back.
            if (name.StartsWith("_xlnm."))
            {
                name = name.Substring("_xlnm.".Length);
                isBuiltInName = true;
            }

            object scopeObject;
            // localSheetId is a zero-based sheet index. With three worksheets, 2 scopes the name
            // to the third sheet, while 5 or a missing id falls back to workbook scope.
            if (scopeArg != null && scopeArg.Value < (uint)workbook.Worksheets.Count)
                scopeObject = workbook.Worksheets[(int)scopeArg.Value];
            else
                scopeObject = workbook;

            NamedReference namedReference = new NamedReference(
                workbook.NamedReferences,
                scopeObject,
                hiddenArg);
            namedReference.Name = name;
            namedReference.IsFunction = isFunctionArg;
            namedReference.Comment = commentArg;

            string formulaText = rawRefersToArg;
            // The raw text is preprocessed before parsing so that it matches what Formula.Parse
            // expects for the workbook's format.
            WorkbookLoadManagerExcel2007.PreprocessLoadedFormula(ref formulaText);

            // Parsed as a named-reference formula with the invariant culture and the load
            // manager's ordered external references, so indexed external workbook references in
            // the text can be resolved.
            var tokenList = (SingleTargetFormula)Formula.Parse(
                formulaText,
                workbook.CellReferenceMode,
                FormulaType.NamedRef,
                workbook.CurrentFormat,
                CultureInfo.InvariantCulture,
                manager.LoadManager.OrderedExternalReferences);

            namedReference.SetFormulaInternal(tokenList, false);

            var hideInfo = new WorkbookLoadManagerExcel2007.NamedReferenceInfo()
                               {
                                   Hidden = hiddenArg,
                                   Reference = namedReference
                               };

            // Records the reference and its hidden flag on the load manager for use after loading.
            manager.LoadManager.NamedReferenceInfos.Add(hideInfo);
        }

        /// <summary>
        /// Loads a defined name that belongs to an external workbook. It uses the last entry in
        /// WorkbookReferences, so that external workbook reference must be added before its defined
        /// names are read.
        /// </summary>
        private static void LoadDefinedNameElement_External(
            XmlPartManagerBase partManager,
            ObjectModelExcelDocumentManager manager,
            Workbook workbook,
            ExternalWorkbookReference externalWorkbook)
        {
            T.ReadDefinedNameElement(partManager,
                out string name,
                out string rawRefersToArg,
                out uint? sheetIdArg);

            var refs = manager.LoadManager.WorkbookReferences;
            WorkbookReferenceBase wb = refs[refs.Count - 1];
            object context = wb;
            if (sheetIdArg != null)
            {
                // A sheetId scopes the name to that worksheet reference of the external workbook
                // instead of the workbook itself.
                context = wb.GetWorksheetReference((int)sheetIdArg.Value);
            }
            NamedReferenceBase namedRef = wb.GetNamedReference(name, context, true);

            // Without a refersTo value the name is still obtained from the workbook reference, but
            // it gets no formula.
            if (rawRefersToArg == null)
                return;

            string value = rawRefersToArg;
            // External refersTo text may be stored without a leading "="; the parser is given "="
            // + text. For example, "Sheet1!$A$1" becomes "=Sheet1!$A$1".
            if (!value.StartsWith("="))
                value = "=" + value;

            Formula f;
            FormulaParseException ex;
            // Parsed in A1 mode as an external-name formula. If parsing fails, the formula falls
            // back to "=#REF!".
            if (!Formula.TryParse(
                value,
                CellReferenceMode.A1,
                FormulaType.ExternalName,
                workbook.CurrentFormat,
                CultureInfo.InvariantCulture,
                manager.LoadManager.OrderedExternalReferences,
                out f,
                out ex))
            {
                f = Formula.Parse(
                    "=#REF!",
                    CellReferenceMode.A1,
                    FormulaType.ExternalName,
                    workbook.CurrentFormat,
                    CultureInfo.InvariantCulture,
                    manager.LoadManager.OrderedExternalReferences);
            }

            // Every 3D reference token is pointed at the external workbook, so sheet references in
            // the formula resolve there rather than in the loading workbook.
            for (int i = 0; i < f.PostfixTokenList.Length; i++)
            {
                var tok = f.PostfixTokenList[i] as ReferenceToken;
                if (tok != null && tok.Is3DReference)
                {
                    tok.SetWorkbookReference(externalWorkbook);
                }
            }

            namedRef.FormulaInternal = (SingleTargetFormula)f;
        }

        /// <summary>
        /// Registered for the definedNames container; each child definedName element does its own
        /// work, so this callback has nothing to do.
        /// </summary>
        private static void LoadDefinedNamesElement(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Builds a size from ext and gives it to a one-cell anchor if one is on the stack,
        /// otherwise to an absolute anchor. With neither, the size is dropped.
        /// </summary>
        private static void LoadExtElement(XmlPartManagerBase partManager)
        {
            ST_PositiveCoordinate cx = default(ST_PositiveCoordinate);
            ST_PositiveCoordinate cy = default(ST_PositiveCoordinate);
            DrawingMLSpreadsheetDrawing.ReadExtElement(partManager,
                ref cx,
                ref cy);

            CT_PositiveSize2D size = new CT_PositiveSize2D()
            {
                CX = cx,
                CY = cy
            };
            CT_OneCellAnchor oneCellAnchor = partManager.ContextStack.Get<CT_OneCellAnchor>();
            if (oneCellAnchor != null)
            {
                oneCellAnchor.Ext = size;
                return;
            }
            CT_AbsoluteAnchor absoluteAnchor = partManager.ContextStack.Get<CT_AbsoluteAnchor>();
            if (absoluteAnchor != null)
                absoluteAnchor.Ext = size;
        }

        /// <summary>
        /// Consumes the family element's value without applying it to the font.
        /// </summary>
        private static void LoadFamilyElement(XmlPartManagerBase partManager)
        {
            T.ReadFamilyElement(partManager, out int valArg);
        }

        /// <summary>
        /// The marker is pushed before the anchor lookup so that the following col, colOff, row and
        /// rowOff callbacks fill it in. It is attached to a two-cell anchor first, then to a
        /// one-cell anchor.
        /// </summary>
        private static void LoadFromElement(XmlPartManagerBase partManager)
        {
            CT_Marker marker = new CT_Marker();
            partManager.ContextStack.Push(marker);

            CT_TwoCellAnchor twoCellAnchor = partManager.ContextStack.Get<CT_TwoCellAnchor>();
            if (twoCellAnchor != null)
                twoCellAnchor.From = marker;
            else
            {
                CT_OneCellAnchor oneCellAnchor = partManager.ContextStack.Get<CT_OneCellAnchor>();
                if (oneCellAnchor != null)
                    oneCellAnchor.From = marker;
            }
        }

        /// <summary>
        /// Sets italic on the font on the context stack, if any.
        /// </summary>
        private static void LoadIElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            T.ReadIElement(partManager, out bool italic);

            font.Italic = XlsxUtilities.ToExcelDefaultableBoolean(italic);
        }

        /// <summary>
        /// The element name and reader are passed in because style fonts and run properties name
        /// the font element differently, while the handling is the same.
        /// </summary>
        private static void LoadNameElement(XmlPartManagerBase partManager, ReadFontNameElementCallback readElement)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            readElement(partManager, out string val);

            font.Name = val;
        }

        /// <summary>
        /// Pushes an empty one-cell anchor for its from and ext children to fill in.
        /// </summary>
        private static void LoadOneCellAnchorElement(XmlPartManagerBase partManager)
        {
            CT_OneCellAnchor anchor = new CT_OneCellAnchor();
            partManager.ContextStack.Push(anchor);
        }

        /// <summary>
        /// Sets the absolute anchor's position from pos; the element is ignored when no absolute
        /// anchor is on the stack.
        /// </summary>
        private static void LoadPosElement(XmlPartManagerBase partManager)
        {
            CT_AbsoluteAnchor absoluteAnchor = partManager.ContextStack.Get<CT_AbsoluteAnchor>();
            if (absoluteAnchor == null)
                return;

            ST_Coordinate xArg = default(ST_Coordinate);
            ST_Coordinate yArg = default(ST_Coordinate);
            DrawingMLSpreadsheetDrawing.ReadPosElement(partManager,
                ref xArg,
                ref yArg);

            absoluteAnchor.Pos = new CT_Point2D()
            {
                X = xArg,
                Y = yArg
            };
        }

        /// <summary>
        /// Registered for run elements; the rPr and t children carry the content, so this callback
        /// does nothing itself.
        /// </summary>
        private static void LoadRElement(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Sets the current marker's row from the row element.
        /// </summary>
        private static void LoadRowElement(XmlPartManagerBase partManager)
        {
            CT_Marker marker = partManager.ContextStack.Get<CT_Marker>();
            if (marker == null)
                return;

            DrawingMLSpreadsheetDrawing.ReadRowElement(partManager, out int rowArg);

            marker.Row = rowArg;
        }

        /// <summary>
        /// Sets the current marker's row offset, read by ref into a default coordinate.
        /// </summary>
        private static void LoadRowOffElement(XmlPartManagerBase partManager)
        {
            CT_Marker marker = partManager.ContextStack.Get<CT_Marker>();
            if (marker == null)
                return;

            ST_Coordinate rowOffArg = default(ST_Coordinate);
            DrawingMLSpreadsheetDrawing.ReadRowOffElement(partManager, ref rowOffArg);

            marker.RowOff = rowOffArg;
        }

        /// <summary>
        /// Starts a rich-text run at the current end of the accumulated text. If earlier t elements
        /// produced "Hello " (6 characters), the new run starts at offset 6; with no text yet it
        /// starts at 0.
        /// </summary>
        private static void LoadRPrElement(XmlPartManagerBase partManager)
        {
            FormattedStringElement element = partManager.ContextStack.Get<FormattedStringElement>();
            if (element == null) return;

            int offset = 0;
            string unformatted = element.UnformattedString;
            if (unformatted != null)
                offset = element.UnformattedString.Length;

            // Create a run - style will be set inside it with inner LoadXXX calls
            FormattedStringRun run = new FormattedStringRun(element, offset);
            element.FormattingRuns.Add(run);

            // Create default color info and run it through inner LoadXXX calls
            // We need to do that so <color auto="1"/> can reset an inherited font color and will not use the default font color
            partManager.ContextStack.Push(run.GetFontInternal(GetExcelDocumentManager(partManager).Workbook));

            // Pushed after the run font so the color callback fills this ColorInfo.
            // LoadRPrEndElement resolves it once all rPr children are read.
            ColorInfo colorInfo = new ColorInfo();
            partManager.ContextStack.Push(colorInfo);
        }

        /// <summary>
        /// Runs after all rPr children are loaded. It applies the collected color to the run font,
        /// then re-reads the font data with defaults resolved from the enclosing style's resolver
        /// on the stack.
        /// </summary>
        private static void LoadRPrEndElement(XmlPartManagerBase partManager)
        {
            ColorInfo colorInfo = partManager.ContextStack.Get<ColorInfo>();

            WorkbookFontProxy fontProxy = partManager.ContextStack.Get<WorkbookFontProxy>();

            if (colorInfo == null || fontProxy == null) return;

            var loadManager = GetExcelDocumentManager(partManager).LoadManager;

            // Update the member color info to the computed one
            if (!colorInfo.IsDefault)
            {
                fontProxy.ColorInfo = colorInfo.ResolveColorInfo(loadManager);
            }

            // re-read the font data, resolving the defaults to those of the containing element's style
            fontProxy.SetFontFormatting(fontProxy.Element.ResolvedFontData(partManager.ContextStack.Get<IWorkbookFontDefaultsResolver>()));
        }

        /// <summary>
        /// Sets strikeout on the font on the context stack, if any.
        /// </summary>
        private static void LoadStrikeElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            T.ReadStrikeElement(partManager, out bool strikeval);

            font.Strikeout = XlsxUtilities.ToExcelDefaultableBoolean(strikeval);
        }

        /// <summary>
        /// Font sizes are stored in points and held in twentieths of a point: 11 becomes 220 and
        /// 10.5 becomes 210. Convert.ToInt32 rounds to the nearest integer, with ties going to
        /// even.
        /// </summary>
        private static void LoadSzElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            T.ReadSzElement(partManager, out double val);
            font.Height = Convert.ToInt32(val * 20);
        }

        /// <summary>
        /// Appends the text to the string element, so several t elements, as in rich-text runs,
        /// concatenate. This accumulated length is the offset LoadRPrElement uses for the next run.
        /// Null text leaves the string unchanged.
        /// </summary>
        private static void LoadTElement(XmlPartManagerBase partManager)
        {
            StringElement element = partManager.ContextStack.Get<StringElement>();
            if (element == null) return;

            T.ReadTElement(partManager, out string textArg);

            element.UnformattedString = textArg == null ? element.UnformattedString : element.UnformattedString + textArg;
        }

        /// <summary>
        /// The to marker exists only for two-cell anchors; it is attached and then pushed so its
        /// children fill it in.
        /// </summary>
        private static void LoadToElement(XmlPartManagerBase partManager)
        {
            CT_TwoCellAnchor twoCellAnchor = partManager.ContextStack.Get<CT_TwoCellAnchor>();
            if (twoCellAnchor == null)
                return;

            CT_Marker marker = new CT_Marker();
            twoCellAnchor.To = marker;

            partManager.ContextStack.Push(marker);
        }

        /// <summary>
        /// The edit mode defaults to TwoCell and is passed by ref, so it stays TwoCell when the
        /// element has no editAs attribute.
        /// </summary>
        private static void LoadTwoCellAnchorElement(XmlPartManagerBase partManager)
        {
            ST_EditAs editAs = ST_EditAs.TwoCell;
            DrawingMLSpreadsheetDrawing.ReadTwoCellAnchorElement(partManager, ref editAs);

            CT_TwoCellAnchor anchor = new CT_TwoCellAnchor()
            {
                EditAs = editAs
            };
            partManager.ContextStack.Push(anchor);
        }

        /// <summary>
        /// Converts the underline value read into the object model's underline style and sets it on
        /// the font.
        /// </summary>
        private static void LoadUElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            ST_UnderlineValues underline = default(ST_UnderlineValues);
            T.ReadUElement(
                partManager,
                ref underline);

            font.UnderlineStyle = XlsxUtilities.ToFontUnderlineStyle(underline);
        }

        /// <summary>
        /// Converts a cell's v text according to the ST_CellType on the context stack: booleans,
        /// dates and errors are parsed, numbers become boxed doubles, strings are returned as is,
        /// and shared-string indexes are looked up.
        /// </summary>
        public static object LoadVElementHelper(this XmlPartManagerBase partManager, short columnIndex)
        {
            T.ReadVElement(partManager, out string valText);

            var manager = GetExcelDocumentManager(partManager);

            ST_CellType cellType = partManager.ContextStack.Get<ST_CellType>();
            switch (cellType)
            {
                case ST_CellType.b:
                    return ST_OnOff.ParseBool(valText);
                case ST_CellType.d:
                    // Parsed with the invariant culture, like the numeric branch.
                    return DateTime.Parse(valText, CultureInfo.InvariantCulture);
                case ST_CellType.e:
                    return FormulaParser.ParseError(valText, CultureInfo.InvariantCulture);
                case ST_CellType.n:
                    {
                        // Null text means no value. "0" and "1" return shared boxes, and every
                        // other number goes through the per-thread parse cache.
                        switch (valText)
                        {
                            case null:
                                return null;
                            case "0":
                                return KnownBoxes.Double_Zero;
                            case "1":
                                return KnownBoxes.Double_One;
                        }

                        return DoubleValueCache.Get(valText);
                    }
                case ST_CellType.inlineStr:
                case ST_CellType.str:
                    // Inline and formula strings return an empty string rather than null when the
                    // text is missing.
                    return valText ?? string.Empty;
                case ST_CellType.s:
                    {
                        if (valText == null)
                            return null;
                        // A shared-string index that is null, not an integer, or at or past the
                        // table's count yields no value instead of throwing.
                        if (!int.TryParse(valText, out int sstIndex))
                            return null;

                        var wlm = manager.LoadManager;
                        if (sstIndex >= wlm.SharedStringTable.Count)
                            return null;

                        StringElement element = wlm.SharedStringTable[sstIndex];
                        FormattedStringElement felement = element as FormattedStringElement;
                        // Strings with formatting runs are wrapped in a FormattedString for this
                        // workbook; plain ones return the shared table element itself.
                        if (felement != null && felement.HasFormatting)
                        {
                            return new FormattedString(manager.Workbook, element);
                        }
                        else
                        {
                            return element;
                        }
                    }
                default:
                    return valText ?? string.Empty;
            }
        }

        /// <summary>
        /// Sets the superscript or subscript style from vertAlign on the font on the context stack.
        /// </summary>
        private static void LoadVertAlignElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null) return;

            ST_VerticalAlignRun val = default(ST_VerticalAlignRun);
            T.ReadVertAlignElement(partManager, ref val);

            font.SuperscriptSubscriptStyle = XlsxUtilities.ToFontSuperscriptSubscriptStyle(val);
        }

        /// <summary>
        /// A major or minor scheme replaces the font name with the load manager's current major or
        /// minor font; none leaves the name unchanged. When the scheme element follows the name
        /// element, the scheme font wins.
        /// </summary>
        private static void LoadSchemeElement(XmlPartManagerBase partManager)
        {
            IWorkbookFont font = partManager.ContextStack.Get<IWorkbookFont>();
            if (font == null)
                return;

            ST_FontScheme val = default(ST_FontScheme);
            T.ReadSchemeElement(partManager, ref val);

            var manager = GetExcelDocumentManager(partManager);

            WorkbookLoadManagerExcel2007.FontCollection fonts = null;

            switch (val)
            {
                case ST_FontScheme.major:
                    fonts = manager.LoadManager.MajorFonts;
                    break;
                case ST_FontScheme.minor:
                    fonts = manager.LoadManager.MinorFonts;
                    break;
                case ST_FontScheme.none:
                    break;
            }

            if (fonts != null)
            {
                // A null result from the collection leaves the font name as it is.
                string scheme = fonts.GetCurrentFont();
                if (scheme != null)
                    font.Name = scheme;
            }
        }
        #endregion // DefinedNamesElements
        #endregion Load
        #region RegisterForLoad
        /// <summary>
        /// Registers the defined-name callbacks for a part that contains a definedNames block.
        /// </summary>
        public static void RegisterDefinedNamesElementCallbacks(XmlPartManagerBase partManager)
        {
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/definedName", LoadDefinedNameElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/definedNames", LoadDefinedNamesElement, true);
        }

        /// <summary>
        /// Registers the font-property callbacks. The same handlers serve style fonts and run
        /// properties, because each works on whatever IWorkbookFont is on the context stack; only
        /// the font-name element and its reader vary.
        /// </summary>
        public static void RegisterFontPropertyElementCallbacks(
            XmlPartManagerBase partManager,
            string fontNameStrictElementName,
            ReadFontNameElementCallback readFontNameElement)
        {
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/b", LoadBElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/color", LoadColorElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/family", LoadFamilyElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/i", LoadIElement, true);
            partManager.RegisterOnElementLoadedCallback(fontNameStrictElementName, (XmlPartManagerBase p) => LoadNameElement(p, readFontNameElement), true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/strike", LoadStrikeElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/sz", LoadSzElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/u", LoadUElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/vertAlign", LoadVertAlignElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/scheme", LoadSchemeElement, true);

        }

        /// <summary>
        /// rPr gets two callbacks: the start one pushes the run font and a ColorInfo, and the
        /// children-loaded one resolves them after the color and other property elements inside
        /// have been read.
        /// </summary>
        public static void RegisterFormattedStringElementCallbacks(XmlPartManagerBase partManager)
        {
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/r", LoadRElement, true);

            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/rPr", LoadRPrElement, true);
            partManager.RegisterOnChildrenLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/rPr", LoadRPrEndElement, true);

            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/t", LoadTElement, true);


            // Run properties name their font with rFont, so that element and its reader are passed
            // to the shared font registration.
            RegisterFontPropertyElementCallbacks(
                partManager,
                "http://purl.oclc.org/ooxml/spreadsheetml/main/rFont",
                T.ReadRFontElement);
        }

        /// <summary>
        /// Registers the DrawingML anchor callbacks. Anchor callbacks push objects, and marker,
        /// position and size callbacks fill in whatever is on the stack.
        /// </summary>
        public static void RegisterShapeAnchorElementCallbacks(XmlPartManagerBase partManager)
        {
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/spreadsheetml/main/anchor", LoadAnchorElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/absoluteAnchor", LoadAbsoluteAnchorElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/clientData", LoadClientDataElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/col", LoadColElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/colOff", LoadColOffElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/ext", LoadExtElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/from", LoadFromElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/oneCellAnchor", LoadOneCellAnchorElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/pos", LoadPosElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/row", LoadRowElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/rowOff", LoadRowOffElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/to", LoadToElement, true);
            partManager.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing/twoCellAnchor", LoadTwoCellAnchorElement, true);
        }
        #endregion RegisterForLoad

        #region Save
        /// <summary>
        /// Writes a WorkbookColorInfo with saveMethod, which opens the color element; this method
        /// closes it. Automatic writes auto, a system color writes its palette index, other colors
        /// write ARGB, and a theme color writes its theme number.
        /// </summary>
        public static void SaveColorInfo(
            XmlPartManagerBase partManager,
            WorkbookColorInfo colorInfo,
            ColorableItem item,
            Action<XmlPartManagerBase, bool?, uint?, ST_UnsignedIntHex?, uint?, double> saveMethod)
        {
            var workbook = GetExcelDocumentManager(partManager).Workbook;

            bool? autoArg = null;
            uint? indexedArg = null;
            ST_UnsignedIntHex? rgbArg = null;
            uint? themeArg = null;
            double tintArg = 0.0;

            if (colorInfo.IsAutomatic)
            {
                autoArg = true;
            }
            else
            {
                if (colorInfo.Color != null)
                {
                    Color color = colorInfo.Color.Value;
                    if (Utilities.ColorIsSystem(color))
                    {
                        // System colors have no fixed ARGB value, so they are saved as the
                        // workbook palette index for the given item.
                        indexedArg = unchecked((uint)colorInfo.GetIndex(workbook, item));
                    }
                    else
                    {
                        int argb = Utilities.ColorToArgb(color);
                        rgbArg = new ST_UnsignedIntHex(unchecked((uint)argb));
                    }
                }
                else if (colorInfo.ThemeColorType != null)
                {
                    themeArg = (uint)colorInfo.ThemeColorType.Value;
                }
            }

            // The tint is written whenever it is set. Otherwise 0.0 is passed, which the loader
            // treats as no tint.
            if (colorInfo.Tint != null)
            {
                tintArg = colorInfo.Tint.Value;
            }

            saveMethod(
                partManager,
                autoArg,
                indexedArg,
                rgbArg,
                themeArg,
                tintArg);

            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes back a raw ColorInfo captured at load time. A null or default ColorInfo writes no
        /// element at all, so there is no end element to close.
        /// </summary>
        public static void SaveColorInfo(
            XmlPartManagerBase partManager,
            ColorInfo colorInfo,
            Action<XmlPartManagerBase, bool?, uint?, ST_UnsignedIntHex?, uint?, double> saveMethod)
        {
            if (colorInfo == null || colorInfo.IsDefault)
                return;

            saveMethod(
                partManager,
                colorInfo.Auto,
                colorInfo.Indexed,
                colorInfo.RGB,
                colorInfo.Theme,
                colorInfo.Tint);

            partManager.XmlWriteManager.WriteEndElement();
        }

        #region DefinedNamesElements
        /// <summary>
        /// Writes one definedName. Workbook names get "_xlnm." back on built-in names, a
        /// localSheetId when scoped to a sheet, and their formula in serializable form. Other named
        /// references are written with only their name.
        /// </summary>
        private static void SaveDefinedNameElement(this XmlPartManagerBase partManager, NamedReferenceBase namedReferenceBase)
        {
            string name = namedReferenceBase.Name;

            if (namedReferenceBase is NamedReference namedRef)
            {
                if (namedRef.IsBuiltIn)
                    name = "_xlnm." + name;

                uint? localSheetId = null;
                if (namedRef.Scope is Worksheet worksheet)
                    localSheetId = (uint)GetExcelDocumentManager(partManager).SaveManager.Sheets.IndexOf(worksheet);

                string value = null;
                if (namedRef.FormulaInternal != null)
                {
                    value = GetExcelDocumentManager(partManager).SaveManager.GetSerializableFormula(namedRef.FormulaInternal);
                }

                T.WriteDefinedNameElement(partManager, 
                    value,
                    name,

                    namedRef.Comment,
                    null,
                    null,
                    null,
                    null, // Status Bar
                    localSheetId,

                    namedRef.Hidden,
                    namedRef.IsFunction,
                    false,
                    false,
                    null,
                    null, // Shortcut key
                    false,
                    false);
            }
            else
            {
                T.WriteDefinedNameElement(partManager, 
                    namedReferenceBase.Name, 
                    null,
                    null);
            }

            partManager.XmlWriteManager.WriteEndElement();
        }

        public static void SaveDefinedNamesElement(this XmlPartManagerBase partManager,
            WorkbookReferenceBase workbookReference)
        {
            // We are going to write all the defined names for all the workbooks. If there are no defined names, we should just
            // early out here.
            // We can't early out in the SaveDefinedNameElement's foreach loop because we may need to still write out the 
            // defined name element to our external references in the external references part. That's the case where the
            // defined name belongs to an unserializable source.
            if (workbookReference.NamedReferences.Count == 0)
                return;

            T.WriteDefinedNamesElement(partManager);
            // Names with no formula or an empty token list are skipped, even though the enclosing
            // definedNames element is still written.
            foreach (NamedReferenceBase namedReferenceBase in workbookReference.NamedReferences)
            {
                SingleTargetFormula formula = namedReferenceBase.FormulaInternal;
                if (formula != null && formula.PostfixTokenList.Length > 0)
                    SaveDefinedNameElement(partManager, namedReferenceBase);
            }
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion // DefinedNamesElements
        /// <summary>
        /// Public wrapper that writes a style font element with the standard font and name writers.
        /// </summary>
        public static void SaveFontElementHelper(
            XmlPartManagerBase partManager,
            IWorkbookFont font)
        {
            SaveFontElement(partManager, font);
        }
        public static void SaveFontElement(this XmlPartManagerBase partManager, IWorkbookFont font)
        {
            SaveFontElementHelper(
                partManager,
                font,
                T.WriteFontElement,
                T.WriteNameElement);
        }

        /// <summary>
        /// Writes a font in a fixed child order: name, family, b, i, strike, color, sz, u,
        /// vertAlign, scheme. Each child is closed right after it is opened, and the root element
        /// is closed last. A null font writes nothing.
        /// </summary>
        private static void SaveFontElementHelper(
            this XmlPartManagerBase partManager,
            IWorkbookFont font,
            Action<XmlPartManagerBase> writeRootElement,
            Action<XmlPartManagerBase, string> writeFontNameElement)
        {
            if (font == null) return;

            writeRootElement(partManager);

            // The family starts as Swiss and is replaced by the family derived from the font name
            // when a name is present. It is written only when it differs from the enum's default
            // value.
            FontFamilyInternal fontFamilyInternal = FontFamilyInternal.Swiss; 

            if (!string.IsNullOrEmpty(font.Name))
            {
                writeFontNameElement(partManager, font.Name);

                partManager.XmlWriteManager.WriteEndElement();

                // get the font family internal value based on the new font name.
                fontFamilyInternal = Utilities.GetFontFamilyInternal(font.Name);
            }

            // write the font family
            if (fontFamilyInternal != default(FontFamilyInternal))
            {
                T.WriteFamilyElement(partManager,
                    (int)fontFamilyInternal);

                partManager.XmlWriteManager.WriteEndElement();
            }

            // Only an explicit True is written; False and Default leave the element out.
            if (font.Bold == ExcelDefaultableBoolean.True)
            {
                T.WriteBElement(partManager, true);

                partManager.XmlWriteManager.WriteEndElement();
            }

            if (font.Italic == ExcelDefaultableBoolean.True)
            {
                T.WriteIElement(partManager, true);

                partManager.XmlWriteManager.WriteEndElement();
            }

            if (font.Strikeout == ExcelDefaultableBoolean.True)
            {
                T.WriteStrikeElement(partManager, true);

                partManager.XmlWriteManager.WriteEndElement();
            }

            if (font.ColorInfo != null)
            {
                SaveColorInfo(partManager,
                    font.ColorInfo,
                    ColorableItem.CellFont,
                    T.WriteColorElement);
            }

            // Heights below 1 are not written. Height is stored in twentieths of a point, so 220
            // is written as 11.
            if (font.Height >= 1)
            {
                T.WriteSzElement(partManager,
                    font.Height / 20.0);

                partManager.XmlWriteManager.WriteEndElement();
            }

            // None and Default are both left out; any other style is converted to its
            // ST_UnderlineValues value.
            if (font.UnderlineStyle != FontUnderlineStyle.None &&
                font.UnderlineStyle != FontUnderlineStyle.Default)
            {
                T.WriteUElement(partManager,
                    XlsxUtilities.ToST_UnderlineValues(font.UnderlineStyle));

                partManager.XmlWriteManager.WriteEndElement();
            }

            if (font.SuperscriptSubscriptStyle != FontSuperscriptSubscriptStyle.None &&
                font.SuperscriptSubscriptStyle != FontSuperscriptSubscriptStyle.Default)
            {
                T.WriteVertAlignElement(partManager,
                    XlsxUtilities.ToST_VerticalAlignRun(font.SuperscriptSubscriptStyle));

                partManager.XmlWriteManager.WriteEndElement();
            }

            // Write the scheme element - calibri is minor fonts, Cambria is major fonts
            ST_FontScheme schemeVal;
            if (font.Name == "Calibri")
                schemeVal = ST_FontScheme.minor;
            else if (font.Name == "Cambria")
                schemeVal = ST_FontScheme.major;
            else
                schemeVal = ST_FontScheme.none;

            if (schemeVal != ST_FontScheme.none)
            {
                T.WriteSchemeElement(partManager, schemeVal);
                partManager.XmlWriteManager.WriteEndElement();
            }

            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes a string element whose start element is opened by writeStartElement. Plain text
        /// becomes a single t. Formatted text is written as one r per formatting run, after any
        /// unformatted leading text.
        /// </summary>
        public static void SaveFormattedStringElement(
            this XmlPartManagerBase partManager,
            WorkbookSaveManagerExcel2007 saveManager,
            StringElement element,
            Action<XmlPartManagerBase> writeStartElement)
        {
            writeStartElement(partManager);

            string rawText = element.UnformattedString;

            if (element is FormattedStringElement formattedElement &&
                formattedElement.HasFormatting)
            {
                List<FormattingRunBase> formattingRunList = formattedElement.FormattingRuns;

                // Save any required leading text
                int firstExtentOffset = formattingRunList[0].FirstFormattedCharAbsolute;
                // Text before the first run is written as a bare t. For "abcdef" with the first
                // run at 3, "abc" is written first.
                if (0 < firstExtentOffset)
                {
                    T.WriteTElement(partManager, rawText.Substring(0, firstExtentOffset));
                    partManager.XmlWriteManager.WriteEndElement();
                }

                for (int i = 0; i < formattingRunList.Count; i++)
                {
                    SaveRElement(
                        partManager,
                        saveManager,
                        (FormattedStringRun)formattingRunList[i]);
                }
            }
            else
            {
                T.WriteTElement(partManager, rawText);
                partManager.XmlWriteManager.WriteEndElement();
            }

            partManager.XmlWriteManager.WriteEndElement();
        }

        /// <summary>
        /// Writes one rich-text run as an r element holding an optional rPr and the run's text in a
        /// t.
        /// </summary>
        private static void SaveRElement(
            this XmlPartManagerBase partManager,
            WorkbookSaveManagerExcel2007 saveManager,
            FormattedStringRun run)
        {
            T.WriteRElement(partManager);

            var fontProxy = run.GetFontInternal(saveManager.Workbook);

            // Only save rPr if it is not the first run, or if it is not the default font
            if (!(run.FirstFormattedCharAbsolute == 0 && fontProxy.SaveIndex == 0) &&
                    fontProxy.SaveIndex < saveManager.Fonts.Count)
            {
                WorkbookFontData font = saveManager.Fonts[(int)fontProxy.SaveIndex];
                SaveRPrElement(partManager, font);
            }

            T.WriteTElement(partManager, run.UnformattedString);
            partManager.XmlWriteManager.WriteEndElement();
            partManager.XmlWriteManager.WriteEndElement();
        }

        public static void SaveRPrElement(this XmlPartManagerBase partManager, IWorkbookFont font)
        {
            SaveFontElementHelper(
                partManager,
                font,
                T.WriteRPrElement,
                T.WriteRFontElement);
        }
        #endregion Save

        /// <summary>
        /// Per-thread cache that maps numeric cell text to a boxed double. It lets repeated values
        /// share one parsed box, and holds at most 512 entries.
        /// </summary>
        private class DoubleValueCache
        {
            /// <summary>
            /// ThreadStatic gives each thread its own instance, created lazily on first use, so the
            /// dictionary and ring are never shared between threads.
            /// </summary>
            [ThreadStatic]
            private static DoubleValueCache _instance;

            private readonly Dictionary<string, object> _cache = new Dictionary<string, object>();

            private const int MaxCount = 512;
            /// <summary>
            /// Ring of cached keys in insertion order; the slot at _nextSourceIndex is the next one
            /// to be evicted.
            /// </summary>
            private readonly string[] _cachedSources = new string[MaxCount];
            private int _nextSourceIndex;

            /// <summary>
            /// On a miss, the key stored in the next ring slot is removed from the dictionary and
            /// replaced by the new text, and the index wraps at 512. The 513th distinct value
            /// therefore evicts the first. The text is parsed with the invariant culture, so "1.5"
            /// is read as one and a half.
            /// </summary>
            public static object Get(string value)
            {
                var instance = _instance ?? (_instance = new DoubleValueCache());

                object result;
                if (!instance._cache.TryGetValue(value, out result))
                {
                    if (instance._cachedSources[instance._nextSourceIndex] != null)
                    {
                        instance._cache.Remove(instance._cachedSources[instance._nextSourceIndex]);
                    }

                    instance._cachedSources[instance._nextSourceIndex] = value;
                    instance._nextSourceIndex = (instance._nextSourceIndex + 1)%MaxCount;

                    instance._cache[value] = result = double.Parse(value, CultureInfo.InvariantCulture);
                }

                return result;
            }
        }

        /// <summary>
        /// Shape of a color-element reader, so that the color loaders can work with any element
        /// that has the auto, indexed, rgb, theme and tint attributes.
        /// </summary>
        public delegate void ReadCT_ColorElementCallback(
            XmlPartManagerBase partManager,
            out bool? autoValue,
            out uint? indexedValue,
            out ST_UnsignedIntHex? rgbValue,
            out uint? themeValue,
            out double tintValue);

        /// <summary>
        /// Shape of a font-name reader, letting name and rFont share the LoadNameElement handler.
        /// </summary>
        public delegate void ReadFontNameElementCallback(XmlPartManagerBase partManager, out string valValue);
    }
}
