/*
 * Places the line boxes, left and right floats and positioned boxes of one block and measures the
 * block they fill. A caller asks RequestLineBox for each new line, may swap it for a resized one
 * through ResizeLineBox, and ends it with CommitLineBox, which reorders the line's boxes by depth
 * and stores it. Floats are placed against the rectangle of the latest requested line, held in
 * lineBounds. The free horizontal space at a given height comes from GetLeftEdge and GetRightEdge,
 * which also walk up the ancestor BlockBox chain to respect floats owned by outer blocks. CalcSize
 * then folds lines, floats and positioned boxes into the block's size.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System;
  using System.Drawing;
  using System.Collections.Generic;
  using GrapeCity.QuaveRen.FormattedText.Layout;

  /// <summary>
  /// Lays out line boxes, floated boxes and positioned boxes within a block.
  /// </summary>
  internal class BlockFlow
  {
    #region Variables
    /// <summary>
    /// Committed lines in the order CommitLineBox received them; FindLineTop reads only the last
    /// one to find where the next line starts.
    /// </summary>
    private IList<LineBox> lines = new List<LineBox>();

    /// <summary>
    /// Floats in the order they were placed; later placements and line requests measure against
    /// every entry, and resizing or committing a taller line shifts them down.
    /// </summary>
    private IList<LayoutBox> floats = new List<LayoutBox>();
    private IList<LayoutBox> positionedBoxes = new List<LayoutBox>();
    /// <summary>
    /// An empty value (zero width and height) means "use the parent's maximum size"; see MaxSize.
    /// </summary>
    private SizeF maxSize;
    /// <summary>
    /// Width is the left inset and Height the top inset of the content; the top inset is the lowest
    /// Y any line or float can get.
    /// </summary>
    private SizeF leftTopOffset;
    /// <summary>
    /// Width is the right inset and Height the bottom inset; CalcSize adds both and GetRightEdge
    /// subtracts the width from MaxSize.
    /// </summary>
    private SizeF rightBottomOffset;
    /// <summary>
    /// Rectangle of the most recently requested line, possibly narrowed later; all float placement
    /// and clearance tests use it as their reference.
    /// </summary>
    private RectangleF lineBounds;
    private ContainerBox parentContainer;
    /// <summary>
    /// The line from the latest RequestLineBox or ResizeLineBox, and null after ResetLines;
    /// EstablishFloatBox narrows it when a right float lands beside it.
    /// </summary>
    private LineBox currentLine;
    private readonly RenderContext2 context;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockFlow"/> class.
    /// </summary>
    /// <param name="parent">The parent of the  LineBox.</param>
    /// <param name="maxSize">The maximum size of the line.</param>
    /// <param name="leftTopOffset">The offset of the content from the
    /// left and top edges.</param>
    /// <param name="rightBottomOffset">The offset of the content from the
    /// right and bottom edges.</param>
    /// <param name="context">The content generator.</param>
    public BlockFlow(ContainerBox parent, SizeF maxSize, SizeF leftTopOffset,
      SizeF rightBottomOffset, RenderContext2 context)
    {
      this.parentContainer = parent;
      this.maxSize = maxSize;
      this.leftTopOffset = leftTopOffset;
      this.rightBottomOffset = rightBottomOffset;
      this.context = context;
    }

    /// <summary>
    /// Only later requests and CalcSize use the new insets; lines and floats already placed are not
    /// moved.
    /// </summary>
    internal void SetOffsets(SizeF leftTopOffset, SizeF rightBottomOffset)
    {
      this.leftTopOffset = leftTopOffset;
      this.rightBottomOffset = rightBottomOffset;
    }

    /// <summary>
    /// Gets or sets a <see cref="LineBox"/> containing the specified box.
    /// </summary>
    /// <param name="box">The box requesting space for a
    /// new <see cref="LineBox"/>.</param>
    /// <param name="indent">Amount that box should be
    /// indented when placed in line.</param>
    /// <returns>The <see cref="LineBox"/> containing the specified box.</returns>
    public LineBox RequestLineBox(LayoutBox box, float indent)
    {
      // The cast truncates the style's line height to a whole number, so 14.7 becomes 14 before it
      // is compared with the box height.
      float lineHeight = (int)LineBox.DetermineLineHeight(box.ComputedStyle(),
        ((box.Content == null) ? null : box.Content.Element), box.PseudoState);
      SizeF lineBoxSize = box.Size;
      float width;

      // Despite its name, width holds the line's height: the taller of the style line height and
      // the box itself, e.g. 14 and 20 give 20.
      width = lineHeight;

      if (lineBoxSize.Height > width)
      {
        width = lineBoxSize.Height;
      }

      // The top must leave room for the box's minimum width plus the indent, and must clear any
      // floats that the box's clearance setting requires.
      float top = this.FindLineTop(box.MinimumWidth + indent, width,
        box.ClearanceSetting, box);

      bool canWrap = true;
      // Only a parent that is a LayoutBox can turn wrapping off; any other parent, or a null one,
      // keeps the default of wrapping.
      if (Parent != null && Parent is LayoutBox)
        canWrap = ((LayoutBox)Parent).AllowsSplit;

      if (canWrap)
      {
        // When wrapping, the indent shifts the left edge, e.g. left edge 10 and indent 20 start
        // the line at 30.
        PointF leftTop = new PointF(
          this.GetLeftEdge(top, top + width, box) + indent, top);
        SizeF lineSize = new SizeF(
          this.GetRightEdge(top, top + width, box) - leftTop.X, width);

        // Floats may abut each other creating a width that is less than the indent.
        if (lineSize.Width <= 0.0F && indent > 0.0F)
        {
          leftTop = new PointF(this.GetLeftEdge(top, top + width, box), top);
          lineSize = new SizeF(this.GetRightEdge(top, top + width, box) - leftTop.X, width);
        }

        this.lineBounds = new RectangleF(leftTop, lineSize);
        this.currentLine = new LineBox(new RectangleF(
          leftTop, lineSize), this.Parent, box, this.context);
      }
      else
      {
        PointF leftTop = new PointF(this.GetLeftEdge(top, top + width, box), top);
        // Without wrapping, the indent is cut from the right end instead, so the line still starts
        // at the float-free left edge.
        SizeF lineSize = new SizeF(
          this.GetRightEdge(top, top + width, box) - indent - leftTop.X, width);

        // Floats may abut each other creating a width that is less than the indent.
        if (lineSize.Width <= 0.0F && indent > 0.0F)
        {
          leftTop = new PointF(this.GetLeftEdge(top, top + width, box), top);
          lineSize = new SizeF(this.GetRightEdge(top, top + width, box) - leftTop.X, width);
        }

        // Both branches record the same rectangle in lineBounds and in the new LineBox, so later
        // float placement sees exactly the line the caller got.
        this.lineBounds = new RectangleF(leftTop, lineSize);
        this.currentLine = new LineBox(new RectangleF(
          leftTop, lineSize), this.Parent, box, this.context);
      }

      // The indent is stored in LineSpacing so ResizeLineBox can request the replacement line with
      // the same indent.
      this.currentLine.LineSpacing = indent;

      return this.currentLine;
    }

    /// <summary>
    /// Indicates if the requested clearance is free from floats.
    /// </summary>
    /// <param name="clearance">The clearance to check.</param>
    /// <returns>True if the clearance is free of floats; otherwise, false.</returns>
    public bool RequestFloatClearance(Clearance clearance)
    {
      // Bottoms of the left and right floats, not floored by the current line; a float starting at
      // or below the line's bottom counts only with its top.
      float leftBottom = this.GetLeftClearance();
      float rightBottom = this.GetRightClearance();
      float bothBottom = 0.0F;
      float testPoint = bothBottom;
      // Left checks only the left floats, Right only the right ones, and any other clearance value
      // takes the lower of both.
      if (clearance != Clearance.Left)
        testPoint = rightBottom;
      if (clearance != Clearance.Right)
        testPoint = Math.Max(testPoint, leftBottom);
      // The result is true when the chosen floats reach below the top of the current line, e.g. a
      // float ending at 40 against a line at 30.
      return testPoint > this.lineBounds.Top;
    }

    /// <summary>
    /// Builds a replacement line for the same box and indent, moves the old line's boxes into it
    /// and shifts lower floats by the change in height; size.Height is not used.
    /// </summary>
    public LineBox ResizeLineBox(LineBox lineBox, LayoutBox box, SizeF size)
    {
      SizeF originalLineSize = lineBox.Size;
      // This also replaces currentLine and lineBounds, so the loop below adds the children to the
      // new line.
      LineBox newLineBox = this.RequestLineBox(box, lineBox.LineSpacing);
      newLineBox.PseudoState = lineBox.PseudoState;

      foreach (LayoutBox child in lineBox.Boxes)
      {
        this.currentLine.AddBox(child);
      }

      // Move floats before updating the line's size.
      float diff = this.lineBounds.Height - originalLineSize.Height;
      // Only floats at or below the old line's bottom move, by the height gained (or lost), e.g.
      // old height 14 and new 20 push them down 6.
      float top = this.lineBounds.Y + originalLineSize.Height;
      foreach (LayoutBox pBox in this.floats)
      {
        if (pBox.Location.Y >= top)
        {
          pBox.Location = new PointF(
            pBox.Location.X, pBox.Location.Y + diff);
        }
      }

      // Update the new line size.
      if (size.Width != this.lineBounds.Width)
      {
        // Line and lineBounds get the new width together so later float tests match the line.
        this.currentLine.SetAreaWidth(size.Width);
        this.lineBounds.Width = size.Width;
      }

      return this.currentLine;
    }

    /// <summary>
    /// Completes a <see cref="LineBox"/>.
    /// </summary>
    /// <param name="lineBox">The LineBox to complete.</param>
    public void CommitLineBox(LineBox lineBox)
    {
      // See if we need to move floats down.
      if (lineBox.Location.Y + lineBox.Size.Height != this.lineBounds.Bottom)
      {
        // The amount the committed line's bottom differs from the requested rectangle's bottom;
        // floats starting at or below the old bottom are shifted by it.
        float bottom = lineBox.Location.Y + lineBox.Size.Height - this.lineBounds.Bottom;

        foreach (LayoutBox pBox in this.floats)
        {
          if (pBox.Location.Y >= this.lineBounds.Bottom)
          {
            pBox.Location = new PointF(
              pBox.Location.X, pBox.Location.Y + bottom);
          }
        }
      }

      // Reordering by depth happens at commit time, before the line is stored, so stored lines
      // already hold their final box order and X positions.
      ReverseRuns(lineBox,
        GetMaxLevel(lineBox));

      // The line is stored even when it is not currentLine; lineBounds is left as it is.
      this.Lines.Add(lineBox);
    }

    /// <summary>
    /// Returns 0 for a line with no boxes or only boxes of depth 0 or less, which makes ReverseRuns
    /// do nothing.
    /// </summary>
    internal static int GetMaxLevel(LineBox lineBox)
    {
      int max = 0;
      foreach (LayoutBox box in lineBox.Boxes)
      {
        if (box.Depth > max)
          max = box.Depth;
      }
      return max;
    }

    /// <summary>
    /// Reverses, from the given level down to 1, each maximal run of neighbouring boxes whose Depth
    /// is at least that level. For depths A0 B1 C2 D2 E1, level 2 reverses C D, giving A B D C E,
    /// then level 1 reverses B D C E, giving A E C D B.
    /// </summary>
    internal static void ReverseRuns(LineBox lineBox, int level)
    {
      if (level <= 0)
        return;

      // start is the index of the current run's first box and length its size; both reset after
      // each run is reversed.
      int start = -1;
      int length = 0;
      for (int i = 0; i < lineBox.Boxes.Count; i++)
      {
        int boxLevel = lineBox.Boxes[i].Depth;
        if (boxLevel >= level)
        {
          if (length == 0)
            start = i;
          length++;
        }
        else
        {
          if (length > 0)
          {
            ReverseRange(lineBox, start, length);
            start = -1;
            length = 0;
          }
        }
      }
      // A run that reaches the end of the line is reversed here, since no lower-depth box follows
      // to close it.
      if (length > 0)
        ReverseRange(lineBox, start, length);

      // Recursively process the next level.
      ReverseRuns(lineBox, level - 1);
    }

    /// <summary>
    /// Reverses the boxes from start through start+length-1 and lays them out again from the run's
    /// original first X, each box placed right after the previous one.
    /// </summary>
    private static void ReverseRange(LineBox lineBox, int start, int length)
    {
      // Reposition all the resolved runs on the line according to
      // their direction.
      PointF point = lineBox.Boxes[start].Location;
      // All reversed boxes are packed from this X, so gaps between them in the old order are not
      // kept.
      float x = point.X;

      // Re-order the boxes and set their new locations.
      for (int i = start; i < start + length; i++)
      {
        // Each pass takes the range's last box and inserts it at i; for a b c this yields c a b,
        // then c b a. Boxes must be a list that allows removal and insertion.
        LayoutBox tempBox = lineBox.Boxes[start + length - 1];

        // Meeting a block box ends the reversal at once, leaving the boxes already moved in their
        // new places.
        if (tempBox.BoxKind == GrapeCity.QuaveRen.FormattedText.Layout.BoxType.Block)
          return;

        // Each move flips AllowsSplit, the flag RequestLineBox reads on a LayoutBox parent, so a
        // box reversed at two levels ends with its first value.
        tempBox.AllowsSplit = !tempBox.AllowsSplit;

        lineBox.Boxes.RemoveAt(start + length - 1);
        lineBox.Boxes.Insert(i, tempBox);

        tempBox.Location = new PointF(x, tempBox.Location.Y);
        x += tempBox.Size.Width;
      }
    }

    /// <summary>
    /// Provides the location of the floated image on the LineBox.
    /// </summary>
    public void EstablishFloatBox(LayoutBox box)
    {
      // A box whose FloatSide is neither Left nor Right keeps this empty location (0,0) and is
      // still added to the floats.
      RectangleF rect = RectangleF.Empty;
      SizeF size = box.Size;
      rect.Size = size;
      FloatLocation boxFloat = box.FloatSide;

      switch (boxFloat)
      {
        case FloatLocation.Left:
          {
            // Candidate tops are tried from highest to lowest; the first one at which the free
            // width between the edges holds the box wins.
            rect.Y = this.GetLeftFloatPosition();
            rect.X = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            // The float fits when the right edge at that height is at or past the box's right
            // side.
            if (this.GetRightEdge(rect.Y, rect.Bottom, box) >= rect.Right)
              break;

            rect.Y = this.GetLeftFloatsBottom();
            rect.X = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            if (this.GetRightEdge(rect.Y, rect.Bottom, box) >= rect.Right)
              break;

            rect.Y = this.GetRightFloatPosition(false);
            rect.X = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            if (this.GetRightEdge(rect.Y, rect.Bottom, box) >= rect.Right)
              break;

            rect.Y = this.GetRightFloatPosition(true);
            rect.X = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            if (this.GetRightEdge(rect.Y, rect.Bottom, box) >= rect.Right)
              break;

            // Last candidate, below all right floats, accepted without a test.
            rect.Y = this.GetRightFloatsBottom();
            rect.X = this.GetLeftEdge(rect.Y, rect.Bottom, box);
            break;
          }

        case FloatLocation.Right:
          {
            // Here width holds the left edge at the candidate height; the float fits when that
            // edge is at or left of the float's left side.
            float width = 0.0F;

            // The first try is level with the current line's top, alongside right floats that
            // start above it.
            rect.Y = this.GetRightFloatPosition(false);
            rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
            width = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            if (this.currentLine != null)
            {
              // A float beside the current line either narrows the line
              // or is moved below it.
              if (RectangleF.Intersect(this.lineBounds, rect).IsEmpty)
                break;

              // The line's measured content width decides whether the float can share the line's
              // height or must move below it.
              SizeF size2 = this.currentLine.Measure(this.MaxSize);

              // See if this float overlaps the current line.
              if (this.currentLine.Location.X + size2.Width > rect.X)
              {
                // Content reaches under the float, so the float is tried below the line, then
                // below the right floats, and finally below the left floats.
                rect.Y = this.GetRightFloatPosition(true);
                rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
                width = this.GetLeftEdge(rect.Y, rect.Bottom, box);

                if (width <= rect.Left)
                  break;

                rect.Y = this.GetRightFloatsBottom();
                rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
                width = this.GetLeftEdge(rect.Y, rect.Bottom, box);

                if (width <= rect.Left)
                  break;

                rect.Y = this.GetLeftFloatsBottom();
                rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
              }
              else
              {
                // Content stops before the float, so the line is cut at the float's left side:
                // line X 10, width 200 and float X 150 give 200 - (210 - 150) = 140.
                this.currentLine.SetAreaWidth(
                  this.currentLine.Size.Width - ((this.currentLine.Location.X +
                  this.currentLine.Size.Width) - rect.X));
              }
              break;
            }

            // With no current line, the float is tried in turn level with the line rectangle,
            // below the right floats, at the left-float position and below the left floats.
            if (width <= rect.Left)
              break;

            rect.Y = this.GetRightFloatsBottom();
            rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
            width = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            if (width <= rect.Left)
              break;

            rect.Y = this.GetLeftFloatPosition();
            rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
            width = this.GetLeftEdge(rect.Y, rect.Bottom, box);

            if (width <= rect.Left)
              break;

            rect.Y = this.GetLeftFloatsBottom();
            rect.X = this.GetRightEdge(rect.Y, rect.Bottom, box) - rect.Width;
            break;
          }
      }

      // Every placed float is recorded, so later edges, line tops and CalcSize all take it into
      // account.
      box.Location = rect.Location;

      this.floats.Add(box);
    }

    /// <summary>
    /// Establishes a positioned box.
    /// </summary>
    /// <param name="box">The positioned (e.g. absolutely, 
    /// fixed or relatively) positioned box.</param>
    /// <remarks>The location of the box is already set based on its 
    /// positioned attributes.</remarks>
    public void EstablishPositionedBox(LayoutBox box)
    {
      // The box keeps the location it already has; it only counts toward CalcSize and is not
      // considered by float placement.
      this.positionedBoxes.Add(box);
    }

    /// <summary>
    /// Gets the set of currently positioned boxes.
    /// </summary>
    public IList<LayoutBox> PositionedBoxes
    {
      get { return this.positionedBoxes; }
    }

    /// <summary>
    /// Gets a container's maximum size or the maximum size of it's
    /// closest ancestor.
    /// </summary>
    public SizeF MaxSize
    {
      get
      {
        // Only the width decides between the two sizes, and the whole of the narrower size is
        // returned. Parent must not be null here.
        if (! maxSize.IsEmpty)
        {
          if (Parent.MaxSize.Width < maxSize.Width)
            return Parent.MaxSize;
          else
            return maxSize;
        }
        return Parent.MaxSize;
      }
      set
      {
        // A value wider than the parent's maximum width is ignored and the previous value kept.
        if (Parent.MaxSize.Width < value.Width)
          return;

        this.maxSize = value;
      }
    }

    /// <summary>
    /// Calculates the natural size of the content based on the
    /// widest / tallest element or the size hints provided.
    /// </summary>
    /// <param name="contentWidth">Desired width of container.</param>
    /// <param name="contentHeight">Desired height of container.</param>
    /// <returns>Size of block box.</returns>
    public SizeF CalcSize(float contentWidth, float contentHeight)
    {
      // Height starts from the top and bottom insets and then adds each line's height; lines are
      // assumed to stack without gaps.
      float height = this.leftTopOffset.Height + this.rightBottomOffset.Height;
      float width = 0.0F;

      foreach (LineBox line in this.Lines)
      {
        height += line.Size.Height;

        foreach (LayoutBox box in line.Boxes)
        {
          // Width is the rightmost right side of any box in any line.
          width = Math.Max(box.Location.X + box.Size.Width, width);
        }
      }

      foreach (LayoutBox floatBox in this.Floats)
      {
        // Floats can extend the height past the stacked lines, but only right floats widen the
        // result.
        height = Math.Max(height, floatBox.Location.Y +
          floatBox.Size.Height);

        if (floatBox.FloatSide == FloatLocation.Right)
        {
          width = Math.Max(floatBox.Location.X +
            floatBox.Size.Width, width);
        }
      }

      foreach (LayoutBox box in this.PositionedBoxes)
      {
        height = Math.Max(height, box.Location.Y + box.Size.Height);
        width = Math.Max(box.Location.X + box.Size.Width, width);
      }

      // -1 means no hint; any other width replaces the measured width, e.g. left inset 5 and hint
      // 100 give 105 before the right inset.
      if (contentWidth != -1)
      {
        width = this.leftTopOffset.Width + contentWidth;
      }

      if (contentHeight != -1)
      {
        // A height hint can only grow the height, never shrink it below the content.
        height = Math.Max(height, this.leftTopOffset.Height +
          contentHeight + this.rightBottomOffset.Height);
      }

      // The right inset is always added, e.g. 105 becomes 110 with a right inset of 5.
      width += this.rightBottomOffset.Width;

      return new SizeF(width, height);
    }

    /// <summary>
    /// Gets the <see cref="ContainerBox"/> which contains the
    /// block currently being processed.
    /// </summary>
    public ContainerBox Parent
    {
      get { return this.parentContainer; }
    }

    #region Private support functions

    /// <summary>
    /// Finds the Y for a new line that can hold minWidth at the given height and respects the
    /// requested clearance.
    /// </summary>
    private float FindLineTop(float minWidth, float height,
      Clearance clearance, LayoutBox box)
    {
      float testPoint = this.leftTopOffset.Height;

      // Only the last line counts: the loop leaves testPoint at that line's bottom, or at the top
      // inset when no lines exist.
      foreach (LineBox line in this.Lines)
      {
        PointF lp = line.Location;
        testPoint = lp.Y + line.Size.Height;
      }

      switch (clearance)
      {
        case Clearance.Left:
          testPoint = Math.Max(testPoint, this.GetLeftFloatsBottom());
          break;
        case Clearance.Right:
          testPoint = Math.Max(testPoint, this.GetRightFloatsBottom());
          break;
        case Clearance.Both:
          {
            testPoint = Math.Max(testPoint, this.GetRightFloatsBottom());
            testPoint = Math.Max(testPoint, this.GetLeftFloatsBottom());
            break;
          }
      }

      // If the space between the edges at testPoint is narrower than minWidth, the line is tried
      // below the floats instead.
      if (this.GetRightEdge(testPoint, testPoint + height, box)
        < (this.GetLeftEdge(testPoint, testPoint + height, box) + minWidth))
      {
        // rightFirstTest lies below all left floats and leftFirstTest below all right floats; both
        // are at least the current line's bottom.
        float rightFirstTest = this.GetLeftFloatsBottom();
        float leftFirstTest = this.GetRightFloatsBottom();

        if (this.GetRightEdge(rightFirstTest, rightFirstTest + height, box)
          > (this.GetLeftEdge(rightFirstTest, rightFirstTest + height, box) + minWidth))
        {
          // When both candidates fit, the higher one (smaller Y) is returned.
          if (leftFirstTest < rightFirstTest && this.GetRightEdge(leftFirstTest,
            leftFirstTest + height, box) > (this.GetLeftEdge(leftFirstTest,
            leftFirstTest + height, box) + minWidth))
          {
            return leftFirstTest;
          }
          else
          {
            return rightFirstTest;
          }
        }
        else if (this.GetRightEdge(leftFirstTest, leftFirstTest + height, box)
          > (this.GetLeftEdge(leftFirstTest, leftFirstTest + height, box) + minWidth))
        {
          if (leftFirstTest > rightFirstTest)
          {
            if (this.GetRightEdge(rightFirstTest, rightFirstTest + height, box)
              > (this.GetLeftEdge(rightFirstTest, rightFirstTest + height, box) + minWidth))
            {
              return rightFirstTest;
            }
            else
            {
              return leftFirstTest;
            }
          }
          else
          {
            return leftFirstTest;
          }
        }
        else
        {
          // If neither candidate has room, the line stays at testPoint. A width exactly equal to
          // minWidth passes the first test but fails these, which need strictly more.
          return testPoint;
        }
      }
      else
        return testPoint;
    }

    /// <summary>
    /// Lowest point reached by the top inset, the current line's bottom and every left float's
    /// bottom.
    /// </summary>
    private float GetLeftFloatsBottom()
    {
      float testPoint = this.leftTopOffset.Height;

      if (this.lineBounds.Bottom > testPoint)
      {
        testPoint = this.lineBounds.Bottom;
      }

      foreach (LayoutBox floatBox in this.floats)
      {
        if (floatBox.FloatSide == FloatLocation.Left)
        {
          testPoint = Math.Max(testPoint,
            floatBox.Location.Y + floatBox.Size.Height);
        }
      }
      return testPoint;
    }

    private float GetRightFloatsBottom()
    {
      float testPoint = this.leftTopOffset.Height;

      if (this.lineBounds.Bottom > testPoint)
      {
        testPoint = this.lineBounds.Bottom;
      }

      foreach (LayoutBox floatBox in this.floats)
      {
        if (floatBox.FloatSide == FloatLocation.Right)
        {
          testPoint = Math.Max(testPoint,
            floatBox.Location.Y + floatBox.Size.Height);
        }
      }
      return testPoint;
    }

    /// <summary>
    /// Like GetLeftFloatsBottom, except that a left float starting at or below the current line's
    /// bottom counts only with its top, so a new float can sit beside it.
    /// </summary>
    private float GetLeftFloatPosition()
    {
      float testPoint = this.leftTopOffset.Height;

      if (this.lineBounds.Bottom > testPoint)
      {
        testPoint = this.lineBounds.Bottom;
      }

      foreach (LayoutBox floatBox in this.floats)
      {
        if (floatBox.FloatSide == FloatLocation.Left)
        {
          if (floatBox.Location.Y < this.lineBounds.Bottom)
          {
            testPoint = Math.Max(testPoint,
              floatBox.Location.Y + floatBox.Size.Height);
          }
          else
          {
            testPoint = Math.Max(testPoint, floatBox.Location.Y);
          }
        }
      }
      return testPoint;
    }

    /// <summary>
    /// Same as GetLeftFloatPosition but without the current line's bottom as a floor; only
    /// RequestFloatClearance uses it.
    /// </summary>
    private float GetLeftClearance()
    {
      float testPoint = this.leftTopOffset.Height;

      foreach (LayoutBox floatBox in this.floats)
      {
        if (floatBox.FloatSide == FloatLocation.Left)
        {
          if (floatBox.Location.Y < this.lineBounds.Bottom)
          {
            testPoint = Math.Max(testPoint,
              floatBox.Location.Y + floatBox.Size.Height);
          }
          else
          {
            testPoint = Math.Max(testPoint, floatBox.Location.Y);
          }
        }
      }
      return testPoint;
    }

    private float GetRightClearance()
    {
      float testPoint = this.leftTopOffset.Height;

      foreach (LayoutBox floatBox in this.floats)
      {
        if (floatBox.FloatSide == FloatLocation.Right)
        {
          if (floatBox.Location.Y < this.lineBounds.Bottom)
          {
            testPoint = Math.Max(testPoint,
              floatBox.Location.Y + floatBox.Size.Height);
          }
          else
          {
            testPoint = Math.Max(testPoint, floatBox.Location.Y);
          }
        }
      }
      return testPoint;
    }

    /// <summary>
    /// With includeLines false the reference is the line's top, so a right float can share the
    /// current line's height; with true it is the line's bottom, placing the float below the line.
    /// </summary>
    private float GetRightFloatPosition(bool includeLines)
    {
      float testPoint = this.leftTopOffset.Height;

      if (! includeLines)
      {
        testPoint = Math.Max(testPoint, this.lineBounds.Y);
      }
      else
      {
        testPoint = Math.Max(testPoint, this.lineBounds.Bottom);
      }
      foreach (LayoutBox floatBox in this.floats)
      {
        if (floatBox.FloatSide == FloatLocation.Right)
        {
          if (! includeLines)
          {
            if (floatBox.Location.Y < this.lineBounds.Y)
            {
              testPoint = Math.Max(testPoint,
                floatBox.Location.Y + floatBox.Size.Height);
            }
            else
            {
              testPoint = Math.Max(testPoint, floatBox.Location.Y);
            }
          }
          else
          {
            if (floatBox.Location.Y < this.lineBounds.Bottom)
            {
              testPoint = Math.Max(testPoint,
                floatBox.Location.Y + floatBox.Size.Height);
            }
            else
            {
              testPoint = Math.Max(testPoint, floatBox.Location.Y);
            }
          }
        }
      }
      return testPoint;
    }

    /// <summary>
    /// Returns the rightmost X available to the box between top and bottom: MaxSize width minus the
    /// right inset, narrowed by right floats of this block and its enclosing blocks.
    /// </summary>
    private float GetRightEdge(float top, float bottom, LayoutBox box)
    {
      bool isBlock = box.BoxKind == GrapeCity.QuaveRen.FormattedText.Layout.BoxType.Block;
      PointF parentOffset;

      float width = this.MaxSize.Width - this.rightBottomOffset.Width;

      BlockBox parent = this.parentContainer as BlockBox;

      // A non-floating block directly in this container ignores floats and gets the full width.
      if (isBlock &&
        (box.FloatSide == FloatLocation.None) && (box.Container == parent))
      {
        return width;
      }

      parentOffset = PointF.Empty;

      // Each pass checks the floats of one ancestor block, shifting the span by that block's
      // offsets to match its float coordinates.
      while (parent != null && parent.Floats != null)
      {
        foreach (LayoutBox p in parent.Floats)
        {
          if (p.FloatSide == FloatLocation.Right)
          {
            if (FloatComparer.IsGreaterThan(p.Location.Y - parentOffset.Y, top)
              && FloatComparer.IsLessThan(p.Location.Y - parentOffset.Y + p.Size.Height, top)) // Above
            {
              width = Math.Min(p.Location.X - parentOffset.X, width);
            }
            else if (p.Location.Y - parentOffset.Y < bottom
              && p.Location.Y - parentOffset.Y + p.Size.Height >= bottom) // Below
            {
              width = Math.Min(p.Location.X - parentOffset.X, width);
            }
          }
        }
        // Moves top and bottom into the next ancestor's coordinates by adding this block's Y.
        top += ((LayoutBox)parent).Location.Y;
        bottom += ((LayoutBox)parent).Location.Y;
        box = box.Container as LayoutBox;
        // The walk stops at a block or floating container, or when there is no LayoutBox container
        // left.
        if (box == null || (box.FloatSide != FloatLocation.None))
        {
          isBlock = true;
        }

        if (isBlock)
          parent = null;
        else
          parent = parent.Parent as BlockBox;

        // The ancestor's TopLeftOffset is subtracted from its float positions only when the box is
        // not directly inside it.
        if (parent != null && box.Container != parent)
        {
          parentOffset = parent.TopLeftOffset.ToPointF();
        }
      }

      return width;
    }

    /// <summary>
    /// Mirrors GetRightEdge for the left side: starts at the left inset and moves it right past
    /// each left float's right side.
    /// </summary>
    private float GetLeftEdge(float top, float bottom, LayoutBox box)
    {
      bool isBlock = box.BoxKind == GrapeCity.QuaveRen.FormattedText.Layout.BoxType.Block;

      float width = this.leftTopOffset.Width;
      BlockBox parent = this.parentContainer as BlockBox;

      if (isBlock &&
        (box.FloatSide == FloatLocation.None) && (box.Container == parent))
      {
        return width;
      }

      PointF parentOffset = PointF.Empty;

      while (parent != null && parent.Floats != null) // Accounts for inline block.
      {
        foreach (LayoutBox pBox in parent.Floats)
        {
          if (pBox.FloatSide == FloatLocation.Left)
          {
            if (pBox.Location.Y - parentOffset.Y < top
              && FloatComparer.IsLessThan(pBox.Location.Y - parentOffset.Y + pBox.Size.Height, top)) // Above.
            {
              // A float's right side, e.g. X 0 plus width 120, pushes the edge to 120 unless it is
              // already further right.
              width = Math.Max(pBox.Location.X - parentOffset.X + pBox.Size.Width, width);
            }
            else if (pBox.Location.Y - parentOffset.Y < bottom
              && pBox.Location.Y - parentOffset.Y + pBox.Size.Height >= bottom) // Below.
            {
              width = Math.Max(pBox.Location.X - parentOffset.X + pBox.Size.Width, width);
            }
          }
        }
        top += ((LayoutBox)parent).Location.Y;
        bottom += ((LayoutBox)parent).Location.Y;
        box = box.Container as LayoutBox;
        if (box == null || (box.FloatSide != FloatLocation.None))
        {
          isBlock = true;
        }

        if (isBlock)
          parent = null;
        else
          parent = parent.Parent as BlockBox;

        // Unlike GetRightEdge, the offset is reset to empty when the box sits directly inside the
        // ancestor.
        if (parent != null)
        {
          if (box.Container != parent)
          {
            parentOffset = parent.TopLeftOffset.ToPointF();
          }
          else
          {
            parentOffset = PointF.Empty;
          }
        }
      }

      return width;
    }

    #endregion

    /// <summary>
    /// Gets the LineBoxes which compose the Block, including all
    /// segments of multi-line Inline-Leafs.
    /// </summary>
    public IList<LineBox> Lines
    {
      get { return this.lines; }
    }

    /// <summary>
    /// Gets a collection of floated boxes within this layout context.
    /// </summary>
    public IList<LayoutBox> Floats
    {
      get { return this.floats; }
    }

    /// <summary>
    /// Completely resets the BlockFlow for future layout
    /// requests.
    /// </summary>
    public void Reset()
    {
      // Floats and positioned boxes are cleared as well, whereas ResetLines keeps them for a new
      // pass of lines.
      this.ResetLines();
      this.Floats.Clear();
      this.PositionedBoxes.Clear();
    }

    /// <summary>
    /// Resets the BlockFlow such that new lines for
    /// layout may be requested and established.
    /// </summary>
    public void ResetLines()
    {
      IList<LineBox> lines = this.Lines;
      lines.Clear();
      // With currentLine null and lineBounds empty, float placement falls back to the top inset
      // and skips line narrowing until a new line is requested.
      this.currentLine = null;
      this.lineBounds = RectangleF.Empty;
    }
  }
}
