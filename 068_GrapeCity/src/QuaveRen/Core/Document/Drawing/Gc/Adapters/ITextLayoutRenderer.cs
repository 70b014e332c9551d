/*
 * Draws a prepared TextLayout onto System.Drawing Graphics at a given origin.
 */
using System.Drawing;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters {
    internal interface ITextLayoutRenderer {
        void DrawLayout(TextLayout layout, Graphics graphics, PointF origin);
    }
}
