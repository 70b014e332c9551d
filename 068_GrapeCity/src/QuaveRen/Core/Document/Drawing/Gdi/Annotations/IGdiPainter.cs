/*
 * Paints at a location according to selection and focus flags.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations {
    internal interface IGdiPainter {
        void Paint(Graphics graphics, PointF location, bool isSelected, bool isFocused);
    }
}
