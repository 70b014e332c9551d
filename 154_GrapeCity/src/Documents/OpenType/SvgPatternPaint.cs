/*
 * Fills a path with an SVG pattern by drawing the pattern's child elements once per tile across
 * the painted area. Create takes the pattern attributes from the referencing pattern, falling back
 * to the target pattern. It computes the pattern transform, the painted bounds from a calculator
 * given that transform's inverse, and the tile position and size, returning null whenever any of
 * these is degenerate. Fill clips to the path, optionally inside a transparency layer, and steps a
 * tile grid over the bounds. For each tile it sets the context transform through
 * ApplyTileTransform before rendering the children. Fill changes the shared SvgRenderContext2 and
 * puts its transform, X and Y back before it returns.
 */
namespace GrapeCity.Documents.OpenType
{
  #nullable disable
  using GrapeCity.Documents.Common;
  using GrapeCity.Documents.Drawing;
  using GrapeCity.Documents.Imaging;
  using GrapeCity.Documents.Svg;
  using System;
  using System.Collections.Generic;
  using System.Drawing;

  internal class SvgPatternPaint : SvgPaint2
  {
    private readonly SvgRenderContext2 context;
    /// <summary>
    /// Pattern transform combined with the element's user-space transform; the transform of every
    /// tile is built from it.
    /// </summary>
    private readonly Matrix matrix;
    /// <summary>
    /// patternContentUnits; ApplyTileTransform consults it only when there is no viewBox.
    /// </summary>
    private readonly SvgUnitType contentUnits;
    private readonly SvgViewBox? viewBox;
    private readonly SvgPreserveAspectRatio preserveAspectRatio;
    private readonly SvgElementCollection children;
    private readonly SvgGraphicsElement element;
    private readonly float opacity;
    /// <summary>
    /// Limits of the painted area that the tile grid must cover.
    /// </summary>
    private readonly float boundsLeft;
    private readonly float boundsRight;
    private readonly float boundsTop;
    private readonly float boundsBottom;
    /// <summary>
    /// Origin and size of the pattern tile; every tile origin Fill uses differs from tileX and
    /// tileY by whole multiples of the tile size.
    /// </summary>
    private readonly float tileX;
    private readonly float tileY;
    private readonly float tileWidth;
    private readonly float tileHeight;
    /// <summary>
    /// Object bounding box size, left at 0 unless object units required it; it scales the children
    /// for objectBoundingBox content units.
    /// </summary>
    private readonly float objectWidth;
    private readonly float objectHeight;
    /// <summary>
    /// Whether each tile gets its own clip rectangle, taken from ClipsContent.
    /// </summary>
    private readonly bool clipToTile;

    private SvgPatternPaint(
      SvgRenderContext2 documentContext,
      Matrix matrix,
      SvgUnitType patternContentUnits,
      SvgViewBox? viewBox,
      SvgPreserveAspectRatio preserveAspectRatio,
      SvgElementCollection referencedElements,
      SvgGraphicsElement currentElement,
      bool overflowHidden,
      float opacity,
      float boundsLeft,
      float boundsRight,
      float boundsTop,
      float boundsBottom,
      float tileX,
      float tileY,
      float tileWidth,
      float tileHeight,
      float objectWidth,
      float objectHeight)
    {
      this.context = documentContext;
      this.matrix = matrix;
      this.contentUnits = patternContentUnits;
      this.viewBox = viewBox;
      this.preserveAspectRatio = preserveAspectRatio;
      this.children = referencedElements;
      this.element = currentElement;
      this.clipToTile = overflowHidden;
      this.opacity = opacity;
      this.boundsLeft = boundsLeft;
      this.boundsRight = boundsRight;
      this.boundsTop = boundsTop;
      this.boundsBottom = boundsBottom;
      this.tileX = tileX;
      this.tileY = tileY;
      this.tileWidth = tileWidth;
      this.tileHeight = tileHeight;
      this.objectWidth = objectWidth;
      this.objectHeight = objectHeight;
    }

