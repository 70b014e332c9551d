/*
 * Builds the bar settings section of a chart plot's smart panel: six labelled editors, each bound
 * through ComponentProperty to one property of the plot's bar configuration or, for null display,
 * of the plot configuration itself. The editors are placed in a grid wrapped in a titled category,
 * and that one control is added to the container. The null-display editor is shown only for
 * bar-like chart types, and that choice also sets how many grid rows are built.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal sealed class BarSettingsEditor : DesignerActionContainer
    {
        private readonly TypedValueEditor _bottomWidth;
        private readonly TypedValueEditor _topWidth;
        private readonly TypedValueEditor _neckHeight;
        private readonly TypedValueEditor _overlap;
        private readonly TypedValueEditor _width;
        /// <summary>
        /// Bound to plot.Config rather than plot.Config.Bar; its Visible flag is set in the
        /// constructor and then reused to size and fill the grid.
        /// </summary>
        private readonly TypedValueEditor _showNulls;

        public BarSettingsEditor(IServiceProvider provider, PlotDesigner plot) :
            base(provider, false)
        {
            _bottomWidth = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.BottomWidthLabel,
                ComponentProperty.Create(plot.Config.Bar, nameof(plot.Config.Bar.BottomWidth)));
            _topWidth = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.TopWidthLabel,
                ComponentProperty.Create(plot.Config.Bar, nameof(plot.Config.Bar.TopWidth)));
            _neckHeight = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.NeckHeightLabel,
                ComponentProperty.Create(plot.Config.Bar, nameof(plot.Config.Bar.NeckHeight)));
            _overlap = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.OverlapLabel,
                ComponentProperty.Create(plot.Config.Bar, nameof(plot.Config.Bar.Overlap)));
            _width = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.WidthLabel,
                ComponentProperty.Create(plot.Config.Bar, nameof(plot.Config.Bar.Width)));
            _showNulls = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ShowNullsLabel,
                ComponentProperty.Create(plot.Config, nameof(plot.Config.ShowNulls)))
            {
                // True only for ClusteredBar, StackedBar, Bullet1, Candlestick1 and Candlestick2;
                // for any other type the editor is hidden and its grid row is left out.
                Visible =
                    plot.Component.PlotChartType == PageReportModel.DV.PlotChartType.ClusteredBar ||
                    plot.Component.PlotChartType == PageReportModel.DV.PlotChartType.StackedBar ||
                    plot.Component.PlotChartType == PageReportModel.DV.PlotChartType.Bullet1 ||
                    plot.Component.PlotChartType == PageReportModel.DV.PlotChartType.Candlestick1 ||
                    plot.Component.PlotChartType == PageReportModel.DV.PlotChartType.Candlestick2
            };
            // Visible must already be set above because it picks the shape: 3 rows by 3 columns
            // with the null editor, otherwise 2 by 3. Cells not assigned below stay null, for
            // example [1,2] and, in the three-row case, [2,1] and [2,2].
            var controls = new Control[_showNulls.Visible ? 3 : 2, 3];
            controls[0, 0] = _bottomWidth;
            controls[0, 1] = _topWidth;
            controls[0, 2] = _neckHeight;
            controls[1, 0] = _width;
            controls[1, 1] = _overlap;
            if (_showNulls.Visible)
                controls[2, 0] = _showNulls;
            var ctrl = Category(DvChartSmartPanel.BarSettingsGroupLabel, Grid(controls, true));
            Controls.Add(ctrl);
        }
    }
}
