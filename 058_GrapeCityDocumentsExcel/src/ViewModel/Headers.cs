/*
 * Lays out the column header strip of a printed page. ColumnHeaderBuilder.Load places one
 * ColumnHeaderLabel per column entry side by side, using each entry's Value as width and Index as
 * the column to name, sizes itself to the summed width, and unless grid lines are hidden adds a
 * ColumnGridLines child over the whole strip. On layout each label measures its letter name in the
 * font of defined style 0 and centres it, clipped to the label; the grid lines draw one vertical
 * line per column plus an outline.
 */
using System;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ColumnHeaderBuilder : ViewModelItem
    {
        private PrintSheetPage sheetPage;

        private IValueFactory ValueFactory
        {
            get
            {
                // Only usable after Load, since sheetPage is null until then.
                return this.sheetPage.Context.Settings;
            }
        }

        /// <summary>
        /// Clearing Children first makes a repeated Load replace the labels; for widths 64 and 48
        /// the labels sit at X 0 and 64 and the strip is 112 wide.
        /// </summary>
        public void Load(PrintSheetPage page, IndexValuePair[] columns, double headerHeight, bool hideGridLines)
        {
            this.sheetPage = page;
            Children.Clear();
            double left = 0;
            for (int index = 0; index < columns.Length; index++)
            {
                ColumnHeaderLabel label = new ColumnHeaderLabel(page, columns[index].Index);
                label.X = left;
                label.Width = columns[index].Value;
                label.Height = headerHeight;
                Children.Add(label);
                left += columns[index].Value;
            }

            Height = headerHeight;
            Width = left;
            if (!hideGridLines)
            {
                ColumnGridLines gridLines = new ColumnGridLines(columns);
                gridLines.Width = Width;
                gridLines.Height = Height;
                Children.Add(gridLines);
            }
        }
    }

    internal class ColumnHeaderLabel : ViewModelItem
    {
        private readonly PrintSheetPage sheetPage;
        private readonly int columnIndex;

        public ColumnHeaderLabel(PrintSheetPage page, int columnIndex)
        {
            this.sheetPage = page;
            this.columnIndex = columnIndex;
        }

        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            string text = GetColumnName(this.columnIndex);
            CellFormat3 format = this.sheetPage.Context.Workbook.GetDefinedStyle(0);
            DoubleSize size = this.sheetPage.Context.Settings.CreateTypedValue(text, format.Font, null, false, 0);
            TextElement caption = new TextElement();
            caption.Text = text;
            // Centred both ways inside the label; a 64-wide label with text 8 wide puts the text
            // at X 28.
            caption.TextBounds = new DoubleRect((this.Width - size.Width) / 2, (this.Height - size.Height) / 2, size.Width, size.Height);
            caption.FontSize = format.Font.Size;
            caption.Format = CreateFontKey(format.Font);
            caption.ClipBounds = new Nullable<DoubleRect>(new DoubleRect(0, 0, Width, Height));
            this.Content = caption;
        }

        private static FontStyleKey CreateFontKey(FontStyle2 font)
        {
            return new FontStyleKey() { FontName = font.Name, Bold = font.Bold, Italic = font.Italic, Underline = font.Underline, Strikethrough = font.Strike };
        }

        /// <summary>
        /// Converts a zero-based column index to letters in bijective base 26: 0 gives "A", 25
        /// gives "Z", 26 gives "AA" (remainder 0, then index 1 decremented to 0 gives a second
        /// "A"), and 701 gives "ZZ".
        /// </summary>
        private static string GetColumnName(int index)
        {
            StringBuilder columnName = new StringBuilder();
            int remainder = 0;

            while (true)
            {
                // Process least significant column letter  
                remainder = index % 26;
                // 65 is the character code of 'A', so remainders 0 to 25 map to "A" to "Z".
                columnName.Insert(0, System.Convert.ToChar(65 + remainder));

                // Process next column letter  
                index = index / 26;
                if (index == 0)
                {
                    break;
                }

                // Adjusting column number for 'zero' index  
                --index;
            }

            return columnName.ToString();
        }
    }

    internal class ColumnGridLines : ViewModelItem
    {
        private readonly IndexValuePair[] columns;

        public ColumnGridLines(IndexValuePair[] columns)
        {
            this.columns = columns;
        }

        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            DrawingContainer container = new DrawingContainer();
            double offset = 0;
            for (int index = 0; index < this.columns.Length; index++)
            {
                // Each line sits at a column's left edge; the right edge of the last column comes
                // from the outline added after the loop.
                container.Elements.Add(new LineShape(offset, 0, offset, this.Height, Color2.w));
                offset += this.columns[index].Value;
            }

            container.Elements.Add(new StrokeShape(new DoubleRect(0, 0, this.Width, this.Height), Color2.w, 1));
            this.Content = container;
        }
    }
}
