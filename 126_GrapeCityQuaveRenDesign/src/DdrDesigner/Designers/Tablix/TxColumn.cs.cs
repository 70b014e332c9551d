/*
 * Holds a grid column's index and width, which TxCell reads for its start index and width.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal class TxColumn
    {
        public int Index { get; set; }
        public Length Width { get; set; }
    }
}
