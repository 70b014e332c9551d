/*
 * Writes the workbook's styles part as SpreadsheetML. SaveStyleSheetElement opens the styleSheet
 * root and writes each section in turn from the collections a WorkbookSaveManagerExcel2007 has
 * gathered: number formats, fonts, fills, borders, style and cell xfs, cell styles, differential
 * formats, table styles and the custom palette. Each section writes a container carrying its
 * count, then runs a per-item writer over the matching list, and those writers nest helpers for
 * alignment, border sides, fills, colors and protection. Every Write…Element call opens an element
 * that the paired WriteEndElement closes, so children must be written between the two, and a
 * helper that returns early writes neither. The static *Helper methods take any XmlPartManagerBase
 * and write to its XmlWriteManager; the private instance wrappers pass this.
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
        #region Constructor

        /// <summary>
        /// Returns the single instance of this class.
        /// </summary>
        public static readonly ObjectModelStylesPartManager Instance =
            new ObjectModelStylesPartManager();

        #endregion // Constructor

        #region Properties/Indexers

        /// <summary>
        /// Gets the Excel-specific <see cref="DocumentManagerBase"/>.
        /// </summary>
        public ObjectModelExcelDocumentManager ExcelDocumentManager
        {
            get { return GetExcelDocumentManager(this); }
        }

        #endregion // Properties/Indexers

        #region Methods

        private static ObjectModelExcelDocumentManager GetExcelDocumentManager(XmlPartManagerBase partManager)
        {
            // This is a direct cast, so a part manager whose DocumentManager is not an
            // ObjectModelExcelDocumentManager makes it throw InvalidCastException rather than
            // return null.
            return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
        }

        // SavingElement
        private void SaveAlignmentElement(AlignmentInfo alignmentInfo)
        {
            SaveAlignmentElementHelper(this, alignmentInfo);
        }

        internal static void SaveAlignmentElementHelper(
            XmlPartManagerBase partManager,
            AlignmentInfo alignmentInfo)
        {
            // A null or all-default alignment writes nothing at all, not even an empty element, so
            // the xf or dxf being written gets no alignment child and LoadAlignmentElement never
            // assigns one on reload.
            if (alignmentInfo == null || alignmentInfo.IsDefault)
                return;

            // Horizontal and vertical are mapped to their schema enums; the other attributes are
            // passed through unchanged, matching what LoadAlignmentElement reads back.
            NamespaceDefinitions.SpreadsheetMLMain.WriteAlignmentElement(
                partManager,
                alignmentInfo.Horizontal.ToST_HorizontalAlignment(),
                alignmentInfo.Vertical.ToST_VerticalAlignment(),
                alignmentInfo.TextRotation,
                alignmentInfo.WrapText,
                alignmentInfo.Indent,
                alignmentInfo.RelativeIndent,
                alignmentInfo.JustifyLastLine,
                alignmentInfo.ShrinkToFit,
                alignmentInfo.ReadingOrder);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveBgColorElement(ColorInfo colorInfo)
        {
            SaveBgColorElementHelper(this, colorInfo);
        }

        internal static void SaveBgColorElementHelper(
            XmlPartManagerBase partManager,
            ColorInfo colorInfo)
        {
            // The shared SaveColorInfo helper decides how the color is written and whether it is
            // written at all; it is given the bgColor writer as the element to open.
            ObjectModelCommonPartHelpers.SaveColorInfo(
                        partManager,
                        colorInfo,
                        NamespaceDefinitions.SpreadsheetMLMain.WriteBgColorElement);
        }

        // SavingElement
        private void SaveBorderElement(BorderInfo borderInfo)
        {
            SaveBorderElementHelper(this, borderInfo);
        }

        internal static void SaveBorderElementHelper(
            XmlPartManagerBase partManager,
            BorderInfo borderInfo)
        {
            // A null border writes nothing. A border whose sides are all default still writes an
            // empty border element that carries only its diagonal and outline flags.
            if (borderInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.WriteBorderElement(
                partManager,
                borderInfo.DiagonalUp,
                borderInfo.DiagonalDown,
                borderInfo.Outline);

            // Sides are written left, right, top, bottom, diagonal, the child order of the
            // SpreadsheetML border type, and a side still at its default is omitted. Left and
            // right go through the start/end helpers, which choose the element name by conformance
            // class.
            if (borderInfo.Left.IsDefault == false)
                SaveStartElementHelper(partManager, borderInfo.Left);

            if (borderInfo.Right.IsDefault == false)
                SaveEndElementHelper(partManager, borderInfo.Right);

            if (borderInfo.Top.IsDefault == false)
                SaveTopElementHelper(partManager, borderInfo.Top);

            if (borderInfo.Bottom.IsDefault == false)
                SaveBottomElementHelper(partManager, borderInfo.Bottom);

            if (borderInfo.Diagonal.IsDefault == false)
                SaveDiagonalElementHelper(partManager, borderInfo.Diagonal);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveBordersElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            var docManager = this.ExcelDocumentManager;

            NamespaceDefinitions.SpreadsheetMLMain.WriteBordersElement(
                this,
                (uint?)saveManager.Borders.Count);

            // Borders are written in list order, so a border's position here is the borderId that
            // xfs refer to. The count attribute above is the Count of the same list.
            saveManager.Borders.ForEach(SaveBorderElement);

            this.XmlWriteManager.WriteEndElement();
        }

        private void SaveBorderSideElement(
            BorderStyleInfo borderStyleInfo,
            Action<XmlPartManagerBase, ST_BorderStyle> saveBorderElement)
        {
            SaveBorderSideElementHelper(this, borderStyleInfo, saveBorderElement);
        }

        /// <summary>
        /// This is the shared body for every border side. The caller supplies the writer that opens
        /// the named side element, the side's style becomes its attribute, and the side's color is
        /// written as a color child before the side element is closed.
        /// </summary>
        internal static void SaveBorderSideElementHelper(
            XmlPartManagerBase partManager,
            BorderStyleInfo borderStyleInfo,
            Action<XmlPartManagerBase, ST_BorderStyle> saveBorderElement)
        {
            saveBorderElement(partManager, borderStyleInfo.BorderStyle.ToST_BorderStyle());
            ObjectModelCommonPartHelpers.SaveColorInfo(
                partManager,
                borderStyleInfo.ColorInfo,
                NamespaceDefinitions.SpreadsheetMLMain.WriteColorElement);
            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveBottomElement(BorderStyleInfo borderStyleInfo)
        {
            SaveBottomElementHelper(this, borderStyleInfo);
        }

        internal static void SaveBottomElementHelper(
            XmlPartManagerBase partManager,
            BorderStyleInfo borderStyleInfo)
        {
            SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteBottomElement);
        }

        // SavingElement
        private void SaveCellStyleElement(StyleInfo styleInfo)
        {
            // CellStyleXfId is cast to uint here, and LoadCellStyleElement casts it back to int
            // when reading.
            NamespaceDefinitions.SpreadsheetMLMain.WriteCellStyleElement(
                this,
                (uint)styleInfo.CellStyleXfId,
                styleInfo.Name,
                styleInfo.BuiltinId,
                styleInfo.OutlineStyle,
                styleInfo.Hidden,
                styleInfo.CustomBuiltin);
            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveCellStylesElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteCellStylesElement(
                this,
                (uint?)saveManager.CellStyles.Count);

            // One cellStyle element is written per StyleInfo. Each names by xfId the entry of
            // cellStyleXfs it uses.
            saveManager.CellStyles.ForEach(SaveCellStyleElement);

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveCellStyleXfsElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteCellStyleXfsElement(
                this,
                (uint?)saveManager.CellStyleXfs.Count);

            // NOTE: The elements in these collections do not apply the
            //       standard override semantics. They override all values
            //       in the base XF (we currently have no way to represent
            //       'null'-ish XF attribute values, so we create XF elements
            //       with the corresponding apply* attribute set to false as
            //       needed).
            saveManager.CellStyleXfs.ForEach(
                f => SaveXfElement(f, true /* ignore extra apply* attributes */));

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveCellXfsElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteCellXfsElement(
                this,
                (uint?)saveManager.CellXfs.Count);

            // Passing false marks these as cell xfs. An apply* flag is written when it is set and
            // omitted when it is clear, which is the reverse of style xfs (see SaveXfElement).
            saveManager.CellXfs.ForEach(
                f => SaveXfElement(f, false));

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveColorsElement()
        {
            var workbook = this.ExcelDocumentManager.Workbook;
            // A palette that is not custom produces no colors element, and
            // LoadIndexedColorsEndElement then has nothing to copy into the palette.
            if (!workbook.Palette.IsCustom)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.WriteColorsElement(this);

            SaveIndexedColorsElement();

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveDiagonalElement(BorderStyleInfo borderStyleInfo)
        {
            SaveDiagonalElementHelper(this, borderStyleInfo);
        }

        internal static void SaveDiagonalElementHelper(
            XmlPartManagerBase partManager,
            BorderStyleInfo borderStyleInfo)
        {
            SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteDiagonalElement);
        }

        // SavingElement
        private void SaveDxfElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetCellFormatData dxf)
        {
            const string dxfStrictElementName = "http://purl.oclc.org/ooxml/spreadsheetml/main/dxf";
            // SaveDxfElementHelper opens the element under whatever qualified name its caller
            // passes; this wrapper passes the strict-namespace dxf name.
            SaveDxfElementHelper(this, saveManager, dxf, dxfStrictElementName);
        }

        internal static void SaveDxfElementHelper(
            XmlPartManagerBase partManager,
            WorkbookSaveManagerExcel2007 saveManager,
            WorksheetCellFormatData dxf,
            string strictElementName)
        {
            // DxfInfo splits the format data into the separate font, number format, fill,
            // alignment, border and protection parts written below.
            var dxfInfo = new DxfInfo(saveManager, dxf);

            NamespaceDefinitions.SpreadsheetMLMain.WriteDxfElement(
                partManager,
                strictElementName);

            // Each child helper returns without writing when its part is null, and alignment and
            // protection also return when their part is at its default. A dxf therefore carries
            // only the parts that DxfInfo provides.
            ObjectModelCommonPartHelpers.SaveFontElementHelper(partManager, dxfInfo.Font);
            // With isDxfInfo set, the format id is converted with ToDxfIndex. LoadNumFmtElement
            // undoes this with FromDxfIndex when it meets a numFmt inside a dxf.
            SaveNumFmtElementHelper(partManager, dxfInfo.NumberFormat, isDxfInfo: true);
            SaveFillElementHelper(partManager, dxfInfo.Fill);
            SaveAlignmentElementHelper(partManager, dxfInfo.Alignment);
            SaveBorderElementHelper(partManager, dxfInfo.Border);
            SaveProtectionElementHelper(partManager, dxfInfo.Protection);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveDxfsElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteDxfsElement(
                this,
                (uint?)saveManager.Dxfs.Count);

            // Dxfs are written in list order, so each one's position is its dxfId. The table style
            // elements written later take their ids from the same save manager.
            saveManager.Dxfs.ForEach(d => SaveDxfElement(saveManager, d));

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveEndElement(BorderStyleInfo borderStyleInfo)
        {
            SaveEndElementHelper(this, borderStyleInfo);
        }

        internal static void SaveEndElementHelper(
            XmlPartManagerBase partManager,
            BorderStyleInfo borderStyleInfo)
        {
            // Strict files get an end element and transitional files a right element; the loader
            // maps both to BorderInfo.Right. The conformance may itself have been switched to
            // Strict by LoadStyleSheetElement when the file was read.
            var conformance = partManager.DocumentManager.Conformance;
            // NOTE: All our code is geared toward saving to the transitional conformance class, so we're
            // not handling loading/saving of right elements properly when using  ST_ConformanceClass.Strict.
            // The code below (saving the start/end elements based on the conformance class) solves the problem of
            // Excel complaining about the strict format files being corrupt.
            if (conformance == ST_ConformanceClass.Strict)
                SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteEndElement);
            else
                SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteRightElement);
        }

        // SavingElement
        private void SaveFgColorElement(ColorInfo colorInfo)
        {
            SaveFgColorElementHelper(this, colorInfo);
        }

        internal static void SaveFgColorElementHelper(
            XmlPartManagerBase partManager,
            ColorInfo colorInfo)
        {
            ObjectModelCommonPartHelpers.SaveColorInfo(
                        partManager,
                        colorInfo,
                        Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteFgColorElement);
        }

        // SavingElement
        private void SaveFillElement(FillInfo fillInfo)
        {
            SaveFillElementHelper(this, fillInfo);
        }

        internal static void SaveFillElementHelper(
            XmlPartManagerBase partManager,
            FillInfo fillInfo)
        {
            // A null fill writes nothing. Otherwise the fill element is always written, even when
            // it has neither a pattern nor a gradient.
            if (fillInfo == null)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.WriteFillElement(
                partManager);

            // Both children are attempted, and each helper writes only when its part is non-null.
            SavePatternFillElementHelper(partManager, fillInfo.PatternFill);
            SaveGradientFillElementHelper(partManager, fillInfo.GradientFill);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveFillsElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteFillsElement(
                this,
                (uint?)saveManager.Fills.Count);

            // List order gives the fillId positions that xfs refer to.
            saveManager.Fills.ForEach(SaveFillElement);

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveGradientFillElement(GradientFillInfo gradientFillInfo)
        {
            SaveGradientFillElementHelper(this, gradientFillInfo);
        }

        internal static void SaveGradientFillElementHelper(
            XmlPartManagerBase partManager,
            GradientFillInfo gradientFillInfo)
        {
            if (gradientFillInfo == null)
                return;

            // The gradient type, degree and the four edge positions are written as stored. The
            // stops follow as children in list order.
            NamespaceDefinitions.SpreadsheetMLMain.WriteGradientFillElement(
                partManager,
                gradientFillInfo.FillType,
                gradientFillInfo.Degree,
                gradientFillInfo.Left,
                gradientFillInfo.Right,
                gradientFillInfo.Top,
                gradientFillInfo.Bottom);

            foreach (StopInfo stopInfo in gradientFillInfo.Stops)
            {
                SaveStopElementHelper(partManager, stopInfo);
            }

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveHorizontalElement()
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteHorizontalElement(
                this,
                ST_BorderStyle.none);
            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveIndexedColorsElement()
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteIndexedColorsElement(this);

            var palette = this.ExcelDocumentManager.Workbook.Palette;
            for (int i = 0; i < 64 /* the standard # of colors supported by xlsx files */; i++) 
            {
                // Palette entries are read by absolute index from 0 upward, converted to native
                // colors and written as rgbColor children in that order.
                SaveRgbColorElement(palette.GetColorAtAbsoluteIndex(i).ToNative());
            }

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveNumFmtElement(SerializationNumberFormatInfo numberFormatInfo, bool isDxfInfo)
        {
            SaveNumFmtElementHelper(this, numberFormatInfo, isDxfInfo);
        }

        internal static void SaveNumFmtElementHelper(
            XmlPartManagerBase partManager,
            SerializationNumberFormatInfo numberFormatInfo,
            bool isDxfInfo)
        {
            if (numberFormatInfo == null)
                return;

            // Inside a dxf the id goes through ToDxfIndex before it is written. Top-level numFmts
            // keep FormatId unchanged.
            uint i_FormatId = numberFormatInfo.FormatId;
            if (isDxfInfo)
                i_FormatId = WorkbookFormatCollection.ToDxfIndex(i_FormatId);

            NamespaceDefinitions.SpreadsheetMLMain.WriteNumFmtElement(
                partManager,
                i_FormatId,
                numberFormatInfo.FormatCode);
            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveNumFmtsElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            int i_FormatCount = saveManager.NumberFormats.Count;
            // With no custom formats, the numFmts element is left out entirely rather than written
            // with a count of 0.
            if (i_FormatCount == 0)
                return;

            NamespaceDefinitions.SpreadsheetMLMain.WriteNumFmtsElement(
                this,
                (uint?)i_FormatCount);

            saveManager.NumberFormats.ForEach(
                n => SaveNumFmtElement(n, isDxfInfo: false));

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SavePatternFillElement(PatternFillInfo patternFillInfo)
        {
            SavePatternFillElementHelper(this, patternFillInfo);
        }

        internal static void SavePatternFillElementHelper(
            XmlPartManagerBase partManager,
            PatternFillInfo patternFillInfo)
        {
            if (patternFillInfo == null)
                return;

            // The pattern type is mapped to its schema enum, and the fgColor and bgColor children
            // follow in that order.
            NamespaceDefinitions.SpreadsheetMLMain.WritePatternFillElement(
                partManager,
                patternFillInfo.PatternStyle.ToST_PatternType());

            SaveFgColorElementHelper(partManager, patternFillInfo.ForegroundColor);
            SaveBgColorElementHelper(partManager, patternFillInfo.BackgroundColor);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveProtectionElement(ProtectionInfo protectionInfo)
        {
            SaveProtectionElementHelper(this, protectionInfo);
        }

        internal static void SaveProtectionElementHelper(
            XmlPartManagerBase partManager,
            ProtectionInfo protectionInfo)
        {
            // Null or default protection is skipped, so only explicit locked or hidden settings
            // reach the file.
            if (protectionInfo == null || protectionInfo.IsDefault)
            {
                return;
            }

            NamespaceDefinitions.SpreadsheetMLMain.WriteProtectionElement(
                partManager,
                protectionInfo.Locked,
                protectionInfo.Hidden);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveRgbColorElement(Color color)
        {
            uint argb = (uint)Utilities.ColorToArgb(color);
            // The mask keeps only the RGB bytes. For example, an ARGB of 0x80FF0000 is written as
            // 0x00FF0000, and LoadRgbColorElement sets the alpha byte back to 0xFF when reading
            // it.
            argb &= 0x00FFFFFF;
            NamespaceDefinitions.SpreadsheetMLMain.WriteRgbColorElement(
                this,
                new ST_UnsignedIntHex(argb));
            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveStartElement(BorderStyleInfo borderStyleInfo)
        {
            SaveStartElementHelper(this, borderStyleInfo);
        }

        internal static void SaveStartElementHelper(
            XmlPartManagerBase partManager,
            BorderStyleInfo borderStyleInfo)
        {
            // Strict files get a start element and transitional files a left element; both load
            // into BorderInfo.Left.
            var conformance = partManager.DocumentManager.Conformance;
            // NOTE: All our code is geared toward saving to the transitional conformance class, so we're
            // not handling loading/saving of right elements properly when using  ST_ConformanceClass.Strict.
            // The code below (saving the start/end elements based on the conformance class) solves the problem of
            // Excel complaining about the strict format files being corrupt.
            if (conformance == ST_ConformanceClass.Strict)
                SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteStartElement);
            else
                SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteLeftElement);
        }

        // SavingElement
        private void SaveStopElement(StopInfo stopInfo)
        {
            SaveStopElementHelper(this, stopInfo);
        }

        internal static void SaveStopElementHelper(
            XmlPartManagerBase partManager,
            StopInfo stopInfo)
        {
            // The position is written as an attribute, and the stop's color follows as a color
            // child.
            NamespaceDefinitions.SpreadsheetMLMain.WriteStopElement(
                partManager,
                stopInfo.Position);

            ObjectModelCommonPartHelpers.SaveColorInfo(
                partManager,
                stopInfo.ColorInfo,
                Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteColorElement);

            partManager.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveStyleSheetElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            // Sections are written in the order the styleSheet schema sequence requires: numFmts,
            // fonts, fills, borders, cellStyleXfs, cellXfs, cellStyles, dxfs, tableStyles, colors.
            // Reordering these calls would produce a part that does not match that sequence.
            NamespaceDefinitions.SpreadsheetMLMain.WriteStyleSheetElement(this);

            SaveNumFmtsElement(saveManager);

            SaveFontsElement(saveManager);

            SaveFillsElement(saveManager);

            SaveBordersElement(saveManager);

            SaveCellStyleXfsElement(saveManager);

            SaveCellXfsElement(saveManager);

            SaveCellStylesElement(saveManager);

            SaveDxfsElement(saveManager);

            SaveTableStylesElement(saveManager);

            SaveColorsElement();

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveTableStyleElement(WorkbookSaveManagerExcel2007 saveManager, WorksheetTableStyle tableStyle)
        {
            // dxfIds pairs each formatted area of the table style with the index of its dxf among
            // the Dxfs written earlier. Its Count becomes the count attribute.
            var dxfIds = saveManager.GetTableStyleDxfIds(tableStyle);

            // Both pivot and table are written as true. LoadTableStyleElement adds a style to
            // CustomTableStyles only when table is true, so saved styles reload as custom table
            // styles.
            NamespaceDefinitions.SpreadsheetMLMain.WriteTableStyleElement(
                this,
                tableStyle.Name,
                pivot: true,
                table: true,
                count: (uint?)dxfIds.Count);

            Utilities.ForEach(dxfIds, p => SaveTableStyleElementElement(tableStyle, p));

            this.XmlWriteManager.WriteEndElement();
        }

        private void SaveTableStyleElementElement(
            WorksheetTableStyle tableStyle,
            KeyValuePair<WorksheetTableStyleArea, uint> areaDxfId)
        {
            // The size falls back to 1 when the area has none. For example, a RowStripe area with
            // height 2 writes size 2, which LoadTableStyleElementElement assigns back to
            // RowStripeHeight; a size of 1 is not assigned on load.
            NamespaceDefinitions.SpreadsheetMLMain.WriteTableStyleElementElement(
                this,
                areaDxfId.Key.ToST_TableStyleType(),
                tableStyle.GetAreaSize(areaDxfId.Key) ?? 1,
                areaDxfId.Value);

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveTableStylesElement(WorkbookSaveManagerExcel2007 saveManager)
        {
            var workbook = this.ExcelDocumentManager.Workbook;
            // Only the workbook's custom table styles are written, and the count attribute counts
            // only those.
            var tableStyles = workbook.CustomTableStyles;

            // The pivot default is always written as the fixed name given; the table default only
            // where there is one (the standard table styles aren't carried).
            NamespaceDefinitions.SpreadsheetMLMain.WriteTableStylesElement(
                this,
                (uint?)tableStyles.Count,
                workbook.DefaultTableStyle?.Name,
                "PivotStyleLight16");

            // Each custom table style writes its tableStyle child in collection order.
            Utilities.ForEach(tableStyles, s => SaveTableStyleElement(saveManager, s));

            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveTopElement(BorderStyleInfo borderStyleInfo)
        {
            SaveTopElementHelper(this, borderStyleInfo);
        }

        internal static void SaveTopElementHelper(
            XmlPartManagerBase partManager,
            BorderStyleInfo borderStyleInfo)
        {
            SaveBorderSideElementHelper(partManager, borderStyleInfo, Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.SpreadsheetMLMain.WriteTopElement);
        }

        // SavingElement
        private void SaveVerticalElement()
        {
            NamespaceDefinitions.SpreadsheetMLMain.WriteVerticalElement(
                this,
                ST_BorderStyle.none);
            this.XmlWriteManager.WriteEndElement();
        }

        // SavingElement
        private void SaveXfElement(FormatInfo formatInfo, bool isStyleXf)
        {
            // Each apply* value is one bit tested in FormatOptions.
            var applyAlignment = Utilities.TestFlag(formatInfo.FormatOptions, WorksheetCellFormatOptions.ApplyAlignmentFormatting);
            var applyBorder = Utilities.TestFlag(formatInfo.FormatOptions, WorksheetCellFormatOptions.ApplyBorderFormatting);
            var applyFill = Utilities.TestFlag(formatInfo.FormatOptions, WorksheetCellFormatOptions.ApplyFillFormatting);
            var applyFont = Utilities.TestFlag(formatInfo.FormatOptions, WorksheetCellFormatOptions.ApplyFontFormatting);
            var applyNumberFormat = Utilities.TestFlag(formatInfo.FormatOptions, WorksheetCellFormatOptions.ApplyNumberFormatting);
            var applyProtectionFormatting = Utilities.TestFlag(formatInfo.FormatOptions, WorksheetCellFormatOptions.ApplyProtectionFormatting);

            // NOTE: These elements _always_ override the defaults, so we have to be explicit.
            //       Any missing/undefined apply* values in the file will be affirmatively
            //       set by the produced xml instead...
            bool? applyNumberFormatFlag = (applyNumberFormat != isStyleXf)
                ? applyNumberFormat : (bool?)null;
            // A flag is written only when it differs from the value the loader infers for an
            // absent attribute: true for style xfs, false for cell xfs. For example, ApplyFont set
            // on a cell xf writes applyFont=true; set on a style xf it is omitted; clear on a
            // style xf it writes applyFont=false. LoadXfElement reverses this through
            // applyUnspecified.
            bool? applyFontFlag = (applyFont != isStyleXf) ? applyFont : (bool?)null;
            bool? applyFillFlag = (applyFill != isStyleXf) ? applyFill : (bool?)null;
            bool? applyBorderFlag = (applyBorder != isStyleXf) ? applyBorder : (bool?)null;
            bool? applyAlignmentFlag = (applyAlignment != isStyleXf) ? applyAlignment : (bool?)null;
            bool? applyProtectionFormattingFlag =
                (applyProtectionFormatting != isStyleXf) ? applyProtectionFormatting : (bool?)null;

            // FontId, FillId and BorderId are positions in the fonts, fills and borders sections,
            // and CellStyleXfId is a position in cellStyleXfs. All of them are written as stored.
            NamespaceDefinitions.SpreadsheetMLMain.WriteXfElement(
                this,
                formatInfo.NumFmtId,
                formatInfo.FontId,
                formatInfo.FillId,
                formatInfo.BorderId,
                formatInfo.CellStyleXfId,
                formatInfo.QuotePrefix,
                formatInfo.PivotButton,
                applyNumberFormatFlag,
                applyFontFlag,
                applyFillFlag,
                applyBorderFlag,
                applyAlignmentFlag,
                applyProtectionFormattingFlag);

            // Alignment and protection are the only children, and each is skipped when it is at
            // its default.
            this.SaveAlignmentElement(formatInfo.Alignment);
            this.SaveProtectionElement(formatInfo.Protection);

            this.XmlWriteManager.WriteEndElement();
        }

        #endregion // Methods

        #region Utility classes
        
        /// <summary>
        /// Carries the default table style name through the context stack from the tableStyles
        /// start handler to its end handler. The lookup therefore happens only after the tableStyle
        /// children have added the custom styles the name may refer to.
        /// </summary>
        private class TableStylesCollectionInfo
        {
            public readonly string DefaultTableStyle;

            public TableStylesCollectionInfo(
                string defaultTableStyle)
            {
                this.DefaultTableStyle = defaultTableStyle;
            }
        }

        #endregion // Utility classes
    }
}
