/*
 * Supplies default font values from a DrawingML default run properties element for fonts that do
 * not yet belong to a workbook. On the first ResolveDefaults call it builds a WorkbookFontData
 * from that element and caches it in _font. Each later call copies the cached values into
 * whichever properties of the given font are still unset. The global ultimate resolver then fills
 * whatever remains. The workbook is passed along so theme colors in the element's fill can be
 * resolved.
 */
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.Excel.Serialization.XLSX;
using Infragistics.Documents.Excel.Serialization.XLSX.DML.Chart;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal class DefRprFontResolver : IWorkbookFontDefaultsResolver
    {
        // Allows resolving defaults for fonts that are not yet part of a workbook.
        private Workbook _workbook;

        #region Member Variables

        /// <summary>
        /// Source element for the cached font; when it is null only the ultimate defaults apply.
        /// </summary>
        private CT_TextCharacterProperties _defRPr;
        /// <summary>
        /// Built lazily from _defRPr on first use and reused by every later call.
        /// </summary>
        private WorkbookFontData _font;

        #endregion Member Variables



        #region Constructor

        internal DefRprFontResolver(CT_TextCharacterProperties defRPr, Workbook wb)
        {
            this._defRPr = defRPr;
            this._workbook = wb;
        }

        #endregion Constructor



        #region IWorkbookFontDefaultsResolver Members

        void IWorkbookFontDefaultsResolver.ResolveDefaults(WorkbookFontData font)
        {
            if (font == null)
                return;

            // When _defRPr is null, CreateFont returns null on every call, so this attempt repeats
            // each time and falls through to the branch below.
            if (_font == null)
            {
                _font = CreateFont(_defRPr, this._workbook);
            }

            // Without default run properties, only the library-wide defaults are applied.
            if (_font == null)
            {
                UltimateFontDefaultsResolver.Instance.ResolveDefaults(font);
                return;
            }

            if (font.Bold == ExcelDefaultableBoolean.Default)
                font.Bold = _font.Bold;

            if (font.ColorInfo == null)
                font.ColorInfo = _font.ColorInfo;

            // A negative height is this font's marker for "not set"; zero or more is kept as
            // given.
            if (font.Height < 0)
                font.Height = _font.Height;

            if (font.Italic == ExcelDefaultableBoolean.Default)
                font.Italic = _font.Italic;

            // Both null and empty names count as unset.
            if (string.IsNullOrEmpty(font.Name))
                font.Name = _font.Name;

            if (font.Strikeout == ExcelDefaultableBoolean.Default)
                font.Strikeout = _font.Strikeout;

            if (font.SuperscriptSubscriptStyle == FontSuperscriptSubscriptStyle.Default)
                font.SuperscriptSubscriptStyle = _font.SuperscriptSubscriptStyle;

            if (font.UnderlineStyle == FontUnderlineStyle.Default)
                font.UnderlineStyle = _font.UnderlineStyle;

            // Still needed after copying, because CreateFont leaves underline and strikeout at
            // Default when the element lacks them, and leaves color and height untouched when Fill
            // or Sz is absent.
            UltimateFontDefaultsResolver.Instance.ResolveDefaults(font);
        }

        #endregion IWorkbookFontDefaultsResolver Members

        #region Methods

        /// <summary>
        /// Maps each DrawingML run attribute onto the matching workbook font property, leaving a
        /// property at its default state when the attribute is missing.
        /// </summary>
        private static WorkbookFontData CreateFont(CT_TextCharacterProperties rPr, Workbook wb)
        {
            if (rPr == null)
                return (null);

            WorkbookFontData font = new WorkbookFontData(wb);

            font.Bold = XlsxUtilities.ToExcelDefaultableBoolean(rPr.B);
            font.Italic = XlsxUtilities.ToExcelDefaultableBoolean(rPr.I);

            if (rPr.U.HasValue == false)
                font.UnderlineStyle = FontUnderlineStyle.Default;
            else
                font.UnderlineStyle = XlsxUtilities.ToFontUnderlineStyle(rPr.U.Value);

            if (rPr.Strike.HasValue == false)
                font.Strikeout = ExcelDefaultableBoolean.Default;
            else
                font.Strikeout = (rPr.Strike.Value == ST_TextStrikeType.NoStrike) ? ExcelDefaultableBoolean.False : ExcelDefaultableBoolean.True;

            font.Name = DMLChartUtils.TextCharacterPropertiesToTypeface(rPr);

            // The color info is created using the workbook so theme colors can be resolved.
            if (rPr.Fill != null)
                font.ColorInfo = XlsxUtilities.ToWorkbookColorInfo(rPr.Fill, wb);

            // The run size is converted to twips, the unit Height uses, only when Sz is present.
            if (rPr.Sz.HasValue)
                font.Height = SerializationUtils.ToTwips(rPr.Sz.Value);

            return font;
        }

        #endregion Methods
    }
}
