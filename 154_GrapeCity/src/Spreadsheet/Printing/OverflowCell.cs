using System;
using GrapeCity.Drawing;
namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// Represents an overflow cell.
    /// </summary>
    internal sealed class OverflowCell
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OverflowCell(string text, ref Font font, Alignment alignment, int column1, int column2, Rectangle cellRect, Rectangle padding, double centerX, double textWidth)
        {
            Text = text;
            Font = font;
            CellRect = cellRect;
            Padding = padding;
            Alignment = alignment;
            Column1 = column1;
            Column2 = column2;
            TextWidth = textWidth;
            CenterX = centerX;
        }

        /// <summary>
        /// Gets the column 1.
        /// </summary>
        /// <value>The column 1.</value>
        public int Column1 { get; private set; }

        /// <summary>
        /// Gets the column 2.
        /// </summary>
        /// <value>The column 2.</value>
        public int Column2 { get; private set; }

        /// <summary>
        /// Gets the text string.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the rich text.
        /// </summary>
        public RichText RichText { get; private set; }

        /// <summary>
        /// Gets the font.
        /// </summary>
        public Font Font { get; private set; }

        /// <summary>
        /// Gets the cell rectangle.
        /// </summary>
        /// <value>The cell rect.</value>
        public Rectangle CellRect { get; private set; }

        /// <summary>
        /// Gets the padding.
        /// </summary>
        /// <value>The padding.</value>
        public Rectangle Padding { get; private set; }

        /// <summary>
        /// Gets the alignment.
        /// </summary>
        /// <value>The alignment.</value>
        public Alignment Alignment { get; private set; }

        public int Row { get; set; }

        public int Column { get; set; }

        public double TextWidth { get; private set; }

        public double CenterX { get; private set; }

        /// <summary>
        /// For centred text, widens the cell rectangle symmetrically around CenterX so the text
        /// stays centred even when CenterX is off the cell midpoint. Other alignments get the cell
        /// rectangle unchanged.
        /// </summary>
        internal Rectangle GetTextRect()
        {
            var r = CellRect;
            if (Alignment.HAlignment == HorizontalAlignment.Center)
            {
                var cx = CenterX;
                // The larger half-width makes both sides cover the original cell. Example: Left 0,
                // Right 100, CenterX 30 gives a half-width of 70, so the result spans -40 to 100.
                var width = Math.Max(r.Right - cx, cx - r.Left);
                r.Left = cx - width;
                r.Right = cx + width;
                return r;
            }
            else
            {
                return r;
            }
        }

    }
}
