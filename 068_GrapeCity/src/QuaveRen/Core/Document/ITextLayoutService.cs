/*
 * Lays out text in a given font and width; the shrink variant also bounds the height and reports a
 * font size through an out parameter.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document {
    public interface ITextLayoutService {
        TextLayoutResult Layout(string text, Font font, float width, TextLayoutParams param);
        TextLayoutResult LayoutShrinkToFit(string text, Font font, float width, float height, TextLayoutParams param, out float fontSize);
        TextLayoutResult TrimTextLines(string text, Font font, float width, float height, TextLayoutParams param);
    }
}
