/*
 * Lays out the lines, floats and positioned boxes of one container. A caller asks RequestLineBox
 * for the next line rectangle. That rectangle sits below the committed lines and is narrowed by
 * floats in this flow and in enclosing flows. The caller may then call ResizeLineBox, and
 * CommitLineBox reorders the line for bidi and stores it. EstablishFloatBox places each float at
 * the first of several candidate Y positions where it fits. mLastLineRequested and _lastLine are
 * shared between these calls, so float placement and clearance are measured against the line
 * requested last. CalcSize derives the container size from everything placed, plus the two
 * offsets.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class FlowImpl
    {
        #region Fields (9) 

        /// <summary>
        /// Committed lines, in the order CommitLineBox added them. GetNextYPos takes the bottom of
        /// the last one.
        /// </summary>
        private LineBoxCollection mLines = new LineBoxCollection();
        /// <summary>
        /// Floats placed by EstablishFloatBox. ResizeLineBox and CommitLineBox may shift them down
        /// when a line grows.
        /// </summary>
        private BoxCollection mFloats = new BoxCollection();
        /// <summary>
        /// Empty means this flow has no limit of its own, and MaxSize falls back to the parent's.
        /// </summary>
        private SizeF mMaxSize;
        /// <summary>
        /// Width is the left edge of the content; Height is the Y where the first line starts.
        /// </summary>
        private SizeF mLeftTopOffset;
        private SizeF mRightBottomOffset;
        /// <summary>
        /// Rectangle of the most recently requested line; float searches and clearance are measured
        /// against it. It is empty after ResetLines.
        /// </summary>
        private RectangleF mLastLineRequested;
        private IContainer mParent;
        private BoxCollection _positionedBoxes = new BoxCollection();
        /// <summary>
        /// The last line handed out. EstablishFloatBox may shrink it to make room for a right
        /// float.
        /// </summary>
        private LineBox _lastLine;

        #endregion Fields 

        #region Constructors (1) 

        public FlowImpl(IContainer parent, SizeF maxSize, SizeF leftTopOffset, SizeF rightBottomOffset)
        {
            mParent = parent;
            mMaxSize = maxSize;
            mLeftTopOffset = leftTopOffset;
            mRightBottomOffset = rightBottomOffset;
        }

        internal void ResetOffsets(SizeF leftTopOffset, SizeF rightBottomOffset)
        {
            mLeftTopOffset = leftTopOffset;
            mRightBottomOffset = rightBottomOffset;
        }

        #endregion Constructors 

        #region Methods

        public LineBox RequestLineBox(Box box, float indent)
        {
            ICssStyleDeclaration style = box.ComputedStyle();
            // The line height from the style is truncated to a whole number, so 14.7 becomes 14.
            // It is then raised to the box's own height if that is larger.
            float lineHeight = (int) LineBox.DetermineLineHeight(style, box.Content == null ? null : box.Content.Element, box.PseudoSelectors);
            if (box.Size.Height > lineHeight) lineHeight = box.Size.Height;
            // A Y below the committed lines and below the floats named by the box's clearance,
            // where at least MinimumWidth plus indent fits.
            float yPos = GetNextYPos(box.MinimumWidth + indent, lineHeight, box.Clearance, box);

            bool leftToRight = true;
            if (Parent != null && Parent is Box)
                leftToRight = ((Box)Parent).LeftToRight;
            if (leftToRight)
            {
                // Left to right, the indent moves the left edge. With a left side of 10, a right
                // side of 100 and an indent of 20, the line sits at X 30 and is 70 wide.
                PointF topLeft = new PointF(GetXPosAtY(yPos, yPos + lineHeight, box) + indent, yPos);
                SizeF size = new SizeF(GetRightPosAtY(yPos, yPos + lineHeight, box) - topLeft.X, lineHeight);
                // If the indent leaves no width, the line is rebuilt without it, but Indent is
                // still set to the requested value below.
                if (size.Width <= 0 && indent > 0)
                {
                    topLeft = new PointF(GetXPosAtY(yPos, yPos + lineHeight, box), yPos);
                    size = new SizeF(GetRightPosAtY(yPos, yPos + lineHeight, box) - topLeft.X, lineHeight);
                }
                mLastLineRequested = new RectangleF(topLeft, size);
                _lastLine = new LineBox(new RectangleF(topLeft, size), Parent, box);
            }
            else
            {
                PointF topLeft = new PointF(GetXPosAtY(yPos, yPos + lineHeight, box), yPos);
                // Right to left, the indent comes off the right edge instead.
                SizeF size = new SizeF(GetRightPosAtY(yPos, yPos + lineHeight, box) - indent - topLeft.X, lineHeight);
                if (size.Width <= 0 && indent > 0)
                {
                    topLeft = new PointF(GetXPosAtY(yPos, yPos + lineHeight, box), yPos);
                    size = new SizeF(GetRightPosAtY(yPos, yPos + lineHeight, box) - topLeft.X, lineHeight);
                }
                mLastLineRequested = new RectangleF(topLeft, size);
                _lastLine = new LineBox(new RectangleF(topLeft, size), Parent, box);
            }
            _lastLine.Indent = indent;
            return _lastLine;
        }

        /// <summary>
        /// Returns true when floats on the cleared side reach below the top of the last requested
        /// line. Left checks left floats, Right checks right floats, and any other value checks
        /// both. For example, a left float ending at 50 against a line at Y 30 gives true.
        /// </summary>
        public bool RequestFloatClearance(Clearance clearance)
        {
            float bottomFloatLeft = GetBottomFloatLeft();
            float bottomFloatRight = GetBottomFloatRight();
            float yPos = 0;
            if (clearance != Clearance.Left)
                yPos = bottomFloatRight;
            if (clearance != Clearance.Right)
                yPos = Math.Max(yPos, bottomFloatLeft);
            if (yPos > mLastLineRequested.Top)
                return true;
            return false;
        }

        /// <summary>
        /// Rebuilds the line from box with the old indent, pseudo selectors and boxes. It then
        /// shifts floats at or below the new line's Y plus the old height by the change in height.
        /// With an old height of 14, a new height of 20 and the line at Y 100, floats at Y 114 or
        /// lower move down by 6. A different requested width is applied last.
        /// </summary>
        public LineBox ResizeLineBox(LineBox lineBox, Box box, SizeF size)
        {
            SizeF old = lineBox.Size;
            _lastLine = RequestLineBox(box, lineBox.Indent);
            _lastLine.PseudoSelectors = lineBox.PseudoSelectors;
            foreach (Box b in lineBox.Boxes)
                _lastLine.AddBox(b, null);
            float offset = mLastLineRequested.Height - old.Height;
            float yPos = mLastLineRequested.Y + old.Height;
            foreach (Box b in mFloats)
                if (b.Location.Y >= yPos)
                    b.Location = new PointF(b.Location.X, b.Location.Y + offset);
            if (size.Width != mLastLineRequested.Width)
            {
                _lastLine.Resize(size.Width);
                mLastLineRequested.Width = size.Width;
            }
            return _lastLine;
            
        }

        public void CommitLineBox(LineBox lineBox)
        {
            // If the line's bottom differs from the requested bottom, floats placed at or below
            // the requested bottom move by the difference, so they stay beneath the line.
            if (lineBox.Location.Y + lineBox.Size.Height != mLastLineRequested.Bottom)
            {
                float delta = lineBox.Location.Y + lineBox.Size.Height - mLastLineRequested.Bottom;
                foreach (Box b in mFloats)
                    if (b.Location.Y >= mLastLineRequested.Bottom)
                        b.Location = new PointF(b.Location.X, b.Location.Y + delta);
            }

            // Bidi reordering happens once per line, before the line is stored.
            BiDiHelper.ReorderBoxes(lineBox, BiDiHelper.DetermineHighestLevel(lineBox));

            Lines.Add(lineBox);
        }

        /// <summary>
        /// Left floats try Y positions in this order: the current left-float Y, the Y below all
        /// left floats, the current right-float Y at the line top, the same at the line bottom,
        /// then the Y below all right floats. The first position where the right limit reaches the
        /// float's right side is used, and the last is taken without a check. Any other
        /// FloatLocation leaves the box at (0, 0).
        /// </summary>
        public void EstablishFloatBox(Box box)
        {
            RectangleF rect = RectangleF.Empty;
            rect.Size = box.Size;
            switch (box.FloatLocation)
            {
                case FloatLocation.Left:
                    rect.Y = GetCurrentFloatLeftYPos();
                    // rect.Bottom follows rect.Y because the size is fixed, so each candidate
                    // checks the band the float would cover.
                    rect.X = GetXPosAtY(rect.Y, rect.Bottom, box);
                    float right = GetRightPosAtY(rect.Y, rect.Bottom, box);
                    if (right < rect.Right)
                    {
                        rect.Y = GetNextFloatLeftYPos();
                        rect.X = GetXPosAtY(rect.Y, rect.Bottom, box);
                        right = GetRightPosAtY(rect.Y, rect.Bottom, box);
                        if (right < rect.Right)
                        {
                            rect.Y = GetCurrentFloatRightYPos(false);
                            rect.X = GetXPosAtY(rect.Y, rect.Bottom, box);
                            right = GetRightPosAtY(rect.Y, rect.Bottom, box);
                            if (right < rect.Right)
                            {
                                rect.Y = GetCurrentFloatRightYPos(true);
                                rect.X = GetXPosAtY(rect.Y, rect.Bottom, box);
                                right = GetRightPosAtY(rect.Y, rect.Bottom, box);
                                if (right < rect.Right)
                                {
                                    rect.Y = GetNextFloatRightYPos();
                                    rect.X = GetXPosAtY(rect.Y, rect.Bottom, box);
                                }
                            }
                        }
                    }
                    break;

                case FloatLocation.Right:
                    // Right floats start flush against the right limit, at the current right-float
                    // Y measured from the top of the last line.
                    float xPos = 0;
                    rect.Y = GetCurrentFloatRightYPos(false);
                    rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                    xPos = GetXPosAtY(rect.Y, rect.Bottom, box);
                    // If the float overlaps the last requested line and the line's measured
                    // content passes the float's left edge, lower positions are tried. Otherwise
                    // the line is shortened to end at the float: a line at X 0 that is 300 wide,
                    // with a float at X 250, becomes 250 wide. If a line exists but the float does
                    // not overlap it, the first position stays.
                    if (_lastLine != null)
                    {
                        if (!RectangleF.Intersect(mLastLineRequested, rect).IsEmpty)
                        {
                            SizeF size = _lastLine.Measure(null, MaxSize);
                            if (_lastLine.Location.X + size.Width > rect.X)
                            {
                                rect.Y = GetCurrentFloatRightYPos(true);
                                rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                                xPos = GetXPosAtY(rect.Y, rect.Bottom, box);
                                if (xPos > rect.Left)
                                {
                                    rect.Y = GetNextFloatRightYPos();
                                    rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                                    xPos = GetXPosAtY(rect.Y, rect.Bottom, box);
                                    if (xPos > rect.Left)
                                    {
                                        rect.Y = GetNextFloatLeftYPos();
                                        rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                                    }
                                }
                            }
                            else
                                _lastLine.Resize(_lastLine.Size.Width - ((_lastLine.Location.X + _lastLine.Size.Width) - rect.X));
                        }
                    }
                    else if (xPos > rect.Left)
                    {
                        // With no line requested yet, lower positions are tried while the left
                        // limit at that band lies to the right of the float's left edge.
                        rect.Y = GetNextFloatRightYPos();
                        rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                        xPos = GetXPosAtY(rect.Y, rect.Bottom, box);
                        if (xPos > rect.Left)
                        {
                            rect.Y = GetCurrentFloatLeftYPos();
                            rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                            xPos = GetXPosAtY(rect.Y, rect.Bottom, box);
                            if (xPos > rect.Left)
                            {
                                rect.Y = GetNextFloatLeftYPos();
                                rect.X = GetRightPosAtY(rect.Y, rect.Bottom, box) - rect.Width;
                            }
                        }
                    }
                    break;
            }
            box.Location = rect.Location;
            mFloats.Add(box);
        }

        public void EstablishPositionedBox(Box box)
        {
            _positionedBoxes.Add(box);
        }
        
        public BoxCollection PositionedBoxes
        {
            get
            {
                return _positionedBoxes;
            }
        }
        
        /// <summary>
        /// Returns this flow's own size when set, but returns the parent's whole size when the
        /// parent is narrower. The setter ignores values wider than the parent. Parent must be
        /// non-null.
        /// </summary>
        public SizeF MaxSize
        {
            get
            {
                if (!mMaxSize.IsEmpty)
                {
                    if(Parent.MaxSize.Width < mMaxSize.Width)
                        return Parent.MaxSize;
                    return mMaxSize;
                }
                return Parent.MaxSize;
            }
            set 
            {
                if (Parent.MaxSize.Width < value.Width) return;
                mMaxSize = value;
            }
        }

        public SizeF CalcSize(float contentWidth, float contentHeight)
        {
            float height = mLeftTopOffset.Height + mRightBottomOffset.Height, width = 0;
            foreach (LineBox lineBox in Lines)
            {
                height += lineBox.Size.Height;
                foreach (Box box in lineBox.Boxes)
                    width = Math.Max(box.Location.X + box.Size.Width, width);
            }

            foreach (Box box in Floats)
            {
                height = Math.Max(height, box.Location.Y + box.Size.Height);
                if (box.FloatLocation == FloatLocation.Right)
                    width = Math.Max(box.Location.X + box.Size.Width, width);
            }

            foreach (Box box in PositionedBoxes)
            {
                height = Math.Max(height, box.Location.Y + box.Size.Height);
                width = Math.Max(box.Location.X + box.Size.Width, width);
            }
            if (contentWidth != -1)
                width = mLeftTopOffset.Width + contentWidth;
            if (contentHeight != -1)
                height = Math.Max(height, mLeftTopOffset.Height + contentHeight + mRightBottomOffset.Height);

            width += mRightBottomOffset.Width;
            return new SizeF(width, height);
        }

        public IContainer Parent
        {
            get
            {
                return mParent;
            }
        }

        /// <summary>
        /// Starts below the last committed line, or at the top offset when there is none. Left
        /// clearance adds the left floats, Right clearance adds the right floats, and any other
        /// value except None adds both. If the free width there is less than minWidth, the method
        /// returns the earlier of the two positions (below all left floats, below all right floats)
        /// that fits. If neither fits, it returns the starting Y.
        /// </summary>
        private float GetNextYPos(float minWidth, float height, Clearance clearance, Box box)
        {
            float yPos = mLeftTopOffset.Height;
            foreach (LineBox line in Lines)
                yPos = line.Location.Y + line.Size.Height;

            switch (clearance)
            {
                case Clearance.None:
                    break;
                case Clearance.Left:
                    break;
                default:
                    yPos = Math.Max(yPos, GetNextFloatRightYPos());
                    break;
            }
            if (clearance != Clearance.Right && clearance != Clearance.None)
                yPos = Math.Max(yPos, GetNextFloatLeftYPos());

            if (GetRightPosAtY(yPos, yPos + height, box) < GetXPosAtY(yPos, yPos + height, box) + minWidth)
            {
                float yPos1 = GetNextFloatLeftYPos();
                float yPos2 = GetNextFloatRightYPos();
                if (GetRightPosAtY(yPos1, yPos1 + height, box) > GetXPosAtY(yPos1, yPos1 + height, box) + minWidth)
                {
                    if (yPos2 < yPos1 && GetRightPosAtY(yPos2, yPos2 + height, box) > GetXPosAtY(yPos2, yPos2 + height, box) + minWidth)
                        return yPos2;
                    return yPos1;
                }
                else if (GetRightPosAtY(yPos2, yPos2 + height, box) > GetXPosAtY(yPos2, yPos2 + height, box) + minWidth)
                {
                    if (yPos2 > yPos1 && GetRightPosAtY(yPos1, yPos1 + height, box) > GetXPosAtY(yPos1, yPos1 + height, box) + minWidth)
                        return yPos1;
                    return yPos2;
                }
            }

            return yPos;
        }

        /// <summary>
        /// Below the last requested line and below every left float. For example, a line ending at
        /// 40 and a left float running from 10 to 60 give 60.
        /// </summary>
        private float GetNextFloatLeftYPos()
        {
            float yPos = mLeftTopOffset.Height;
            if (mLastLineRequested.Bottom > yPos)
                yPos = mLastLineRequested.Bottom;
            foreach (Box floatBox in mFloats)
                if (floatBox.FloatLocation == FloatLocation.Left)
                {
                    yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                }
            return yPos;
        }
        
        private float GetNextFloatRightYPos()
        {
            float yPos = mLeftTopOffset.Height;
            if (mLastLineRequested.Bottom > yPos)
                yPos = mLastLineRequested.Bottom;
            foreach (Box floatBox in mFloats)
                if (floatBox.FloatLocation == FloatLocation.Right)
                {
                    yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                }
            return yPos;
        }

        /// <summary>
        /// Works like GetNextFloatLeftYPos, except that left floats starting at or below the last
        /// line's bottom count by their top rather than their bottom. A new float therefore lines
        /// up beside them instead of going beneath them.
        /// </summary>
        private float GetCurrentFloatLeftYPos()
        {
            float yPos = mLeftTopOffset.Height;
            if (mLastLineRequested.Bottom > yPos)
                yPos = mLastLineRequested.Bottom;
            foreach (Box floatBox in mFloats)
                if (floatBox.FloatLocation == FloatLocation.Left)
                {
                    if (floatBox.Location.Y < mLastLineRequested.Bottom)
                        yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                    else
                        yPos = Math.Max(yPos, floatBox.Location.Y);
                }
            return yPos;
        }

        /// <summary>
        /// The lowest point of the left floats under the same rule as GetCurrentFloatLeftYPos, but
        /// not pushed below the last requested line.
        /// </summary>
        private float GetBottomFloatLeft()
        {
            float yPos = mLeftTopOffset.Height;
            foreach (Box floatBox in mFloats)
                if (floatBox.FloatLocation == FloatLocation.Left)
                {
                    if (floatBox.Location.Y < mLastLineRequested.Bottom)
                        yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                    else
                        yPos = Math.Max(yPos, floatBox.Location.Y);
                }
            return yPos;
        }

        private float GetBottomFloatRight()
        {
            float yPos = mLeftTopOffset.Height;
            foreach (Box floatBox in mFloats)
                if (floatBox.FloatLocation == FloatLocation.Right)
                {
                    if (floatBox.Location.Y < mLastLineRequested.Bottom)
                        yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                    else
                        yPos = Math.Max(yPos, floatBox.Location.Y);
                }
            return yPos;
        }

        /// <summary>
        /// includeLines picks the reference edge of the last requested line: its bottom when true,
        /// its top when false. Right floats starting above that edge count by their bottom; the
        /// others count by their top.
        /// </summary>
        private float GetCurrentFloatRightYPos(bool includeLines)
        {
            float yPos = mLeftTopOffset.Height;
            if (includeLines)
                yPos = Math.Max(yPos, mLastLineRequested.Bottom);
            else
                yPos = Math.Max(yPos, mLastLineRequested.Y);

            foreach (Box floatBox in mFloats)
                if (floatBox.FloatLocation == FloatLocation.Right)
                {
                    if (includeLines)
                    {
                        if (floatBox.Location.Y < mLastLineRequested.Bottom)
                            yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                        else
                            yPos = Math.Max(yPos, floatBox.Location.Y);
                    }
                    else
                    {
                        if (floatBox.Location.Y < mLastLineRequested.Y)
                            yPos = Math.Max(yPos, floatBox.Location.Y + floatBox.Size.Height);
                        else
                            yPos = Math.Max(yPos, floatBox.Location.Y);
                    }
                }
            return yPos;
        }

        /// <summary>
        /// Right limit for box over the band from top to bottom. Non-floating blocks whose
        /// container is Parent get the full width. Otherwise each right float that spans the top
        /// edge or covers the bottom edge pulls the limit to its X. The walk then repeats in
        /// enclosing flows while the containers are non-floating boxes and the starting box is not
        /// a block. At each step, top and bottom are converted by the flow's Y, and the outer
        /// floats are shifted by that flow's top-left offset.
        /// </summary>
        private float GetRightPosAtY(float top, float bottom, Box box)
        {
            bool isBlock = (box.Type == BoxType.Block);
            float rightSide = MaxSize.Width-mRightBottomOffset.Width;
            IFlow flow = Parent as IFlow;

            if (isBlock && (box.FloatLocation == FloatLocation.None) && (box.Container == flow))
                return rightSide;

            PointF offset = PointF.Empty;
            while (flow != null && flow.Floats != null)
            {
                foreach (Box floatBox in flow.Floats)
                    if (floatBox.FloatLocation == FloatLocation.Right)
                    {
                        if (Round.ApproxLess(floatBox.Location.Y-offset.Y, top))
                        {
                            if (Round.ApproxGreater(floatBox.Location.Y - offset.Y + floatBox.Size.Height, top))
                            {
                                rightSide = Math.Min(floatBox.Location.X - offset.X, rightSide);
                                continue;
                            }
                        }
                        if (floatBox.Location.Y - offset.Y < bottom)
                        {
                            if (floatBox.Location.Y - offset.Y + floatBox.Size.Height >= bottom)
                            {
                                rightSide = Math.Min(floatBox.Location.X - offset.X, rightSide);
                            }
                        }
                    }
                top += ((Box) flow).Location.Y;
                bottom += ((Box) flow).Location.Y;

                box = box.Container as Box;

                if (box == null || (box.FloatLocation != FloatLocation.None)) isBlock = true;
                flow = isBlock ? null : flow.Parent as IFlow;
                if (flow != null && (box.Container != flow))
                    offset = flow.TopLeftOffset.ToPointF();
            }
            return rightSide;
        }

        /// <summary>
        /// Mirror of GetRightPosAtY for left floats. Starting from the left offset, the limit
        /// becomes the largest right edge (X plus width) among left floats spanning the band edges.
        /// Here the offset is cleared when a box's container is the flow itself.
        /// </summary>
        private float GetXPosAtY(float top, float bottom, Box box)
        {
            bool isBlock = (box.Type == BoxType.Block);
            float leftSide = mLeftTopOffset.Width;
            IFlow flow = Parent as IFlow;
            
            if (isBlock && (box.FloatLocation == FloatLocation.None) && (box.Container == flow))
                return leftSide;

            PointF offset = PointF.Empty;
            while (flow != null && flow.Floats != null)
            {
                foreach (Box floatBox in flow.Floats)
                    if (floatBox.FloatLocation == FloatLocation.Left)
                    {
                        if (floatBox.Location.Y - offset.Y < top)
                        {
                            if (Round.ApproxGreater(floatBox.Location.Y - offset.Y + floatBox.Size.Height, top))
                            {
                                leftSide = Math.Max(floatBox.Location.X - offset.X + floatBox.Size.Width, leftSide);
                                continue;
                            }
                        }
                        if (floatBox.Location.Y - offset.Y < bottom)
                        {
                            if (floatBox.Location.Y - offset.Y + floatBox.Size.Height >= bottom)
                            {
                                leftSide = Math.Max(floatBox.Location.X - offset.X + floatBox.Size.Width, leftSide);
                            }
                        }
                    }
                top += ((Box) flow).Location.Y;
                bottom += ((Box) flow).Location.Y;

                box = box.Container as Box;

                if (box == null || (box.FloatLocation != FloatLocation.None)) isBlock = true;
                flow = isBlock ? null : flow.Parent as IFlow;
                if (flow != null)
                    if (box.Container != flow)
                        offset = flow.TopLeftOffset.ToPointF();
                    else
                        offset = PointF.Empty;
            }
            return leftSide;
        }
        
        public LineBoxCollection Lines
        {
            get
            {
                return mLines;
            }
        }
        
        public BoxCollection Floats
        {
            get
            {
                return mFloats;
            }
        }

        /// <summary>
        /// Clears lines, floats and positioned boxes. ResetLines alone keeps floats and positioned
        /// boxes, so the next line starts again at the top offset, beside them.
        /// </summary>
        public void Reset()
        {
            ResetLines();
            Floats.Clear();
            PositionedBoxes.Clear();
        }

        public void ResetLines()
        {
            Lines.Clear();
            _lastLine = null;
            mLastLineRequested = RectangleF.Empty;
        }
        
        #endregion Methods 
    }
}
