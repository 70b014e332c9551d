/*
 * Models a worksheet connector whose two ends may be glued to connection sites on other shapes,
 * and recomputes its geometry when an end or a connected shape changes. The layout overloads feed
 * one another in a fixed order. The internal overload gathers the rectangles of the connected
 * shapes. The bounds overload turns stored site indices into endpoints. The point overload picks a
 * connector variant, its guides, rotation and flips, and then UpdateBoundaries writes the new
 * anchors. The two ConnectionPoint fields are the shared state: connecting, disconnecting, undo
 * restore and XML import all rewrite them, and AttachAndRelocateConnectors must run after import
 * to turn stored shape ids into shape references.
 */
using System;
using System.Xml;
using GrapeCity.Drawing;
using GcRectangle = GrapeCity.Drawing.Rectangle;
using GcPoint = GrapeCity.Drawing.Point;
using GcSize = GrapeCity.Drawing.Size;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Represents a connection shape in a worksheet.
    /// </summary>
    public sealed class ConnectionShape : Shape, IShapeBase
    {
        /// <summary>
        /// Begin and end connection records, each holding a shape id, a site index and a shape
        /// reference. Being a struct, each assignment copies the whole record. An index of -1 is
        /// what IsBeginConnected and IsEndConnected read as not connected.
        /// </summary>
        internal ConnectionPoint _beginConnectionPoint;
        internal ConnectionPoint _endConnectionPoint;

        /// <summary>
        /// Distance, in layout units, that a bent connector is routed beyond a shape edge or
        /// endpoint before turning. Every margin coefficient in the elbow layout divides it by the
        /// connector's width or height.
        /// </summary>
        private const double ConnectorMargin = 24d;
        /// <summary>
        /// Side codes match the values GetPosition returns and the literals used in the elbow
        /// layout: 0 left, 1 top, 2 right, 3 bottom. Even codes are the left and right sides and
        /// odd codes the top and bottom sides, a split the layout relies on when it tests a code
        /// modulo 2.
        /// </summary>
        private const byte SideLeft = 0;
        private const byte SideRight = 2;
        private const byte SideTop = 1;
        private const byte SideBottom = 3;
        /// <summary>
        /// State codes match connectionStateOnConstruction in the elbow layout: 0 when only the end
        /// is attached, 1 when only the begin is attached, 2 when both are.
        /// </summary>
        private const byte StateEndOnly = 0;
        private const byte StateBeginOnly = 1;
        private const byte StateBoth = 2;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionShape"/> class.
        /// </summary>
        internal ConnectionShape() : base(null)
        {
            // A default ConnectionPoint has index 0, which IsBeginConnected would report as
            // connected to site 0, so both indices start at -1.
            this._beginConnectionPoint._index = this._endConnectionPoint._index = -1;
        }

        internal void ResetConnections()
        {
            // Replacing the records with their defaults drops the shape references and ids. The
            // index must then be set back to -1 because default(int) is 0.
            this._beginConnectionPoint = this._endConnectionPoint = default(ConnectionPoint);
            this._beginConnectionPoint._index = this._endConnectionPoint._index = -1;
        }

        /// <summary>
        /// Indicates whether the shape supports text or not.
        /// </summary>
        /// <returns>
        /// True, if the shape supports text. Otherwise, false.
        /// </returns>
        public override bool IsSupportedText()
        {
            // Connectors carry no text, and ExportCore writes no text element for them either.
            return false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can edit text.
        /// </summary>
        /// <value>True if can edit text; otherwise, false.</value>
        public override bool? CanEditText
        {
            get
            {
                return false;
            }
            // The setter ignores the value, so CanEditText stays false whatever a caller assigns.
            set
            {
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionShape"/> class.
        /// </summary>
        /// <param name="type">The type of the shape.</param>
        internal ConnectionShape(AutoShapeType type) : base(type)
        {
            // Same -1 reset as the parameterless constructor, needed for the same reason.
            this._beginConnectionPoint._index = this._endConnectionPoint._index = -1;
        }
        #endregion

        /// <summary>
        /// Changes caused by rows or columns skip the relayout here. Other changes rerun the
        /// internal AutoLayout with updateAdjustments, updateBoundary and updateParentBoundary all
        /// false and no context drawing, so guides and anchors are left as they are. An unconnected
        /// elbow connector still has its type and first guide reset on that path.
        /// </summary>
        internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
            if (!changeByRowColumn)
            {
                this.AutoLayout(false, applyDisplayFormulas, false, false, null);
            }
        }

        /// <summary>
        /// Works only when both ends are attached, and picks sites greedily in two passes instead
        /// of testing every pair. It first finds the begin site nearest to the end shape's site 0,
        /// then the end site nearest to that begin site. Site locations are relative to each
        /// shape's rectangle, so the rectangle's left and top are added to get sheet positions.
        /// Both shapes need at least one site, because site 0 of the end and the chosen begin site
        /// are read even when a loop body never runs.
        /// </summary>
        private protected sealed override void SnapToNearestSites()
        {
            Shape begin = this._beginConnectionPoint._shape;
            Shape end = this._endConnectionPoint._shape;
            if (begin != null && end != null)
            {
                // The rectangles are fetched once and reused for every site, so all distances are
                // measured in the same sheet coordinates.
                var beginBounds = this.WorksheetDrawing.GetRectangle(null, begin, false);
                var endBounds = this.WorksheetDrawing.GetRectangle(null, end, false);
                // The strict comparison below keeps the first site on a tie. Example: begin sites
                // at sheet points (110,50) and (300,50) against an end point at (200,50) give
                // distances 90 and 100, so index 0 wins.
                double minDistance = double.MaxValue;
                int beginIndex = 0, endIndex = 0;
                var endPoint = end.ConnectionSites[0].Location;
                endPoint.X += endBounds.Left;
                endPoint.Y += endBounds.Top;
                for (int i = 0; i < begin.ConnectionSites.Count; i++)
                {
                    var point = begin.ConnectionSites[i].Location;
                    point.X += beginBounds.Left;
                    point.Y += beginBounds.Top;
                    double distance = Math.Sqrt((endPoint.X - point.X) * (endPoint.X - point.X) + (endPoint.Y - point.Y) * (endPoint.Y - point.Y));
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        beginIndex = i;
                    }
                }
                // The minimum is reset so the second pass measures from the begin site just
                // chosen, instead of comparing against the first pass's best distance.
                minDistance = double.MaxValue;
                var beginPoint = begin.ConnectionSites[beginIndex].Location;
                beginPoint.X += beginBounds.Left;
                beginPoint.Y += beginBounds.Top;
                for (int i = 0; i < end.ConnectionSites.Count; i++)
                {
                    var point = end.ConnectionSites[i].Location;
                    point.X += endBounds.Left;
                    point.Y += endBounds.Top;
                    double distance = Math.Sqrt((point.X - beginPoint.X) * (point.X - beginPoint.X) + (point.Y - beginPoint.Y) * (point.Y - beginPoint.Y));
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        endIndex = i;
                    }
                }
                // Only the indices change. The shape references stay, so the connector stays on
                // the same shapes and moves to the chosen sites.
                this._beginConnectionPoint._index = beginIndex;
                this._endConnectionPoint._index = endIndex;
                // The UI is notified before (false) and after (true) the relayout.
                // AutoLayout(false, true) resolves to the public two-flag overload, so the layout
                // runs without display formulas, with a boundary update and with guides recomputed
                // from the new sites.
                this.NotifyUI(false, true, true);
                this.AutoLayout(false, true);
                this.NotifyUI(true, true, true);
            }
        }

        /// <summary>
        /// Indicates which shape's edges the rectangle is closer to.
        /// </summary>
        /// <param name="bounds">The rectangle.</param>
        /// <param name="startX">The x-coordinate of the start point.</param>
        /// <param name="startY">The y-coordinate of the start point.</param>
        /// <returns>0=left, 1=top, 2=right, 3=bottom</returns>
        private byte GetPosition(GcRectangle bounds, double startX, double startY)
        {
            // Multiplying the vertical offset by width/height turns the rectangle into a square of
            // side Width, so the 45-degree diagonals tested below run corner to corner. A zero
            // width or height uses ratio 1 to avoid dividing by zero.
            double r = (bounds.Height == 0 || bounds.Width == 0) ? 1 : bounds.Width / bounds.Height;
            startY = (startY - bounds.Y) * r + bounds.Y;
            bounds.Height = bounds.Width;
            startY -= bounds.Y + bounds.Height * 0.5;
            // Offsets within one unit of a centre line snap to zero, so a point lying on the axis
            // is not tipped onto a neighbouring side by rounding.
            if (Math.Abs(startY) <= 1) startY = 0;
            startX -= bounds.X + bounds.Width * 0.5;
            if (Math.Abs(startX) <= 1) startX = 0;
            // The angle is measured from the centre in whole degrees, with Y growing downward.
            // Example: X 0, Y 0, width 200, height 100 and point (100,0) give r=2, a Y offset of
            // 0*2-100 = -100 and an X offset of 100-100 = 0. Atan2 then gives -90, so the result
            // is 1 (top). Point (200,50) gives 0 degrees and 2 (right).
            var arg = (int)Math.Round(Math.Atan2(startY, startX) * 180 / Math.PI, MidpointRounding.AwayFromZero);
            // Exact diagonals fall to the vertical sides: 45 and 135 give 3 (bottom), -45 and -135
            // give 1 (top). Anything beyond 135 in either direction ends at 0 (left).
            if (Math.Abs(arg) < 45)
            {
                return 2;
            }
            else if (arg > 0)
            {
                if (Math.Abs(arg - 90) <= 45) return 3;
            }
            else
            {
                if (Math.Abs(arg + 90) <= 45) return 1;
            }
            return 0;
        }

        /// <summary>
        /// Layouts the connection shape based on the specified rectangle and rectangle.
        /// </summary>
        /// <param name="firstBounds"> The first rectangle.</param>
        /// <param name="secondBounds"> The second rectangle.</param>
        /// <param name="updateAdjustments"> If true, updates the adjustment values of this connector.</param>
        /// <param name="updateParentBoundary"> If true, updates the layout of the parent shape.</param>
        /// <param name="applyDisplayFormulas"> For TwoCellAnchor and SheetMode, false is suitable.</param>
        /// <param name="updateBoundary"> A value indicating whether to update boundaries of this connector.</param>
        /// <param name="contextWorksheet">For specifying an owning sheet.</param>
        public void AutoLayout(GcRectangle firstBounds, GcRectangle secondBounds, bool updateAdjustments, bool updateParentBoundary = true, bool applyDisplayFormulas = false, bool updateBoundary = true, IWorksheet contextWorksheet = null)
        {
            // The drawing comes from the connector itself, or from the context sheet's drawing
            // when the connector has none; the cast requires that sheet to be a Worksheet. The
            // endpoints decoded from the connector's own anchors serve as fallbacks below.
            WorksheetDrawing ngSheetDrawing = this.WorksheetDrawing ?? ((Worksheet)contextWorksheet)?.Drawing;
            var connectorBounds = ngSheetDrawing.GetRectangleFromAnchorPoints(null, this, applyDisplayFormulas, true);
            ngSheetDrawing.GetConnectionLocation(this, connectorBounds, out GcPoint startPoint, out GcPoint endPoint);
            GcPoint startPoint1, endPoint1;
            var begin = this._beginConnectionPoint._shape;
            var end = this._endConnectionPoint._shape;
            // For each attached end, the endpoint is the connection site projected onto the bounds
            // passed in. If the stored index is at or beyond the shape's site count, the
            // connector's current endpoint is kept instead. A free end takes the Location of its
            // bounds; the callers in this class pass a 1x1 rectangle at that end's point. With
            // neither end attached, nothing changes.
            if (this._beginConnectionPoint._shape == null)
            {
                if (this._endConnectionPoint._shape == null)
                {
                    return;
                }
                // A stale index, for example one left from a shape whose site count later shrank,
                // falls back to the connector's decoded end point.
                if (this._endConnectionPoint._index >= end.ConnectionSites.Count)
                {
                    endPoint1 = endPoint;
                }
                else
                {
                    endPoint1 = end.GetConnectionSiteLocation(this._endConnectionPoint._index, secondBounds, true);
                }
                startPoint1 = firstBounds.Location;
            }
            else if (this._endConnectionPoint._shape == null)
            {
                if (this._beginConnectionPoint._index >= begin.ConnectionSites.Count)
                {
                    startPoint1 = startPoint;
                }
                else
                {
                    startPoint1 = begin.GetConnectionSiteLocation(this._beginConnectionPoint._index, firstBounds, true);
                }
                endPoint1 = secondBounds.Location;
            }
            else
            {
                if (this._beginConnectionPoint._index >= begin.ConnectionSites.Count)
                {
                    startPoint1 = startPoint;
                }
                else
                {
                    startPoint1 = begin.GetConnectionSiteLocation(this._beginConnectionPoint._index, firstBounds, true);
                }
                if (this._endConnectionPoint._index >= end.ConnectionSites.Count)
                {
                    endPoint1 = endPoint;
                }
                else
                {
                    endPoint1 = end.GetConnectionSiteLocation(this._endConnectionPoint._index, secondBounds, true);
                }
            }
            // Passes the resolved points and both bounds to the point-based overload, with all
            // flags unchanged.
            AutoLayout(firstBounds, secondBounds, startPoint1, endPoint1, updateAdjustments, updateParentBoundary, applyDisplayFormulas, updateBoundary, contextWorksheet);
        }

        /// <summary>
        /// Layouts the connection shape based on the specified rectangle, rectangle, start point and end point.
        /// </summary>
        /// <param name="firstBounds">The first rectangle.</param>
        /// <param name="secondBounds">The second rectangle.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="updateAdjustments">If true, updates the adjustment values of this connector.</param>
        /// <param name="updateParentBoundary">If true, updates the layout of the parent shape.</param>
        /// <param name="applyDisplayFormulas">For TwoCellAnchor and SheetMode, false is suitable.</param>
        /// <param name="updateBoundary">A value indicating whether to update boundaries of this connector.</param>
        /// <param name="contextWorksheet">For specifying an owning sheet.</param>
        public void AutoLayout(
            GcRectangle firstBounds, GcRectangle secondBounds,
            GcPoint startPoint, GcPoint endPoint,
            bool updateAdjustments, bool updateParentBoundary = true, bool applyDisplayFormulas = false, bool updateBoundary = true, IWorksheet contextWorksheet = null)
        {
            // Every guide starts at BLOCK_ARC_SIZE_ADJUSTMENT and keeps that value unless a case
            // below overwrites it. fv and fh stay false unless a quadrant case sets them.
            double a1 = BLOCK_ARC_SIZE_ADJUSTMENT, a2 = BLOCK_ARC_SIZE_ADJUSTMENT, a3 = BLOCK_ARC_SIZE_ADJUSTMENT;
            bool fv = false, fh = false;
            var begin = this._beginConnectionPoint._shape;
            var end = this._endConnectionPoint._shape;
            WorksheetDrawing ngSheetDrawing = this.WorksheetDrawing ?? ((Worksheet)contextWorksheet)?.Drawing;
            // All comparisons below and the final boundaries use these whole-unit values. Rounding
            // is away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
            startPoint.X = Math.Round(startPoint.X, MidpointRounding.AwayFromZero);
            startPoint.Y = Math.Round(startPoint.Y, MidpointRounding.AwayFromZero);
            endPoint.X = Math.Round(endPoint.X, MidpointRounding.AwayFromZero);
            endPoint.Y = Math.Round(endPoint.Y, MidpointRounding.AwayFromZero);
            // Starts at 2 for two attached ends. A free begin makes it 0 and a free end makes it
            // 1, and the end check runs last. The 1 case reads the begin shape's rotation, so with
            // a free end the begin must be attached.
            byte connectionStateOnConstruction = 2;
            if (this.IsElbow)
            {
                if (updateAdjustments)
                {
                    // Sort data.
                    GeometryHelper.MinMax(new[] { startPoint, endPoint }, out double minX, out double maxX, out double minY, out double maxY);
                    // bounds, built from the sorted point coordinates, is compared on Width
                    // against Height to choose a horizontal or vertical exit for a free end.
                    GcRectangle bounds = new GcRectangle(minX, minY, maxX, maxY);
                    double angle = 0;
                    if (this._beginConnectionPoint._shape == null)
                    {
                        connectionStateOnConstruction = 0;
                    }
                    if (this._endConnectionPoint._shape == null)
                    {
                        connectionStateOnConstruction = 1;
                    }
                    double beginContainerMinX, beginContainerMaxX, beginContainerMinY, beginContainerMaxY;
                    double endContainerMinX, endContainerMaxX, endContainerMinY, endContainerMaxY;
                    byte beginFigureCorner, endFigureCorner;
                    switch (connectionStateOnConstruction)
                    {
                        case 0:
                            // A free begin gets a zero-size container at its point. The end's
                            // container is the axis-aligned extent of its rectangle rotated by
                            // that shape's rotation. The free begin's side faces the other end
                            // along the longer direction. Example: start (300,100) and end
                            // (100,150) span wider than tall, and the start lies to the right, so
                            // the side is 0 (left).
                            beginContainerMinX = startPoint.X;
                            beginContainerMaxX = startPoint.X;
                            beginContainerMinY = startPoint.Y;
                            beginContainerMaxY = startPoint.Y;
                            var cornerPointsEnd = GeometryHelper.Rotate(secondBounds, end.ShapeProperties._transform2D.RotationInRadians);
                            GeometryHelper.MinMax(cornerPointsEnd, out endContainerMinX, out endContainerMaxX, out endContainerMinY, out endContainerMaxY);
                            // The attached end's side comes from where its point sits on its own
                            // rectangle.
                            endFigureCorner = GetPosition(secondBounds, endPoint.X, endPoint.Y);
                            if (bounds.Width > bounds.Height)
                            {
                                //Left or Right
                                if (startPoint.X > endPoint.X)
                                {
                                    beginFigureCorner = 0; //Left
                                }
                                else
                                {
                                    beginFigureCorner = 2; //Right
                                }
                            }
                            else
                            {
                                //Top or Bottom
                                if (startPoint.Y > endPoint.Y)
                                {
                                    beginFigureCorner = 1; //Top
                                }
                                else
                                {
                                    beginFigureCorner = 3; //Bottom
                                }
                            }
                            break;
                        case 1:
                            // Mirror of the free-begin case: the free end becomes a point
                            // container and its side faces the start. A start to the right of the
                            // end gives side 2 (right), and a start below the end gives side 3
                            // (bottom).
                            endContainerMinX = endPoint.X;
                            endContainerMaxX = endPoint.X;
                            endContainerMinY = endPoint.Y;
                            endContainerMaxY = endPoint.Y;
                            var cornerPointsBegin = GeometryHelper.Rotate(firstBounds, begin.ShapeProperties._transform2D.RotationInRadians);
                            GeometryHelper.MinMax(cornerPointsBegin, out beginContainerMinX, out beginContainerMaxX, out beginContainerMinY, out beginContainerMaxY);
                            beginFigureCorner = GetPosition(firstBounds, startPoint.X, startPoint.Y);
                            if (bounds.Width > bounds.Height)
                            {
                                //Left or Right
                                if (startPoint.X > endPoint.X)
                                {
                                    endFigureCorner = 2; //Right
                                }
                                else
                                {
                                    endFigureCorner = 0; //Left
                                }
                            }
                            else
                            {
                                //Top or Bottom
                                if (startPoint.Y > endPoint.Y)
                                {
                                    endFigureCorner = 3; //Bottom
                                }
                                else
                                {
                                    endFigureCorner = 1; //Top
                                }
                            }
                            break;
                        default:
                            // With both ends attached, each side comes from GetPosition on that
                            // end's shape rectangle, and both containers are rotated extents.
                            var cornerPointsBeginDefault = GeometryHelper.Rotate(firstBounds, begin.ShapeProperties._transform2D.RotationInRadians);
                            var cornerPointsEndDefault = GeometryHelper.Rotate(secondBounds, end.ShapeProperties._transform2D.RotationInRadians);
                            GeometryHelper.MinMax(cornerPointsBeginDefault, out beginContainerMinX, out beginContainerMaxX, out beginContainerMinY, out beginContainerMaxY);
                            GeometryHelper.MinMax(cornerPointsEndDefault, out endContainerMinX, out endContainerMaxX, out endContainerMinY, out endContainerMaxY);
                            beginFigureCorner = GetPosition(firstBounds, startPoint.X, startPoint.Y);
                            endFigureCorner = GetPosition(secondBounds, endPoint.X, endPoint.Y);
                            break;
                    }
                    // Despite their names, these hold the X range (connectorBeginX to
                    // connectorBeginY) and the Y range (connectorEndX to connectorEndY) of the two
                    // points. width and height are therefore the connector's spans.
                    var connectorBeginX = Math.Min(startPoint.X, endPoint.X);
                    var connectorBeginY = Math.Max(startPoint.X, endPoint.X);
                    var connectorEndX = Math.Min(startPoint.Y, endPoint.Y);
                    var connectorEndY = Math.Max(startPoint.Y, endPoint.Y);
                    double width = connectorBeginY - connectorBeginX;
                    double height = connectorEndY - connectorEndX;
                    bool adjustWidth = false, adjustHeight = false;
                    // A span under one unit is clamped to 1 so the guide coefficients never divide
                    // by zero. The flags let SetBoundsAdjustAtLeastOnePixel widen the points to
                    // match later.
                    if (width < 1)
                    {
                        width = 1;
                        adjustWidth = true;
                    }
                    if (height < 1)
                    {
                        height = 1;
                        adjustHeight = true;
                    }
                    // An odd sum means one exit is on a left or right side and the other on a top
                    // or bottom side, which a single bend can join. An even sum needs
                    // BentConnector3. Example: right (2) plus top (1) gives 3 and BentConnector2;
                    // left (0) plus right (2) gives 2 and BentConnector3.
                    var combinedDirection = beginFigureCorner + endFigureCorner;
                    var connectorType = combinedDirection % 2 == 1 ? AutoShapeType.BentConnector2 : AutoShapeType.BentConnector3;

                    // Quadrant of the end relative to the start, with Y growing downward and ties
                    // counted as right or down: 1 means right and down, 2 left and down, 3 left
                    // and up, 4 right and up.
                    byte orientationType = 1;
                    if (startPoint.X > endPoint.X)
                    {
                        if (startPoint.Y > endPoint.Y)
                        {
                            orientationType = 3;
                        }
                        else
                        {
                            orientationType = 2;
                        }
                    }
                    else
                    {
                        if (startPoint.Y > endPoint.Y)
                        {
                            orientationType = 4;
                        }
                    }

                    // Rotation and flips come from the quadrant and from whether the begin side is
                    // left or right (an even code). Example: quadrant 2 with a top begin side
                    // gives angle 90 and no flip; with a left begin side it gives angle 180 and a
                    // vertical flip.
                    var orientedOnXAxis = beginFigureCorner % 2 == 0;
                    switch (orientationType)
                    {
                        case 1:
                            if (!orientedOnXAxis)
                            {
                                fh = true;
                                angle = 270;
                            }
                            break;
                        case 2:
                            if (!orientedOnXAxis)
                            {
                                angle = 90;
                            }
                            else
                            {
                                fv = true;
                                angle = 180;
                            }
                            break;
                        case 3:
                            if (!orientedOnXAxis)
                            {
                                fh = true;
                                angle = 90;
                            }
                            else
                            {
                                angle = 180;
                            }
                            break;
                        case 4:
                            if (!orientedOnXAxis)
                            {
                                fh = true;
                                fv = true;
                                angle = 90;
                            }
                            else
                            {
                                fv = true;
                            }
                            break;
                    }
                    // heightIsGreater is true when the start lies below the end, and
                    // widthIsGreater when it lies to the right. Many guide formulas below switch
                    // sign on these flags.
                    bool heightIsGreater = startPoint.Y > endPoint.Y;
                    bool widthIsGreater = startPoint.X > endPoint.X;
                    // The loop runs at most twice. With equal sides it makes one containment test
                    // and stops. With different sides, the first pass asks whether the end lies
                    // outward from the begin side. Only if it does, the second pass asks whether
                    // the start lies outward from the end side. figureCheck ends true only when
                    // every test made passes.
                    var localBeginFigureCorner = beginFigureCorner;
                    bool figureCheck = true;
                    bool local = true;
                    while (true)
                    {
                        if (figureCheck)
                        {
                            if (beginFigureCorner == endFigureCorner)
                            {
                                switch (localBeginFigureCorner)
                                {
                                    case 0:
                                        // Left
                                        if (beginContainerMinX < endContainerMinX)
                                        {
                                            // figureCheck becomes false when both points' Y values
                                            // fall inside the vertical range of whichever
                                            // rectangle extends further left. A false result later
                                            // raises the connector type.
                                            figureCheck = !(firstBounds.Contains(firstBounds.X, startPoint.Y) && firstBounds.Contains(firstBounds.X, endPoint.Y));
                                        }
                                        else
                                        {
                                            figureCheck = !(secondBounds.Contains(secondBounds.X, startPoint.Y) && secondBounds.Contains(secondBounds.X, endPoint.Y));
                                        }
                                        break;
                                    case 2:
                                        // Right
                                        if (beginContainerMaxX > endContainerMaxX)
                                        {
                                            figureCheck = !(firstBounds.Contains(firstBounds.X, startPoint.Y) && firstBounds.Contains(firstBounds.X, endPoint.Y));
                                        }
                                        else
                                        {
                                            figureCheck = !(secondBounds.Contains(secondBounds.X, startPoint.Y) && secondBounds.Contains(secondBounds.X, endPoint.Y));
                                        }
                                        break;
                                    case 1:
                                        // Top
                                        if (beginContainerMinY < endContainerMinY)
                                        {
                                            figureCheck = !(firstBounds.Contains(startPoint.X, firstBounds.Y) && firstBounds.Contains(endPoint.X, firstBounds.Y));
                                        }
                                        else
                                        {
                                            figureCheck = !(secondBounds.Contains(startPoint.X, secondBounds.Y) && secondBounds.Contains(endPoint.X, secondBounds.Y));
                                        }
                                        break;
                                    case 3:
                                        // Bottom
                                        if (beginContainerMaxY > endContainerMaxY)
                                        {
                                            figureCheck = !(firstBounds.Contains(startPoint.X, firstBounds.Y) && firstBounds.Contains(endPoint.X, firstBounds.Y));
                                        }
                                        else
                                        {
                                            figureCheck = !(secondBounds.Contains(startPoint.X, secondBounds.Y) && secondBounds.Contains(endPoint.X, secondBounds.Y));
                                        }
                                        break;
                                }
                                // Clearing local here makes the equal-sides case leave the loop
                                // after this single test.
                                local = false;
                            }
                            else
                            {
                                switch (localBeginFigureCorner)
                                {
                                    case 0:
                                        // On the first pass (local true) the end is tested against
                                        // the begin side; for example, a left begin side needs the
                                        // start to the right of the end. The second pass tests the
                                        // start against the end side.
                                        figureCheck = local ? startPoint.X > endPoint.X : endPoint.X > startPoint.X;
                                        break;
                                    case 2:
                                        figureCheck = local ? startPoint.X < endPoint.X : endPoint.X < startPoint.X;
                                        break;
                                    case 1:
                                        figureCheck = local ? startPoint.Y > endPoint.Y : endPoint.Y > startPoint.Y;
                                        break;
                                    case 3:
                                        figureCheck = local ? startPoint.Y < endPoint.Y : endPoint.Y < startPoint.Y;
                                        break;
                                }
                            }
                        }
                        if (local == false)
                        {
                            break;
                        }
                        local = false;
                        localBeginFigureCorner = endFigureCorner;
                    }
                    // A failed check moves the connector type two enum members on, into the forms
                    // the switch below handles as BentConnector4 and BentConnector5.
                    if (!figureCheck)
                    {
                        connectorType += 2; //To change an angle
                    }
                    //Coefficients
                    double coefY1 = ConnectorMargin / height * -100000;
                    // Margin coefficients for the guides. coefY1 (the line above) is a negative
                    // fraction of the height, -24/height*100000, and coefY2 is (1 + 24/height)
                    // times SHAPE_GUIDE_ADJUSTMENT. coefX1 and coefX2 do the same across the
                    // width. Example: height 200 gives coefY1 = -12000 and coefY2 = 1.12 *
                    // SHAPE_GUIDE_ADJUSTMENT.
                    double coefY2 = (1 + ConnectorMargin / height) * SHAPE_GUIDE_ADJUSTMENT;
                    double coefX1 = ConnectorMargin / width * -100000;
                    double coefX2 = (1 + ConnectorMargin / width) * SHAPE_GUIDE_ADJUSTMENT;
                    // Despite their names, curEndY is the topmost container edge, curEndX the
                    // bottommost, curStartY the leftmost and curStartX the rightmost, each taken
                    // over both containers.
                    double curEndY = Math.Min(beginContainerMinY, endContainerMinY);
                    double curEndX = Math.Max(beginContainerMaxY, endContainerMaxY);
                    double curStartY = Math.Min(beginContainerMinX, endContainerMinX);
                    double curStartX = Math.Max(beginContainerMaxX, endContainerMaxX);
                    if (figureCheck && connectorType > AutoShapeType.BentConnector3)
                    {
                        connectorType -= 2;
                    }
                    // adjustSecond marks the cases whose points must be widened by one unit where
                    // a span was clamped. BentConnector4 and BentConnector5 always set it.
                    // BentConnector3 sets it only for equal sides whose axis span was clamped.
                    bool adjustSecond = false;
                    switch (connectorType)
                    {
                        // For BentConnector3, only equal sides write a guide. a1 becomes one of
                        // the two margin coefficients, chosen by which point lies further toward
                        // that side. Different sides keep the initial value.
                        case AutoShapeType.BentConnector3:
                            if (beginFigureCorner == endFigureCorner)
                            {
                                switch (beginFigureCorner)
                                {
                                    case 1:
                                        a1 = !heightIsGreater ? coefY1 : coefY2;
                                        if (adjustHeight)
                                        {
                                            adjustSecond = true;
                                        }
                                        break;

                                    case 3:
                                        a1 = !heightIsGreater ? coefY2 : coefY1;
                                        if (adjustHeight)
                                        {
                                            adjustSecond = true;
                                        }
                                        break;

                                    case 0:
                                        a1 = !widthIsGreater ? coefX1 : coefX2;
                                        if (adjustWidth)
                                        {
                                            adjustSecond = true;
                                        }
                                        break;

                                    case 2:
                                        a1 = !widthIsGreater ? coefX2 : coefX1;
                                        if (adjustWidth)
                                        {
                                            adjustSecond = true;
                                        }
                                        break;
                                }
                            }
                            break;

                        // figureCheck is first recomputed as whether the two containers are fully
                        // separated in the direction the begin side faces. If they are not, the
                        // same is tested for the end side; the loop stops on the first true
                        // result.
                        case AutoShapeType.BentConnector4:
                            adjustSecond = true;

                            var figLocalBeginFigureCorner = beginFigureCorner;
                            bool intersectsOnXAxes = false;
                            local = true;
                            while (true)
                            {
                                switch (figLocalBeginFigureCorner)
                                {
                                    case 1:
                                        figureCheck = local ? beginContainerMinY > endContainerMaxY : endContainerMinY > beginContainerMaxY;
                                        break;

                                    case 3:
                                        figureCheck = local ? beginContainerMaxY < endContainerMinY : endContainerMaxY < beginContainerMinY;
                                        break;

                                    case 0:
                                        figureCheck = local ? beginContainerMinX > endContainerMaxX : endContainerMinX > beginContainerMaxX;
                                        break;

                                    case 2:
                                        figureCheck = local ? beginContainerMaxX < endContainerMinX : endContainerMaxX < beginContainerMinX;
                                        break;
                                }
                                if (local == false || figureCheck)
                                {
                                    break;
                                }
                                local = false;
                                figLocalBeginFigureCorner = endFigureCorner;
                            }

                            // a1 follows the begin side. When the containers are separated with
                            // the end beyond the begin side, a1 sits midway across the gap and
                            // intersectsOnXAxes is set. Example for a top side: begin top 300, end
                            // bottom 200, start Y 300, height 100 and start below end give
                            // ((300-200)*0.5+200-300) * -1 / 100 = 0.5, times
                            // SHAPE_GUIDE_ADJUSTMENT.
                            switch (beginFigureCorner)
                            {
                                case 1:
                                    if (figureCheck || beginContainerMinY < endContainerMinY)
                                    {
                                        if (figureCheck && endContainerMaxY < beginContainerMinY)
                                        {
                                            intersectsOnXAxes = true;
                                            a1 = ((beginContainerMinY - endContainerMaxY) * 0.5 + endContainerMaxY - startPoint.Y) * (heightIsGreater ? -1 : 1) / height * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a1 = coefY1;
                                        }
                                    }
                                    else
                                    {
                                        double distance = Math.Min(startPoint.Y, endPoint.Y);
                                        // When the topmost container edge is above the upper
                                        // point, the guide goes ConnectorMargin beyond that edge,
                                        // measured from the start and offset when the start is the
                                        // lower point. Example: top edge 50, points at Y 100
                                        // (start) and 300, height 200: (50 + 24) / 200 * -100000 =
                                        // -37000.
                                        a1 = curEndY < distance ? (Math.Abs(curEndY - distance) + ConnectorMargin) / height * (!heightIsGreater ? -100000 : 100000) + (!heightIsGreater ? 0 : 100000) : heightIsGreater ? coefY2 : coefY1;
                                    }
                                    break;

                                case 3:
                                    if (figureCheck || beginContainerMaxY > endContainerMaxY)
                                    {
                                        if (figureCheck && beginContainerMaxY < endContainerMinY)
                                        {
                                            intersectsOnXAxes = true;
                                            a1 = ((endContainerMinY - beginContainerMaxY) * 0.5 + beginContainerMaxY - startPoint.Y) * (heightIsGreater ? -1 : 1) / height * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a1 = coefY1;
                                        }
                                    }
                                    else
                                    {
                                        double distance = Math.Max(startPoint.Y, endPoint.Y);
                                        // Bottom-side counterpart: uses the bottommost container
                                        // edge against the lower point, with the sign and the
                                        // 100000 offset swapped.
                                        a1 = curEndX > distance ? (Math.Abs(curEndX - distance) + ConnectorMargin) / height * (heightIsGreater ? -100000 : 100000) + (heightIsGreater ? 0 : 100000) : !heightIsGreater ? coefY2 : coefY1;
                                    }
                                    break;

                                case 0:
                                    if (figureCheck || beginContainerMinX < endContainerMinX)
                                    {
                                        if (figureCheck && endContainerMaxX < beginContainerMinX)
                                        {
                                            intersectsOnXAxes = true;
                                            a1 = ((beginContainerMinX - endContainerMaxX) * 0.5 + endContainerMaxX - startPoint.X) * (widthIsGreater ? -1 : 1) / width * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a1 = coefX1;
                                        }
                                    }
                                    else
                                    {
                                        double distance = Math.Min(startPoint.X, endPoint.X);
                                        a1 = curStartY < distance ? (Math.Abs(curStartY - distance) + ConnectorMargin) / width * (!widthIsGreater ? -100000 : 100000) + (!widthIsGreater ? 0 : 100000) : widthIsGreater ? coefX2 : coefX1;
                                    }
                                    break;

                                case 2:
                                    if (figureCheck || beginContainerMaxX > endContainerMaxX)
                                    {
                                        if (figureCheck && beginContainerMaxX < endContainerMinX)
                                        {
                                            intersectsOnXAxes = true;
                                            a1 = ((endContainerMinX - beginContainerMaxX) * 0.5 + beginContainerMaxX - startPoint.X) * (widthIsGreater ? -1 : 1) / width * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a1 = coefX1;
                                        }
                                    }
                                    else
                                    {
                                        double distance = Math.Max(startPoint.X, endPoint.X);
                                        // Right-side counterpart, using the rightmost container
                                        // edge against the right point and the width in place of
                                        // the height.
                                        a1 = curStartX > distance ? (Math.Abs(curStartX - distance) + ConnectorMargin) / width * (widthIsGreater ? -100000 : 100000) + (widthIsGreater ? 0 : 100000) : !widthIsGreater ? coefX2 : coefX1;
                                    }
                                    break;
                            }
                            // a2 follows the end side with the same rules, with two differences. A
                            // gap already found on the begin side (intersectsOnXAxes) forces the
                            // far margin coefY2 or coefX2. A separation found only on the end side
                            // puts a2 at the gap's midpoint.
                            switch (endFigureCorner)
                            {
                                case 1:
                                    if (intersectsOnXAxes || !figureCheck)
                                    {
                                        if (endContainerMinY < beginContainerMinY || intersectsOnXAxes)
                                        {
                                            a2 = coefY2;
                                        }
                                        else
                                        {
                                            double distance = Math.Min(startPoint.Y, endPoint.Y);
                                            a2 = curEndY < distance ? (Math.Abs(curEndY - distance) + ConnectorMargin) / height * (!heightIsGreater ? -100000 : 100000) + (!heightIsGreater ? 0 : 100000) : heightIsGreater ? coefY2 : coefY1;
                                        }
                                    }
                                    else
                                    {
                                        a2 = ((endContainerMinY - beginContainerMaxY) * 0.5 + beginContainerMaxY - startPoint.Y) * (heightIsGreater ? -1 : 1) / height * SHAPE_GUIDE_ADJUSTMENT;
                                    }
                                    break;

                                case 3:
                                    if (intersectsOnXAxes || !figureCheck)
                                    {
                                        if (endContainerMaxY > beginContainerMaxY || intersectsOnXAxes)
                                        {
                                            a2 = coefY2;
                                        }
                                        else
                                        {
                                            double distance = Math.Max(startPoint.Y, endPoint.Y);
                                            a2 = curEndX > distance ? (Math.Abs(curEndX - distance) + ConnectorMargin) / height * (heightIsGreater ? -100000 : 100000) + (heightIsGreater ? 0 : 100000) : !heightIsGreater ? coefY2 : coefY1;
                                        }
                                    }
                                    else
                                    {
                                        a2 = ((beginContainerMinY - endContainerMaxY) * 0.5 + endContainerMaxY - startPoint.Y) * (heightIsGreater ? -1 : 1) / height * SHAPE_GUIDE_ADJUSTMENT;
                                    }
                                    break;

                                case 0:
                                    if (intersectsOnXAxes || !figureCheck)
                                    {
                                        if (endContainerMinX < beginContainerMinX || intersectsOnXAxes)
                                        {
                                            a2 = coefX2;
                                        }
                                        else
                                        {
                                            double distance = Math.Min(startPoint.X, endPoint.X);
                                            a2 = curStartY < distance ? (Math.Abs(curStartY - distance) + ConnectorMargin) / width * (!widthIsGreater ? -100000 : 100000) + (!widthIsGreater ? 0 : 100000) : widthIsGreater ? coefX2 : coefX1;
                                        }
                                    }
                                    else
                                    {
                                        a2 = ((endContainerMinX - beginContainerMaxX) * 0.5 + beginContainerMaxX - startPoint.X) * (widthIsGreater ? -1 : 1) / width * SHAPE_GUIDE_ADJUSTMENT;
                                    }
                                    break;

                                case 2:
                                    if (intersectsOnXAxes || !figureCheck)
                                    {
                                        if (endContainerMaxX > beginContainerMaxX || intersectsOnXAxes)
                                        {
                                            a2 = coefX2;
                                        }
                                        else
                                        {
                                            double distance = Math.Max(startPoint.X, endPoint.X);
                                            a2 = curStartX > distance ? (Math.Abs(curStartX - distance) + ConnectorMargin) / width * (widthIsGreater ? -100000 : 100000) + (widthIsGreater ? 0 : 100000) : !widthIsGreater ? coefX2 : coefX1;
                                        }
                                    }
                                    else
                                    {
                                        a2 = ((beginContainerMinX - endContainerMaxX) * 0.5 + endContainerMaxX - startPoint.X) * (widthIsGreater ? -1 : 1) / width * SHAPE_GUIDE_ADJUSTMENT;
                                    }
                                    break;
                            }
                            break;

                        // With equal sides, actual is the midpoint of the gap between the
                        // containers, measured from the smaller point coordinate along the axis
                        // the sides face. Example: containers at Y 0-100 and 300-400 with the
                        // smaller point at Y 0 give (300-100)/2+100-0 = 200. a1 and a3 become one
                        // margin and that midpoint, ordered by direction. a2 goes ConnectorMargin
                        // beyond the smaller of the containers' minimum edges on the other axis.
                        case AutoShapeType.BentConnector5:
                            adjustSecond = true;
                            if (beginFigureCorner == endFigureCorner)
                            {
                                double actual;
                                if (beginFigureCorner % 2 == 1) // If the start corner is located on the X-axis.
                                {
                                    if (beginContainerMinY < endContainerMinY)
                                    {
                                        actual = ((endContainerMinY - beginContainerMaxY) / 2 + beginContainerMaxY - Math.Min(startPoint.Y, endPoint.Y));
                                    }
                                    else
                                    {
                                        actual = ((beginContainerMinY - endContainerMaxY) / 2 + endContainerMaxY - Math.Min(startPoint.Y, endPoint.Y));
                                    }
                                }
                                else // If the start corner is located on the Y-axis.
                                {
                                    if (beginContainerMinX < endContainerMinX)
                                    {
                                        actual = ((endContainerMinX - beginContainerMaxX) / 2 + beginContainerMaxX - Math.Min(startPoint.X, endPoint.X));
                                    }
                                    else
                                    {
                                        actual = ((beginContainerMinX - endContainerMaxX) / 2 + endContainerMaxX - Math.Min(startPoint.X, endPoint.X));
                                    }
                                }
                                // In each case, the margin goes to whichever guide lies on the
                                // start's side, and the midpoint fraction fills the other.
                                switch (beginFigureCorner)
                                {
                                    case 1:
                                        if (!heightIsGreater)
                                        {
                                            a1 = coefY1;
                                            //For build the shape on wps like excel
                                            a3 = actual / height * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a3 = coefY2;
                                            //For build the shape on wps like excel
                                            a1 = (1 - actual / height) * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        //For build the shape on wps like excel
                                        a2 = ((Math.Abs(Math.Min(beginContainerMinX, endContainerMinX) - Math.Min(startPoint.X, endPoint.X)) + ConnectorMargin) / width) * (!widthIsGreater ? -100000 : 100000) + (!widthIsGreater ? 0 : 100000);
                                        break;

                                    case 3:
                                        if (!heightIsGreater)
                                        {
                                            a3 = coefY2;
                                            //For build the shape on wps like excel
                                            a1 = actual / height * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a1 = coefY1;
                                            //For build the shape on wps like excel
                                            a3 = (1 - actual / height) * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        //For build the shape on wps like excel
                                        a2 = ((Math.Abs(Math.Min(beginContainerMinX, endContainerMinX) - Math.Min(startPoint.X, endPoint.X)) + ConnectorMargin) / width) * (!widthIsGreater ? -100000 : 100000) + (!widthIsGreater ? 0 : 100000);
                                        break;

                                    case 0:
                                        if (!widthIsGreater)
                                        {
                                            a1 = coefX1;
                                            //For build the shape on wps like excel
                                            a3 = actual / width * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a3 = coefX2;
                                            //For build the shape on wps like excel
                                            a1 = (1 - actual / width) * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        //For build the shape on wps like excel
                                        a2 = ((Math.Abs(Math.Min(beginContainerMinY, endContainerMinY) - Math.Min(startPoint.Y, endPoint.Y)) + ConnectorMargin) / height) * (!heightIsGreater ? -100000 : 100000) + (!heightIsGreater ? 0 : 100000);
                                        break;

                                    case 2:
                                        if (!widthIsGreater)
                                        {
                                            a3 = coefX2;
                                            //For build the shape on wps like excel
                                            a1 = actual / width * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        else
                                        {
                                            a1 = coefX1;
                                            //For build the shape on wps like excel
                                            a3 = (1 - actual / width) * SHAPE_GUIDE_ADJUSTMENT;
                                        }
                                        //For build the shape on wps like excel
                                        a2 = ((Math.Abs(Math.Min(beginContainerMinY, endContainerMinY) - Math.Min(startPoint.Y, endPoint.Y)) + ConnectorMargin) / height) * (!heightIsGreater ? -100000 : 100000) + (!heightIsGreater ? 0 : 100000);
                                        break;
                                }
                                // This break leaves the BentConnector5 case, so the handling below
                                // runs only when the sides differ.
                                break;
                            }
                            // With different sides, a1 and a3 take the two margins along the begin
                            // side's axis. a2 depends on whether the containers overlap on the
                            // other axis. If they do not, a2 sits at the gap's midpoint; if they
                            // do, it goes ConnectorMargin beyond the outermost edge.
                            figureCheck = false;

                            switch (beginFigureCorner)
                            {
                                case 0:
                                case 2:
                                    a1 = coefX1;
                                    a3 = coefX2;

                                    // Both rectangles are built at the same X from each
                                    // container's Y extents, so only those extents decide
                                    // IntersectsWith.
                                    figureCheck = !(new GcRectangle(0, beginContainerMinY, 1, beginContainerMaxY).IntersectsWith(new GcRectangle(0, endContainerMinY, 1, endContainerMaxY)));
                                    if (figureCheck)
                                    {
                                        if (beginContainerMaxY < endContainerMinY)
                                        {
                                            a2 = (Math.Abs((endContainerMinY + beginContainerMaxY) / 2 - startPoint.Y) / height * SHAPE_GUIDE_ADJUSTMENT);
                                            // Each break here keeps a2 as measured from the start.
                                            // The other direction mirrors it to
                                            // SHAPE_GUIDE_ADJUSTMENT minus a2.
                                            if (!heightIsGreater) break;
                                            a2 = SHAPE_GUIDE_ADJUSTMENT - a2;
                                        }
                                        else
                                        {
                                            a2 = (Math.Abs((beginContainerMinY + endContainerMaxY) / 2 - startPoint.Y) / height * SHAPE_GUIDE_ADJUSTMENT);
                                            if (heightIsGreater) break;
                                            a2 = SHAPE_GUIDE_ADJUSTMENT - a2;
                                        }
                                        break;
                                    }
                                    if (beginContainerMaxX < endContainerMinX)
                                    {
                                        double distance = Math.Min(startPoint.Y, endPoint.Y);
                                        a2 = curEndY < distance ? (Math.Abs(curEndY - distance) + ConnectorMargin) / height * (!heightIsGreater ? -100000 : 100000) + (!heightIsGreater ? 0 : 100000) : heightIsGreater ? coefY2 : coefY1;
                                        break;
                                    }
                                    double distance2 = Math.Max(startPoint.Y, endPoint.Y);
                                    a2 = curEndX > distance2 ? (Math.Abs(curEndX - distance2) + ConnectorMargin) / height * (heightIsGreater ? -100000 : 100000) + (heightIsGreater ? 0 : 100000) : !heightIsGreater ? coefY2 : coefY1;
                                    break;

                                case 1:
                                case 3:
                                    a1 = coefY1;
                                    a3 = coefY2;

                                    // Horizontal counterpart: the rectangles share a Y and are
                                    // built from the containers' X extents, so only horizontal
                                    // overlap is tested.
                                    figureCheck = !(new GcRectangle(beginContainerMinX, 0, beginContainerMaxX, 1).IntersectsWith(new GcRectangle(endContainerMinX, 0, endContainerMaxX, 1)));
                                    if (figureCheck)
                                    {
                                        if (beginContainerMaxX < endContainerMinX)
                                        {
                                            a2 = (Math.Abs((endContainerMinX + beginContainerMaxX) / 2 - startPoint.X) / width * SHAPE_GUIDE_ADJUSTMENT);
                                            if (widthIsGreater)
                                            {
                                                a2 = SHAPE_GUIDE_ADJUSTMENT - a2;
                                            }
                                        }
                                        else
                                        {
                                            a2 = (Math.Abs((beginContainerMinX + endContainerMaxX) / 2 - startPoint.X) / width * SHAPE_GUIDE_ADJUSTMENT);
                                            if (!widthIsGreater)
                                            {
                                                a2 = SHAPE_GUIDE_ADJUSTMENT - a2;
                                            }
                                        }
                                        break;
                                    }
                                    // Overlapping containers place a2 beyond the leftmost edge
                                    // when the begin container lies wholly above the end
                                    // container, and beyond the rightmost edge otherwise.
                                    if (beginContainerMaxY < endContainerMinY)
                                    {
                                        double distance = Math.Min(startPoint.X, endPoint.X);
                                        a2 = curStartY < distance ? (Math.Abs(curStartY - distance) + ConnectorMargin) / width * (!widthIsGreater ? -100000 : 100000) + (!widthIsGreater ? 0 : 100000) : widthIsGreater ? coefX2 : coefX1;
                                        break;
                                    }
                                    double distance1 = Math.Max(startPoint.X, endPoint.X);
                                    a2 = curStartX > distance1 ? (Math.Abs(curStartX - distance1) + ConnectorMargin) / width * (widthIsGreater ? -100000 : 100000) + (widthIsGreater ? 0 : 100000) : !widthIsGreater ? coefX2 : coefX1;
                                    break;
                            }
                            break;
                    }
                    // A curved connector stays curved. When the current type is CurvedConnector2
                    // or later, the chosen bent type is moved four enum members on.
                    var realType = this.AutoShapeType >= AutoShapeType.CurvedConnector2 ? connectorType + 4 : connectorType;
                    // The false notification is sent before the type change. When updateBoundary
                    // is set, the matching true notification is sent at the end of
                    // UpdateBoundaries.
                    this.NotifyUI(false, true, true);
                    ChangeAutoShapeType(realType, false);
                    // The switch tests connectorType, not realType, so curved connectors receive
                    // the same guides. BentConnector5 takes three, BentConnector4 two,
                    // BentConnector3 one, and BentConnector2 none.
                    switch (connectorType)
                    {
                        case AutoShapeType.BentConnector5:
                            SetAdjustmentValue(0, a1, updateParentBoundary);
                            SetAdjustmentValue(1, a2, updateParentBoundary);
                            SetAdjustmentValue(2, a3, updateParentBoundary);
                            break;

                        case AutoShapeType.BentConnector4:
                            SetAdjustmentValue(0, a1, updateParentBoundary);
                            SetAdjustmentValue(1, a2, updateParentBoundary);
                            break;

                        case AutoShapeType.BentConnector3:
                            SetAdjustmentValue(0, a1, updateParentBoundary);
                            break;
                    }
                    // Widening happens after the guides are written, so the guides keep the
                    // clamped span of 1 while the points grow by one unit on each clamped axis.
                    if (adjustSecond)
                    {
                        SetBoundsAdjustAtLeastOnePixel(adjustWidth, adjustHeight, ref startPoint, ref endPoint);
                    }
                    // Rotation and flips are written only when boundaries are updated too. With
                    // updateBoundary false, only the type and guides change.
                    if (updateBoundary)
                    {
                        this.SetRotation(angle);
                        SetFlip(fv, fh);
                    }
                }
            }
            else
            {
                // Straight connectors never rotate; their direction is carried by flips alone.
                // Example: start (200,50) and end (100,150) give fh true and fv false.
                this.SetRotation(0);
                if (startPoint.X > endPoint.X)
                {
                    fh = true;
                    fv = startPoint.Y > endPoint.Y;
                }
                else
                {
                    fv = startPoint.Y > endPoint.Y;
                }
                if (updateBoundary)
                {
                    SetFlip(fv, fh);
                }
            }
            // The rounded and possibly widened points become the connector's anchors here.
            if (updateBoundary)
            {
                this.UpdateBoundaries(ref startPoint, ref endPoint, updateParentBoundary, applyDisplayFormulas, ngSheetDrawing);
            }
        }

        /// <summary>
        /// Turns an absolute angle into one relative to a parent shape by subtracting the parent's
        /// rotation. A parent flipped on exactly one axis reverses the sense of rotation, so a
        /// non-zero result is normalized to a positive degree and negated. Without a parent shape
        /// the angle is stored unchanged. Example: angle 90 inside a parent rotated 30 and not
        /// flipped stores 60.
        /// </summary>
        void SetRotation(double angle)
        {
            double deepRotation = angle;
            var parentShape = this._parent as Shape;
            if (parentShape != null)
            {
                var parentRotation = parentShape.Rotation;
                deepRotation = angle - parentRotation;
                if (parentShape.HorizontalFlip ^ parentShape.VerticalFlip && deepRotation != 0)
                {
                    deepRotation = -GeometryHelper.ToPositiveDegree(deepRotation);
                }
            }
            this.ShapeProperties._transform2D.Rotation = deepRotation;
        }

        /// <summary>
        /// The wanted flip is XOR-ed with the parent's flip. Example: wanting fh true inside a
        /// horizontally flipped parent stores false. Without a parent, the flags are stored as
        /// given.
        /// </summary>
        void SetFlip(bool fv, bool fh)
        {
            var parent = this.WorksheetDrawing?.GetParentShape(this);
            this.ShapeProperties._transform2D._flipV = parent == null ? fv : fv ^ parent.VerticalFlip;
            this.ShapeProperties._transform2D._flipH = parent == null ? fh : fh ^ parent.HorizontalFlip;
        }

        /// <summary>
        /// Only axes whose span was clamped are touched. On each one the larger coordinate grows by
        /// one unit, or the end point on a tie, so the stored span is one unit. Example: start X 50
        /// and end X 50 give end X 51.
        /// </summary>
        void SetBoundsAdjustAtLeastOnePixel(bool adjustWidth, bool adjustHeight, ref GcPoint startPoint, ref GcPoint endPoint)
        {
            //For build the connection on excel like
            if (adjustWidth)
            {
                if (startPoint.X <= endPoint.X)
                {
                    endPoint.X += 1;
                }
                else
                {
                    startPoint.X += 1;
                }
            }
            if (adjustHeight)
            {
                if (startPoint.Y <= endPoint.Y)
                {
                    endPoint.Y += 1;
                }
                else
                {
                    startPoint.Y += 1;
                }
            }
        }

        /// <summary>
        /// Layouts the connection shape based on the specified start point and end point.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="updateParentBoundary">For calling UpdateBoundaries()</param>
        /// <param name="applyDisplayFormulas">For calling UpdateBoundaries ()</param>
        /// <param name="contextWorksheet">For specifying an owning sheet.</param>
        public void AutoLayout(GcPoint startPoint, GcPoint endPoint, bool updateParentBoundary = true, bool applyDisplayFormulas = false, IWorksheet contextWorksheet = null)
        {
            // The caller's points matter only where an end is free. With no end attached, the
            // internal layout runs first, resetting an elbow's type and guide, and the connector
            // is then placed straight from the two points. With both ends attached the shapes
            // decide everything. With one end attached, the free end gets a 1x1 rectangle at its
            // point and the two given points are used.
            WorksheetDrawing ngSheetDrawing = this.WorksheetDrawing ?? ((Worksheet)contextWorksheet)?.Drawing;
            double angle;
            bool fv, fh;
            bool elbow = this.IsElbow;
            bool adjust = true;
            var begin = this._beginConnectionPoint._shape;
            var end = this._endConnectionPoint._shape;

            // On a chart sheet, shape rectangles come from GetShapeRectInChartSheet instead of
            // cell anchors.
            var isChartSheet = ngSheetDrawing.Worksheet.Type == _WorksheetType.Chart;

            if (begin == null && end == null)
            {
                this.AutoLayout(true, applyDisplayFormulas, true, updateParentBoundary, ngSheetDrawing);
                adjust = false;
            }
            else if (begin != null && end != null)
            {
                this.AutoLayout(true, applyDisplayFormulas, true, updateParentBoundary, ngSheetDrawing);
            }
            else if (begin != null)
            {
                var beginBounds = isChartSheet ? ngSheetDrawing.GetShapeRectInChartSheet(begin) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, begin, applyDisplayFormulas, true, 1d);
                // Only the end is free here, so the 1x1 rectangle sits at endPoint, and the
                // connector is laid out with updateAdjustments true.
                this.AutoLayout(beginBounds, new GcRectangle(endPoint, new GcSize(1, 1)), startPoint, endPoint, true, updateParentBoundary, applyDisplayFormulas, contextWorksheet: contextWorksheet);
            }
            else
            {
                var endBounds = isChartSheet ? ngSheetDrawing.GetShapeRectInChartSheet(end) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, end, applyDisplayFormulas, true, 1d);
                this.AutoLayout(new GcRectangle(startPoint, new GcSize(1, 1)), endBounds, startPoint, endPoint, true, updateParentBoundary, applyDisplayFormulas, contextWorksheet: contextWorksheet);
            }

            // Sort data.
            GeometryHelper.MinMax(new[] { startPoint, endPoint }, out double minX, out double maxX, out double minY, out double maxY);
            // bounds is used only by the free-connector placement below. When adjust stays true,
            // nothing after this point takes effect.
            GcRectangle bounds = new GcRectangle(minX, minY, maxX, maxY);

            // Process layout data in a cell mode.
            if (!adjust)
            {
                // For a free straight connector, rotation is 0 and the flips follow the quadrant:
                // a start right of the end sets fh, and a start below the end sets fv.
                if (!elbow)
                {
                    angle = 0;
                    if (startPoint.X > endPoint.X)
                    {
                        if (startPoint.Y > endPoint.Y)
                        {
                            fh = true; fv = true;
                        }
                        else
                        {
                            fh = true; fv = false;
                        }
                    }
                    else
                    {
                        if (startPoint.Y > endPoint.Y)
                        {
                            fh = false; fv = true;
                        }
                        else
                        {
                            fh = false; fv = false;
                        }
                    }
                }
                else
                {
                    // A free elbow connector turns by 270 or 90 degrees when taller than wide, and
                    // by 180 or 0 otherwise, with flips chosen by quadrant. Example: start (0,0)
                    // and end (50,200) give angle 270 with a horizontal flip.
                    if (bounds.Width < bounds.Height)
                    {
                        if (startPoint.X < endPoint.X && startPoint.Y < endPoint.Y)
                        {
                            angle = 270; fv = false; fh = true;
                        }
                        else if (startPoint.X >= endPoint.X && startPoint.Y >= endPoint.Y)
                        {
                            angle = 270; fv = true; fh = false;
                        }
                        else if (startPoint.X >= endPoint.X && startPoint.Y < endPoint.Y)
                        {
                            angle = 90; fv = false; fh = false;
                        }
                        else
                        {
                            angle = 90; fv = true; fh = true;
                        }
                    }
                    else
                    {
                        if (startPoint.X >= endPoint.X && startPoint.Y >= endPoint.Y)
                        {
                            angle = 180; fv = false; fh = false;
                        }
                        else if (startPoint.X >= endPoint.X && startPoint.Y < endPoint.Y)
                        {
                            angle = 180; fv = true; fh = false;
                        }
                        else if (startPoint.X < endPoint.X && startPoint.Y < endPoint.Y)
                        {
                            angle = 0; fv = false; fh = false;
                        }
                        else
                        {
                            angle = 0; fv = true; fh = false;
                        }
                    }
                }

                this.SetFlip(fv, fh);
                this.SetRotation(angle);
                // A top-level connector is placed through anchors: cell anchors on a worksheet, or
                // the chart's anchors on a chart sheet. A child is resized inside its group or
                // chart.
                if (this._parent == null)
                {
                    //adjust boundary size to fit cell size.
                    if (applyDisplayFormulas)
                    {
                        // With display formulas, the bounds are scaled by factors 0.5 and 1 before
                        // the anchors are computed.
                        bounds.Scale(0.5, 1);
                    }
                    if (ngSheetDrawing.Worksheet.Type == _WorksheetType.Chart)
                    {
                        // On a chart sheet, the drawing's first shape is cast to a GraphicFrame,
                        // and its graphic object must be the ChartObject that holds the anchors.
                        ChartObject container = (ChartObject)((GraphicFrame)ngSheetDrawing._shapes._innerArray[0]).GraphicObject;
                        container.UpdateDrawingObjectAnchorPoints(this, ref bounds, false, true);
                    }
                    else
                    {
                        // After the anchors change, the connector's layout is invalidated so it is
                        // rebuilt from the new anchors.
                        ngSheetDrawing.UpdateDrawingObjectAnchorPoints(this, ref bounds);
                        ngSheetDrawing.InvalidateLayout(this, true, false, true);
                    }
                }
                else
                {
                    // For elbows, the bounds are turned back into unrotated boundaries using the
                    // connector's current rotation before resizing.
                    if (elbow)
                    {
                        var xfrm = this.ShapeProperties._transform2D;
                        ngSheetDrawing.UpdateOriginalBoundary(ref bounds, xfrm.RotationInRadians, adjust);
                    }

                    if (ngSheetDrawing.Worksheet.Type == _WorksheetType.Chart)
                    {
                        if (this._parent is GroupShape)
                        {
                            ngSheetDrawing.ResizeChild(this, bounds, updateParentBoundary, applyDisplayFormulas);
                        }
                        else
                        {
                            // A connector whose parent is a chart has its rectangle corrected
                            // before the chart's anchors are updated, the same order
                            // UpdateBoundaries uses.
                            ChartObject container = (ChartObject)this._parent;
                            ngSheetDrawing.CorrectDrawingObjectRectangle(this, ref bounds);
                            container.UpdateDrawingObjectAnchorPoints(this, ref bounds, false, true);
                        }
                    }
                    else
                    {
                        ngSheetDrawing.ResizeChild(this, bounds, updateParentBoundary, applyDisplayFormulas);
                    }
                    if (updateParentBoundary)
                    {
                        ngSheetDrawing.InvalidateLayout(this.Root, true, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the two points as the connector's boundaries. The points are reduced to a min/max
        /// box first, because direction is already carried by flips and rotation. The root layout
        /// is invalidated when the parent should update or the connector is top-level. The UI
        /// always receives the closing true notification.
        /// </summary>
        internal void UpdateBoundaries(ref GcPoint startPoint, ref GcPoint endPoint, bool updateParentBoundary = true, bool applyDisplayFormulas = false, WorksheetDrawing contextWSDrawing = null)
        {
            double minX = Math.Min(startPoint.X, endPoint.X);
            double maxX = Math.Max(startPoint.X, endPoint.X);
            double minY = Math.Min(startPoint.Y, endPoint.Y);
            double maxY = Math.Max(startPoint.Y, endPoint.Y);
            WorksheetDrawing ngSheetDrawing = this.WorksheetDrawing ?? contextWSDrawing;

            if (updateParentBoundary || this._parent == null)
            {
                ngSheetDrawing.InvalidateLayout(this.Root, true, false, true);
            }

            if (this._parent == null)
            {
                if (ngSheetDrawing.Worksheet.Type == _WorksheetType.Chart)
                {
                    // Top-level connectors on a chart sheet take their anchors from the chart
                    // object, as in the free-connector placement.
                    GcRectangle bounds = new GcRectangle(minX, minY, maxX, maxY);
                    ChartObject container = (ChartObject)((GraphicFrame)ngSheetDrawing._shapes._innerArray[0]).GraphicObject;
                    container.UpdateDrawingObjectAnchorPoints(this, ref bounds, false, true);
                }
                else
                {
                    // Starting from default anchors, MoveBy converts the sheet-space corners into
                    // cell anchors. The rectangle read back from them is then unrotated with the
                    // connector's rotation and written as the drawing object's anchors.
                    AnchorPoint startAnchor = default(AnchorPoint);
                    ngSheetDrawing.MoveBy(ref startAnchor, minX, minY, 1, applyDisplayFormulas);
                    AnchorPoint endAnchor = default(AnchorPoint);
                    ngSheetDrawing.MoveBy(ref endAnchor, maxX, maxY, 1, applyDisplayFormulas);
                    ngSheetDrawing.UpdateAnchorPoints(this, ref startAnchor, ref endAnchor);

                    GcRectangle bounds = ngSheetDrawing.GetRectangle(null, this, false);
                    ngSheetDrawing.UpdateOriginalBoundary(ref bounds, this.ShapeProperties._transform2D.RotationInRadians, true);
                    ngSheetDrawing.UpdateDrawingObjectAnchorPoints(this, ref bounds);
                }
            }
            else
            {
                GcRectangle bounds = new GcRectangle(minX, minY, maxX, maxY);
                // Rotation is held in degrees, but UpdateOriginalBoundary takes radians, like the
                // RotationInRadians value passed elsewhere; 90 becomes about 1.5708.
                double angle = this.Rotation * Math.PI / 180;
                ngSheetDrawing.UpdateOriginalBoundary(ref bounds, angle, true);

                if (ngSheetDrawing.Worksheet.Type == _WorksheetType.Chart)
                {
                    if (this._parent is GroupShape)
                    {
                        ngSheetDrawing.ResizeChild(this, bounds, updateParentBoundary, applyDisplayFormulas);
                    }
                    else
                    {
                        ChartObject container = (ChartObject)this._parent;
                        ngSheetDrawing.CorrectDrawingObjectRectangle(this, ref bounds);
                        container.UpdateDrawingObjectAnchorPoints(this, ref bounds, false, true);
                    }
                }
                else
                {
                    ngSheetDrawing.ResizeChild(this, bounds, updateParentBoundary, applyDisplayFormulas);
                }

                // A group parent recomputes its own anchor point from its children once this child
                // has been resized.
                if (updateParentBoundary)
                {
                    var group = this._parent as GroupShape;
                    if (group != null)
                    {
                        group.RecalculateAnchorPoint(false, applyDisplayFormulas, true);
                    }
                }
            }
            // Closes the notification opened before the type change in the point overload.
            NotifyUI(true, true, true);
        }

        /// <summary>
        /// Produces a blank connector through the parameterless constructor, so both indices start
        /// at -1.
        /// </summary>
        private protected override DrawingObject CreateInstance()
        {
            return new ConnectionShape();
        }

        /// <summary>
        /// The connection records are copied by value, so the copy refers to the same Shape
        /// objects, ids and site indices as this connector. No Attach call is made here.
        /// </summary>
        internal override void CopyTo(Shape other, bool direct)
        {
            base.CopyTo(other, false);
            var connectionShape = other as ConnectionShape;
            if (connectionShape != null)
            {
                connectionShape._beginConnectionPoint = this._beginConnectionPoint;
                connectionShape._endConnectionPoint = this._endConnectionPoint;
            }
        }

        /// <summary>
        /// Rearranges the location and size of this connector.
        /// </summary>
        /// <param name="applyDisplayFormulas">If true, rearranges with the display text contents, If false, rearranges with the formulas.</param>
        /// <param name="updateBoundary">A value indicating whether update boundaries of this connector.</param>
        public void AutoLayout(bool applyDisplayFormulas = false, bool updateBoundary = true)
        { this.AutoLayout(true, applyDisplayFormulas, updateBoundary); }

        /// <summary>
        /// Rearranges the location and size of this connector.
        /// </summary>
        /// <param name="updateAdjustments">If true, this method updates guides.</param>
        /// <param name="applyDisplayFormulas">If true, this method uses the display text with formulas.</param>
        /// <param name="updateBoundary">A value indicating whether update boundaries of this connector.</param>
        /// <param name="updateParentBoundary">A value indicating whether update boundaries of parent shape of this connector.</param>
        /// <param name="contextWSDrawing">The worksheet which contains this object.</param>
        internal void AutoLayout(bool updateAdjustments, bool applyDisplayFormulas, bool updateBoundary = true, bool updateParentBoundary = true, WorksheetDrawing contextWSDrawing = null)
        {
            // Layout entry point that gathers bounds. With no end attached, an elbow is reset to a
            // default shape and the method stops. Two attached ends use both shapes' rectangles.
            // One attached end pairs that shape's rectangle with a 1x1 rectangle at the free end's
            // current point, which comes from the connector's own anchors.
            WorksheetDrawing ngSheetDrawing = this.WorksheetDrawing ?? contextWSDrawing;
            var beginShape = this._beginConnectionPoint._shape;
            var endShape = this._endConnectionPoint._shape;
            GcRectangle firstBounds, secondBounds;

            var isChart = ngSheetDrawing.Worksheet.Type == _WorksheetType.Chart;

            // none shape is connected.
            if (beginShape == null)
            {
                if (endShape == null)
                {
                    if (IsElbow)
                    {
                        // Bent forms fall back to BentConnector3 and curved forms to
                        // CurvedConnector3, and the first guide is reset to
                        // BLOCK_ARC_SIZE_ADJUSTMENT. Straight connectors are left unchanged.
                        if (AutoShapeType <= AutoShapeType.BentConnector5)
                        {
                            this.ChangeAutoShapeType(AutoShapeType.BentConnector3, false);
                        }
                        else if (AutoShapeType >= AutoShapeType.CurvedConnector2)
                        {
                            this.ChangeAutoShapeType(AutoShapeType.CurvedConnector3, false);
                        }
                        this.SetAdjustmentValue(0, BLOCK_ARC_SIZE_ADJUSTMENT, updateParentBoundary);
                    }
                    return;
                }
            }
            else if (endShape != null) // two shapes are connected.
            {
                firstBounds = isChart ? ngSheetDrawing.GetShapeRectInChartSheet(beginShape) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, beginShape, applyDisplayFormulas, true);
                secondBounds = isChart ? ngSheetDrawing.GetShapeRectInChartSheet(endShape) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, endShape, applyDisplayFormulas, true);

                // The sheet is passed as context so the bounds overload can still find the drawing
                // when this connector's own WorksheetDrawing is null.
                this.AutoLayout(firstBounds, secondBounds, updateAdjustments, updateParentBoundary, applyDisplayFormulas, updateBoundary, ngSheetDrawing.Worksheet);
                return;
            }

            // Exactly one end is attached here. The connector's current rectangle yields both
            // current endpoints, and only the free one is used below.
            var connectorBounds = isChart ? ngSheetDrawing.GetShapeRectInChartSheet(this) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, this, applyDisplayFormulas, true);
            ngSheetDrawing.GetConnectionLocation(this, connectorBounds, out GcPoint startPoint, out GcPoint endPoint);

            if (beginShape != null)
            {
                firstBounds = isChart ? ngSheetDrawing.GetShapeRectInChartSheet(beginShape) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, beginShape, applyDisplayFormulas, true);
            }
            else
            {
                firstBounds = new GcRectangle(startPoint, new GcSize(1, 1));
            }

            if (endShape != null)
            {
                secondBounds = isChart ? ngSheetDrawing.GetShapeRectInChartSheet(endShape) : ngSheetDrawing.GetRectangleFromAnchorPoints(null, endShape, applyDisplayFormulas, true);
            }
            else
            {
                secondBounds = new GcRectangle(endPoint, new GcSize(1, 1));
            }

            this.AutoLayout(firstBounds, secondBounds, updateAdjustments, updateParentBoundary, applyDisplayFormulas, updateBoundary, ngSheetDrawing.Worksheet);
        }

        /// <summary>
        /// Connects the begin shape of this connector to the specified the first connection site of the specified shape.
        /// </summary>
        /// <param name="connectedShape">The shape to be connected.</param>
        /// <param name="connectionSite">The connection index.</param>
        /// <param name="layout"> If true, autolayout automatically.</param>
        public void BeginConnect(Shape connectedShape, int connectionSite, bool layout = true)
        {
            this.BeginConnect(connectedShape, connectionSite, layout, true);
        }

        /// <summary>
        /// Connects the begin shape of this connector to the specified the first connection site of the specified shape.
        /// </summary>
        /// <param name="connectedShape">The shape to be connected.</param>
        /// <param name="connectionSite">The connection index.</param>
        /// <param name="layout"> If true, autolayout automatically.</param>
        /// <param name="updateParentBoundary"> If true, updating the parent shape's layout.</param>
        public void BeginConnect(Shape connectedShape, int connectionSite, bool layout, bool updateParentBoundary)
        {
            // Site indices outside 0 to the site count minus one are ignored silently, leaving any
            // existing connection in place. An existing begin connection is dropped first, then
            // Attach is called with true for the begin end. The layout takes the connected shape's
            // drawing as context, so a connector without its own drawing can still be laid out.
            if (connectionSite >= 0 && connectionSite < connectedShape.ShapeProperties._connectionSites._size)
            {
                if (this._beginConnectionPoint._shape != null) this.BeginDisconnect();
                connectedShape.Attach(this, true, connectionSite);

                if (layout)
                {
                    this.AutoLayout(true, false, true, updateParentBoundary, connectedShape.WorksheetDrawing);
                }
            }
        }

        /// <summary>
        /// Disconnects begin shape from this connector.
        /// </summary>
        public void BeginDisconnect()
        {
            // An attached begin is released through the connected shape's Detach, with true for
            // the begin end. Without a shape reference, DisconnectData clears the stored id and
            // index, such as values read from XML and never resolved.
            if (this._beginConnectionPoint._shape != null)
            {
                this._beginConnectionPoint._shape.Detach(this, true);
            }
            else
            {
                DisconnectData(true);
            }
        }

        /// <summary>
        /// Connects the end shape of this connector to the specified the first connection site of the specified shape.
        /// </summary>
        /// <param name="connectedShape">The shape to be connected.</param>
        /// <param name="connectionSite">The connection index.</param>
        /// <param name="layout"> If true, autolayout automatically.</param>
        public void EndConnect(Shape connectedShape, int connectionSite, bool layout = true)
        {
            this.EndConnect(connectedShape, connectionSite, layout, true);
        }

        /// <summary>
        /// Connects the end shape of this connector to the specified the first connection site of the specified shape.
        /// </summary>
        /// <param name="connectedShape">The shape to be connected.</param>
        /// <param name="connectionSite">The connection index.</param>
        /// <param name="layout"> If true, autolayout automatically.</param>
        /// <param name="updateParentBoundary"> If true, updating the parent shape's layout.</param>
        public void EndConnect(Shape connectedShape, int connectionSite, bool layout, bool updateParentBoundary)
        {
            // Same rules as the begin overload, with false passed to Attach for the end.
            if (connectionSite >= 0 && connectionSite < connectedShape.ShapeProperties._connectionSites._size)
            {
                if (this._endConnectionPoint._shape != null) this.EndDisconnect();
                connectedShape.Attach(this, false, connectionSite);

                if (layout)
                {
                    this.AutoLayout(true, false, true, updateParentBoundary, connectedShape.WorksheetDrawing);
                }
            }
        }

        /// <summary>
        /// Disconnects end shape from this connector.
        /// </summary>
        public void EndDisconnect()
        {
            // Same as BeginDisconnect for the end: Detach with false, or DisconnectData(false)
            // when no shape is referenced.
            if (this._endConnectionPoint._shape != null)
            {
                this._endConnectionPoint._shape.Detach(this, false);
            }
            else
            {
                DisconnectData(false);
            }
        }

        /// <summary>
        /// Resets one end to the disconnected state. The record is replaced by its default and the
        /// index set to -1; the explicit null and 0 match what the default already holds.
        /// </summary>
        internal void DisconnectData(bool start)
        {
            if (start)
            {
                this._beginConnectionPoint = default(ConnectionPoint);
                this._beginConnectionPoint._index = -1;
                this._beginConnectionPoint._shape = null;
                this._beginConnectionPoint._id = 0;
            }
            else
            {
                this._endConnectionPoint = default(ConnectionPoint);
                this._endConnectionPoint._index = -1;
                this._endConnectionPoint._shape = null;
                this._endConnectionPoint._id = 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the start of the connector is connected to a shape.
        /// </summary>
        /// <value>True, if the start of the connector is connected. Otherwise, false.</value>
        public bool IsBeginConnected()
        {
            // Connection is judged from the index alone, not the shape reference. A record
            // imported with idx but not yet attached therefore already reads as connected.
            return this._beginConnectionPoint._index != -1;
        }

        /// <summary>
        /// Gets a value indicating whether the end of the connector is connected to a shape.
        /// </summary>
        /// <value>True, if the end of the connector is connected. Otherwise, false.</value>
        public bool IsEndConnected()
        {
            return this._endConnectionPoint._index != -1;
        }

        /// <summary>
        /// Gets the starting shape the connector was connected to initially.
        /// </summary>
        /// <value>The connected start shape. Otherwise, null.</value>
        public Shape BeginConnectedShape
        {
            // Returns the stored shape reference, which is null when the begin end is free.
            get { return this._beginConnectionPoint._shape; }
        }

        /// <summary>
        /// Gets the end shape this connector was connected to initially.
        /// </summary>
        /// <value>The connected end shape. Otherwise, null.</value>
        public Shape EndConnectedShape
        {
            get { return this._endConnectionPoint._shape; }
        }

        /// <summary>
        /// Gets the index of the connection site on the starting shape that the connector was connected to initially.
        /// </summary>
        /// <value>The index of the connection site on the connected start shape. Otherwise, -1.</value>
        public int BeginConnectionSite
        {
            // -1 when disconnected. After import and before AttachAndRelocateConnectors runs, it
            // holds the idx read from XML.
            get { return this._beginConnectionPoint._index; }
        }

        /// <summary>
        /// Gets the index of the connection site on the end shape that the connector was connected to initially.
        /// </summary>
        /// <value>The index of the connection site on the connected end shape. Otherwise, -1.</value>
        public int EndConnectionSite
        {
            get { return this._endConnectionPoint._index; }
        }

        /// <summary>
        /// When notifyUI is set, the UI is told first. Both attached ends are then released while
        /// the connector is still in the drawing, before the base deletion runs.
        /// </summary>
        internal override void Delete(bool notifyUI, bool fireEvent, bool ungroupAuto = true , bool removeComplete = true)
        {
            if(notifyUI) this.NotifyUI(false, true, true);
            if (this._beginConnectionPoint._shape != null) this.BeginDisconnect();
            if (this._endConnectionPoint._shape != null) this.EndDisconnect();
            base.Delete(notifyUI, fireEvent, ungroupAuto);
        }

        public sealed override bool Connector
        {
            get
            {
                // Always reports itself as a connector, whatever its AutoShapeType.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this shape is an elbow.
        /// </summary>
        /// <value>True if this connection shape is an elbow; otherwise, False.</value>
        public bool IsElbow
        {
            get
            {
                // The elbow test covers the bent and curved forms numbered 2 to 5. Any other type
                // is treated as straight, and the layout gives it flips only.
                AutoShapeType type = this.ShapeProperties._autoShapeType;
                return type == AutoShapeType.BentConnector2 || type == AutoShapeType.BentConnector3 ||
                    type == AutoShapeType.BentConnector4 || type == AutoShapeType.BentConnector5 ||
                    type == AutoShapeType.CurvedConnector2 || type == AutoShapeType.CurvedConnector3 ||
                    type == AutoShapeType.CurvedConnector4 || type == AutoShapeType.CurvedConnector5;
            }
        }

        IConnectorFormat IShapeBase.ConnectorFormat
        {
            // Each access wraps this connector in a new ConnectorFormatImpl.
            get { return new ConnectorFormatImpl(this); }
        }

        public override bool ShowRotation
        {
            get
            {
                return false;
            }
        }

        #region Undo/Redo
        /// <summary>
        /// Undo snapshot holding the type, guides and transform, plus the connected shapes by name
        /// so a restore can find them again by lookup. Anchor points are kept only for a top-level
        /// connector or one inside a chart.
        /// </summary>
        internal class ConnectionStateData
        {
            public AutoShapeType AutoShapeType;
            public double[] AdjustmentValues;
            public Transform2D Transform2D;
            public string StartShapeName;
            public string EndShapeName;
            public int StartConnectionIndex;
            public int EndConnectionIndex;
            internal AnchorPoint _startAnchorPoint;
            internal AnchorPoint _endAnchorPoint;
        }

        internal ConnectionStateData SaveUndoState()
        {
            ConnectionStateData data = new ConnectionStateData();
            data.AutoShapeType = AutoShapeType;

            // Guides are read through GetAdjustmentValue for each stored slot, so the array length
            // equals the current number of adjustment values.
            int len = this.ShapeProperties._adjustValues._size;
            var arr = new double[len];
            for (int i = 0; i < len; i++)
            {
                arr[i] = GetAdjustmentValue(i);
            }
            data.AdjustmentValues = arr;
            data.Transform2D = this.ShapeProperties._transform2D;

            // Anchor points are recorded only when there is no parent or the parent is a
            // ChartObject. A connector inside a group is repositioned from the group on restore.
            if (this._parent == null || this._parent as Charts.ChartObject != null)
            {
                data._startAnchorPoint = this._startAnchorPoint;
                data._endAnchorPoint = this._endAnchorPoint;
            }

            // A free end leaves its name null and its index 0. RestoreUndoState uses the null name
            // to detach that end.
            if (this._beginConnectionPoint._shape != null)
            {
                data.StartShapeName = this._beginConnectionPoint._shape.Name;
                data.StartConnectionIndex = this._beginConnectionPoint._index;
            }
            if (this._endConnectionPoint._shape != null)
            {
                data.EndShapeName = this._endConnectionPoint._shape.Name;
                data.EndConnectionIndex = this._endConnectionPoint._index;
            }
            return data;
        }

        internal void RestoreUndoState(ConnectionStateData data)
        {
            // Transform and placement are restored first, then the type and guides, then the
            // connections. Guides are written after ChangeAutoShapeType so they apply to the
            // restored type.
            this.ShapeProperties._transform2D = data.Transform2D;

            // A top-level connector is placed from its saved anchors. A group child is rederived
            // through the group's RecalculateAnchorPoint. A chart child gets its anchors back
            // directly.
            if (this._parent == null)
            {
                this.WorksheetDrawing.PlaceTo(this, ref data._startAnchorPoint, ref data._endAnchorPoint);
            }
            else
            {
                var group = this._parent as GroupShape;
                if (group != null)
                {
                    group.RecalculateAnchorPoint(false, false, true);
                }
                else if (this._parent as Charts.ChartObject != null)
                {
                    this._startAnchorPoint = data._startAnchorPoint;
                    this._endAnchorPoint = data._endAnchorPoint;
                }
            }
            ChangeAutoShapeType(data.AutoShapeType, true);
            for (int i = 0; i < data.AdjustmentValues.Length; i++)
            {
                SetAdjustmentValue(i, data.AdjustmentValues[i], true);
            }

            // The begin shape is looked up by name among the children of the chart shape
            // containing this connector, or in the whole drawing otherwise. Among the children,
            // the first name match wins. A different shape replaces the current connection, a name
            // that no longer resolves leaves the begin end free, and the same shape only has its
            // site index restored.
            if (data.StartShapeName != null)
            {
                Shape shape = null;
                Shape group = FindChartShape(false);
                if (group != null)
                {
                    var children = WorksheetDrawing.GetChildrenShapes((ICompositeShape)group);
                    for (int i = 0; i < children.Length; i++)
                    {
                        if (children[i]._cNvPr._name == data.StartShapeName)
                        {
                            shape = children[i];
                            break;
                        }
                    }
                }
                else
                {
                    shape = this.WorksheetDrawing.FindShape(data.StartShapeName);
                }

                if (shape != this._beginConnectionPoint._shape)
                {
                    if (this._beginConnectionPoint._shape != null)
                    {
                        BeginDisconnect();
                    }
                    if (shape != null)
                    {
                        shape.Attach(this, true, data.StartConnectionIndex);
                    }
                }
                else
                {
                    this._beginConnectionPoint._index = data.StartConnectionIndex;
                }
            }
            else
            {
                // No saved begin shape means the begin was free at save time, so any current begin
                // connection is detached.
                if (this._beginConnectionPoint._shape != null)
                {
                    this._beginConnectionPoint._shape.Detach(this, true);
                }
            }

            // The end is restored the same way, with false passed to Attach and Detach.
            if (data.EndShapeName != null)
            {
                Shape shape = null;
                Shape group = FindChartShape(false);
                if (group != null)
                {
                    var children = WorksheetDrawing.GetChildrenShapes((ICompositeShape)group);
                    for (int i = 0; i < children.Length; i++)
                    {
                        if (children[i]._cNvPr._name == data.EndShapeName)
                        {
                            shape = children[i];
                            break;
                        }
                    }
                }
                else
                {
                    shape = this.WorksheetDrawing.FindShape(data.EndShapeName);
                }

                if (shape != this._endConnectionPoint._shape)
                {
                    if (this._endConnectionPoint._shape != null)
                    {
                        EndDisconnect();
                    }
                    if (shape != null)
                    {
                        shape.Attach(this, false, data.EndConnectionIndex);
                    }
                }
                else
                {
                    this._endConnectionPoint._index = data.EndConnectionIndex;
                }
            }
            else
            {
                if (this._endConnectionPoint._shape != null)
                {
                    this._endConnectionPoint._shape.Detach(this, false);
                }
            }
            // The cached painting layout for this connector is cleared once every restored value
            // is in place.
            this.WorksheetDrawing.ClearCachePaintingLayout(this, true, false, false);
        }
        #endregion Undo/Redo

        #region Export/Import
        /// <summary>
        /// Only stCxn and endCxn are read, into the begin and end records. They set id and idx but
        /// no shape reference, which AttachAndRelocateConnectors resolves later. Other child
        /// elements are skipped.
        /// </summary>
        private protected override void ImportChildElement(XmlReader reader, ImportContext context, Workbook workbook, Worksheet worksheet)
        {
            switch (reader.LocalName)
            {
                case "stCxn":
                    _beginConnectionPoint.Import(reader); break;
                case "endCxn":
                    _endConnectionPoint.Import(reader); break;
                default:
                    OpenXmlHelper.IgnoreReadingElement(reader); break;
            }
        }

        /// <summary>
        /// Writes a cxnSp element in this order: optional macro and fPublished attributes, then
        /// nvCxnSpPr holding cNvPr and cNvCxnSpPr with locks and connections, then spPr, then the
        /// shape style.
        /// </summary>
        internal override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
        {
            writer.WriteStartElement(drawingPrefix, "cxnSp", null);
            if (!String.IsNullOrEmpty(_macro))
                writer.WriteAttributeString("macro", _macro);
            if (_published)
                writer.WriteAttributeString("fPublished", "1");
            writer.WriteStartElement(drawingPrefix, "nvCxnSpPr", null);
            _cNvPr.Export(writer, packagePart, this, ref rId, drawingPrefix);
            writer.WriteStartElement(drawingPrefix, "cNvCxnSpPr", null);
            if (this._locks != DrawingObjectLocks.None)
                ExportLocks(writer, "cxnSpLocks", this._locks);
            // Only ends with a shape reference are written, so an id read from XML and never
            // resolved is not exported.
            if (this._beginConnectionPoint._shape != null)
                this._beginConnectionPoint.Export(writer, "stCxn");
            if (this._endConnectionPoint._shape != null)
                this._endConnectionPoint.Export(writer, "endCxn");
            writer.WriteEndElement();
            writer.WriteEndElement();
            shapeProperties.Export(writer, packagePart, context, ref rId, this, isRootShape, "spPr", drawingPrefix);
            shapeProperties._shapeStyle.Export(writer, drawingPrefix);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Runs after loading to turn stored shape ids into references. An id of 0 means the end
        /// was free, and an id with no matching shape resets that end to disconnected. The layout
        /// runs only when at least one end was found. AutoLayout(false, false) resolves to the
        /// public overload without display formulas and without a boundary update, so guides are
        /// recomputed while the anchors read from the file stay.
        /// </summary>
        internal void AttachAndRelocateConnectors(bool autoLayout = true)
        {
            Shape begin = null, end = null;
            uint beginId = this._beginConnectionPoint._id;
            if (beginId > 0)
            {
                // The stored index is passed to Attach as read, before any check against the
                // shape's site count.
                begin = FindShape(beginId);
                if (begin != null)
                    begin.Attach(this, true, this._beginConnectionPoint._index);
                else
                    this._beginConnectionPoint = new ConnectionPoint { _index = -1, _shape = null, _id = 0 };
            }
            uint endId = this._endConnectionPoint._id;
            if (endId > 0)
            {
                end = FindShape(endId);
                if (end != null)
                    end.Attach(this, false, this._endConnectionPoint._index);
                else
                    this._endConnectionPoint = new ConnectionPoint { _index = -1, _shape = null, _id = 0 };
            }
            if (autoLayout)
            {
                if (begin != null || end != null)
                    AutoLayout(false, false);
            }
        }

        /// <summary>
        /// Inside a chart shape, ids are searched only among its children, and null is returned
        /// when none matches. Otherwise the drawing's own FindShape decides.
        /// </summary>
        private Shape FindShape(uint id)
        {
            Shape group = this.FindChartShape(false);
            if (group != null)
            {
                var children = WorksheetDrawing.GetChildrenShapes((ICompositeShape)group);
                for (int i = 0; i < children.Length; i++)
                {
                    if (children[i]._cNvPr._id == id)
                    {
                        return children[i];
                    }
                }
            }
            else
            {
                return this.WorksheetDrawing.FindShape(id);
            }
            return null;
        }
        #endregion Export/Import



        public override bool IsSupportedFormula() => false;

        #region ConnectionPoint structure
        /// <summary>
        /// Value type for one end's connection. Assignment copies the id and index, but the Shape
        /// reference inside still points to the same object.
        /// </summary>
        internal struct ConnectionPoint
        {
            // (ECMA / Part 2 - 895) The 32-bit shape identifier of the shape this connection references
            internal uint _id;
            // The index of the connection site to which the connection refers, on the shape this connection references.
            internal int _index;
            /// <summary>
            /// Resolved reference to the connected shape. It is null for a free end, and after
            /// import until AttachAndRelocateConnectors runs.
            /// </summary>
            internal Shape _shape;

            /// <summary>
            /// Writes an element with prefix a, holding id and idx formatted with the invariant
            /// culture so the output does not depend on the current locale. Example: id 5 and index
            /// 2 become id="5" idx="2".
            /// </summary>
            internal void Export(XmlWriter writer, string name)
            {
                writer.WriteStartElement("a", name, null);
                writer.WriteAttributeString("id", this._id.ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteAttributeString("idx", this._index.ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }

            internal void Import(XmlReader reader)
            {
                var ci = SpreadsheetHelper.InvariantCultureInfo;
                // IsEmptyElement must be read before moving onto the attributes, because on an
                // attribute node it no longer describes the element. Attributes other than id and
                // idx are ignored, and an element with no attributes leaves both fields unchanged.
                // Parse throws on a value that is not a number or is out of range.
                bool isEmpty = reader.IsEmptyElement;
                reader.MoveToFirstAttribute();
                do
                {
                    switch (reader.LocalName)
                    {
                        case "id": this._id = uint.Parse(reader.Value, ci); break;
                        case "idx": this._index = int.Parse(reader.Value, ci); break;
                    }
                }
                while (reader.MoveToNextAttribute());

                // The remaining content of a non-empty element is skipped so the reader ends past
                // it.
                if (!isEmpty)
                    OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }
        #endregion ConnectionPoint structure
    }
}
