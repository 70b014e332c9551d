/*
 * A solid-colour brush holding one colour; cloning builds a new brush with that colour, and
 * applying it sets both the canvas fore and back colours to it.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
    internal sealed class RdfBrush : BrushEx
    {
        public RdfBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }

        public override object Clone()
        {
            return new RdfBrush(Color);
        }

        public void Apply(IDrawCanvas canvas)
        {
            canvas.ForeColor = Color;
            canvas.BackColor = Color;
        }
    }
}
