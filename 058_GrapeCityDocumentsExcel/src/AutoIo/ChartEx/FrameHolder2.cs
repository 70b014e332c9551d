/*
 * Holds one ShapeDetails in its Frame property, stored as assigned without checks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class FrameHolder2
    {
        ShapeDetails frame;

        public ShapeDetails Frame
        {
            get { return frame; }
            set { frame = value; }
        }
    }
}
