using System.Drawing;

// The cache GraphicsCache implements: one shared pen and brush, recoloured per call, and font heights.
internal interface IGraphicsCache
{
    Pen GetPen(Color color);
    SolidBrush GetSolidBrush(Color color);
    int GetFontHeight(Font font);
}
