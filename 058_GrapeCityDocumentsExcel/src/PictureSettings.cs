/*
 * Holds a worksheet's picture drawing; Clone calls the drawing's own Clone, so Format must not be
 * null at that point.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class PictureSettings
    {
        public PictureSettings Clone()
        {
            return new PictureSettings() { drawing = this.drawing.Clone() };
        }
        private VmlDrawing2 drawing = new VmlDrawing2();
        public VmlDrawing2 Format
        {
            get => drawing;
            set => drawing = value;
        }
    }
}
