/*
 * Holds a barcode drawing: its frame, symbology, data, four integer margins, options, caption text
 * style and colour, and a TextElement renderer. Clone copies the fields but clones Renderer, so
 * moving or scaling the copy leaves the original's renderer in place. Offset moves the frame and
 * the renderer, and Scale multiplies the frame, the margins and the renderer by the axis factors.
 */
using GrapeCity.Documents.Barcode;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class BarcodeShape : DrawingElement
    {
        public DoubleRect Frame;
        public CodeType Symbology;
        public string Data;
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;
        public BarcodeOptions Options;
        public TextFormat TextStyle;
        public string Caption;
        public System.Drawing.Color Foreground;
        public TextElement Renderer;

        public BarcodeShape() : base(false)
        {
        }

        public override DrawingElement Clone()
        {
            var clone = new BarcodeShape();
            clone.Frame = Frame;
            clone.Data = Data;
            clone.Symbology = Symbology;
            clone.Left = Left;
            clone.Right = Right;
            clone.Top = Top;
            clone.Bottom = Bottom;
            clone.Options = Options;
            clone.TextStyle = TextStyle;
            clone.Caption = Caption;
            clone.Foreground = Foreground;
            // Renderer must be set before Clone is called, because it is cloned without a null
            // check.
            clone.Renderer = (TextElement)Renderer.Clone();
            return clone;
        }

        protected override void Offset(double x, double y)
        {
            Frame.Offset(x, y);
            Renderer.Translate(x, y);
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            Frame.Scale(scaleX, scaleY);
            // The int casts truncate toward zero, so a Left of 5 scaled by 1.5 becomes 7. Left and
            // Right follow scaleX, and Top and Bottom follow scaleY.
            Left = (int)(Left * scaleX);
            Right = (int)(Right * scaleX);
            Top = (int)(Top * scaleY);
            Bottom = (int)(Bottom * scaleY);
            Renderer.ApplyScale(scaleX, scaleY);
        }
    }
}
