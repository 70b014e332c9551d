/*
 * Lays out one trellis cell's plots inside the shared plot area, while the axes are borrowed from
 * the surrounding trellis. The cell layout view swaps in its own line-Cartesian coordinate system.
 * It takes its plot-to-axis option pairs from the trellis view rather than matching them per cell.
 * That coordinate system positions only plots and overlays and draws no axes. It resolves each
 * axis view from the owning column's axis list for X, or the row's list for other types, picking
 * the axis whose option is the same object as the requested one.
 */
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization
{
    /** @ignore */
    internal class _TrellisCellLayoutView : _DefaultLayoutView
    {
        private _TrellisCellView ___cellView;

        public _TrellisCellLayoutView(_TrellisCellView cellView, List<_PlotOption> plotOptions) : base(cellView._trellisView()._plotAreaView(), new _LayoutEncodingOption(), plotOptions)
        {
            ___cellView = cellView;
        }

        public _TrellisCellView _cellView()
        {
            return ___cellView;
        }

        protected override _CoordinateSystemView _createCoordinateSystemView(string type)
        {
            if (type == "LineCartesian")
            {
                return new _TrellisCellLineCartesianCoordinateSystemView(this);
            }
            return base._createCoordinateSystemView(type);
        }

        /// <summary>
        /// Both arguments are ignored, so every cell gets the same plot-to-axis option list from
        /// the trellis view.
        /// </summary>
        protected override List<tPlotoptionAxisoptions> _matchAxisOptionToPlotOptions(List<_PlotOption> plotOptions, List<_AxisOption> axisOptions)
        {
            return this._cellView()._trellisView()._plotOptionWithAxisOptions();
        }
    }

    /** @ignore */
    internal class _TrellisCellLineCartesianCoordinateSystemView : _LineCartesianCoordinateSystemView
    {
        public _TrellisCellLineCartesianCoordinateSystemView(_TrellisCellLayoutView layoutView) : base(layoutView) { }

        protected override _LayoutView _layoutView()
        {
            return base._layoutView();
        }

        private _TrellisCellLayoutView LayoutView()
        {
            return this._layoutView() as _TrellisCellLayoutView;
        }

        /// <summary>
        /// Axis layout is skipped here because the axes are the row and column views' own objects,
        /// found in _createAxisView.
        /// </summary>
        public override void _layout(IRender engine, RectangleF rectangle)
        {
            this._layoutPlotViews(engine, rectangle);
            this._layoutOverlays(engine, rectangle);
        }

        override protected void _drawAxis(_RenderContext context, _LineAxis axis) { }

        /// <summary>
        /// Cells in the same column receive the same X axis instances, and cells in the same row
        /// the same Y axis instances; an option with no match yields whatever find returns for no
        /// hit.
        /// </summary>
        protected override _BaseAxisView _createAxisView(AxisType type, _AxisOption option)
        {
            if (type == AxisType.X)
            {
                return core.Utils.find(this.LayoutView()._cellView()._trellisView()._getColumnView(this.LayoutView()._cellView().columnIndex)._axes(), delegate(_LineAxis item)
                {
                    return item._option() == option;
                });
            }
            return core.Utils.find(this.LayoutView()._cellView()._trellisView()._getRowView(this.LayoutView()._cellView().rowIndex)._axes(), delegate(_LineAxis item)
            {
                return item._option() == option;
            });
        }
    }
}
