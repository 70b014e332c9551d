/*
 * Reads and edits callout settings of one shape or a group of shapes. It does this either by
 * moving their adjust handles or by shifting their AutoShapeType enum value. Getters look only at
 * the first shape. Setters, CustomDrop and PresetDrop walk every shape in the array with the same
 * counter-and-break loop, and each change is bracketed by NotifyUI(false, true) and NotifyUI(true,
 * true). Handle moves are given in shape coordinates and turned into adjust values by
 * SetAdjustHandle, which Angle, Gap, CustomDrop and CustomLength share. Drop, DropType and Gap are
 * measured from the first handle, Length from the first two handles, and Angle from the last two.
 */
using System;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    internal sealed class CalloutFormatImpl : ICalloutFormat
    {
        /// <summary>
        /// Fraction of the shape height used by PresetDrop for the Custom drop: with a height of
        /// 200 the first handle goes to Y 18.
        /// </summary>
        internal const double CALLOUT_DROP_CUSTOM = 0.09;
        /// <summary>
        /// Fraction used for the Center drop. DropType compares the handle's Y over the cached
        /// height against it exactly, so only a Y of precisely half the height reads as Center.
        /// </summary>
        internal const double CALLOUT_DROP_CENTER = 0.5;

        /// <summary>
        /// _shape is the shape every getter reads. _shapes, when set, is the full list the setters
        /// walk, and _shape is its first element.
        /// </summary>
        private Shape _shape;
        private Shape[] _shapes;

        #region ctor
        internal CalloutFormatImpl(Shape shape)
        {
            _shape = shape;
        }
        /// <summary>
        /// The array must have at least one element. Its first shape becomes _shape and is visited
        /// first by the setter loops, which then continue from index 1.
        /// </summary>
        internal CalloutFormatImpl(Shape[] shapes)
        {
            _shapes = shapes;
            _shape = shapes[0];
        }
        #endregion

        public bool Accent
        {
            get
            {
                // True when the type falls in the accent callout range or the accent-with-border
                // range, each checked as an inclusive enum range.
                return ((((_shape.AutoShapeType >= AutoShapeType.AccentCallout1) && (_shape.AutoShapeType <= AutoShapeType.AccentCallout3)) || ((_shape.AutoShapeType >= AutoShapeType.AccentBorderCallout1) && (_shape.AutoShapeType <= AutoShapeType.AccentBorderCallout3))));
            }
            set
            {
                // Whether to change is decided from the first shape only, and then every shape in
                // the array is shifted by the same amount, including shapes already in the
                // requested state.
                bool change = value != this.Accent;
                int i = 0;
                Shape s = _shape;
                while (true)
                {
                    if (change)
                    {
                        s.NotifyUI(false, true);
                        // Adding 3 moves to the accent variant and subtracting 3 moves back, so
                        // the accent type must sit three enum members after the plain one.
                        s.AutoShapeType = (AutoShapeType)(s.AutoShapeType + (short)(value ? 3 : -3));
                        s.NotifyUI(true, true);
                    }
                    // Loop exit shared by the setters: a single-shape instance stops after one
                    // pass; otherwise i runs from 1 to the array's last index.
                    if (_shapes == null || ++i >= _shapes.Length)
                        break;
                    s = _shapes[i];
                }
            }
        }
        public CalloutAngleType Angle
        {
            get
            {
                // Measures the angle from the second-to-last adjust handle to the last one.
                int cnt = _shape.AdjustHandles.Count;
                var p1 = _shape.AdjustHandles[cnt - 2].Location;
                var p2 = _shape.AdjustHandles[cnt - 1].Location;
                double angle = GeometryHelper.CalculateAngle(p1, p2);
                // Only the angle within its 90-degree quadrant matters: 130 leaves 40 and reads as
                // Degrees45, and 200 leaves 20 and reads as Degrees30. Remainders below 15, from
                // 75 up, or negative (from a negative angle) read as Degrees90.
                if ((angle % 90) >= 15 && (angle % 90) < 37)
                {
                    //30도
                    return CalloutAngleType.Degrees30;
                }
                else if ((angle % 90) >= 37 && (angle % 90) < 52)
                {
                    //45도
                    return CalloutAngleType.Degrees45;
                }
                else if ((angle % 90) >= 52 && (angle % 90) < 75)
                {
                    //60도
                    return CalloutAngleType.Degrees60;
                }
                else
                {
                    //90도 또는 none
                    return CalloutAngleType.Degrees90;
                }
            }
            set
            {
                int i = 0;
                Shape s = _shape;
                while (true)
                {
                    #region calculate position by preset angle
                    int cnt = s.AdjustHandles.Count;
                    var b = s.AdjustHandles[cnt - 2].Location;
                    var e = s.AdjustHandles[cnt - 1].Location;
                    double endPositionAngle = GeometryHelper.CalculateAngle(b, e);
                    switch (value)
                    {
                        case CalloutAngleType.Degrees30:
                            // Keeps the quadrant and replaces the angle inside it: for a current
                            // 130 degrees, (int)(130 / 90) * 90 is 90, so Degrees30 gives 120 and
                            // Degrees90 gives 180. Any other value keeps the current angle.
                            endPositionAngle = (int)(endPositionAngle / 90) * 90 + 30;
                            break;
                        case CalloutAngleType.Degrees45:
                            endPositionAngle = (int)(endPositionAngle / 90) * 90 + 45;
                            break;
                        case CalloutAngleType.Degrees60:
                            endPositionAngle = (int)(endPositionAngle / 90) * 90 + 60;
                            break;
                        case CalloutAngleType.Degrees90:
                            endPositionAngle = (int)(endPositionAngle / 90) * 90 + 90;
                            break;
                        default:
                            break;
                    }
                    // setting the pointer's adjust handle to the change position
                    double distance = Math.Sqrt(((b.Y - e.Y) * (b.Y - e.Y)) + ((b.X - e.X) * (b.X - e.X)));
                    // Keeps the line length: the new tip is a point at the same distance to the
                    // right of the base, rotated about the base by the new angle converted to
                    // radians.
                    var np = GeometryHelper.Rotate(b, new Point(b.X + distance, b.Y), (endPositionAngle * (3.1415926535897931 / 180)));
                    var ah = s.AdjustHandles[cnt - 1];
                    _shape.NotifyUI(false, true);
                    // The last handle is moved by the difference between the new and old tip, X
                    // through its first adjust value and Y through its second.
                    SetAdjustHandle(ref ah, true, np.X - e.X);
                    SetAdjustHandle(ref ah, false, np.Y - e.Y);
                    _shape.NotifyUI(true, true);
                    #endregion
                    if (_shapes == null || ++i >= _shapes.Length)
                        break;
                    s = _shapes[i];
                }
            }
        }
        public bool Border
        {
            get
            {
                return ((((_shape.AutoShapeType >= AutoShapeType.BorderCallout1) && (_shape.AutoShapeType <= AutoShapeType.BorderCallout3)) || ((_shape.AutoShapeType >= AutoShapeType.AccentBorderCallout1) && (_shape.AutoShapeType <= AutoShapeType.AccentBorderCallout3))));
            }
            set
            {
                if (value != this.Border)
                {
                    int i = 0;
                    Shape s = _shape;
                    while (true)
                    {
                        s.NotifyUI(false, true);
                        s.AutoShapeType = (AutoShapeType)(s.AutoShapeType + (short)(value ? 6 : -6));
                        s.NotifyUI(true, true);
                        if (_shapes == null || ++i >= _shapes.Length)
                            break;
                        s = _shapes[i];
                    }
                }
            }
        }
        /// <summary>
        /// Converts a move in shape coordinates into an adjust value, treating location as linear
        /// in value. The target coordinate, measured from where value 0 sits, is scaled by the
        /// value range over the coordinate span between Minimum and Maximum. Example: range 0 to
        /// 100000 over X 0 to 200, zero at X 0, handle at X 50, move 10 gives 60 * 100000 / 200 =
        /// 30000. first selects X and the first value; otherwise Y and the second value are used.
        /// </summary>
        private void SetAdjustHandle(ref ShapeAdjustHandle shapeAdjustHandle, bool first, double movingDistance)
        {
            var max = shapeAdjustHandle.GetLocation(shapeAdjustHandle.Maximum1, shapeAdjustHandle.Maximum2);
            var min = shapeAdjustHandle.GetLocation(shapeAdjustHandle.Minimum1, shapeAdjustHandle.Minimum2);
            var zero = shapeAdjustHandle.GetLocation(0, 0);

            if (first)
            {
                double newValue = (shapeAdjustHandle.Location.X + movingDistance - zero.X) * (shapeAdjustHandle.Maximum1 - shapeAdjustHandle.Minimum1) / (max.X - min.X);
                shapeAdjustHandle.SetFirstValue(newValue);
            }
            else
            {
                double newValue = (shapeAdjustHandle.Location.Y + movingDistance - zero.Y) * (shapeAdjustHandle.Maximum2 - shapeAdjustHandle.Minimum2) / (max.Y - min.Y);
                shapeAdjustHandle.SetSecondValue(newValue);
            }
        }

        /// <summary>
        /// The first handle's Y in shape coordinates, truncated toward zero.
        /// </summary>
        public int Drop => (int)_shape.AdjustHandles[0].Location.Y;

        public CalloutDropType DropType
        {
            get
            {
                // Compares the first handle's Y as a fraction of the cached height exactly. With
                // height 100, a Y of 0, 50 or 100 gives Top, Center or Bottom; anything else, such
                // as 49.9, gives Custom.
                double position = _shape.AdjustHandles[0].Location.Y / _shape._cachedHeight;
                if (position == 0.0)
                {
                    return CalloutDropType.Top;
                }
                else if (position == CALLOUT_DROP_CENTER)
                {
                    return CalloutDropType.Center;
                }
                else if (position == 1)
                {
                    return CalloutDropType.Bottom;
                }
                else
                {
                    return CalloutDropType.Custom;
                }
            }
        }
        /// <summary>
        /// Splits the first handle's X into a gap. An X of 0 or less keeps X and returns true. An X
        /// at or past the width gives X minus width and returns true. An X inside the width returns
        /// false with distance set to -X. With width 100: X -12 gives -12, X 130 gives 30, and X 40
        /// gives -40 and false.
        /// </summary>
        private bool GetGap(Shape shape, out double distance)
        {

            distance = shape.AdjustHandles[0].Location.X;
            if (distance > 0)
            {
                if (shape._cachedWidth > distance)
                {
                    distance = distance * -1;
                    return false;
                }
                else
                {
                    distance = distance - shape._cachedWidth;
                }
            }
            return true;
        }

        public int Gap
        {
            get
            {
                double newDistance;
                bool isMinus = GetGap(_shape, out newDistance);
                // Only a handle outside the shape's width yields a gap; a handle inside reports 0.
                if (isMinus)
                {
                    return (int)Math.Abs(Math.Round(newDistance, MidpointRounding.AwayFromZero));
                }
                return 0;
            }
            set
            {
                int i = 0;
                Shape s = _shape;
                while (true)
                {
                    int newDistance;
                    var ash = s.AdjustHandles;
                    double distance;
                    bool isMinus = GetGap(s, out distance);
                    if (isMinus)
                    {
                        // newDistance is how far the handle must move to reach the requested gap.
                        // With X -12 and value 20 it is 8, and the move of -8 puts the handle at X
                        // -20. With width 100, X 130 and value 20 it is -10, giving X 120. For X
                        // 40 it is 60, and the move of -60 gives X -20.
                        newDistance = (int)Math.Round((value - Math.Abs(distance)), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        newDistance = (int)Math.Round(-distance + value, MidpointRounding.AwayFromZero);
                    }
                    s.NotifyUI(false, true);
                    // Every handle moves by the same X amount, so the whole leader shifts sideways
                    // and keeps its shape.
                    for (int n = 0; n < ash.Count; n = n + 1)
                    {
                        var ah = ash[n];
                        SetAdjustHandle(ref ah, true, (distance <= 0 ? -newDistance : newDistance));
                    }
                    s.NotifyUI(true, true);
                    if (_shapes == null || ++i >= _shapes.Length)
                        break;
                    s = _shapes[i];
                }
            }
        }

        public int Length
        {
            get
            {
                // Straight-line distance between the first two handles, rounded half away from
                // zero: handles at (0, 0) and (30, 40) give 50.
                return (int)Math.Round(Math.Sqrt(((_shape.AdjustHandles[0].Location.Y - _shape.AdjustHandles[1].Location.Y) * (_shape.AdjustHandles[0].Location.Y - _shape.AdjustHandles[1].Location.Y)) + ((_shape.AdjustHandles[0].Location.X - _shape.AdjustHandles[1].Location.X) * (_shape.AdjustHandles[0].Location.X - _shape.AdjustHandles[1].Location.X))), MidpointRounding.AwayFromZero);
            }
        }

        public CalloutType Type
        {
            get
            {
                int type = (int)_shape.AutoShapeType;
                // Only the type's remainder modulo 3 is kept, so each group of three consecutive
                // types maps onto the same three CalloutType values counted from 105.
                return (CalloutType)(type % 3 + 105);
            }
            set
            {
                bool change = this.Type != value;
                int i = 0;
                Shape s = _shape;
                while (true)
                {
                    if (change)
                    {
                        s.NotifyUI(false, true);
                        // Replaces only the remainder modulo 3 and keeps the group: a type value
                        // of 13 (remainder 1) set to a CalloutType with remainder 2 becomes 14.
                        s.AutoShapeType = (AutoShapeType)((int)s.AutoShapeType + ((int)value % 3) - ((int)s.AutoShapeType % 3));
                        s.NotifyUI(true, true);
                    }
                    if (_shapes == null || ++i >= _shapes.Length)
                        break;
                    s = _shapes[i];
                }
            }
        }

        public void CustomDrop(int drop)
        {
            int i = 0;
            Shape s = _shape;
            while (true)
            {
                var ash = s.AdjustHandles;
                double tempLength;
                // The move that brings the first handle to Y = drop. Every handle of the shape
                // then moves by that same amount, so the others keep their offset from it: a first
                // handle at Y 30 with drop 50 moves every handle by +20.
                tempLength = (drop) - ash[0].Location.Y;

                var ash_l = s.AdjustHandles;
                double dropDistance = (tempLength);
                s.NotifyUI(false, true);
                for (int k = 0; k < ash_l.Count; k++)
                {
                    var ah = ash_l[k];
                    SetAdjustHandle(ref ah, false, dropDistance);
                }
                s.NotifyUI(true, true);
                if (_shapes == null || ++i >= _shapes.Length)
                    break;
                s = _shapes[i];
            }
        }

        public void CustomLength(int length)
        {
            // Changes only the first shape. Each pass scales the second handle's offset from the
            // first by length over the current length, then remeasures, for at most ten passes.
            // Example: handles (0, 0) and (30, 40) with length 100 give scale 2, which moves the
            // second handle by (30, 40) to (60, 80); after that the scale is 1 and later passes
            // change nothing.
            double lineLength = this.Length;
            for (int i = 0; i < 10; i++)
            {
                double scale = length / lineLength;
                if (scale != 1)
                {
                    ShapeAdjustHandle ah = _shape.AdjustHandles[1];
                    Point p0 = _shape.AdjustHandles[0].Location;
                    Point p1 = _shape.AdjustHandles[1].Location;
                    _shape.NotifyUI(false, true);
                    SetAdjustHandle(ref ah, true, (p1.X - p0.X) * (scale - 1));
                    SetAdjustHandle(ref ah, false, (p1.Y - p0.Y) * (scale - 1));
                    _shape.NotifyUI(true, true);
                    lineLength = this.Length;
                }
            }
        }

        public void PresetDrop(CalloutDropType dropType)
        {
            int i = 0;
            Shape s = _shape;
            while (true)
            {
                // The drop is applied through a single-shape instance, so each pass changes only
                // the current s, using its own height.
                switch (dropType)
                {
                    // Top, Bottom, Center and Custom put the first handle at 0, the full height,
                    // half the height and 9% of it, truncated: for a height of 200 these are 0,
                    // 200, 100 and 18.
                    case CalloutDropType.Top:
                        new CalloutFormatImpl(s).CustomDrop(0);
                        break;
                    case CalloutDropType.Bottom:
                        new CalloutFormatImpl(s).CustomDrop((int)s.Bounds.Height);
                        break;
                    case CalloutDropType.Center:
                        new CalloutFormatImpl(s).CustomDrop((int)(s.Bounds.Height * CALLOUT_DROP_CENTER));
                        break;
                    case CalloutDropType.Custom:
                        new CalloutFormatImpl(s).CustomDrop((int)(s.Bounds.Height * CALLOUT_DROP_CUSTOM));
                        break;
                    default:
                        break;
                }
                if (_shapes == null || ++i >= _shapes.Length)
                    break;
                s = _shapes[i];
            }
        }
    }
}
