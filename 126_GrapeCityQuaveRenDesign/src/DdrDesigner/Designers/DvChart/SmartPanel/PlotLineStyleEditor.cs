/*
 * Edits a plot's bar lines. It shows a show-bar-lines toggle bound to the plot designer itself,
 * plus the inherited style, color and width editors, which are bound to the designer's
 * BarLineStyle.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal sealed class PlotLineStyleEditor : LineStyleEditor
    {
        public PlotLineStyleEditor(IServiceProvider provider, PlotConfigDesigner plotConfigDesigner, string groupTitle) :
            base(provider, plotConfigDesigner, groupTitle)
        {
        }

        protected override object LineStyleComponent
        {
            // Redirects the inherited editors from the plot designer to its BarLineStyle object.
            get { return ((PlotConfigDesigner)_component).BarLineStyle; }
        }

        protected override Control[,] CreateEditors()
        {
            var barLineList = ComponentProperty.Create(_component, "BarLines");
            var cbBarLineList = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
            DvChartSmartPanel.ShowBarLinesLabel, barLineList) { Margin = Padding.Empty };
            // Margins are cleared on both the editor and its bottom control.
            cbBarLineList.BottomControl.Margin = Padding.Empty;

            Control[,] cells = base.CreateEditors();
            // The style editor moves to the bottom-right cell, replacing any position editor the
            // base put there, so the bar-lines toggle can take the top-left cell.
            cells[1, 1] = cells[0, 0];
            cells[0, 0] = cbBarLineList;
            return cells;
        }
    }
}
