/*
 * Provides cell padding values and the label settings of a styled element. CellPadding is a
 * read-only view over a PaddingValues, built from one value for all sides, four explicit sides, or
 * an existing PaddingValues. LabelOptions reads and writes fields of a NamedEffect style record
 * tied to a CellRange, and after each write calls SaveCellStyle on that range so the change is
 * stored. Its Font property wraps the same record in the nested LabelFont, which makes sure a
 * default 11-point Calibri font entry exists before use. As an IPivotCellSource, LabelOptions also
 * keeps a CellFormat3 whose font ApplyFormat merges into.
 */
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    public class CellPadding : ICellPadding
    {
        /// <summary>
        /// Every side getter reads through this field, so it must be set before Left, Right, Top or
        /// Bottom is read.
        /// </summary>
        private PaddingValues padding = null;
        internal PaddingValues Padding
        {
            get { return this.padding; }
            set { this.padding = value; }
        }

        public int Left
        {
            get { return padding.Left; }
        }

        public int Right
        {
            get { return padding.Right; }
        }

        public int Top
        {
            get { return padding.Top; }
        }

        public int Bottom
        {
            get { return this.padding.Bottom; }
        }

        public CellPadding(int all)
        {
            padding = new PaddingValues(all);
        }

        /// <summary>
        /// Arguments run clockwise from the top: top, right, bottom, left.
        /// </summary>
        public CellPadding(int top, int right, int bottom, int left)
        {
            this.padding = new PaddingValues(top, right, bottom, left);
        }

        internal CellPadding(PaddingValues values)
        {
            this.Padding = values;
        }
    }

    internal class LabelOptions : ILabelOptions, IPivotCellSource
    {
        internal IFont font = null;

        internal CellRange range = null;

        internal GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect styleData = null;

        internal CellFormat3 format = null;

        internal LabelOptions(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect effect, CellRange cellRange)
        {
            this.styleData = effect;
            this.range = cellRange;
            // The null-conditional chain leaves Font null when effect or its Fill is null.
            this.format = new CellFormat3() { Font = effect?.Fill?.ToFontSpec() };
        }

        public LabelAlignment Alignment
        {
            get {
                // Level holds the alignment as a nullable int; with no value the label reports
                // topLeft, otherwise the number is cast directly to LabelAlignment.
                if (!(this.styleData.Level != (int?)null))
                {
                    return LabelAlignment.topLeft;
                }
                return (LabelAlignment)this.styleData.Level.Value;
            }
            set
            {
                // Each setter writes the effect record first and then calls SaveCellStyle, so the
                // range stores the changed style.
                this.styleData.Level = (int)value;
                this.range.SaveCellStyle();
            }
        }

        public LabelVisibility Visibility
        {
            get {
                // Decoration holds the visibility as an integer value; null means auto, otherwise
                // it is converted through ToIntOrZero and cast to LabelVisibility.
                if (this.styleData.Decoration == null)
                {
                    return LabelVisibility.auto;
                }
                return (LabelVisibility)GrapeCity.Documents.Excel.AutoIo.IntegerValue.ToIntOrZero(this.styleData.Decoration);
            }
            set
            {
                this.styleData.Decoration = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt((int)value);
                this.range.SaveCellStyle();
            }
        }

        public Color ForeColor
        {
            get {
                // The color is kept as text in the effect's Name field; it is parsed into an
                // ExcelColor and resolved through the owning workbook's GetFontInfo.
                ExcelColor color = ExcelColor.FromString(this.styleData.Name);
                return (Color)GetColor(color);
            }
            set
            {
                // Builds an RGB color with all parts flagged, then stores the text from
                // StyleWriter.ToCssRgb in Name, the same field the getter parses.
                ExcelColor color = default(ExcelColor);
                color.Kind = ColorKind.RGB;
                color.Value = ((Color2)value).fl;
                color.Flags = ColorParts.All;
                string text = StyleWriter.ToCssRgb(Color2.b(color.Value), color.Tint);
                this.styleData.Name = text;
                this.range.SaveCellStyle();
            }
        }

        public IFont Font {
            get { 
                if(this.font == null)
                {
                    // Created once and cached; building LabelFont may add a default font entry and
                    // always saves the style.
                    this.font = new LabelFont(this.styleData, this.range);
                }
                return this.font;
            }
        }

        public Margin Margin {
            get
            {
                // Description holds the margin as text; no text means a zero margin, otherwise the
                // text is passed to Margin.a. The setter writes the string form of margin.b into
                // the same field.
                if (this.styleData.Description == null)
                {
                    return new Margin(0);
                }
                return Margin.a(this.styleData.Description);
            }
            set
            {
                Margin margin = value;
                this.styleData.Description = margin.b.ToString();
                this.range.SaveCellStyle();
            }
        }

        /// <summary>
        /// Returns the book of the range's owner sheet, not a sheet.
        /// </summary>
        public WorkbookContext3 Worksheet => range.OwnerSheet.Book;

        public void ApplyFormat(CellFormat3 format, bool b = true)
        {
            // When b is false the incoming format is first reset with ApplyDefaults; only its font
            // is then merged into this label's format, and the style is saved.
            if (!b)
            {
                format.ApplyDefaults();
            }
            this.format.Font.Merge(format.Font, b);
            range.SaveCellStyle();
        }

        public void SaveFormatTo(BorderEdges edges)
        {
        }

        public CellFormat3 GetFormat()
        {
            return this.format;
        }

        public Color2 GetColor(ExcelColor color)
        {
            // Colors resolve through the owning workbook, the same path the ForeColor getter uses.
            return range.OwnerSheet.Book.GetFontInfo(color);
        }

        /// <summary>
        /// Font view over the effect's Fill entry; setters of Bold, Italic, Name and Size write
        /// that entry and save the range's style.
        /// </summary>
        private class LabelFont : IFont
        {
            private CellRange range = null;

            private GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect styleData = null;

            public LabelFont(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect effect, CellRange cellRange)
            {
                this.styleData = effect;
                // Seeds a default 11-point Calibri entry when the effect has none, then saves the
                // style at once, so the first read of LabelOptions.Font can change the stored
                // style.
                if (this.styleData.Fill == null)
                {
                    GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect target = this.styleData;
                    GrapeCity.Documents.Excel.AutoIo.Styles.FontKey fontKey = new GrapeCity.Documents.Excel.AutoIo.Styles.FontKey();
                    fontKey.Size = 11d;
                    fontKey.FontNames = new string[] { "Calibri" };
                    target.Fill = fontKey;
                }
                range = cellRange;
                range.SaveCellStyle();
            }

            private GrapeCity.Documents.Excel.AutoIo.Styles.FontKey FontData
            {
                get
                {
                    // Re-creates the default entry if Fill is null at access time, so the property
                    // never returns null.
                    if (this.styleData.Fill == null)
                    {
                        GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect target = this.styleData;
                        GrapeCity.Documents.Excel.AutoIo.Styles.FontKey fontKey = new GrapeCity.Documents.Excel.AutoIo.Styles.FontKey();
                        fontKey.Size = 11d;
                        fontKey.FontNames = new string[] { "Calibri" };
                        target.Fill = fontKey;
                    }
                    return this.styleData.Fill;
                }
            }

            public bool Bold
            {
                get { return this.FontData.Italic; }
                set
                {
                    this.FontData.Italic = value;
                    range.SaveCellStyle();
                }
            }

            public bool Italic
            {
                get
                {
                    return this.FontData.Bold;
                }
                set
                {
                    this.FontData.Bold = value;
                    range.SaveCellStyle();
                }
            }

            public string Name
            {
                get
                {
                    // Only the first font name is used; the setter overwrites index 0 in place,
                    // which needs a FontNames array with at least one element, as the default
                    // entry has.
                    return this.FontData.FontNames[0];
                }
                set
                {
                    this.FontData.FontNames[0] = value;
                    range.SaveCellStyle();
                }
            }

            public double Size
            {
                get
                {
                    return this.FontData.Size;
                }
                set
                {
                    this.FontData.Size = value;
                    range.SaveCellStyle();
                }
            }

            public bool Strikethrough 
            { 
                get => false ; 
                set {; } 
            }
            public bool Subscript 
            { 
                get => false; 
                set {; } 
            }
            public bool Superscript 
            { 
                get => false; 
                set {; } 
            }
            public double TintAndShade 
            { 
                get => 0; 
                set {; } 
            }
            public ThemeColor ThemeColor 
            { 
                get => ThemeColor.None;
                set {; }
            }
            public UnderlineType Underline 
            { 
                get => UnderlineType.None; 
                set {; } 
            }
            public ThemeFont ThemeFont 
            { 
                get => ThemeFont.None; 
                set {; }
            }
            public Color Color {
                get => Color.Empty; 
                set {; } 
            }
            public int ColorIndex 
            { 
                get => 0; 
                set { ;} 
            }
        }

    }
}
