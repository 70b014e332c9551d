/*
 * Lays out and paints a line grid made of a header band above a separator and ContentRows body
 * rows, all split into ContentColumns columns, with an optional index strip LeftWidth pixels wide
 * to its left. Seven Line objects describe the four outer borders, the separator and the inner
 * horizontal and vertical lines. Changing them, or changing Bounds, LeftWidth or the counts, marks
 * cached geometry dirty through _needsRecalc and _needsRecalcIndex. The cell and strip rectangles
 * are rebuilt lazily the next time they are read or drawn. Draw derives the same geometry as
 * S_Line segments and hands them to GridPainter, which maps each style onto a renderer line.
 * Changes to the grid and to its wired lines reach subscribers through one PropertyChanged event.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

    /// <summary>
    /// Holds the line settings and the cached geometry. Bounds starts empty and LeftWidth at 0, so
    /// callers set Bounds, and LeftWidth when a strip is wanted, before reading rectangles.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(GridConverter))]
    public class Grid : INotifyPropertyChanged, ICloneable {

        #region Internal Class 

        /// <summary>
        /// Stateless helpers that translate the grid's LineStyle values into renderer lines and
        /// into the pixel widths the layout math uses to inset cells.
        /// </summary>
        internal class GridPainter {
            /// <summary>
            /// Draws every segment in AllLines inside one BeginDraw and EndDraw pair on a single
            /// GridRender. Each style sets either the renderer's Style (None, Single, Double,
            /// Thick, Inset, Raised) or its Dash (Dotted, Dashed, DashDotDot, DashDot, Hair). A
            /// value outside these throws InvalidEnumArgumentException before EndDraw is reached.
            /// Items must be boxed S_Line values, or the foreach cast throws.
            /// </summary>
            public static void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, ArrayList AllLines) {
                GridRender gridRender = new GridRender();
                gridRender.BeginDraw(g32);
                foreach (S_Line itm in AllLines) {
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line line = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.Line(itm.EndPoint, itm.StartPoint, itm.LineColor);
                    switch (itm.LineStyle) {
						case LineStyle.None:
                            line.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
							break;
						case LineStyle.Dotted:
							line.Dash = LineDash.Dotted;
							break;
						case LineStyle.Dashed:
							line.Dash = LineDash.Dashed;
							break;
						case LineStyle.DashDotDot:
							line.Dash = LineDash.DashDotDot;
							break;
						case LineStyle.DashDot:
							line.Dash = LineDash.DashDot;
							break;
						case LineStyle.Hair:
							line.Dash = LineDash.Hair;
							break;
						case LineStyle.Single:
							line.Style =GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
							break;
						case LineStyle.Double:
							line.Style =GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
							break;
						case LineStyle.Thick:
							line.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Thick;
							break;
						case LineStyle.Inset:
							line.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Inset;
							break;
						case LineStyle.Raised:
							line.Style = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Raised;
							break;
						default:
							throw new InvalidEnumArgumentException("value", (int)(itm.LineStyle), typeof(LineStyle));
					}
                    gridRender.DrawLine(line);            
                }
                gridRender.EndDraw();
            }

            /// <summary>
            /// Pixel thickness each style takes in layout: 0 for None and for undefined values, 1
            /// for single strokes and dash patterns, 2 for Thick, Inset and Raised, and 3 for
            /// Double. Callers test for more than 1 to catch the 2- and 3-pixel styles, and for
            /// more than 2 to catch Double alone.
            /// </summary>
            public static int GetLineWidth(LineStyle style) {
                switch (style) {
                    case LineStyle.None:
                        return 0;
                    case LineStyle.Single:
                    case LineStyle.Dotted:
                    case LineStyle.Dashed:
                    case LineStyle.DashDotDot:
                    case LineStyle.DashDot:
                    case LineStyle.Hair:
                        return 1;
                    case LineStyle.Thick:
                    case LineStyle.Inset:
                    case LineStyle.Raised:
                        return 2;
                    case LineStyle.Double:
                        return 3;
                    default:
                        return 0;
                }
            }
        }

       
        #endregion


        #region NOT PUBLIC MEMBERS 

        /// <summary>
        /// Width in pixels of the index strip left of the content area. At 0, IndexCalculate builds
        /// nothing.
        /// </summary>
        private int _leftWidth;
        /// <summary>
        /// Bounds shifted right by LeftWidth, stored one pixel narrower and shorter so that Right
        /// and Bottom name the last pixel inside rather than one past it.
        /// </summary>
        private Rectangle _contentBounds;
        /// <summary>
        /// Outer area of grid plus index strip. It is set to Rectangle.Empty whenever a rectangle
        /// with a non-positive width or height is assigned.
        /// </summary>
        private Rectangle _bounds;
        /// <summary>
        /// The handler list is excluded from serialization, so a deserialized grid starts with no
        /// subscribers.
        /// </summary>
        [NonSerialized()]
        private PropertyChangedEventHandler _propertyChanged;

        #endregion


        #region FIELDS

        /// <summary>
        /// Chooses which bands carry vertical lines. DayOnly leaves the header band undivided,
        /// HeaderOnly draws them only through the header band, and any other defined value draws
        /// them through both.
        /// </summary>
        private VerticalFlags _verticalFlag = VerticalFlags.Both;
        /// <summary>
        /// Defaults: no outer borders and no inner lines, only a single separator under the header,
        /// all in the system dark control color. The Reset and ShouldSerialize methods compare
        /// against these same values.
        /// </summary>
        private Line _left = new Line(LineStyle.None, SystemColors.ControlDark);
        private Line _right = new Line(LineStyle.None, SystemColors.ControlDark);
        private Line _top = new Line(LineStyle.None, SystemColors.ControlDark);
        private Line _bottom = new Line(LineStyle.None, SystemColors.ControlDark);
        private Line _separator = new Line(LineStyle.Single, SystemColors.ControlDark);
        private Line _horizontal = new Line(LineStyle.None, SystemColors.ControlDark);
        private Line _vertical = new Line(LineStyle.None, SystemColors.ControlDark);

        /// <summary>
        /// The setters keep the column count between 1 and 7 and the body-row count between 1 and
        /// 6. HeaderHeight is the pixel height of the band above the separator.
        /// </summary>
        private int _contentColumns = 7;
        private int _contentRows = 6;
        private int _headerHeight = 35;

        /// <summary>
        /// Cached cell rectangles: one inner ArrayList per row, with row 0 the header band and rows
        /// 1 to ContentRows the body, each holding Rectangle values from left to right.
        /// </summary>
        private ArrayList contentRect = new ArrayList();
        /// <summary>
        /// Cached index-strip rectangles, one beside each row of contentRect.
        /// </summary>
        private ArrayList indexRect = new ArrayList();
        /// <summary>
        /// Dirty flags read by the lazy getters. Both start true, so the first read computes.
        /// </summary>
        private bool _needsRecalc = true;
        private bool _needsRecalcIndex = true;

        /// <summary>
        /// Wires change forwarding on the seven default lines.
        /// </summary>
        public Grid() {
            WireAllLineEvent();
        }
       
        /// <summary>
        /// Subscribes so that edits inside a line reach the grid's own PropertyChanged. A null line
        /// is skipped.
        /// </summary>
        private void WireLineEvent(Line line) {
            if (null != line) {
                line.PropertyChanged+=new PropertyChangedEventHandler(Line_PropertyChanged);
            }
        }

        /// <summary>
        /// Removing a freshly created delegate works because delegates to the same method on the
        /// same target compare equal, so this detaches the handler that WireLineEvent added.
        /// </summary>
        private void UnWireLineEvent(Line line) {
            if (null != line) {
                line.PropertyChanged-=new PropertyChangedEventHandler(Line_PropertyChanged);
            }
        }

        /// <summary>
        /// Re-raises a line's change with the grid as sender but with the line's own event args.
        /// Listeners therefore see the line's property name, not which border changed.
        /// </summary>
        private void Line_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (null != _propertyChanged) {
                _propertyChanged.Invoke(this, e);
            }
        }


    
        /// <summary>
        /// Keeps the given line references as they are and wires each non-null one. ContentColumns,
        /// ContentRows, HeaderHeight, Bounds and LeftWidth keep their field defaults. Clone builds
        /// its copy through this overload.
        /// </summary>
        public Grid(Line left, Line right, Line top, Line bottom, Line separator, Line horizontal, Line vertical, VerticalFlags verticalFlag) {
            _left = left;
            _right = right;
            _top = top;
            _bottom = bottom;
            _separator = separator;
            _horizontal = horizontal;
            _vertical = vertical;
            _verticalFlag = verticalFlag;
            WireAllLineEvent();
        }

        /// <summary>
        /// Called once from each constructor. Calling it again would add a second handler to each
        /// line, and every change would then be raised twice.
        /// </summary>
        private void WireAllLineEvent() {
            WireLineEvent(_left);
            WireLineEvent(_right);
            WireLineEvent(_top);
            WireLineEvent(_bottom);
            WireLineEvent(_separator);
            WireLineEvent(_vertical);
            WireLineEvent(_horizontal);
        }

        /// <summary>
        /// Left and each line setter after it call Equals on the incoming value, so a null value
        /// throws NullReferenceException. When the line differs, the setter moves the forwarding
        /// handler from the old line to the new one, marks the cell layout dirty and raises
        /// PropertyChanged with the property's name. Index rectangles are not marked dirty here.
        /// </summary>
        [SRDescription("Grid.Left")]
        public Line Left {
            get {
                return _left;
            }
            set {
                if (!value.Equals(_left)) {
                    UnWireLineEvent(_left);
                    WireLineEvent(value);
                    _left = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Left");
                }
            }
        }

        /// <summary>
        /// The Reset and ShouldSerialize pairs follow the naming pattern that component-model
        /// designers look up by reflection. Each compares against the field's starting value, so
        /// only lines changed from their defaults are reported as worth serializing.
        /// </summary>
        internal void ResetLeft() {
            Left = new Line(LineStyle.None, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeLeft() {
            return !Left.Equals(new Line(LineStyle.None, SystemColors.ControlDark));
        }

        [SRDescription("Grid.Right")]
        public Line Right {
            get {
                return _right;
            }
            set {
                if (!value.Equals(_right)) {
                    UnWireLineEvent(_right);
                    WireLineEvent(value);
                    _right = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Right");
                }
            }
        }

        internal void ResetRight() {
            Right = new Line(LineStyle.None, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeRight() {
            return !Right.Equals(new Line(LineStyle.None, SystemColors.ControlDark));
        }

        [SRDescription("Grid.Top")]
        public Line Top {
            get {
                return _top;
            }
            set {
                if (!value.Equals(_top)) {
                    UnWireLineEvent(_top);
                    WireLineEvent(value);
                    _top = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Top");
                }
            }
        }

        internal void ResetTop() {
            Top = new Line(LineStyle.None, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeTop() {
            return !Top.Equals(new Line(LineStyle.None, SystemColors.ControlDark));
        }

        [SRDescription("Grid.Bottom")]
        public Line Bottom {
            get {
                return _bottom;
            }
            set {
                if (!value.Equals(_bottom)) {
                    UnWireLineEvent(_bottom);
                    WireLineEvent(value);
                    _bottom = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Bottom");
                }

            }
        }

        internal void ResetBottom() {
            Bottom = new Line(LineStyle.None, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeBottom() {
            return !Bottom.Equals(new Line(LineStyle.None, SystemColors.ControlDark));
        }

        [SRDescription("Grid.Horizontal")]
        public Line Horizontal {
            get {
                return _horizontal;
            }
            set {
                if (!value.Equals(_horizontal)) {
                    UnWireLineEvent(_horizontal);
                    WireLineEvent(value);
                    _horizontal = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Horizontal");
                }
            }
        }

        internal void ResetHorizontal() {
            Horizontal = new Line(LineStyle.None, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeHorizontal() {
            return !Horizontal.Equals(new Line(LineStyle.None, SystemColors.ControlDark));
        }

        [SRDescription("Grid.Vertical")]
        public Line Vertical {
            get {
                return _vertical;
            }
            set {
                if (!value.Equals(_vertical)) {
                    UnWireLineEvent(_vertical);
                    WireLineEvent(value);
                    _vertical = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Vertical");
                }
            }
        }

        internal void ResetVertical() {
            Vertical = new Line(LineStyle.None, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeVertical() {
            return !Vertical.Equals(new Line(LineStyle.None, SystemColors.ControlDark));
        }

        [SRDescription("Grid.Separator")]
        public Line Separator {
            get {
                return _separator;
            }
            set {
                if (!value.Equals(_separator)) {
                    UnWireLineEvent(_separator);
                    WireLineEvent(value);
                    _separator = value;
                    _needsRecalc = true;
                    OnPropertyChanged("Separator");
                }
            }
        }

        /// <summary>
        /// The separator's default style is Single, unlike the other lines, so its reset and its
        /// check both use that style.
        /// </summary>
        internal void ResetSeparator() {
            Separator = new Line(LineStyle.Single, SystemColors.ControlDark);
        }

        internal bool ShouldSerializeSeparator() {
            return !Separator.Equals(new Line(LineStyle.Single, SystemColors.ControlDark));
        }

        /// <summary>
        /// Undefined values throw even when equal to the current one, because the check runs before
        /// the comparison. A change marks the cells dirty, since the flag decides which cell edges
        /// make room for vertical lines.
        /// </summary>
        [SRDescription("Grid.VerticalFlags")]
        [DefaultValue(VerticalFlags.Both)]
        public VerticalFlags VerticalFlag {
            get {
                return _verticalFlag;
            }
            set {
                if (!Enum.IsDefined(typeof(VerticalFlags), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(VerticalFlags));
                if (value != _verticalFlag) {
                    _verticalFlag = value;
                    _needsRecalc = true;
                    OnPropertyChanged("VerticalFlag");
                }
            }
        }

        /// <summary>
        /// The 1 to 7 range is checked only when the value changes. Only the cell layout is marked
        /// dirty, because the index strip depends on row edges, not on columns.
        /// </summary>
        [DefaultValue(7)]
        internal int ContentColumns {
            get {
                return _contentColumns;
            }
            set {
                if (value != _contentColumns) {
                    if (value < 1 || value > 7)
                        throw new ArgumentOutOfRangeException("ContentColumns", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "ContentColumns", value.ToString(), 1, 7 }));
                    _contentColumns = value;
                    _needsRecalc = true;
                }
            }
        }

        /// <summary>
        /// A new row count between 1 and 6 moves every row edge, so both the cell cache and the
        /// index cache are marked dirty.
        /// </summary>
        [DefaultValue(6)]
        internal int ContentRows {
            get {
                return _contentRows;
            }
            set {
                if (value != _contentRows) {
                    if (value < 1 || value > 6)
                        throw new ArgumentOutOfRangeException("ContentRows", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "ContentRows", value.ToString(), 1, 6 }));
                    _contentRows = value;
                    _needsRecalc = true;
                    _needsRecalcIndex = true;
                }
            }
        }

        /// <summary>
        /// Not range-checked. A change shifts every body row, so both caches are marked dirty. Draw
        /// and ContentCalculate divide the height left below the header among the rows.
        /// </summary>
        internal int HeaderHeight {
            get {
                return _headerHeight;
            }
            set {
                if (value != _headerHeight) {
                    _headerHeight = value;
                    _needsRecalc = true;
                    _needsRecalcIndex = true;
                }
            }
        }

        /// <summary>
        /// Negative widths throw. A change recomputes ContentBounds from the current Bounds. For
        /// example, Bounds (10, 20, 200, 150) with LeftWidth 30 gives content (40, 20, 170, 150)
        /// before the ContentBounds setter trims it to (40, 20, 169, 149).
        /// </summary>
        internal int LeftWidth {
            get {
                return _leftWidth;
            }
            set {
                if (value != _leftWidth) {
                    if (value < 0)
                        throw new ArgumentOutOfRangeException("LeftWidth", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "LeftWidth", value.ToString(), 0 }));
                    _leftWidth = value;
                    ContentBounds = new Rectangle(Bounds.X + LeftWidth, Bounds.Y, Bounds.Width - LeftWidth, Bounds.Height);
                    _needsRecalcIndex = true;
                }
            }
        }

        /// <summary>
        /// Returns the live cached list, rebuilding it first when dirty. Callers hold the same
        /// ArrayList that the next recalculation clears and refills.
        /// </summary>
        internal ArrayList ContentRectangles {
            get {
                if (_needsRecalc) {
                    ContentCalculate();
                    _needsRecalc = false;
                }
                return contentRect;
            }
        }

        /// <summary>
        /// Same lazy pattern for the strip. IndexCalculate reads cell rectangles, so this can
        /// trigger a content recalculation as well.
        /// </summary>
        internal ArrayList IndexRectangles {
            get {
                if (_needsRecalcIndex) {
                    IndexCalculate();
                    _needsRecalcIndex = false;
                }
                return indexRect;
            }
        }

        /// <summary>
        /// Stores the assigned rectangle minus one pixel in width and height, then marks the cells
        /// dirty.
        /// </summary>
        private Rectangle ContentBounds {
            get {
                return _contentBounds;
            }
            set {
                if (value != _contentBounds) {
                    _contentBounds = value;
                    _contentBounds.Width--;
                    _contentBounds.Height--;
                    _needsRecalc = true;
                }
            }
        }

        /// <summary>
        /// A rectangle with zero or negative width or height empties Bounds, and ContentBounds is
        /// then set from an empty rectangle, which its trim leaves with negative size. A later Draw
        /// then returns at once. Otherwise the content area is Bounds minus LeftWidth on the left.
        /// Any change marks the strip dirty; the cells are marked dirty through ContentBounds.
        /// </summary>
        internal Rectangle Bounds {
            get {
                return _bounds;
            }
            set {
                if (value != _bounds) {
                    if (value.Height <= 0 || value.Width <= 0) {
                        _bounds = Rectangle.Empty;
                        ContentBounds = Rectangle.Empty;
                    }
                    else {
                        _bounds = value;
                        ContentBounds = new Rectangle(Bounds.X + LeftWidth, Bounds.Y, Bounds.Width - LeftWidth, Bounds.Height);
                    }
                    _needsRecalcIndex = true;
                }
            }
        }

        #endregion

      
        /// <summary>
        /// Hit-tests through PointToColumnRow. A point outside every cell gives Rectangle.Empty;
        /// otherwise the result is that cell's rectangle.
        /// </summary>
        internal Rectangle PointToRectangle(Point point) {
            Point cellPoint = PointToColumnRow(point);
            if (cellPoint.X == -1 && cellPoint.Y == -1) {
                return Rectangle.Empty;
            }
            return GetContentRectangle(cellPoint.X, cellPoint.Y);
        }

        /// <summary>
        /// Scans row 0 (the header band) through row ContentRows, and columns left to right within
        /// each row. It returns the first cell containing the point as (column, row), or (-1, -1)
        /// when none does. Each probe may trigger a content recalculation through
        /// GetContentRectangle.
        /// </summary>
        internal Point PointToColumnRow(Point point) {
            for (int r = 0; r <= ContentRows; r++) {
                for (int c = 0; c < ContentColumns; c++) {
                    if (GetContentRectangle(c, r).Contains(point)) {
                        return new Point(c, r);
                    }
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Row 0 is the header band and rows 1 to ContentRows are the body. Arguments are checked
        /// against the counts before the lazy rebuild, then the cell is read from its cached row
        /// list.
        /// </summary>
        internal Rectangle GetContentRectangle(int column, int row) {
            if (column < 0 || column > _contentColumns) {
                throw new ArgumentOutOfRangeException("column", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[] { "column", column.ToString() }));
            }
            if (row < 0 || row > _contentRows) {
                throw new ArgumentOutOfRangeException("row", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[] { "row", row.ToString() }));
            }
            if (_needsRecalc) {
                ContentCalculate();
                _needsRecalc = false;
            }
            return (Rectangle)((ArrayList)contentRect[row])[column];
        }


        /// <summary>
        /// Returns the strip rectangle beside the given row, or Rectangle.Empty when the strip
        /// cache holds no rectangles.
        /// </summary>
        internal Rectangle GetIndexRectangle(int row) {
            if (row < 0 || row > _contentRows) {
                throw new ArgumentOutOfRangeException("row", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[] { "row", row.ToString() }));
            }
            if (_needsRecalcIndex) {
                IndexCalculate();
                _needsRecalcIndex = false;
            }
            if (indexRect.Count == 0) {
                return Rectangle.Empty;
            }
            return (Rectangle)indexRect[row];
        }

        /// <summary>
        /// Height of a header band that fits baseHeight pixels of content between the top border
        /// and the separator, using each Line's LineWidth.
        /// </summary>
        internal int PreferredHeaderHeight(int baseHeight) {
            return _top.LineWidth + baseHeight + _separator.LineWidth;
        }

        /// <summary>
        /// Smallest size fitting ContentColumns header cells of headerSize and a grid of day cells
        /// of daySize. Vertical lines add LineWidth times (ContentColumns - 1) to the header row
        /// unless the flag is DayOnly, and to the day rows unless it is HeaderOnly. The wider row
        /// wins, then the side borders are added. Example: header 20x18, day 24x20, 7x6 cells,
        /// vertical and separator LineWidth 1, others 0, flag Both: width max(146, 174) = 174,
        /// height 19 + 120 = 139.
        /// </summary>
        internal Size PreferredContentSize(Size headerSize, Size daySize) {
            int VerticalWidth = _vertical.LineWidth * (ContentColumns - 1);
            // The Size serves as a pair: Width holds the vertical-line pixels for the header row
            // and Height holds those for the day rows.
            Size verticalDuetoFlag = new Size((VerticalFlag != VerticalFlags.DayOnly) ? VerticalWidth : 0, (VerticalFlag != VerticalFlags.HeaderOnly) ? VerticalWidth : 0);
            int width = Math.Max(headerSize.Width * ContentColumns + verticalDuetoFlag.Width, daySize.Width * ContentColumns + verticalDuetoFlag.Height);
            width += _left.LineWidth + _right.LineWidth;

            int height = PreferredHeaderHeight(headerSize.Height);
            height += daySize.Height * ContentRows + _horizontal.LineWidth * (ContentRows - 1) + _bottom.LineWidth;

            return new Size(width, height);
        }

        /// <summary>
        /// Adds the index strip's width to the content size. Height is unchanged because the strip
        /// sits beside the rows.
        /// </summary>
        internal Size PreferredSize(Size headerSize, Size daySize, int leftWidth) {
            Size baseSize = PreferredContentSize(headerSize, daySize);
            return new Size(baseSize.Width + leftWidth, baseSize.Height);
        }

        #region Draw

        /// <summary>
        /// Draws within ContentBounds, so the index strip to the left is not painted here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics) {
            Draw(graphics, this, ContentBounds);
        }

        /// <summary>
        /// Builds every segment as an S_Line in a fixed order (left, top, right and bottom borders,
        /// separator, horizontal lines, vertical lines) and passes them to GridPainter.Draw in one
        /// batch. Lines styled None are still added, and GridPainter gives them the renderer's None
        /// style. The splitting math repeats ContentCalculate's, so the painted lines fall in the
        /// gaps between the cached cells.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics, Grid grid, Rectangle rectangle) {
            // Nothing is drawn for a non-positive area, which covers the trimmed rectangle left
            // behind by an empty Bounds.
            if (rectangle.Width <= 0 || rectangle.Height <= 0) {
                return;
            }
            if (grid._needsRecalc) {
                grid.ContentCalculate();
                grid._needsRecalc = false;
            }
            // A left or top style at least 2 pixels wide pulls the area in by one pixel on that
            // side. Only the 3-pixel Double does so on the right or bottom. ContentCalculate
            // applies the same insets, so cells and lines stay aligned.
            if (GridPainter.GetLineWidth(grid.Left.Style) > 1) {
                rectangle.X++;
                rectangle.Width--;
            }
            if (GridPainter.GetLineWidth(grid.Top.Style) > 1) {
                rectangle.Y++;
                rectangle.Height--;
            }
            if (GridPainter.GetLineWidth(grid.Right.Style) > 2) {
                rectangle.Width--;
            }
            if (GridPainter.GetLineWidth(grid.Bottom.Style) > 2) {
                rectangle.Height--;
            }

            ArrayList AllLines = new ArrayList();
            Point point = Point.Empty;
            // S_Line is a struct, so each Add boxes a copy. Reusing struLine for the next segment
            // therefore leaves earlier entries unchanged.
            S_Line struLine = new S_Line();

            struLine.StartPoint = rectangle.Location;
            point = struLine.StartPoint;
            point.Offset(0, rectangle.Height);
            struLine.EndPoint = point;
            struLine.LineStyle = grid.Left.Style;
            struLine.LineColor = grid.Left.Color;
            AllLines.Add(struLine);

            point = struLine.StartPoint;
            point.Offset(rectangle.Width, 0);
            struLine.EndPoint = point;
            struLine.LineStyle = grid.Top.Style;
            struLine.LineColor = grid.Top.Color;
            AllLines.Add(struLine);

            // Because ContentBounds is stored one pixel narrower and shorter, rectangle.Right and
            // rectangle.Bottom are the last pixel column and row of the area. The right and bottom
            // borders are drawn on them.
            struLine.StartPoint = new Point(rectangle.Right, rectangle.Top);
            point = struLine.StartPoint;
            point.Offset(0, rectangle.Height);
            struLine.EndPoint = point;
            struLine.LineStyle = grid.Right.Style;
            struLine.LineColor = grid.Right.Color;
            AllLines.Add(struLine);

            struLine.StartPoint = new Point(rectangle.Left, rectangle.Bottom);
            point = struLine.StartPoint;
            point.Offset(rectangle.Width, 0);
            struLine.EndPoint = point;
            struLine.LineStyle = grid.Bottom.Style;
            struLine.LineColor = grid.Bottom.Color;
            AllLines.Add(struLine);

            // The separator runs across HeaderHeight pixels below the top, which is where
            // ContentCalculate ends the header band.
            struLine.StartPoint = new Point(rectangle.Left, rectangle.Top + grid.HeaderHeight);
            point = struLine.StartPoint;
            point.Offset(rectangle.Width, 0);
            struLine.EndPoint = point;
            struLine.LineStyle = grid.Separator.Style;
            struLine.LineColor = grid.Separator.Color;
            AllLines.Add(struLine);

            // The height under the header, less one pixel, is split into ContentRows equal parts,
            // and the remainder nMod gives one extra pixel to each of the first nMod rows.
            // Example: height 149, header 35, 6 rows: 113 gives 18 per row with 5 left over, so
            // the first horizontal line sits at Top + 54 and the fifth at Top + 35 + 90 + 5 = Top
            // + 130.
            int nMod = (rectangle.Height - grid.HeaderHeight - 1) % grid.ContentRows;
            int nHeight = (rectangle.Height - grid.HeaderHeight - 1) / grid.ContentRows;

            struLine.LineStyle = grid.Horizontal.Style;
            struLine.LineColor = grid.Horizontal.Color;
            // Only the ContentRows - 1 lines between body rows are added here; the separator and
            // bottom border bound the first and last rows. Offsetting by min(i, nMod) matches
            // GetRowTop for row i + 1.
            for (int i = 1; i < grid.ContentRows; i++) {
                point = new Point(rectangle.Left, rectangle.Top + grid.HeaderHeight + nHeight * i); //整除结果i横向分割线位置
                if (i <= nMod) {
                    point.Offset(0, i); //某横向分割线向下偏移i
                    struLine.StartPoint = point;
                }
                else {
                    point.Offset(0, nMod);
                    struLine.StartPoint = point;
                }
                point = struLine.StartPoint;
                point.Offset(rectangle.Width, 0);
                struLine.EndPoint = point;
                AllLines.Add(struLine);
            }
            // Columns use the same scheme across the width, with nHeight reused as the column
            // width. Example: width 171 across 7 columns: 170 gives 24 with remainder 2, so the
            // vertical lines fall at Left + 25, Left + 50, Left + 74 and so on.
            nMod = (rectangle.Width - 1) % grid.ContentColumns;
            nHeight = (rectangle.Width - 1) / grid.ContentColumns;

            struLine.LineStyle = grid.Vertical.Style;
            struLine.LineColor = grid.Vertical.Color;
            int n32Top = rectangle.Top;
            // With DayOnly the vertical lines start at the separator, leaving the header band
            // undivided. With HeaderOnly they stop at the separator instead.
            if (grid.VerticalFlag == VerticalFlags.DayOnly) {
                n32Top += grid.HeaderHeight;
            }

            for (int i = 1; i < grid.ContentColumns; i++) {
                point = new Point(rectangle.Left + nHeight * i, n32Top);
                if (i <= nMod) {
                    point.Offset(i, 0);
                    struLine.StartPoint = point;
                }
                else {
                    point.Offset(nMod, 0);
                    struLine.StartPoint = point;
                }
                if (grid.VerticalFlag == VerticalFlags.HeaderOnly) {
                    struLine.EndPoint = new Point(struLine.StartPoint.X, rectangle.Top + grid.HeaderHeight);
                }
                else {
                    struLine.EndPoint = new Point(struLine.StartPoint.X, rectangle.Top + rectangle.Height);
                }
                AllLines.Add(struLine);
            }
            GridPainter.Draw(graphics, AllLines);
        }

        #endregion

        /// <summary>
        /// Raises PropertyChanged with the grid as sender. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs e) {
            if (null != _propertyChanged) {
                _propertyChanged.Invoke(this, e);
            }
        }

        protected void OnPropertyChanged(string propName) {
            OnPropertyChanged(new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Rebuilds contentRect from ContentBounds as ContentRows + 1 rows, header band first, each
        /// split into columns through GetRowTop and GetColLeft. Each cell starts past the line on
        /// its top or left and ends before the line on its bottom or right, trimming 1 pixel for
        /// 1-pixel lines and 2 for wider ones. FromLTRB plus the Width and Height increments make
        /// Right and Bottom inclusive. Trims for vertical lines apply only in bands where the flag
        /// draws them.
        /// </summary>
        protected virtual void ContentCalculate() {
            // Guards the divisions by the row and column counts below; the setters keep both
            // counts at 1 or more.
            if (ContentRows == 0 || ContentColumns == 0) {
                return;
            }
            // Applies the same border insets as Draw, so the cells line up with the painted lines.
            Rectangle resultRect = ContentBounds;
            if (GridPainter.GetLineWidth(Left.Style) > 1) {
                resultRect.X++;
                resultRect.Width--;
            }
            if (GridPainter.GetLineWidth(Top.Style) > 1) {
                resultRect.Y++;
                resultRect.Height--;
            }
            if (GridPainter.GetLineWidth(Right.Style) > 2) {
                resultRect.Width--;
            }
            if (GridPainter.GetLineWidth(Bottom.Style) > 2) {
                resultRect.Height--;
            }
            // Example: trimmed content (40, 20, 169, 149), header 35, 6 rows, 7 columns. Rows get
            // 113 / 6 = 18 with remainder 5; columns get 168 / 7 = 24 with remainder 0. With only
            // a Single separator visible, the header cell spans 20 to 54, body row 1 spans 56 to
            // 74, column 0 spans 40 to 64, and column 1 starts at 65.
            int n32Mod = (resultRect.Height - HeaderHeight - 1) % ContentRows; //分割线上下+左右间距求余数
            int n32Height = (resultRect.Height - HeaderHeight - 1) / ContentRows; //每横向分割线间距
            int nMod = (resultRect.Width - 1) % ContentColumns;//非整除求余数
            int nWidth = (resultRect.Width - 1) / ContentColumns;
            Rectangle rect = Rectangle.Empty;
            // The list is cleared and refilled in place, so references obtained from
            // ContentRectangles see the new cells.
            contentRect.Clear();
            int n32Left;
            for (int i = 0; i <= ContentRows; i++) {
                int n32Top, n32Btm, n32Line;
                // Header band: starts at the top edge, moved past a top border (2 pixels for
                // Double, 1 for any other visible style), and ends just above the separator.
                if (i == 0) { //横第一条线
                    n32Top = GetRowTop(resultRect, i, n32Mod, n32Height);
                    n32Line = GridPainter.GetLineWidth(Top.Style); //先顶格
                    if (n32Line == 3) {
                        n32Top += 2;
                    }
                    else if (n32Line > 0) {
                        n32Top++;
                    }

                    n32Btm = GetRowTop(resultRect, i + 1, n32Mod, n32Height);
                    n32Line = GridPainter.GetLineWidth(Separator.Style);
                    if (n32Line > 1) {
                        n32Btm -= 2;
                    }
                    else if (n32Line == 1) {
                        n32Btm -= 1;
                    }
                }
                else {
                    n32Top = GetRowTop(resultRect, i, n32Mod, n32Height);
                    // Body rows always start at least one pixel below the line above them, even
                    // when that line's style is None, and two pixels below a Double line. The line
                    // above the first body row is the separator.
                    if (i == 1) {  //横分割线
                        n32Line = GridPainter.GetLineWidth(Separator.Style);
                    }
                    else {
                        n32Line = GridPainter.GetLineWidth(Horizontal.Style);
                    }
                    if (n32Line == 3) {
                        n32Top += 2;
                    }
                    else {
                        n32Top++;
                    }

                    // The last body row ends at the trimmed bottom edge, less the bottom border.
                    // Other rows end before the next horizontal line.
                    if (i == ContentRows) {
                        n32Btm = resultRect.Bottom;
                        n32Line = GridPainter.GetLineWidth(Bottom.Style);
                    }
                    else {
                        n32Btm = GetRowTop(resultRect, i + 1, n32Mod, n32Height);
                        n32Line = GridPainter.GetLineWidth(Horizontal.Style);
                    }
                    if (n32Line > 1) {
                        n32Btm -= 2;
                    }
                    else if (n32Line == 1) {
                        n32Btm -= 1;
                    }
                }
                // Column 0 starts at the left edge, moved past a left border in the same way as
                // the header's top.
                ArrayList colRectArr = new ArrayList();
                n32Left = resultRect.Left;

                n32Line = GridPainter.GetLineWidth(Left.Style);
                if (n32Line == 3) {
                    n32Left += 2;
                }
                else if (n32Line > 0) {
                    n32Left++;
                }

                // Column 0 ends before the first vertical line, but only in bands where the flag
                // draws vertical lines; elsewhere it runs up to the boundary.
                int d32Right = GetColLeft(resultRect, 1, nMod, nWidth);
                n32Line = GridPainter.GetLineWidth(Vertical.Style); //数值部分竖直线宽度
                if (((i == 0 && VerticalFlag != VerticalFlags.DayOnly) || (i > 0 && VerticalFlag != VerticalFlags.HeaderOnly))) {
                    if (n32Line > 1) {
                        d32Right -= 2;
                    }
                    else if (n32Line == 1) {
                        d32Right -= 1;
                    }
                }
                rect = Rectangle.FromLTRB(n32Left, n32Top, d32Right, n32Btm);
                rect.Width++;
                rect.Height++;
                colRectArr.Add(rect);
                {
                    // For ContentColumns of 2 or more, each row receives exactly ContentColumns
                    // rectangles: the first, the middle ones from this loop, and the last. Middle
                    // columns start one pixel past their boundary, or two past a Double vertical
                    // line.
                    for (int j = 1; j < (ContentColumns - 1); j++) {
                        n32Left = GetColLeft(resultRect, j, nMod, nWidth);
                        if (((i == 0 && VerticalFlag != VerticalFlags.DayOnly) || (i > 0 && VerticalFlag != VerticalFlags.HeaderOnly))) {
                            if (n32Line == 3) {
                                n32Left += 2;
                            }
                            else {
                                n32Left++;
                            }
                        }
                        else {
                            n32Left++;
                        }
                        d32Right = GetColLeft(resultRect, j + 1, nMod, nWidth);
                        if (((i == 0 && VerticalFlag != VerticalFlags.DayOnly) || (i > 0 && VerticalFlag != VerticalFlags.HeaderOnly))) {
                            if (n32Line > 1) {
                                d32Right -= 2;
                            }
                            else if (n32Line == 1) {
                                d32Right -= 1;
                            }
                        }
                        rect = Rectangle.FromLTRB(n32Left, n32Top, d32Right, n32Btm);
                        rect.Width++;
                        rect.Height++;
                        colRectArr.Add(rect);
                    }
                    // The last column runs to the trimmed right edge, less the right border.
                    // n32Line still holds the vertical width while its left edge is computed, and
                    // is replaced by the right border's width only afterwards.
                    n32Left = GetColLeft(resultRect, ContentColumns - 1, nMod, nWidth);
                    if (((i == 0 && VerticalFlag != VerticalFlags.DayOnly) || (i > 0 && VerticalFlag != VerticalFlags.HeaderOnly))) {
                        if (n32Line == 3) {
                            n32Left += 2;
                        }
                        else {
                            n32Left++;
                        }
                    }
                    else {
                        n32Left++;
                    }
                    d32Right = resultRect.Right;
                    n32Line = GridPainter.GetLineWidth(Right.Style);
                    if (n32Line > 1) {
                        d32Right -= 2;
                    }
                    else if (n32Line == 1) {
                        d32Right -= 1;
                    }
                    rect = Rectangle.FromLTRB(n32Left, n32Top, d32Right, n32Btm);
                    rect.Width++;
                    rect.Height++;
                    colRectArr.Add(rect);
                }
                contentRect.Add(colRectArr);
            }

        }

        /// <summary>
        /// Builds one strip rectangle per content row, ContentRows + 1 in all, at Bounds.X, with
        /// LeftWidth clipped to Bounds.Width. Each spans from the top of column 0 in its row to the
        /// top of the next row, and the last runs to the bottom of Bounds, so adjacent strip
        /// rectangles leave no gaps. Nothing is built while LeftWidth is 0 or the counts are not
        /// positive.
        /// </summary>
        protected virtual void IndexCalculate() {
            if (this.LeftWidth <= 0) {
                return;
            }
            if (ContentRows <= 0 || ContentColumns <= 0) {
                return;
            }
            Rectangle rect = Rectangle.Empty;
            indexRect.Clear();

            int n32Left = Bounds.X;
            int n32Top = 0;
            int n32Width = (this.LeftWidth >= Bounds.Width) ? Bounds.Width : this.LeftWidth;
            int n32Height = 0;

            int i = 0;
            for (i = 0; i < ContentRows; i++) {
                // GetContentRectangle may run ContentCalculate first, so the strip follows the
                // current cell layout.
                n32Top = GetContentRectangle(0, i).Y;
                n32Height = GetContentRectangle(0, i + 1).Y - n32Top;
                rect = new Rectangle(n32Left, n32Top, n32Width, n32Height);
                indexRect.Add(rect);
            }
            n32Top = GetContentRectangle(0, i).Y;
            n32Height = Bounds.Height + Bounds.Y - n32Top;
            rect = new Rectangle(n32Left, n32Top, n32Width, n32Height);
            indexRect.Add(rect);
        }

        /// <summary>
        /// Left edge of column index: index × width from the left edge, plus min(index, mod), which
        /// gives the remainder pixels to the first mod columns. Example: width 24, mod 2: indexes
        /// 1, 2 and 3 give Left + 25, Left + 50 and Left + 74.
        /// </summary>
        private int GetColLeft(Rectangle rectangle, int index, int mod, int width) {
            int lft = rectangle.Left + width * index;
            if (index < mod) {
                lft += index;
            }
            else {
                lft += mod;
            }
            return lft;
        }

        /// <summary>
        /// Top of row index: row 0 is the rectangle's top, where the header band starts. Row k of 1
        /// or more starts HeaderHeight down, plus (k - 1) × height, plus min(k - 1, mod). Example:
        /// top 20, header 35, height 18, mod 5: row 1 at 55, row 2 at 74, row 6 at 20 + 35 + 90 + 5
        /// = 150.
        /// </summary>
        private int GetRowTop(Rectangle rectangle, int index, int mod, int height) {
            if (index == 0) {
                return rectangle.Top;
            }
            int n32Top = rectangle.Top + HeaderHeight + height * (index - 1);
            if (index - 1 < mod) {
                n32Top += (index - 1);
            }
            else {
                n32Top += mod;
            }
            return n32Top;
        }

        #region Implement INotifyPropertyChanged

        /// <summary>
        /// Explicit accessors keep subscribers in the non-serialized field, so they never travel
        /// with a serialized grid.
        /// </summary>
        [SRDescription("Grid.PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                _propertyChanged += value;
            }
            remove {
                _propertyChanged -= value;
            }
        }

        #endregion
        #region Implement ICloneable

        /// <summary>
        /// Copies the seven lines through Line.Clone, plus the vertical flag, into a new grid that
        /// wires its own handlers. Counts, HeaderHeight, Bounds, LeftWidth and subscribers are not
        /// carried over; the copy starts with the constructor defaults.
        /// </summary>
        public object Clone() {
            return new Grid(Left.Clone() as Line, Right.Clone() as Line, Top.Clone()
                as Line, Bottom.Clone() as Line, Separator.Clone() as Line,
                Horizontal.Clone() as Line, Vertical.Clone() as Line, this.VerticalFlag);
        }

       
        #endregion

        #region 

        /// <summary>
        /// Plain value describing one segment for GridPainter: its endpoints, line style and color.
        /// </summary>
        internal struct S_Line {
            private Point _startPoint;
            private Point _endPoint;
            private CrossStyle _startStyle;
            private CrossStyle _endStyle;
            private LineStyle _lineStyle;
            private System.Drawing.Color _lineColor;

            public Point StartPoint {
                get {
                    return _startPoint;
                }
                set {
                    _startPoint = value;
                }
            }

            public Point EndPoint {
                get {
                    return _endPoint;
                }
                set {
                    _endPoint = value;
                }
            }

            public CrossStyle StartStyle {
                get {
                    return _startStyle;
                }
                set {
                    _startStyle = value;
                }
            }

            public CrossStyle EndStyle {
                get {
                    return _endStyle;
                }
                set {
                    _endStyle = value;
                }
            }

            public LineStyle LineStyle {
                get {
                    return _lineStyle;
                }
                set {
                    _lineStyle = value;
                }
            }

            public System.Drawing.Color LineColor {
                get {
                    return _lineColor;
                }
                set {
                    _lineColor = value;
                }
            }
        }
        #endregion
    }
}