    internal static SvgPaint2 Create(
      SvgRenderContext2 documentContext,
      SvgGeometryElement patternedElement,
      GraphicsPath path,
      SvgGraphicsElement currentElement,
      SvgPatternElement patternRef,
      SvgPatternElement targetPattern,
      float opacity)
    {
      // Opacity below 0.0001 means nothing visible, so no paint.
      if (opacity < 0.0001f)
        return (SvgPaint2) null;
      SvgElementCollection referencedElements = patternRef.bs();
      SvgUnitType svgUnitType1;
      SvgUnitType svgUnitType2;
      SvgViewBox? viewBox;
      SvgPreserveAspectRatio preserveAspectRatio;
      SvgLength svgLength1;
      SvgLength svgLength2;
      SvgLength svgLength3;
      SvgLength svgLength4;
      List<SvgTransform> patternTransform;
      // If the referencing pattern has no real children the target's are used; without a target,
      // or if the target has none either, there is no paint.
      if (SvgPaint2.HasOnlyMetadata(referencedElements))
      {
        bool flag = false;
        if (targetPattern != null)
        {
          referencedElements = targetPattern.bs();
          if (!SvgPaint2.HasOnlyMetadata(referencedElements))
            flag = true;
        }
        if (!flag)
          return (SvgPaint2) null;
      }
      // Each attribute missing on the referencing pattern is taken from the target; without a
      // target the referencing pattern resolves its own values.
      if (targetPattern != null)
      {
        svgLength1 = patternRef.X ?? targetPattern.ResolveX();
        svgLength2 = patternRef.Y ?? targetPattern.ResolveY();
        svgLength3 = patternRef.Width ?? targetPattern.ResolveWidth();
        svgLength4 = patternRef.Height ?? targetPattern.ResolveHeight();
        preserveAspectRatio = patternRef.PreserveAspectRatio ?? targetPattern.ResolvePreserveAspectRatio();
        viewBox = patternRef.ViewBox ?? targetPattern.ViewBox;
        svgUnitType1 = patternRef.PatternUnits ?? targetPattern.ResolvePatternUnits();
        svgUnitType2 = patternRef.PatternContentUnits ?? targetPattern.ResolvePatternContentUnits();
        patternTransform = patternRef.PatternTransform ?? targetPattern.PatternTransform;
      }
      else
      {
        svgLength1 = patternRef.ResolveX();
        svgLength2 = patternRef.ResolveY();
        svgLength3 = patternRef.ResolveWidth();
        svgLength4 = patternRef.ResolveHeight();
        preserveAspectRatio = patternRef.ResolvePreserveAspectRatio();
        viewBox = patternRef.ViewBox;
        svgUnitType1 = patternRef.ResolvePatternUnits();
        svgUnitType2 = patternRef.ResolvePatternContentUnits();
        patternTransform = patternRef.PatternTransform;
      }
      SvgRenderContext2.SavedState savedState = documentContext.FindState(currentElement);
      SvgBoundingBoxCalculator userSpace = currentElement.bb(savedState);
      // The pattern transform is combined with the user-space transform, and its inverse goes to
      // the painted-bounds calculation, so a singular transform ends with no paint.
      Matrix matrix = SvgTransform.ComputeMatrix(userSpace, patternTransform).Multiply(userSpace.Transform);
      Matrix inverse = matrix.Invert();
      if ((object) inverse == null)
        return (SvgPaint2) null;
      // Painted bounds come from be() with the patterned geometry, its path and the inverse
      // transform; missing bounds mean no paint.
      SvgBoundingBoxCalculator paintBounds = currentElement.be(savedState, SvgBoundingBoxType.Object, true, patternedElement, path, inverse);
      if (!paintBounds.HasBounds)
        return (SvgPaint2) null;
      float left = paintBounds.BoundsLeft;
      float right = paintBounds.BoundsRight;
      float top = paintBounds.BoundsTop;
      float bottom = paintBounds.BoundsBottom;
      // Painted bounds thinner than 0.0001 in either direction give no paint.
      if (right - left < 0.0001f || bottom - top < 0.0001f)
        return (SvgPaint2) null;
      float objectLeft = 0.0f;
      float objectTop = 0.0f;
      float objectWidth = 0.0f;
      float objectHeight = 0.0f;
      // Object bounds are read only when pattern units are objectBoundingBox, or content units are
      // and no viewBox takes over; otherwise the object origin and size stay 0.
      if (svgUnitType1 == SvgUnitType.ObjectBoundingBox || svgUnitType2 == SvgUnitType.ObjectBoundingBox && !viewBox.HasValue)
      {
        SvgBoundingBoxCalculator objectBounds = currentElement.bd(savedState, SvgBoundingBoxType.Object, false);
        if (!objectBounds.HasBounds)
          return (SvgPaint2) null;
        objectLeft = objectBounds.BoundsLeft;
        objectTop = objectBounds.BoundsTop;
        objectWidth = objectBounds.BoundsRight - objectLeft;
        objectHeight = objectBounds.BoundsBottom - objectTop;
      }
      // A viewBox of zero size would be divided by when tiles are scaled, so it gives no paint.
      if (viewBox.HasValue && (viewBox.Value.Width < 0.0001f || viewBox.Value.Height < 0.0001f))
        return (SvgPaint2) null;
      float instanceWidth;
      float instanceHeight;
      float instanceX;
      float instanceY;
      // Object units scale the pattern lengths by the object size and offset them by its origin:
      // if c(1f) on the x length gives 0.25 for an object 200 wide at left 10, the tile starts at
      // 60.
      if (svgUnitType1 == SvgUnitType.ObjectBoundingBox)
      {
        instanceX = objectWidth * svgLength1.c(1f) + objectLeft;
        instanceY = objectHeight * svgLength2.c(1f) + objectTop;
        instanceWidth = objectWidth * svgLength3.c(1f);
        instanceHeight = objectHeight * svgLength4.c(1f);
      }
      else
      {
        instanceX = svgLength1.a(userSpace, SvgPaintType2.a);
        instanceY = svgLength2.a(userSpace, SvgPaintType2.b);
        instanceWidth = svgLength3.a(userSpace, SvgPaintType2.a);
        instanceHeight = svgLength4.a(userSpace, SvgPaintType2.b);
      }
      // A tile under 0.0001 wide or high would make the tiling loops in Fill advance by almost
      // nothing, so no paint is made.
      if (instanceWidth < 0.0001f || instanceHeight < 0.0001f)
        return (SvgPaint2) null;
      // Per-tile clipping follows patternRef.ClipsContent(), not the target pattern.
      return (SvgPaint2) new SvgPatternPaint(documentContext, matrix, svgUnitType2, viewBox, preserveAspectRatio, referencedElements, currentElement, patternRef.ClipsContent(), opacity, left, right, top, bottom, instanceX, instanceY, instanceWidth, instanceHeight, objectWidth, objectHeight);
    }

