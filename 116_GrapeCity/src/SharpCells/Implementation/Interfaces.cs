/*
 * Public contracts, hidden from editor completion, for border, font and interior formatting; each
 * color is exposed both as a Color and as an int color index.
 */
using System.Drawing;
using System.ComponentModel;

namespace GrapeCity.SharpCells.Implementation
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IBorders
    {
        Color Color { get; set; }
        int ColorIndex { get; set; }
        BorderLineStyle LineStyle { get; set; }
        BorderWeight Weight { get; set; }
        Color GetColor(BordersIndex index);
        void SetColor(BordersIndex index, Color color);
        int GetColorIndex(BordersIndex index);
        void SetColorIndex(BordersIndex index, int colorIndex);
        BorderLineStyle GetLineStyle(BordersIndex index);
        void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle);
        BorderWeight GetWeight(BordersIndex index);
        void SetWeight(BordersIndex index, BorderWeight borderWeight);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IFont
    {
        Background Background { get; set; }

        BooleanWrapper Bold { get; set; }

        Color Color { get; set; }
        int ColorIndex { get; set; }

        string FontStyle { get; set; }

        BooleanWrapper Italic { get; set; }

        BooleanWrapper OutlineFont { get; set; }

        BooleanWrapper Shadow { get; set; }

        double Size { get; set; }

        BooleanWrapper Strikethrough { get; set; }

        BooleanWrapper Subscript { get; set; }
        BooleanWrapper Superscript { get; set; }

        UnderlineStyle Underline { get; set; }

        /// <summary>
        /// Index has no setter, so Rebind(int) is the only member of this interface that takes a
        /// new index value.
        /// </summary>
        int Index { get; }

        void Rebind(int index);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IInterior
    {
        Color Color { get; set; }
        int ColorIndex { get; set; }

        BooleanWrapper InvertIfNegative { get; set; }

        Pattern Pattern { get; set; }

        Color PatternColor { get; set; }
        int PatternColorIndex { get; set; }
    }
}
