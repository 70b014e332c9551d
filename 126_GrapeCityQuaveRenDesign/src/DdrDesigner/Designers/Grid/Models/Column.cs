/*
 * Holds a grid column's index and width, read by cells placed in it.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
    internal class Column
    {
        public int Index { get; set; }

        public Length Width { get; set; }
    }
}
