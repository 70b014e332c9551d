/*
 * Represents one Sankey link drawn between a source and a target node as a band of constant
 * thickness. The owner sets the start point, end point and curve width; each setter calls
 * _afterShapeChanged, so changing any one of the three goes through that hook. Drawing joins the
 * two ends with cubic Bezier edges and stores the resulting path in _flowPath. The class also
 * answers the base class's lookups for the plot, the two node views and its own index, and returns
 * itself for the "ISankeyXyFlowView" interface name.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using static GrapeCity.DataVisualization.Chart._ViewUtility;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyXyFlowView : _SankeyFlowView, ISankeyXyFlowView
    {
        public _SankeyXyFlowView(ISankeyXyPlotView plotView, ISankeyFlowDataModel data, ISankeyXyNodeView source, ISankeyXyNodeView target, IPointStyleBuilder pointStyleBuilder) :
            base(plotView, data, pointStyleBuilder)
        {
            this._source = source;
            this._target = target;
        }

        public ISankeyXyNodeView _source
        {
            get;
            private set;
        }

        public ISankeyXyNodeView _target
        {
            get;
            private set;
        }

        /// <summary>
        /// Center of the band at its source end. It is set from outside, and the adorner and
        /// drawing code read its x and y.
        /// </summary>
        IPoint _start;
        public IPoint _getStart()
        {
            return this._start;
        }

        public void _setStart(IPoint value)
        {
            this._start = value;
            this._afterShapeChanged();
        }

        /// <summary>
        /// Center of the band at its target end. The drop-off subclass sets it to null.
        /// </summary>
        IPoint _end;
        public IPoint _getEnd()
        {
            return this._end;
        }

        public void _setEnd(IPoint value)
        {
            this._end = value;
            this._afterShapeChanged();
        }

        /// <summary>
        /// Full thickness of the band, measured vertically. Both edges sit half of this above and
        /// below the start and end centers.
        /// </summary>
        double _curveWidth;
        public double _getCurveWidth()
        {
            return this._curveWidth;
        }
        public void _setCurveWidth(double value)
        {
            this._curveWidth = value;
            this._afterShapeChanged();
        }

        /// <summary>
        /// Uses an "as" cast, so it returns null if the owner view is not an ISankeyXyPlotView.
        /// </summary>
        public ISankeyXyPlotView _sankeyPlotView()
        {
            return this._ownerView as ISankeyXyPlotView;
        }

        public override ISankeyPlotView _getSankeyPlotView()
        {
            return this._sankeyPlotView();
        }

        public override ISankeyNodeView _getSourceNodeView()
        {
            return this._source;
        }

        public override ISankeyNodeView _getTargetNodeView()
        {
            return this._target;
        }

        /// <summary>
        /// Returns the two vertical edges of the band in the order start-top, start-bottom,
        /// end-top, end-bottom. It needs both start and end to be set.
        /// </summary>
        protected override List<IPoint> _createAdornerLocations()
        {
            var start = this._getStart();
            var end = this._getEnd();

            var curveWidth = this._getCurveWidth();

            var result = new List<IPoint>();

            var p1 = new _Point(start.x, start.y - curveWidth / 2);
            result.push(p1);

            var p2 = new _Point(start.x, start.y + curveWidth / 2);
            result.push(p2);

            var p3 = new _Point(end.x, end.y - curveWidth / 2);
            result.push(p3);

            var p4 = new _Point(end.x, end.y + curveWidth / 2);
            result.push(p4);

            return result;
        }

        /// <summary>
        /// The index is the flow's position in the plot's _flowViews list, found by searching the
        /// list on each call.
        /// </summary>
        public override int _getIndex()
        {
            return this._sankeyPlotView()._flowViews.indexOf(this);
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            var style = this._calculateStyle(context);
            _StyleUtility._applyStyle(render, style);
            this._flowPath = this.createFlowShape(this._getStart(), this._getEnd(), this._getCurveWidth());
            render.drawPath(this._flowPath, PathFillType.NonZero, LineCap.Butt, LineJoin.Miter);
            render.restoreTransform();
        }

        public override IShape _shape()
        {
            return null;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ISankeyXyFlowView")
            {
                return this;
            }
            else
            {
                return base.queryInterface(name);
            }
        }

        /// <summary>
        /// Builds a closed band: a top curve from start to end, a straight vertical edge down at
        /// end.x, a bottom curve back to start, then close. Both control points of each curve sit
        /// at the midpoint x of start and end. The first control point keeps the curve's starting y
        /// and the second takes its ending y, so each curve leaves and arrives horizontally.
        /// Example with start (0,100), end (200,40), width 20: move to (0,90), curve via (100,90)
        /// and (100,30) to (200,30), line to (200,50), curve via (100,50) and (100,110) to (0,110).
        /// </summary>
        private IPath createFlowShape(IPoint start, IPoint end, double curveWidth)
        {
            var pathCommands = new List<IPathCommand>();

            var commandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;

            pathCommands.push(commandBuilder._buildMoveToPathCommand(start.x, start.y - curveWidth / 2, false, 0, 0));
            pathCommands.push(commandBuilder._buildCurveToPathCommand((start.x + end.x) / 2, start.y - curveWidth / 2, (start.x + end.x) / 2, end.y - curveWidth / 2, end.x, end.y - curveWidth / 2, false, 0, 0));
            pathCommands.push(commandBuilder._buildLineToPathCommand(end.x, end.y + curveWidth / 2, false, 0, 0));
            pathCommands.push(commandBuilder._buildCurveToPathCommand((end.x + start.x) / 2, end.y + curveWidth / 2, (end.x + start.x) / 2, start.y + curveWidth / 2, start.x, start.y + curveWidth / 2, false, 0, 0));
            pathCommands.push(commandBuilder._buildClosePathCommand());

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }
    }
}
