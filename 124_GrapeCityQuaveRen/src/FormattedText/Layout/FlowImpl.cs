/*
 * Lays out a container's content in vertical order: line boxes stack from top to bottom, floats
 * sit against the left or right edge, and positioned boxes are only collected. A caller gets a
 * line from RequestLineBox, or a replacement from ResizeLineBox, fills it, and then passes it to
 * CommitLineBox, which appends it to Lines. EstablishFloatBox places floats. mLastLineRequested is
 * shared by all of these: the float helpers measure from its top or bottom, so the order of
 * request, float placement and commit changes where floats land. CalcSize then derives the
 * container size from lines, floats and positioned boxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	internal class FlowImpl
	{
		/// <summary>
		/// Marker value for CalcSize's contentWidth and contentHeight meaning "measure from
		/// content"; the check is an exact float comparison with -1.
		/// </summary>
		private const int NotSet = -1;
		/// <summary>
		/// An empty size here means MaxSize falls back to the parent's maximum size.
		/// </summary>
		private SizeF mMaxSize;
		/// <summary>
		/// Width is the left inset and the starting X. Height is the top inset and the starting Y
		/// when there are no lines.
		/// </summary>
		private SizeF mLeftTopOffset;
		/// <summary>
		/// Width is taken off the usable right edge and added to CalcSize's width. Height is added
		/// to CalcSize's height.
		/// </summary>
		private SizeF mRightBottomOffset;
		private List<LineBox> _lines = new List<LineBox>();
		private List<Box> _floats = new List<Box>();
		private List<Box> _positionedBoxes = new List<Box>();
		private IContainer mParent;

        // RectangleF with size of last line box with no width adjustments
        // based on floats
		private RectangleF mLastLineRequested;

		/// <summary>
		/// The line handed out most recently. EstablishFloatBox measures it and can shrink it when
		/// a right float overlaps it.
		/// </summary>
		private LineBox _lastLine;

		private readonly CreateBoxContext _context;
		/// <summary>
		/// Box types whose explicit height does not enlarge the requested line in RequestLineBox.
		/// </summary>
		private static Type[] _ignoreFixedSizeBox = new Type[] { typeof(Boxes.Tables.TableBox), typeof(Boxes.Tables.TableRowGroupBox) };

		public FlowImpl(IContainer parent, SizeF maxSize, SizeF leftTopOffset, SizeF rightBottomOffset, CreateBoxContext context)
        {
            mParent = parent;
            mMaxSize = maxSize;
			mLeftTopOffset = leftTopOffset;
			mRightBottomOffset = rightBottomOffset;
			_context = context;
		}

        /// <summary>
        /// Changes only the insets. Lines, floats and the last requested line are kept.
        /// </summary>
        internal void ResetOffsets(SizeF leftTopOffset, SizeF rightBottomOffset)
        {
            mLeftTopOffset = leftTopOffset;
            mRightBottomOffset = rightBottomOffset;
        }

		/// <summary>
		/// The style line height is truncated to a whole number, so 18.7 becomes 18.
		/// </summary>
		public LineBox RequestLineBox(Box box, float indent)
		{
			float lineHeight = (int)LineBox.DetermineLineHeight(box.ComputedStyle(), box.Content?.Element, box.PseudoSelectors);

			// when the height is set, make sure the LineBox is at least that height otherwise decrease
			// NOTE: Fixed height Table boxes messing up everything... :/
			var height = box.ComputedStyle().GetPropertyCssValue("height");
			// The height value must be a CssPrimitiveValue, or the cast throws. Only a block with
			// a fixed, non-percentage height that is not a table or row group can make the line
			// taller.
			if (box.Type == BoxType.Block &&
				(((CssPrimitiveValue)height).PrimitiveType != CssPrimitiveType.Percentage &&
				 !"auto".Equals(height.CssText, StringComparison.InvariantCultureIgnoreCase) &&
				 !Array.Exists(_ignoreFixedSizeBox, type => type == box.GetType())))
			{
				if (box.Size.Height > lineHeight)
				{
					lineHeight = box.Size.Height;
				}
			}

			// The top must leave room for at least the box's minimum width plus the indent.
			// Committed lines, clearance and floats can push it down.
			var top = GetNextYPos(box.MinimumWidth + indent, lineHeight, box.Clearance, box);
			var leftToRight = true;
			if (Parent != null && Parent is Box)
			{
				leftToRight = ((Box)Parent).LeftToRight;
			}
			if (leftToRight)
			{
				// In left-to-right flow the indent moves the left edge of the line inward.
				var loc = new PointF(GetXPosAtY(top, top + lineHeight, box) + indent, top);
				var lrsize = new SizeF(GetRightPosAtY(top, top + lineHeight, box) - loc.X, lineHeight);
				// If the indent leaves no room, the line is retried without it. For a span from 10
				// to 50 with indent 45, the width is -5, so the retry gives width 40.
				if (lrsize.Width <= 0.0f && indent > 0.0f)
				{
					loc = new PointF(GetXPosAtY(top, top + lineHeight, box), top);
					lrsize = new SizeF(GetRightPosAtY(top, top + lineHeight, box) - loc.X, lineHeight);
				}
				mLastLineRequested = new RectangleF(loc, lrsize);
				_lastLine = new LineBox(mLastLineRequested, Parent, box, _context);
            }
			else
			{
				// In right-to-left flow the indent is taken off the right edge instead.
				var loc = new PointF(GetXPosAtY(top, top + lineHeight, box), top);
				var lrsize = new SizeF(GetRightPosAtY(top, top + lineHeight, box) - indent - loc.X, lineHeight);
				if (lrsize.Width <= 0.0f && indent > 0.0f)
				{
					loc = new PointF(GetXPosAtY(top, top + lineHeight, box), top);
					lrsize = new SizeF(GetRightPosAtY(top, top + lineHeight, box) - loc.X, lineHeight);
				}
				mLastLineRequested = new RectangleF(loc, lrsize);
				_lastLine = new LineBox(mLastLineRequested, Parent, box, _context);
            }

            // Indent keeps the requested value even when the fallback above dropped it.
            _lastLine.Indent = indent;

			return _lastLine;
		}

		/// <summary>
		/// Returns true when the floats on the cleared side reach below the top of the last
		/// requested line. Left checks only left floats and Right checks only right floats. Any
		/// other value, including None, checks both sides.
		/// </summary>
		public bool RequestFloatClearance(Clearance clearance)
		{
			// determine position of floats
			var bottomFloatLeft = GetBottomFloatLeft();
			var bottomFloatRight = GetBottomFloatRight();

			float top = 0.0f;

			if (clearance != Clearance.Left) // FloatLocation.Right / default / auto
			{
				top = bottomFloatRight;
			}
			if (clearance != Clearance.Right) // FloatLocation.Left / default / auto
			{
				top = Math.Max(top, bottomFloatLeft);
			}

			return top > mLastLineRequested.Top;
		}

		/// <summary>
		/// Requests a fresh line for box with the old indent, copies the old line's boxes into it,
		/// and moves down the floats below it by however much taller the line became.
		/// </summary>
		public LineBox ResizeLineBox(LineBox lineBox, Box box, SizeF size)
		{
			var origLineSize = lineBox.Size;
			_lastLine = RequestLineBox(box, lineBox.Indent);
			_lastLine.PseudoSelectors = lineBox.PseudoSelectors;

			foreach (var branchBox in lineBox.Boxes)
			{
				_lastLine.AddBox(branchBox);
			}

			// For example, with an old line at Y 100 and height 20 and a new height of 30, offsetY
			// is 10 and offsetPosY is 120. A float at Y 120 moves to 130, while one at Y 110 stays
			// put.
			var offsetY = mLastLineRequested.Height - origLineSize.Height;
			var offsetPosY = mLastLineRequested.Y + origLineSize.Height;
			foreach (var floatBox in _floats)
			{
				// resize affects the layout and should be counted from the position of the control,
				// otherwise text jumps and resizes back and forth randomly (b/c the control got bigger).
				if (floatBox.Location.Y >= offsetPosY)
					floatBox.Location = new PointF(floatBox.Location.X, floatBox.Location.Y + offsetY);
			}

			// An explicit width overrides the width given by the float-narrowed request, and
			// mLastLineRequested is kept in step with it.
			if (size.Width != mLastLineRequested.Width)
			{
				_lastLine.Resize(size.Width);
				mLastLineRequested.Width = size.Width;
			}
			return _lastLine;
		}

		/// <summary>
		/// If the committed line's bottom differs from the requested one, floats at or below the
		/// requested bottom shift by the difference. Then bidi reordering runs and the line is
		/// appended. GetNextYPos reads Lines, so a line must be committed before the next request
		/// can stack below it.
		/// </summary>
		public void CommitLineBox(LineBox lineBox)
		{
			if (lineBox.Location.Y + lineBox.Size.Height != mLastLineRequested.Bottom)
			{
				// Adjust the float placements to newly made line box
				var floatAdjustment = lineBox.Location.Y + lineBox.Size.Height - mLastLineRequested.Bottom;
				foreach (var floatBox in _floats)
				{
					if (floatBox.Location.Y >= mLastLineRequested.Bottom)
					{
						floatBox.Location = new PointF(floatBox.Location.X, floatBox.Location.Y + floatAdjustment);
					}
				}
			}

			ReorderBoxes(lineBox, DetermineHighestLevel(lineBox));
			Lines.Add(lineBox);
		}

		/// <summary>
		/// Returns the highest bidi embedding level on the line, or 0 for a line with no boxes.
		/// </summary>
		internal static int DetermineHighestLevel(LineBox lineBox)
		{
			int level = 0;
			foreach (Box child in lineBox.Boxes)
			{
				if (child.EmbeddingLevel > level)
					level = child.EmbeddingLevel;
			}
			return level;
		}

		/// <summary>
		/// Goes from the highest level down to 1 and reverses every maximal run of boxes whose
		/// level is at least the current level. For levels [0,1,1,2], level 2 reverses only the
		/// last box, and level 1 then reverses indices 1 to 3.
		/// </summary>
		internal static void ReorderBoxes(LineBox lineBox, int level)
		{
			if (level <= 0)
				return;

			int start = -1;
			int length = 0;

			for (int i = 0; lineBox.Boxes.Count > i; i++)
			{
				if (lineBox.Boxes[i].EmbeddingLevel >= level)
				{
					if (length == 0)
						start = i;
					length++;
				}
				else if (length > 0)
				{
					ReorderLine(lineBox, start, length);
					start = -1;
					length = 0;
				}
			}

			if (length > 0)
				ReorderLine(lineBox, start, length);

			// Recursion stops once the level reaches 0.
			ReorderBoxes(lineBox, --level);
		}

		/// <summary>
		/// Reverses the run in place: each pass moves the run's last box to position j and flips
		/// its direction. X positions are then reassigned one after another, starting at the run's
		/// original left edge.
		/// </summary>
		private static void ReorderLine(LineBox lineBox, int start, int length)
		{
			Box temp;
			var right = lineBox.Boxes[start].Location.X;
			for (int j = start; j < start + length; j++)
			{
				temp = lineBox.Boxes[start + length - 1];
				// A block box ends the reversal at that point. Boxes already moved stay where they
				// are.
				if (temp.Type == BoxType.Block)
					return;

				temp.LeftToRight = !temp.LeftToRight;
				lineBox.Boxes.RemoveAt(start + length - 1);
				lineBox.Boxes.Insert(j, temp);
				temp.Location = new PointF(right, temp.Location.Y);
				right += temp.Size.Width;
			}
		}

		/// <summary>
		/// Sets the float's location by trying lower and lower candidate tops until the horizontal
		/// span at that height fits it. The float joins _floats only after placement, so it does
		/// not limit its own position.
		/// </summary>
		public void EstablishFloatBox(Box box)
		{
			RectangleF drawRect = RectangleF.Empty;
			drawRect.Size = box.Size;
			switch (box.FloatLocation)
			{
				// For a left float, the candidates are: beside the current left floats, below all
				// left floats, beside the right floats at the last line's top, then at its bottom,
				// then below all right floats. The last candidate is used without a width check.
				case FloatLocation.Left:
					drawRect.Y = GetCurrentFloatLeftYPos();
					drawRect.X = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
					if (GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) < drawRect.Right)
					{
						drawRect.Y = GetNextFloatLeftYPos();
						drawRect.X = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
						if (GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) < drawRect.Right)
						{
							drawRect.Y = GetCurrentFloatRightYPos(false);
							drawRect.X = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
							if (GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) < drawRect.Right)
							{
								drawRect.Y = GetCurrentFloatRightYPos(true);
								drawRect.X = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
								if (GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) < drawRect.Right)
								{
									drawRect.Y = GetNextFloatRightYPos();
									drawRect.X = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
								}
							}
						}
					}
					break;
				// A right float starts at the top of the last requested line, against the right
				// edge left over by earlier right floats.
				case FloatLocation.Right:
					float left = 0.0f;
					drawRect.Y = GetCurrentFloatRightYPos(false);
					drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;

					left = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
					if (_lastLine != null)
					{
						// When the float overlaps the current line and the line's content reaches
						// past the float's left edge, the float is moved down. Otherwise the line
						// is shortened to end at the float. For a line at X 10 with width 200 and
						// a float at X 150, the new width is 200 - (210 - 150) = 140.
						if (!RectangleF.Intersect(mLastLineRequested, drawRect).IsEmpty)
						{
							var lineBoxSize = _lastLine.Measure(MaxSize);
							if (_lastLine.Location.X + lineBoxSize.Width > drawRect.X)
							{
								drawRect.Y = GetCurrentFloatRightYPos(true);
								drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;

								left = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
								if (left > drawRect.Left)
								{
									drawRect.Y = GetNextFloatRightYPos();
									drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;

									left = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);

									if (left > drawRect.Left)
									{
										drawRect.Y = GetNextFloatLeftYPos();
										drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;
									}
								}
							}
							else
							{
								_lastLine.Resize(_lastLine.Size.Width - (_lastLine.Location.X + _lastLine.Size.Width - drawRect.X));
							}
						}
					}
					else if (left > drawRect.Left)
					{
						drawRect.Y = GetNextFloatRightYPos();
						drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;

						left = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);
						if (left > drawRect.Left)
						{
							drawRect.Y = GetCurrentFloatLeftYPos();
							drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;

							left = GetXPosAtY(drawRect.Y, drawRect.Bottom, box);

							if (left > drawRect.Left)
							{
								drawRect.Y = GetNextFloatLeftYPos();
								drawRect.X = GetRightPosAtY(drawRect.Y, drawRect.Bottom, box) - drawRect.Width;
							}
						}
					}
					break;
			}
			box.Location = drawRect.Location;
			_floats.Add(box);
		}

		public void EstablishPositionedBox(Box box)
		{
			_positionedBoxes.Add(box);
		}

		public IList<Box> PositionedBoxes
		{
			get
			{
				return _positionedBoxes;
			}
		}

		/// <summary>
		/// Never wider than the parent's maximum, and an empty own size means the parent's size is
		/// used. Parent must be non-null.
		/// </summary>
		public SizeF MaxSize
		{
			get
			{
				// if size is empty, derive size from parent
				if (!mMaxSize.IsEmpty)
				{
                    if (Parent.MaxSize.Width < mMaxSize.Width)
                    {
                        return Parent.MaxSize;
					}

					return mMaxSize;
				}

				return Parent.MaxSize;
			}
			set
			{
                // A value wider than the parent's maximum is ignored silently.
                if (Parent.MaxSize.Width < value.Width)
				{
					return;
				}

				mMaxSize = value;
			}
		}

        /// <summary>
        /// Height is the two vertical insets plus the sum of line heights, not the line positions.
        /// With insets of 5 and 5 and two lines of 20, the height is 50. Floats and positioned
        /// boxes can extend it by their bottom edges.
        /// </summary>
        public SizeF CalcSize(float contentWidth, float contentHeight)
		{
			var height = mLeftTopOffset.Height + mRightBottomOffset.Height;
			var width = 0.0f;

			foreach (var lineBox in Lines)
			{
				float lbHeight = lineBox.Size.Height;
				foreach (Box box in lineBox.Boxes)
				{
					width = Math.Max(
						box.Location.X + box.Size.Width,
						width);

					// Only when no content height is given does a line grow to its tallest box.
					if (contentHeight == NotSet)
					{
						lbHeight = Math.Max(box.Size.Height, lbHeight);
					}
				}
				height += lbHeight;
			}

			foreach (var floatBox in Floats)
			{
				height = Math.Max(
					height,
					floatBox.Location.Y + floatBox.Size.Height);

				// Only right floats extend the width. The span of left floats is already reflected
				// in where line content sits.
				if (floatBox.FloatLocation == FloatLocation.Right)
				{
					width = Math.Max(
						floatBox.Location.X + floatBox.Size.Width,
						width);
				}
			}

			foreach (var positionedBox in PositionedBoxes)
			{
				height = Math.Max(
					height,
					positionedBox.Location.Y + positionedBox.Size.Height);

				width = Math.Max(
					positionedBox.Location.X + positionedBox.Size.Width,
					width);
			}

            // An explicit content width replaces the measured width, while an explicit content
            // height only sets a minimum.
            if (contentWidth != NotSet)
			{
                width = mLeftTopOffset.Width + contentWidth;
			}

			if (contentHeight != NotSet)
			{
                height = Math.Max(height, mLeftTopOffset.Height + contentHeight + mRightBottomOffset.Height);
			}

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

		#region Branch/float layout code
		/// <summary>
		/// Starts at the bottom of the last committed line, or at the top inset if there are none.
		/// Clearance Left clears left floats, Right clears right floats, and other values except
		/// None clear both. If the span at that height is narrower than minWidth, it tries just
		/// below the left floats and just below the right floats and takes the higher one that
		/// fits. If neither fits, the starting top is returned.
		/// </summary>
		private float GetNextYPos(float minWidth, float height, Clearance clearance, Box box)
		{
			float top = mLeftTopOffset.Height;
			foreach (var lineBox in Lines)
			{
				top = lineBox.Location.Y + lineBox.Size.Height;
			}

			switch (clearance)
			{
				case Clearance.None:
					break;
				case Clearance.Left: // FloatLocation.Left
					break;
				default:
					top = Math.Max(top, GetNextFloatRightYPos());
					break;
			}
			if (clearance != Clearance.None && clearance != Clearance.Right) // FloatLocation.Right
			{
				top = Math.Max(top, GetNextFloatLeftYPos());
			}

			if (GetRightPosAtY(top, top + height, box) <
				GetXPosAtY(top, top + height, box) + minWidth)
			{
				// check float positions to see if open space exists
				var left = GetNextFloatLeftYPos();
				var right = GetNextFloatRightYPos();

				if (GetRightPosAtY(left, left + height, box) >
					GetXPosAtY(left, left + height, box) + minWidth)
				{
					if (right < left &&
						GetRightPosAtY(right, right + height, box) >
						GetXPosAtY(right, right + height, box) + minWidth)
					{
						return right;
					}

					return left;
				}
				else if (GetRightPosAtY(right, right + height, box) >
					GetXPosAtY(right, right + height, box) + minWidth)
				{
					if (right > left &&
						GetRightPosAtY(left, left + height, box) >
						GetXPosAtY(left, left + height, box) + minWidth)
					{
						return left;
					}

					return right;
				}
			}

			return top;
		}

		/// <summary>
		/// Returns the lowest of: the top inset, the bottom of the last requested line, and the
		/// bottom of every left float.
		/// </summary>
		private float GetNextFloatLeftYPos()
		{
			var top = mLeftTopOffset.Height;

			if (mLastLineRequested.Bottom > top)
			{
				top = mLastLineRequested.Bottom;
			}

			foreach (var floatNode in _floats)
			{
				if (floatNode.FloatLocation == FloatLocation.Left)
				{
					top = Math.Max(top,
						floatNode.Location.Y + floatNode.Size.Height);
				}
			}
			return top;
		}

		private float GetNextFloatRightYPos()
		{
			var top = mLeftTopOffset.Height;
			if (mLastLineRequested.Bottom > top)
			{
				top = mLastLineRequested.Bottom;
			}

			foreach (var floatNode in _floats)
			{
				if (floatNode.FloatLocation == FloatLocation.Right)
				{
					top = Math.Max(top,
						floatNode.Location.Y + floatNode.Size.Height);
				}
			}
			return top;
		}

		/// <summary>
		/// Left floats that start above the last line's bottom count by their bottom edge. Floats
		/// that start at or below it count by their top, so a new float lines up with them instead
		/// of dropping below them.
		/// </summary>
		private float GetCurrentFloatLeftYPos()
		{
			var top = mLeftTopOffset.Height;

			if (mLastLineRequested.Bottom > top)
			{
				top = mLastLineRequested.Bottom;
			}

			foreach (var floatNode in _floats)
			{
				if (floatNode.FloatLocation == FloatLocation.Left)
				{
					if (floatNode.Location.Y < mLastLineRequested.Bottom)
					{
						top = Math.Max(top,
							floatNode.Location.Y + floatNode.Size.Height);
					}
					else
					{
						top = Math.Max(top,
							floatNode.Location.Y);
					}
				}
			}
			return top;
		}

		/// <summary>
		/// Uses the same rule as GetCurrentFloatLeftYPos but ignores the last line itself. With no
		/// left floats it returns the top inset.
		/// </summary>
		private float GetBottomFloatLeft()
		{
			var bottomFloatLeft = mLeftTopOffset.Height;
			foreach (var floatNode in _floats)
			{
				if (floatNode.FloatLocation == FloatLocation.Left)
				{
					if (floatNode.Location.Y < mLastLineRequested.Bottom)
					{
						bottomFloatLeft = Math.Max(bottomFloatLeft,
							floatNode.Location.Y + floatNode.Size.Height);
					}
					else
					{
						bottomFloatLeft = Math.Max(bottomFloatLeft,
							floatNode.Location.Y);
					}
				}
			}
			return bottomFloatLeft;
		}

		private float GetBottomFloatRight()
		{
			var bottomFloatRight = mLeftTopOffset.Height;
			foreach (var floatNode in _floats)
			{
				if (floatNode.FloatLocation == FloatLocation.Right)
				{
					if (floatNode.Location.Y < mLastLineRequested.Bottom)
					{
						bottomFloatRight = Math.Max(bottomFloatRight,
							floatNode.Location.Y + floatNode.Size.Height);
					}
					else
					{
						bottomFloatRight = Math.Max(bottomFloatRight,
							floatNode.Location.Y);
					}
				}
			}
			return bottomFloatRight;
		}

		/// <summary>
		/// With includeLines false, measuring starts at the last line's top so a right float can
		/// sit beside that line. With true, it starts at the line's bottom.
		/// </summary>
		private float GetCurrentFloatRightYPos(bool includeLines)
		{
			var top = mLeftTopOffset.Height;

			// If not include lines sets the start at the top of the last line created
			if (!includeLines)
			{
				top = Math.Max(top, mLastLineRequested.Y);
			}
			else
			{
				top = Math.Max(top, mLastLineRequested.Bottom);
			}

			foreach (var floatNode in _floats)
			{
				if (floatNode.FloatLocation == FloatLocation.Right)
				{
					if (!includeLines)
					{
						if (floatNode.Location.Y < mLastLineRequested.Y)
						{
							top = Math.Max(top,
								floatNode.Location.Y + floatNode.Size.Height);
						}
						else
						{
							top = Math.Max(top,
								floatNode.Location.Y);
						}
					}
					else
					{
						if (floatNode.Location.Y < mLastLineRequested.Bottom)
						{
							top = Math.Max(top,
								floatNode.Location.Y + floatNode.Size.Height);
						}
						else
						{
							top = Math.Max(top,
								floatNode.Location.Y);
						}
					}
				}
			}
			return top;
		}

		/// <summary>
		/// The starting right edge is the maximum width minus the right inset. A non-floating block
		/// placed directly in this flow gets it unchanged. Otherwise each right float covering top,
		/// compared approximately, or bottom pulls the edge in to its X.
		/// </summary>
		private float GetRightPosAtY(float top, float bottom, Box box)
		{
			bool isBlockLevel = box.Type == BoxType.Block;
			float right = MaxSize.Width - mRightBottomOffset.Width;

			// determine initial mParent
			IFlow flowElement = mParent as IFlow;

			// if at block level and there are no floats and in flow, return right
			if (isBlockLevel && box.FloatLocation == FloatLocation.None &&
				box.Container == flowElement)
			{
				return right;
			}

			PointF diff = PointF.Empty;

			while (flowElement != null && flowElement.Floats != null)
			{
				foreach (var floatNode in flowElement.Floats)
				{
					if (floatNode.FloatLocation == FloatLocation.Right)
					{
						if (Round.ApproxLess(floatNode.Location.Y - diff.Y, top) &&
							Round.ApproxGreater((floatNode.Location.Y - diff.Y + floatNode.Size.Height), top))
						{
							right = Math.Min(floatNode.Location.X - diff.X, right);
							continue;
						}

						if ((floatNode.Location.Y - diff.Y) < bottom &&
							(floatNode.Location.Y - diff.Y + floatNode.Size.Height) >= bottom)
						{
							right = Math.Min(floatNode.Location.X - diff.X, right);
						}
					}
				}

				// offset to parent flow location
				top += ((Box)flowElement).Location.Y;
				bottom += ((Box)flowElement).Location.Y;

				// move up to parent and determine if at block level
				box = box.Container as Box;
				if (box == null || box.FloatLocation != FloatLocation.None)
				{
					isBlockLevel = true;
				}

				if (isBlockLevel)
				{
					flowElement = null;
				}
				else
				{
					flowElement = flowElement.Parent as IFlow;
				}

				if (flowElement != null)
				{
					if (box.Container != flowElement)
					{
						// A box that is not a direct child of the next flow has that flow's inset
						// subtracted from float coordinates.
						diff = flowElement.TopLeftOffset.ToPointF();
					}
				}
			}

			return right;
		}

		/// <summary>
		/// The mirror of GetRightPosAtY: it starts at the left inset and is pushed right to the
		/// right edge of each covering left float. The top test is strict on the float's top.
		/// </summary>
		private float GetXPosAtY(float top, float bottom, Box box)
		{
			bool isBlockLevel = box.Type == BoxType.Block;
			float left = mLeftTopOffset.Width;

			// determine initial mParent
			IFlow flowElement = mParent as IFlow;

			// if at block level and there are no floats and in flow, return left
			if (isBlockLevel && box.FloatLocation == FloatLocation.None &&
				box.Container == flowElement)
			{
				return left;
			}

			PointF diff = PointF.Empty;

			while (flowElement != null && flowElement.Floats != null)
			{
				foreach (var floatNode in flowElement.Floats)
				{
					if (floatNode.FloatLocation == FloatLocation.Left)
					{
						if ((floatNode.Location.Y - diff.Y) < top &&
							Round.ApproxGreater((floatNode.Location.Y - diff.Y + floatNode.Size.Height), top))
						{
							left = Math.Max(floatNode.Location.X - diff.X + floatNode.Size.Width, left);
							continue;
						}

						if ((floatNode.Location.Y - diff.Y) < bottom &&
							(floatNode.Location.Y - diff.Y + floatNode.Size.Height) >= bottom)
						{
							left = Math.Max(floatNode.Location.X - diff.X + floatNode.Size.Width, left);
						}
					}
				}

				// offset to parent flow location
				top += ((Box)flowElement).Location.Y;
				bottom += ((Box)flowElement).Location.Y;

				// move up to parent and determine if at block level
				box = box.Container as Box;
				if (box == null || box.FloatLocation != FloatLocation.None)
				{
					isBlockLevel = true;
				}

				if (isBlockLevel)
				{
					flowElement = null;
				}
				else
				{
					flowElement = flowElement.Parent as IFlow;
				}

				if (flowElement != null)
				{
					if (box.Container != flowElement)
					{
						diff = flowElement.TopLeftOffset.ToPointF();
					}
					else
					{
						// A direct child of the next flow uses no inset correction.
						diff = PointF.Empty;
					}
				}
			}

			return left;
		}
		#endregion

		public IList<LineBox> Lines
		{
			get
			{
				return _lines;
			}
		}

		public IList<Box> Floats
		{
			get
			{
				return _floats;
			}
		}

		/// <summary>
		/// Clears lines, floats and positioned boxes. ResetLines alone keeps floats and positioned
		/// boxes.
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
			// An empty rectangle makes the float helpers fall back to the top inset.
			mLastLineRequested = RectangleF.Empty;
		}
	}
}
