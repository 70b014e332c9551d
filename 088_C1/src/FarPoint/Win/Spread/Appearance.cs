using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>The space between a cell's edges and its content, in pixels.</summary>
    public class CellPadding
    {
        public CellPadding()
        {
        }

        public CellPadding(int all)
            : this(all, all, all, all)
        {
        }

        public CellPadding(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>A copy of another padding; none gives no padding.</summary>
        public CellPadding(CellPadding other)
        {
            if (other != null)
            {
                Left = other.Left;
                Top = other.Top;
                Right = other.Right;
                Bottom = other.Bottom;
            }
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Horizontal => Left + Right;

        public int Vertical => Top + Bottom;
    }

    /// <summary>
    /// How a cell is drawn, as the grid hands it to a cell type: colours, font, alignment, padding,
    /// text indent, the zoom of the touch drop-downs and whether the sheet is shown in gray.
    /// </summary>
    public class Appearance
    {
        public Appearance()
        {
        }

        public Appearance(Color backColor, Color foreColor, Font font, CellHorizontalAlignment horizontalAlignment, CellVerticalAlignment verticalAlignment)
        {
            BackColor = backColor;
            ForeColor = foreColor;
            Font = font;
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
        }

        public Color BackColor { get; set; } = SystemColors.Window;

        public Color ForeColor { get; set; } = SystemColors.WindowText;

        public Font Font { get; set; } = Control.DefaultFont;

        public CellHorizontalAlignment HorizontalAlignment { get; set; }

        public CellVerticalAlignment VerticalAlignment { get; set; } = CellVerticalAlignment.Center;

        /// <summary>The cell's padding; null is none.</summary>
        public CellPadding CellPadding { get; set; }

        /// <summary>How far the text is indented from its aligned edge.</summary>
        public int TextIndent { get; set; }

        public RightToLeft RightToLeft { get; set; } = RightToLeft.No;

        /// <summary>Whether the cell is drawn in gray (a disabled sheet).</summary>
        public bool IsGrayscale { get; set; }

        /// <summary>How much larger drop-downs opened by touch are drawn; 0 is no change.</summary>
        public float TouchDropDownScale { get; set; }

        /// <summary>The horizontal DPI scale of the sheet (1 at 96 DPI).</summary>
        public float ScaleDimensionX { get; set; } = 1f;

        public Color MouseOverBackColor { get; set; } = Color.Empty;

        public Color MouseDownBackColor { get; set; } = Color.Empty;

        public Color CheckedBackColor { get; set; } = Color.Empty;

        public int BorderSize { get; set; } = 1;

        public Color BorderColor { get; set; } = Color.Empty;

        /// <summary>The appearance of a cell: its style, font and alignment.</summary>
        internal static Appearance FromCell(Cell cell)
        {
            return new Appearance(cell.BackColor, cell.ForeColor, cell.Font, cell.HorizontalAlignment, cell.VerticalAlignment);
        }
    }
}

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>A conditional format that draws a cell's text itself (icons, data bars) and so changes its size.</summary>
    public interface IPrePaintTextConditionalFormattingRule
    {
        bool ShowConditionalFormatOnly { get; }

        Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool showValue);
    }

    /// <summary>What a conditional format adds to a cell's drawing.</summary>
    public class ExtraRendererSettings
    {
        public IPrePaintTextConditionalFormattingRule PrePaintTextDecorator { get; set; }
    }

    /// <summary>A renderer that measures a cell's text with the cell's appearance and conditional format.</summary>
    public interface IEnhancedRenderer
    {
        Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings extraRendererSettings);
    }

    /// <summary>The base of the text-like cell types: the value is shown as its formatted text and edited as text.</summary>
    public class EditBaseCellType : BaseCellType, IEnhancedRenderer
    {
        public EditBaseCellType()
        {
        }

        protected EditBaseCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public virtual Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings extraRendererSettings)
        {
            string text = Format(value);
            Font font = appearance?.Font ?? Control.DefaultFont;
            Size measured = TextRenderer.MeasureText(g, text ?? string.Empty, font, size, TextFormatFlags.NoPrefix);
            CellPadding padding = appearance?.CellPadding;
            int width = measured.Width + (padding?.Horizontal ?? 0) + (appearance?.TextIndent ?? 0);
            int height = measured.Height + (padding?.Vertical ?? 0);
            return new Size((int)Math.Ceiling(width * zoomFactor), (int)Math.Ceiling(height * zoomFactor));
        }
    }
}
