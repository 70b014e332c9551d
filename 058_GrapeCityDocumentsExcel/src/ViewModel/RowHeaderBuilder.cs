/*
 * Lays out the row header column of a printed page. Load stacks one RowHeaderLabel per row entry
 * top to bottom, using Value as height and Index as the zero-based row whose one-based number is
 * shown, sizes itself to the summed height and the given width, and always adds a RowGridLines
 * child over the whole strip. On layout each label measures its number in the font of defined
 * style 0; the grid lines draw one horizontal line per row plus an outline.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class RowHeaderBuilder : ViewModelItem
    {
        private PrintSheetPage sheetPage;

        /// <summary>
        /// Only usable after Load, since sheetPage is null until then.
        /// </summary>
        private IValueFactory ValueFactory
        {
            get
            {
                return this.sheetPage.Context.Settings;
            }
        }

        /// <summary>
        /// Clearing Children first makes a repeated Load replace the labels; for heights 15 and 20
        /// the labels sit at Y 0 and 15 and the strip is 35 high. There is no option to leave out
        /// the grid lines.
        /// </summary>
        public void Load(PrintSheetPage page, IndexValuePair[] rows, double headerWidth)
        {
            this.sheetPage = page;
            Children.Clear();
            double top = 0;
            for (int index = 0; index < rows.Length; index++)
            {
                RowHeaderLabel label = new RowHeaderLabel(this.sheetPage, rows[index].Index);
                label.X = 0;
                label.Y = top;
                label.Width = headerWidth;
                label.Height = rows[index].Value;
                Children.Add(label);
                top += rows[index].Value;
            }

            Height = top;
            Width = headerWidth;
            RowGridLines gridLines = new RowGridLines(rows);
            gridLines.Width = Width;
            gridLines.Height = Height;
            Children.Add(gridLines);
        }
    }

    internal class RowHeaderLabel : ViewModelItem
    {
        private readonly PrintSheetPage sheetPage;
        private readonly int rowIndex;

        public RowHeaderLabel(PrintSheetPage page, int rowIndex)
        {
            this.sheetPage = page;
            this.rowIndex = rowIndex;
        }

        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            // Row indexes are zero-based, so index 0 is labelled "1".
            string text = (this.rowIndex + 1).ToString();
            CellFormat3 format = this.sheetPage.Context.Workbook.GetDefinedStyle(0);
            DoubleSize size = this.sheetPage.Context.Settings.CreateTypedValue(text, format.Font, null, false, 0);
            TextElement caption = new TextElement();
            caption.Text = text;
            // Centred horizontally but aligned to the bottom; a 20-high row with text 12 high puts
            // the text at Y 8.
            caption.TextBounds = new DoubleRect((this.Width - size.Width) / 2, this.Height - size.Height, size.Width, size.Height);
            caption.FontSize = format.Font.Size;
            caption.Format = CreateFontKey(format.Font);
            caption.ClipBounds = new Nullable<DoubleRect>(new DoubleRect(0, 0, Width, Height));
            this.Content = caption;
        }

        private static FontStyleKey CreateFontKey(FontStyle2 font)
        {
            return new FontStyleKey() { FontName = font.Name, Bold = font.Bold, Italic = font.Italic, Underline = font.Underline, Strikethrough = font.Strike };
        }
    }

    internal class RowGridLines : ViewModelItem
    {
        private readonly IndexValuePair[] rows;

        public RowGridLines(IndexValuePair[] rows)
        {
            this.rows = rows;
        }

        protected override void OnUpdateLayout()
        {
            DrawingContainer container = new DrawingContainer();
            double offset = 0;
            for (int index = 0; index < this.rows.Length; index++)
            {
                double rowHeight = this.rows[index].Value;
                // Each line sits at a row's top edge; the bottom of the last row comes from the
                // outline added after the loop.
                container.Elements.Add(new LineShape(0, offset, this.Width, offset, Color2.w));
                offset += rowHeight;
            }

            container.Elements.Add(new StrokeShape(new DoubleRect(0, 0, this.Width, this.Height), Color2.w, 1));
            this.Content = container;
        }
    }
}
