/*
 * Gives the matrix smart panel's filters page the report item's site and a default filters
 * provider, and reports the matrix filters help context.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    internal sealed class MatrixFilterPage : FiltersPageBase
    {
        public MatrixFilterPage(MatrixDesigner matrixDesigner)
            : base(matrixDesigner.ReportItem.Site, new DefaultFiltersPropertyProvider(matrixDesigner.ReportItem))
        { 
        }

        public override Guid UserContext
        {
            get { return SmartPanelHelpConstants.MatrixSPFiltersContext; }
        }
    }
}
