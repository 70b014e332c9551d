/*
 * Converts the report renderer's drawing calls into calls on an SVG-producing IReportCanvas,
 * passing every coordinate, size and pen width through SvgUnits. The class keeps its own copy of
 * the current transform and a rectangular clip. PushState and PopState save and restore both
 * through a stack, and they re-send them to the canvas. PreRender and PostRender bracket each
 * layout area and track the current area on a stack. For barcode areas, the fills inside the area
 * are gathered into one winding path and drawn once in PostRender. DrawString breaks text into
 * lines and blocks, then positions each block for alignment, justification, right-to-left and
 * vertical text, and tab leaders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Bidi;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

internal sealed class SvgDrawingCanvas: IDrawingCanvasEx, IDrawingCanvas
  {
    /// <summary>
    /// Receives every converted drawing call; this class never writes SVG itself.
    /// </summary>
    private readonly IReportCanvas _graphics;

    private readonly ITextMetricsProvider _metricsProvider;

    private readonly IImageManager _imageManager;

    /// <summary>
    /// Unit constants in twips: 15 twips is one pixel and 20 twips is one point. These set the
    /// smallest drawable image and the smallest pen width.
    /// </summary>
    private const int TwipsPerPixel = 15;

    private const int TwipsPerPoint = 20;

    private const int TwipsPerInch = 1440;

    /// <summary>
    /// An empty width or height here means no clip is in effect; the clip methods test for zero
    /// rather than for RectangleF.Empty.
    /// </summary>
    private RectangleF _clipBounds = RectangleF.Empty;

    /// <summary>
    /// Mirrors the canvas transform in report units; only its translation is converted to SVG units
    /// when it is sent to the canvas.
    /// </summary>
    private Matrix3x2 _matrix = Matrix3x2.Identity;

    /// <summary>
    /// Each entry holds a matrix and clip pair. Every PushState, including the one in PreRender for
    /// barcodes, must be matched by a PopState.
    /// </summary>
    private readonly Stack<GraphicsState> _states = new Stack<GraphicsState>();

    /// <summary>
    /// Nested layout areas; PostRender pops one and makes the next one current again.
    /// </summary>
    private readonly Stack<ILayoutArea> _currentContainerArea = new Stack<ILayoutArea>();

    private ILayoutArea _currentLayoutArea;

    /// <summary>
    /// Non-null only between PreRender and PostRender of a barcode area; while set, qualifying
    /// fills are collected here instead of being drawn.
    /// </summary>
    private PathEx _barcodePath;

    private SizeF _barcodeSize;

    private BrushEx _barcodeBrush;

    /// <summary>
    /// The transform in effect at the latest collected fill; PostRender draws the whole path with
    /// it.
    /// </summary>
    private Matrix3x2 _barcodeTransform;

    public SvgDrawingCanvas(IReportCanvas graphics, ITextMetricsProvider metricsProvider, IImageManager imageManager)
    {
      this._graphics = graphics;
      this._metricsProvider = metricsProvider;
      this._imageManager = imageManager;
    }

    /// <summary>
    /// Always returns true. For a barcode, the pushed state is popped in PostRender after the
    /// gathered path is drawn.
    /// </summary>
    bool IDrawingCanvasEx.PreRender(ILayoutArea layoutArea)
    {
      this._currentLayoutArea = layoutArea;
      this._currentContainerArea.Push(layoutArea);

      if (IsBarcode(layoutArea))
      {
        this._barcodePath = new PathEx()
        {
          FillMode = FillModeEx.Winding
        };
        this._barcodeSize = new System.Drawing.SizeF(layoutArea.Width, layoutArea.Height);
        ((IDrawingCanvas)this).PushState();
      }

      return true;
    }

    void IDrawingCanvasEx.PostRender(ILayoutArea layoutArea)
    {
      // Setting Transform also clears the clip, so the PopState that follows is what restores the
      // matrix and clip saved in PreRender.
      if (this._barcodePath != null)
      {
        Matrix3x2 barcodeTransform = this._barcodeTransform;
        ((IDrawingCanvas)this).Transform = barcodeTransform;
        ((IDrawingCanvas)this).DrawAndFillPath(null, this._barcodeBrush, this._barcodePath);
        ((IDrawingCanvas)this).PopState();
      }

      this._barcodePath = null;
      this._barcodeBrush = null;
      this._currentContainerArea.Pop();
      // Falls back to the enclosing area, or to null at the outermost level.
      this._currentLayoutArea = this._currentContainerArea.Count > 0 ? this._currentContainerArea.Peek() : null;
    }

    void IDrawingCanvasEx.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
    {
    }

    void IDrawingCanvasEx.DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
    {
      // With no current area, DrawString cannot take the single-line shortcut and always runs line
      // breaking. It stays null until the next PreRender or PostRender.
      this._currentLayoutArea = null;
      ((IDrawingCanvas)this).DrawString(value, font, brush, layoutRectangle, format);
    }

    void IDrawingCanvasEx.RenderAction(IAction action, RectangleF area, int pageNumber)
    {
      // Action isn't supported
    }

    bool IDrawingCanvasEx.IsDrawStringWithDelayedContentSupported => true;

    BrushEx IDrawingCanvas.CreateSolidBrush(Color color)
    {
      return new SolidColorBrush(color);
    }

    BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
    {
      return new LinearBrush(point1, point2, color1, color2, blend);
    }

    BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundColor)
    {
      return new RadialBrush(centerPoint, radiusX, radiusY, centerColor, surroundColor);
    }

    BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx style, Color foreColor, Color backColor)
    {
      return new HatchBrush(style, foreColor, backColor);
    }

    PenEx IDrawingCanvas.CreatePen(Color color, float width)
    {
      return new PenData() { Color = color, Width = width };
    }

    PenEx IDrawingCanvas.CreatePen(Color color)
    {
      // 15 twips gives a one-pixel default pen, although CreatePen later raises any width below 20
      // to 20.
      return new PenData() { Color = color, Width = TwipsPerPixel /*1px*/ };
    }

    ImageEx IDrawingCanvas.CreateImage(ImageInfo image)
    {
      // The id is passed by ref, so the id CachedImage keeps is whatever the image manager leaves
      // in it after the call.
      string cacheId = null;
      this._imageManager.CacheImage(image, ref cacheId);
      return new CachedImage(this._imageManager, cacheId);
    }

    ImageEx IDrawingCanvas.CreateImage(ImageInfo image, string cacheId)
    {
      this._imageManager.CacheImage(image, ref cacheId);
      return new CachedImage(this._imageManager, cacheId);
    }

    void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f)
    {
      // Images narrower or shorter than one pixel, which is 15 twips, are skipped.
      if (width < TwipsPerPixel || height < TwipsPerPixel)
      {
        return;
      }

      // Only images made by CreateImage can be drawn here, because the cast requires CachedImage.
      // Opacity arrives on a 0–100 scale and is passed as 0–1.
      CachedImage rdlSvgImage = (CachedImage)image;
      this._graphics.DrawImage(rdlSvgImage.Image, rdlSvgImage.CacheId,
        new System.Drawing.Size((int)Math.Round(SvgUnits.ToSvgX(rdlSvgImage.Size.Width)), (int)Math.Round(SvgUnits.ToSvgY(rdlSvgImage.Size.Height))),
        SvgUnits.ToSvgRect(new RectangleF(x, y, width, height)), opacity / 100F);
    }

    void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to)
    {
      this._graphics.DrawLine(CreatePen(pen), SvgUnits.ToSvgPoint(from), SvgUnits.ToSvgPoint(to));
    }

    void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
    {
      // Works on a copy, so the flag and trimming changes below do not reach the caller's format.
      StringFormatEx currentFormat = format.Clone();
      bool isVertical = (currentFormat.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
      if (isVertical)
      {
        // Vertical layout is dropped in favour of horizontal when line spacing, character spacing
        // or justification is requested.
        if (currentFormat.LineSpacing != 0 ||
            currentFormat.CharacterSpacing != 0 ||
            currentFormat.IsJustified)
        {
          isVertical = false;
          currentFormat.FormatFlags &= ~StringFormatFlagsEx.DirectionVertical;
        }
      }

      // No-wrap and char-wrap force the NoWrap flag and character trimming unless ellipsis
      // trimming is set. Word wrap keeps word-ellipsis trimming or otherwise uses word trimming.
      switch (currentFormat.WrapMode)
      {
        case WrapMode.NoWrap:
        case WrapMode.CharWrap:
          if (currentFormat.Trimming != StringTrimmingEx.EllipsisCharacter)
            currentFormat.Trimming = StringTrimmingEx.Character;

          currentFormat.FormatFlags |= StringFormatFlagsEx.NoWrap;
          break;
        case WrapMode.WordWrap:
          if (currentFormat.Trimming != StringTrimmingEx.EllipsisWord)
            currentFormat.Trimming = StringTrimmingEx.Word;
          break;
      }

      SvgCanvas.SvgFont fontInfo = new SvgCanvas.SvgFont(font.Family, font.Size, DegenerateStyle(font.Style, font.Weight, font.Decoration));
      // A zero width or height makes the rectangle unbounded for line breaking in both directions.
      float maxWidth = ((layoutRectangle.Width != 0) && (layoutRectangle.Height != 0)) ? layoutRectangle.Width : float.MaxValue;
      float maxHeight = ((layoutRectangle.Width != 0) && (layoutRectangle.Height != 0)) ? layoutRectangle.Height : float.MaxValue;
      if (format.ShrinkToFit)
      {
        value = value.TrimEnd('\n', '\r'); // Trim last empty line.
      }

      ITextContentRange textContentRange = _currentLayoutArea?.ContentRange as ITextContentRange;
      // A single-line content range skips measuring and wrapping: the whole value becomes one last
      // line with one block at X 0.
      IList<LineBreakingUtils.Line> lines = textContentRange != null && textContentRange.IsSingleLine
        ? (IList<LineBreakingUtils.Line>)new[] { new LineBreakingUtils.Line(new LineBreakingUtils.TextBlock(0f, value), true) }
        : LineBreakingUtils.BreakLines(value, this._metricsProvider, currentFormat, font, new System.Drawing.SizeF(maxWidth, maxHeight)).ToList();

      int linesCount = lines.Count;
      if (linesCount == 0)
      {
        return;
      }

      // Clipping applies when NoClip is absent or trimming is active, and only when the rectangle
      // has a positive size.
      bool needClip = ((currentFormat.FormatFlags & StringFormatFlagsEx.NoClip) == 0 ||
                       currentFormat.Trimming != StringTrimmingEx.None) &&
                      layoutRectangle.Width > 0 && layoutRectangle.Height > 0;
      if (needClip)
      {
        // Suppress client-side clipping due to custom algorithms are turned on.
        currentFormat.FormatFlags |= StringFormatFlagsEx.NoClip;

        ((IDrawingCanvas)this).PushState();
        ((IDrawingCanvas)this).IntersectClip(RectangleF.Inflate(layoutRectangle, 0f, 30f));
      }

      SvgBrush brushMapped = createBrush(brush);
      if (brushMapped == null)
      {
        // Nothing to draw: exit.
        if (needClip)
        {
          ((IDrawingCanvas)this).PopState();
        }

        return;
      }

      bool isRightToLeft = (currentFormat.FormatFlags & StringFormatFlagsEx.DirectionRightToLeft) != 0;

      float lineSpacing = this._metricsProvider.GetFontMetrics(font).LineSpacing;
      float charSpacing = currentFormat.LineSpacing;            // NOTE: line height spacing
      bool isJustified = currentFormat.IsJustified;
      TextJustify justification = currentFormat.TextJustify;

      for (int lineNumber = 0; lineNumber < linesCount; lineNumber++)
      {
        LineBreakingUtils.Line line = lines[lineNumber];
        // hAlign marks the last line, except under DistributeAllLines, where every line is spread
        // instead. hJustify spreads extra width over characters: on non-last lines for Distribute,
        // and on all lines for DistributeAllLines. vJustify spreads extra width over whitespace
        // runs on non-last lines for Auto.
        bool hAlign = line.IsLast && (!isJustified || !(justification == TextJustify.DistributeAllLines));
        bool hJustify = !isVertical && isJustified && ((!line.IsLast && justification == TextJustify.Distribute) || justification == TextJustify.DistributeAllLines);
        bool vJustify = !isVertical && isJustified && !line.IsLast && justification == TextJustify.Auto;
        LineBreakingUtils.LineBlock[] blocks = line.Blocks as LineBreakingUtils.LineBlock[] ?? line.Blocks.ToArray();
        if (!isVertical && isRightToLeft)
        {
          // Reversing the blocks makes right-to-left lines emit their blocks in the opposite
          // order.
          Array.Reverse(blocks);
        }

        for (int i = 0; i < blocks.Length; i++)
        {
          LineBreakingUtils.LineBlock block = blocks[i];

          // Each block spans up to the next block's start, or to the end of the rectangle.
          // Example: blocks at X 0 and 1200 in a 3000-wide rectangle give lengths 1200 and 1800.
          float itemLength = ((i < blocks.Length - 1) ? blocks[i + 1].X : (isVertical ? layoutRectangle.Height : layoutRectangle.Width)) - block.X;
          float hDelta = layoutRectangle.Width - lineSpacing * linesCount - charSpacing * (linesCount - 1);
          if (layoutRectangle.Width == 0 && hDelta < 0)
          {
            // Sometimes `hDelta` may be not zero - ignore it.
            hDelta = 0;
          }

          // LineAlignment maps Near to 0, Center to 0.5 and Far to 1. The factor scales the space
          // left over after all lines.
          float hFillRate = currentFormat.LineAlignment == StringAlignmentEx.Near ? 0.0f : currentFormat.LineAlignment == StringAlignmentEx.Center ? 0.5f : 1.0f;

          // Example: height 1000, lineSpacing 240, two lines and no extra spacing leave vDelta
          // 520. Centering adds 260, so the second line's top is Y + 240 + 260.
          float vDelta = layoutRectangle.Height - lineSpacing * linesCount - charSpacing * (linesCount - 1);
          if (layoutRectangle.Height == 0 && vDelta < 0)
          {
            // Sometimes `vDelta` may be not zero - ignore it.
            vDelta = 0;
          }

          float renderingPlaceTop = (isVertical ? layoutRectangle.Y + block.X : // block X in lines is actually Y
            (layoutRectangle.Y + (lineSpacing + charSpacing) * lineNumber + (hFillRate * vDelta)));


          // In vertical mode the first line takes the rightmost column, and each later line moves
          // one column further left.
          float renderingPlaceLeft = isVertical ? layoutRectangle.X + (lineSpacing + charSpacing) * (linesCount - lineNumber - 1) + ((1.0f - hFillRate) * hDelta) :
            layoutRectangle.X + block.X;

          float renderingPlaceWidth = isVertical ? lineSpacing : itemLength;
          float renderingPlaceHeight = isVertical ? itemLength : lineSpacing; // Rotate rendering rect in vertical mode to simplify all overlying logic.

          if (block is LineBreakingUtils.Tab tab)
          {
            // A tab draws its leader character, or failing that its own text. After trimming, a
            // blank leader draws nothing.
            string leadingChar = string.IsNullOrEmpty(tab.LeadingChar) ? block.Text : tab.LeadingChar;
            leadingChar = (leadingChar ?? string.Empty).Trim();
            if (!string.IsNullOrEmpty(leadingChar))
            {
              float leadingCharLength = this._metricsProvider.MeasureString(font, leadingChar, currentFormat, tab.Width, lineSpacing + TwipsPerPoint).Width;
              if (leadingCharLength >= 1)
              {
                // The leader repeats as many whole times as it fits. Example: a 600-wide tab with
                // a 100-wide dot gives six dots.
                int repeatN = (int)Math.Floor(tab.Width / leadingCharLength);
                if (repeatN >= 1)
                {
                  string drawingString = repeatN == 1 ? leadingChar : Enumerable.Repeat(leadingChar, repeatN)
                        .Aggregate(new StringBuilder(), (acc, l) => acc.Append(l)).ToString();
                  this._graphics.DrawString(drawingString, fontInfo, brushMapped, SvgUnits.ToSvgRect(
                          new RectangleF(renderingPlaceLeft, renderingPlaceTop, renderingPlaceWidth, renderingPlaceHeight)), currentFormat, 0f, 0f, SvgUnits.ToSvgX(itemLength));


                }
              }
            }

            continue;
          }

          // Trailing whitespace is dropped, and blocks with nothing left are skipped.
          string outStr = block.Text.TrimEnd();
          if (string.IsNullOrEmpty(outStr))
          {
            continue;
          }

          if (isRightToLeft && !isVertical)
          {
            // Right-to-left horizontal text is reordered by the bidi helper before drawing.
            outStr = BiDiHelper.ProcessString(outStr, true);
          }

          float itemLengthAdjusted = 0;

          if (hAlign || hJustify || vJustify)
          {
            // The measured width is needed for alignment and for both kinds of justification.
            // Blocks measuring under one unit are skipped, and wider results are capped at the
            // block's span.
            itemLengthAdjusted = this._metricsProvider.MeasureString(font, outStr, currentFormat, itemLength, lineSpacing + TwipsPerPoint).Width;
            if (itemLengthAdjusted < 1)
            {
              continue;
            }

            if (itemLengthAdjusted > itemLength)
            {
              itemLengthAdjusted = itemLength;
            }
          }

          // Char spacing.
          float charSpacingAdjusted = currentFormat.CharacterSpacing;

          // Space spacing.
          float spaceSpacingAdjusted = 0;
          if (hJustify)
          {
            // Correcting char spacing to justify text.
            int itemLengthAdjustedInCharactersCount = StringInfo.ParseCombiningCharacters(outStr).Length;
            if (itemLengthAdjustedInCharactersCount > 1)
            {
              charSpacingAdjusted += (itemLength - itemLengthAdjusted) / (itemLengthAdjustedInCharactersCount - 1);
            }
          }
          else if (vJustify)
          {
            // Correcting whitespaces to justify text.
            int whitespacesCount = CalculateWhiteSpacesCount(outStr);
            if (whitespacesCount > 0)
            {
              spaceSpacingAdjusted += (itemLength - itemLengthAdjusted) / whitespacesCount;
            }
          }

          // Aligned last lines get only their measured width, so the canvas can place them inside
          // the slot. All other lines use the full slot.
          float rectLength = hAlign ? itemLengthAdjusted : itemLength;

          this._graphics.DrawString(outStr, fontInfo, brushMapped, SvgUnits.ToSvgRect(
              new RectangleF(renderingPlaceLeft, renderingPlaceTop, renderingPlaceWidth, renderingPlaceHeight)),
            currentFormat, SvgUnits.ToSvgX(charSpacingAdjusted), SvgUnits.ToSvgX(spaceSpacingAdjusted),
            SvgUnits.ToSvgX(rectLength));
        }
      }

      if (needClip)
      {
        ((IDrawingCanvas)this).PopState();
      }
    }

    TextRenderingHintEx IDrawingCanvas.TextRenderingHint { get; set; }

    SmoothingModeEx IDrawingCanvas.SmoothingMode { get; set; }

    void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect)
    {
      // With an inset pen, the rectangle moves in by half the pen width on every side. Example:
      // width 40 shrinks each dimension by 40.
      float offset = ((float)pen.Width / 2f);

      if (pen.Alignment == PenAlignment.Inset)
      {
        rect.Inflate(new SizeF(-offset, -offset));
      }

      this._graphics.DrawRectangle(CreatePen(pen), SvgUnits.ToSvgRect(rect));
    }

    void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect)
    {
      if (this._barcodePath != null)
      {
        System.Drawing.SizeF size = rect.Size;
        // During a barcode area, a rectangle is collected only if both its width and height differ
        // from the area's size by more than 20. Example: in a 2880 by 1440 area, a 2880 by 1440
        // fill is drawn directly, while a 30 by 1200 bar is collected.
        if (Math.Abs(size.Width - this._barcodeSize.Width) > 20f &&
            Math.Abs(size.Height - this._barcodeSize.Height) > 20f)
        {
          if (this._barcodeBrush == null)
          {
            // Only solid brushes work here, and the first brush sets the colour for the whole
            // barcode path.
            this._barcodeBrush = new SolidColorBrush(((SolidColorBrush)brush).Color);
          }

          this._barcodeTransform = this._matrix;
          this._barcodePath.AddRectangle(rect);
          return;
        }
      }

      this._graphics.FillRectangle(createBrush(brush), SvgUnits.ToSvgRect(rect));
    }

    /// <summary>
    /// Returns a copy; changing it does not affect the canvas clip.
    /// </summary>
    RectangleF IDrawingCanvas.ClipBounds => new RectangleF(this._clipBounds.X, this._clipBounds.Y, this._clipBounds.Width, this._clipBounds.Height);

    void IDrawingCanvas.IntersectClip(RectangleF rect)
    {
      float rectX = rect.X;
      float rectY = rect.Y;
      float rectWidth = rect.Width;
      float rectHeight = rect.Height;

      // Intersect old and new clip regions.

      rect = new RectangleF(rectX, rectY, rectWidth, rectHeight);

      // With no current clip, meaning zero width or height, the new rectangle simply replaces it.
      // Otherwise the two rectangles are intersected.
      if (this._clipBounds.Width != 0.0 && this._clipBounds.Height != 0.0)
      {
        if (this._clipBounds.Width != 0f && this._clipBounds.Height != 0f)
        {
          this._clipBounds = RectangleF.Intersect(this._clipBounds, rect);
        }
        else
        {
          this._clipBounds = rect;
        }
      }
      else
      {
        this._clipBounds = rect;
      }

      // A result with zero width or height resets the canvas clip instead of setting an empty one.
      if (this._clipBounds.Width != 0.0 && this._clipBounds.Height != 0.0)
      {
        this._graphics.SetClip(SvgUnits.ToSvgRect(this._clipBounds));
      }
      else
      {
        this._graphics.ResetClip();
      }
    }

    void IDrawingCanvas.IntersectClip(PathEx path)
    {
      // The clip is tracked as the path's bounding box, but a non-empty result sends the path's
      // own shape to the canvas.
      System.Drawing.RectangleF bounds = path.GetBounds();

      // Intersect old and new clip regions.
      if (this._clipBounds.Width != 0.0 && this._clipBounds.Height != 0.0)
      {
        if (this._clipBounds.Height != 0f)
        {
          this._clipBounds = RectangleF.Intersect(this._clipBounds, bounds);
        }
        else
        {
          this._clipBounds = bounds;
        }
      }
      else
      {
        this._clipBounds = bounds;
      }

      if (this._clipBounds.Width != 0.0 && this._clipBounds.Height != 0.0)
      {
        this._graphics.SetClip(SvgUnits.ToSvgPath(path));
      }
      else
      {
        this._graphics.ResetClip();
      }
    }

    void IDrawingCanvas.PushState()
    {
      // Saves only the matrix and the clip rectangle; canvas settings such as smoothing are not
      // part of the state.
      this._states.Push(new GraphicsState(this._matrix, this._clipBounds));
    }

    void IDrawingCanvas.PopState()
    {
      // Stack.Pop throws InvalidOperationException if there is no matching PushState.
      GraphicsState state = this._states.Pop();
      this._matrix = state.Matrix;
      this._clipBounds = state.Clip;
      Matrix3x2 matrix = (this._matrix);
      // The restored transform and clip are re-sent, because nested calls may have changed the
      // canvas directly.
      this._graphics.SetTransform(new Matrix3x2(matrix.M11, matrix.M12, matrix.M21, matrix.M22, SvgUnits.ToSvgX(matrix.M31), SvgUnits.ToSvgY(matrix.M32)));

      if (this._clipBounds.Width != 0 && this._clipBounds.Height != 0)
      {
        this._graphics.SetClip(SvgUnits.ToSvgRect(this._clipBounds));
      }
      else
      {
        this._graphics.ResetClip();
      }
    }

    void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect)
    {
      // Uses the same inset adjustment as DrawRectangle.
      float offset = ((float)pen.Width / 2f);

      if (pen.Alignment == PenAlignment.Inset)
      {
        rect.Inflate(new SizeF(-offset, -offset));
      }

      this._graphics.DrawEllipse(CreatePen(pen), SvgUnits.ToSvgRect(rect));
    }

    void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect)
    {
      this._graphics.FillEllipse(createBrush(brush), SvgUnits.ToSvgRect(rect));
    }

    void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] polygon)
    {
      // Fewer than two points draws nothing.
      if (polygon.Length < 2)
      {
        return;
      }

      PointF[] mapped = polygon.Select(p => new PointF(SvgUnits.ToSvgX(p.X), SvgUnits.ToSvgY(p.Y))).ToArray();

      // For an inset pen, the stroke is doubled and clipped to the polygon, so only the inner
      // half, at the original width, stays visible. The caller's pen is changed in place until it
      // is halved below.
      if (pen.Alignment == PenAlignment.Inset)
      {
        pen.Width *= 2f;
        var path = new PathEx();
        path.AddLines(mapped);
        path.CloseAllFigures();
        // The path is built from points already converted to SVG units, so it is passed to the
        // canvas without further mapping.
        this._graphics.SetClip(path);
      }

      // Chart shapes use a miter limit of 1; all other shapes use 4.
      this._graphics.DrawPolygon(CreatePen(pen, IsChart(this._currentLayoutArea) ? 1 : 4), mapped);
      if (pen.Alignment != PenAlignment.Inset)
      {
        return;
      }

      pen.Width *= 0.5f;

      // Restores the tracked rectangular clip, replacing the temporary polygon clip.
      if (this._clipBounds.Width != 0.0 && this._clipBounds.Height != 0.0)
      {
        this._graphics.SetClip(SvgUnits.ToSvgRect(this._clipBounds));
      }
      else
      {
        this._graphics.ResetClip();
      }
    }

    void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
    {
      if (polygon.Length < 2)
      {
        return;
      }

      if (this._barcodePath != null)
      {
        if (this._barcodeBrush == null)
        {
          this._barcodeBrush = new SolidColorBrush(((SolidColorBrush)brush).Color);
        }

        this._barcodeTransform = this._matrix;
        // Points are added in report units because PostRender maps the whole path when it draws
        // it.
        this._barcodePath.AddPolygon(polygon);
        return;
      }

      this._graphics.FillPolygon(createBrush(brush), polygon.Select(p => new PointF(SvgUnits.ToSvgX(p.X), SvgUnits.ToSvgY(p.Y))).ToArray());
    }

    void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
    {
      if (polyLine.Length < 2)
      {
        return;
      }

      this._graphics.DrawLines(CreatePen(pen, IsChart(this._currentLayoutArea) ? 1 : 4), polyLine.Select(p => new PointF(SvgUnits.ToSvgX(p.X), SvgUnits.ToSvgY(p.Y))).ToArray());
    }

    private static System.Drawing.FontStyle DegenerateStyle(GrapeCity.QuaveRen.Drawing.FontStyle style, FontWeight weight, FontDecoration decoration)
    {
      System.Drawing.FontStyle result = default;
      // Only the weights 600, 700, 800, 900 and 1000 count as bold; an in-between value such as
      // 650 does not.
      switch ((int)weight)
      {
        case 600:
        case 700:
        case 800:
        case 900:
        case 1000:
          result |= System.Drawing.FontStyle.Bold;
          break;
      }

      if (style == GrapeCity.QuaveRen.Drawing.FontStyle.Italic)
      {
        result |= System.Drawing.FontStyle.Italic;
      }

      // Underline and line-through are tested one after the other, so at most one of them is set.
      if (decoration == FontDecoration.Underline)
      {
        result |= System.Drawing.FontStyle.Underline;
      }
      else if (decoration == FontDecoration.LineThrough)
      {
        result |= System.Drawing.FontStyle.Strikeout;
      }

      return result;
    }

    Matrix3x2 IDrawingCanvas.Transform
    {
      get => this._matrix;
      set
      {
        // Setting the same matrix again is a no-op and keeps the current clip.
        if (this._matrix == value)
        {
          return;
        }

        this._matrix = value;
        Matrix3x2 matrix = value;
        this._graphics.SetTransform(new Matrix3x2(matrix.M11, matrix.M12, matrix.M21, matrix.M22, SvgUnits.ToSvgX(matrix.M31), SvgUnits.ToSvgY(matrix.M32)));

        // Any change of transform clears both the tracked clip and the canvas clip.
        this._clipBounds = RectangleF.Empty;
        this._graphics.ResetClip();
      }
    }

    void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
    {
      // Empty paths draw nothing.
      if (path.IsEmpty)
      {
        return;
      }

      PathEx pathMapped = SvgUnits.ToSvgPath(path);
      if (pen != null && pen.Alignment == PenAlignment.Inset)
      {
        // Inset stroking doubles the pen width and clips to the path, as DrawPolygon does, then
        // restores the tracked clip. A null pen or brush is passed to the canvas as null.
        pen.Width *= 2f;
        this._graphics.SetClip(pathMapped);
        this._graphics.FillAndDrawPath(brush != null ? createBrush(brush) : null, pen != null ? CreatePen(pen, IsChart(this._currentLayoutArea) ? 1 : 4) : null, pathMapped);
        if (pen != null && pen.Alignment == PenAlignment.Inset)
        {
          pen.Width *= 0.5f;
        }

        if (this._clipBounds.Width != 0.0 && this._clipBounds.Height != 0.0)
        {
          this._graphics.SetClip(SvgUnits.ToSvgRect(this._clipBounds));
        }
        else
        {
          this._graphics.ResetClip();
        }
      }
      else
      {
        this._graphics.FillAndDrawPath(brush != null ? createBrush(brush) : null, pen != null ? CreatePen(pen, IsChart(this._currentLayoutArea) ? 1 : 4) : null, pathMapped);
      }
    }

    private static bool IsChart(ILayoutArea layoutArea)
    {
      if (layoutArea == null)
      {
        return false;
      }

      // Counts as a chart if the report item implements either of the two chart interfaces.
      return layoutArea.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart
        || layoutArea.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
    }

    private static bool IsBarcode(ILayoutArea layoutArea)
    {
      return layoutArea != null && layoutArea.ReportItem is IBarcodeReportItem;
    }

    private static IPen CreatePen(PenEx pen, int miterLimit = 4)
    {
      float width = pen.Width;
      System.Drawing.Color color = pen.Color;
      // A small line shown incorrectly in high zooms, set min limit to pen width to avoid bugs.
      if (width < TwipsPerPoint)
      {
        width = (float)TwipsPerPoint;
      }

      // Cap, join and dash values are mapped by enum member name onto System.Drawing.Drawing2D.
      // Enum.Parse throws ArgumentException for a name with no match.
      return new SvgCanvas.SvgPenStyle(SvgUnits.ToSvgX(width), color, null,
        (System.Drawing.Drawing2D.LineCap)Enum.Parse(typeof(System.Drawing.Drawing2D.LineCap), pen.StartCap.ToString()), (System.Drawing.Drawing2D.LineCap)Enum.Parse(typeof(System.Drawing.Drawing2D.LineCap), pen.EndCap.ToString()), (System.Drawing.Drawing2D.LineJoin)Enum.Parse(typeof(System.Drawing.Drawing2D.LineJoin), pen.LineJoin.ToString()), miterLimit,
        (System.Drawing.Drawing2D.DashStyle)Enum.Parse(typeof(System.Drawing.Drawing2D.DashStyle), pen.DashStyle.ToString()), null);
    }

    private static SvgBrush createBrush(BrushEx brush)
    {
      // Brushes must derive from BrushBase, as every brush the Create methods return does.
      return ((BrushBase)brush).MapBrush();
    }

    private static int CalculateWhiteSpacesCount(string outStr)
    {
      int whitespacesCount = 0;
      for (int i = 0; i < outStr.Length; i++)
      {
        if (char.IsWhiteSpace(outStr[i]))
        {
          whitespacesCount++;

          // Skips the rest of a whitespace run, so each run counts once.
          while ((i != outStr.Length - 1) && char.IsWhiteSpace(outStr[i + 1]))
          {
            i++;
          }
        }
      }

      return whitespacesCount;
    }

    /// <summary>
    /// One saved entry on the state stack: the transform and the clip rectangle as they were at
    /// PushState.
    /// </summary>
    private struct GraphicsState
    {
      public readonly Matrix3x2 Matrix;

      public readonly System.Drawing.RectangleF Clip;

      public GraphicsState(Matrix3x2 matrix, System.Drawing.RectangleF clip)
      {
        this.Matrix = matrix;
        this.Clip = clip;
      }
    }
  }
