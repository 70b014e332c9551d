using System.Drawing;

namespace FarPoint.Win.Spread.Controls
{
    /// <summary>The colours of a flat-drawn grid scroll bar: its arrows, background, active border and track.</summary>
    public class FlatScrollBarRenderer
    {
        public Color ArrowColor { get; set; }

        public Color BackColor { get; set; }

        public Color BorderActiveColor { get; set; }

        public Color TrackBarBackColor { get; set; }
    }
}
