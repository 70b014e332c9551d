using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The look a field styler gives a field: colours, font, margin and padding. Only the values
    /// that are set (not empty) are applied, so a style may change just one of them.
    /// </summary>
    public class FieldStyle
    {
        private Padding? _margin;
        private Padding? _padding;

        public Color BackColor { get; set; } = Color.Empty;

        public Color ForeColor { get; set; } = Color.Empty;

        public Font Font { get; set; }

        public Padding Margin
        {
            get { return _margin ?? Padding.Empty; }
            set { _margin = value; }
        }

        public Padding Padding
        {
            get { return _padding ?? Padding.Empty; }
            set { _padding = value; }
        }

        public bool ShouldSerializeBackColor()
        {
            return !BackColor.IsEmpty;
        }

        public bool ShouldSerializeForeColor()
        {
            return !ForeColor.IsEmpty;
        }

        public bool ShouldSerializeFont()
        {
            return Font != null;
        }

        public bool ShouldSerializeMargin()
        {
            return _margin.HasValue;
        }

        public bool ShouldSerializePadding()
        {
            return _padding.HasValue;
        }

        /// <summary>
        /// Whether no value of the style is set (GcFieldStyler serializes only a style that is not the default).
        /// </summary>
        public bool IsDefault()
        {
            return !ShouldSerializeBackColor() && !ShouldSerializeForeColor() && !ShouldSerializeFont()
                && !ShouldSerializeMargin() && !ShouldSerializePadding();
        }
    }
}
