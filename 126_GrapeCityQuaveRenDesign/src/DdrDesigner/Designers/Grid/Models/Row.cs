/*
 * Holds a grid row's index and height, read by cells placed in it.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
    internal class Row
    {
        public int Index { get; set; }

        public Length Height { get; set; }
    }
}