    internal override void Fill(GcGraphics gcGraphics, IPath path)
    {
      SvgRenderContext2 context = this.context;
      bool flag = false;
      // Partial opacity is applied once to the whole pattern through a transparency layer over the
      // path bounds; an empty path returns before anything is pushed or changed.
      if (this.opacity < 1.0f)
      {
        RectangleF bounds = path.GetBounds();
        if (bounds.IsEmpty)
          return;
        gcGraphics.PushTransparencyLayer(new RectangleF?(bounds), this.opacity);
        flag = true;
      }
      // The context's transform and X, Y are saved because rendering tiles and children changes
      // them.
      Matrix transform = context.Transform;
      float x = context.X;
      float y = context.Y;
      using (gcGraphics.PushClip(path))
      {
        context.ApplyTransform(this.matrix);
        SvgElementCollection referencedElements = this.children;
        SvgElement[] svgElementArray = referencedElements.GetItems();
        SvgGraphicsElement parent = this.element.Parent as SvgGraphicsElement;
        int count = referencedElements.Count;
        bool clipToTile = this.clipToTile;
        float tileWidth = this.tileWidth;
        float tileHeight = this.tileHeight;
        // The first column sits on the tile grid at or left of boundsLeft: tileX 10, width 30 and
        // boundsLeft 75 give 10 − ceil(−65/30)·30 = 10 + 60 = 70; the first row is found the same
        // way.
        float startX = this.tileX - (float) Math.Ceiling((double) ((this.tileX - this.boundsLeft) / tileWidth)) * tileWidth;
        float startY = this.tileY - (float) Math.Ceiling((double) ((this.tileY - this.boundsTop) / tileHeight)) * tileHeight;
        float tileTop = startY;
        // Rows and columns continue until a tile starts at or beyond the far bound, so the grid
        // covers the whole painted area.
        while (tileTop < this.boundsBottom)
        {
          float tileLeft = startX;
          while (tileLeft < this.boundsRight)
          {
            GcGraphics.Clip clip = (GcGraphics.Clip) null;
            // The tile clip is pushed while this.matrix is the context transform, and the same
            // transform is restored before the clip is disposed.
            if (clipToTile)
              clip = gcGraphics.PushClip(new RectangleF(tileLeft, tileTop, tileWidth, tileHeight));
            // ApplyTileTransform always starts from this.matrix, so tiles do not pick up each
            // other's offsets.
            this.ApplyTileTransform(tileLeft, tileTop);
            for (int index = 0; index < count; ++index)
            {
              // Only graphics children for which cb() returns true are rendered, each with Parent
              // first set to the patterned element's parent.
              if (svgElementArray[index] is SvgGraphicsElement child && child.cb())
              {
                child.Parent = parent;
                child.Render(context);
              }
            }
            if (clipToTile)
            {
              context.ApplyTransform(this.matrix);
              clip.Dispose();
            }
            tileLeft += tileWidth;
          }
          tileTop += tileHeight;
        }
        // The saved transform goes back to ApplyTransform and the saved X, Y to Translate,
        // returning the shared context to the state Fill found it in.
        context.ApplyTransform(transform);
      }
      context.Translate(x, y);
      if (!flag)
        return;
      // The layer is popped only if it was pushed above.
      gcGraphics.PopTransparencyLayer();
    }

