/*
 * Draws a Sankey flow that has a source node but no target, as a short closed shape hanging off
 * the start point instead of a band to an end point. It reuses the flow view base but clears the
 * end point at construction, and it overrides both the adorner corners and the drawing so that
 * neither reads the end point. The shape's width and the depth of its tip both come from one size:
 * a sixteenth of the source node rectangle's width.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using static GrapeCity.DataVisualization.Chart._ViewUtility;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyDropOffView : _SankeyXyFlowView
    {
        public _SankeyDropOffView(ISankeyXyPlotView plotView, ISankeyFlowDataModel data, ISankeyXyNodeView source, IPointStyleBuilder pointStyleBuilder) :
            base(plotView, data, source, null, pointStyleBuilder)
        {
            // The base constructor is given a null target; the end point is also set to null here.
            // The setter triggers the base shape-change hook, and both overrides below work from
            // the start point alone.
            this._setEnd(null);
        }

        /// <summary>
        /// Returns the four corners of a box from the start point, running clockwise from top-left:
        /// _sourceWidth() wide and curveWidth tall, centered vertically on start.y. The bottom tip
        /// drawn by createShape extends below this box.
        /// </summary>
        protected override List<IPoint> _createAdornerLocations()
        {
            var start = this._getStart();
            var curveWidth = this._getCurveWidth();

            var result = new List<IPoint>();

            var p1 = new _Point(start.x, start.y - curveWidth / 2);
            result.push(p1);

            var p2 = new _Point(start.x + this._sourceWidth(), start.y - curveWidth / 2);
            result.push(p2);

            var p3 = new _Point(start.x + this._sourceWidth(), start.y + curveWidth / 2);
            result.push(p3);

            var p4 = new _Point(start.x, start.y + curveWidth / 2);
            result.push(p4);

            return result;
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            var style = this._calculateStyle(context);
            _StyleUtility._applyStyle(render, style);
            var sourceWidth = this._sourceWidth();
            // The built path is stored in _flowPath as well as drawn.
            this._flowPath = this.createShape(this._getStart(), this._getCurveWidth(), sourceWidth);
            render.drawPath(this._flowPath, PathFillType.NonZero, LineCap.Butt, LineJoin.Miter);
            render.restoreTransform();
        }

        /// <summary>
        /// Example: a source rectangle 160 wide gives 10, used both as the shape's width and as the
        /// arc radius.
        /// </summary>
        private double _sourceWidth()
        {
            return this._source._getRectangle().width / 16;
        }

        /// <summary>
        /// Builds a closed outline whose top edge is an arc and whose bottom ends in a point.
        /// Example with pos (100,50), curveWidth 20, squareWidth 10: move to (100,40), arc of
        /// radius 10 to (110,50), line to (110,60), line to the tip (105,70), line to (100,60),
        /// then close back to (100,40).
        /// </summary>
        private IPath createShape(IPoint pos, double curveWidth, double squareWidth)
        {
            var pathCommands = new List<IPathCommand>();

            var commandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;

            pathCommands.push(commandBuilder._buildMoveToPathCommand(pos.x, pos.y - curveWidth / 2, false, 0, 0));

            pathCommands.push(commandBuilder._buildSvgArcToPathCommand(squareWidth, squareWidth, 0, 0, 1, pos.x + squareWidth, pos.y - curveWidth / 2 + squareWidth, false, 0, 0));

            // The arc ends squareWidth below the top edge, so this line covers only the rest of
            // the right side down to the bottom edge.
            pathCommands.push(commandBuilder._buildLineToPathCommand(pos.x + squareWidth, pos.y + curveWidth / 2, false, 0, 0));
            pathCommands.push(commandBuilder._buildLineToPathCommand(pos.x + squareWidth / 2, pos.y + curveWidth / 2 + squareWidth, false, 0, 0));
            pathCommands.push(commandBuilder._buildLineToPathCommand(pos.x, pos.y + curveWidth / 2, false, 0, 0));
            pathCommands.push(commandBuilder._buildClosePathCommand());

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }
    }
}
