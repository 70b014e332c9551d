/*
 * Receives TextTagBegin and TextTagEnd with graphics, layout and tag around tagged text, and
 * AddTextArea with the bounds of each text area.
 */
using System.Drawing;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf
{
    public interface ITextLayoutHandler
    {
        void TextTagBegin(EldeRaGraphics graphics, TextLayout textLayout, object tag);
        void TextTagEnd(EldeRaGraphics graphics, TextLayout textLayout, object tag);
        void AddTextArea(RectangleF bounds);
    }
}
