/*
 * Holds a hatch fill's colors and style, which are fixed by the constructor. It turns them into a
 * document hatch brush when asked, and Clone copies them into a new instance.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    using System.Drawing;
    using Documents.Drawing;

    internal sealed class HatchBrushEx : MappableBrush
    {
        public HatchBrushEx(Color foreColor, Color backColor, Documents.Drawing.HatchStyle style)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            Style = style;
        }

        public Color ForeColor { get; private set; }

        public Color BackColor { get; private set; }

        public Documents.Drawing.HatchStyle Style { get; private set; }

        public override object Clone()
        {
            return new HatchBrushEx(ForeColor, BackColor, Style);
        }

        /// <summary>
        /// The target rectangle is not used. Each call builds a new brush from the stored values.
        /// </summary>
        public override Documents.Drawing.Brush MapBrush(RectangleF _)
        {
            return new HatchBrush(Style)
            {
                ForeColor = ForeColor,
                BackColor = BackColor,
            };
        }
    }
}