    /// <summary>
    /// Sets the context transform for the tile at (x, y), starting from this.matrix on each call;
    /// with a viewBox it also fits the viewBox into the tile according to preserveAspectRatio.
    /// </summary>
    private void ApplyTileTransform(float x, float y)
    {
      float tileWidth = this.tileWidth;
      float tileHeight = this.tileHeight;
      Matrix matrix = this.matrix;
      if (this.viewBox.HasValue)
      {
        SvgViewBox viewBox = this.viewBox.GetValueOrDefault();
        float width = viewBox.Width;
        float height = viewBox.Height;
        this.context.Translate(width, height);
        float scaleX = this.tileWidth / width;
        float scaleY = this.tileHeight / height;
        SvgPreserveAspectRatio preserveAspectRatio = this.preserveAspectRatio;
        // Unless alignment is none, meet picks the smaller scale so the viewBox fits inside the
        // tile, and slice picks the larger so it covers it. A 100 by 50 tile over a 10 by 10
        // viewBox gives scales 10 and 5, and meet uses 5 for both.
        if (preserveAspectRatio.Align != SvgAspectRatioAlign.None)
        {
          if (preserveAspectRatio.MeetOrSlice == SvgMeetOrSlice.Meet)
          {
            if (scaleX > scaleY)
              scaleX = scaleY;
            else
              scaleY = scaleX;
          }
          else if (scaleX > scaleY)
            scaleY = scaleX;
          else
            scaleX = scaleY;
        }
        // The viewBox origin is moved to the tile origin, then spare space is shared by alignment:
        // in that example 100 − 10·5 = 50 spare width, and xMid adds 25 to offsetX.
        float offsetX = x - viewBox.MinX * scaleX;
        float offsetY = y - viewBox.MinY * scaleY;
        if (preserveAspectRatio.IsXMidAligned())
          offsetX += (tileWidth - width * scaleX) * 0.5f;
        else if (preserveAspectRatio.IsXMaxAligned())
          offsetX += tileWidth - width * scaleX;
        if (preserveAspectRatio.IsYMidAligned())
          offsetY += (tileHeight - height * scaleY) * 0.5f;
        else if (preserveAspectRatio.IsYMaxAligned())
          offsetY += tileHeight - height * scaleY;
        matrix = matrix.Translate((double) offsetX, (double) offsetY);
        matrix = matrix.Scale((double) scaleX, (double) scaleY);
      }
      else
      {
        // Without a viewBox the children are placed at the tile origin; object-unit content is
        // also scaled by the object size, with 1 and 1 passed to Translate.
        matrix = matrix.Translate((double) x, (double) y);
        if (this.contentUnits == SvgUnitType.ObjectBoundingBox)
        {
          matrix = matrix.Scale((double) this.objectWidth, (double) this.objectHeight);
          this.context.Translate(1f, 1f);
        }
      }
      this.context.ApplyTransform(matrix);
    }
  }
}
