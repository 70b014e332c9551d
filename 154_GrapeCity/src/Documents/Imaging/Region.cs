/*
 * Describes a fillable area built from figures under a fill mode, optionally combined in sequence
 * with other regions by union, intersection, exclusive-or or exclusion. The Combine methods append
 * operand regions, each with an optional matrix; Clone and TransformRegion copy the whole tree.
 * Before scanning, FlattenFigures or FlattenTransformed must run with a world matrix. They flatten
 * each figure, collect the point arrays, sum the per-figure intersection limits into
 * IntersectionCount, compute bounds, and recurse into every operand with its own matrix placed
 * first. CreateScanner then builds a RegionScanner tree sized from those counts, and each Scan
 * call yields one buffer per scanline, folding in operands in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
  public class Region
  {
    /// <summary>
    /// Pairs an operand region with the way it joins the accumulated result and with the matrix
    /// placed before the world matrix when the operand is flattened.
    /// </summary>
    internal class RegionCombination
    {
      private readonly Region region;

      private readonly RegionCombineMode combineMode;

      private Matrix3x2 transform = Matrix3x2.Identity;

      public RegionCombination(Region region, RegionCombineMode combineMode)
      {
        this.region = region;
        this.combineMode = combineMode;
      }

      public RegionCombination(Region region, RegionCombineMode combineMode, Matrix3x2 transform)
      {
        this.region = region;
        this.transform = transform;
        this.combineMode = combineMode;
      }

      public RegionCombination Copy()
      {
        // Copy clones the operand, so the copy's flatten caches and later combinations are
        // independent of the source.
        return new RegionCombination(this.region.Clone(), this.combineMode, this.transform);
      }

      public Region Operand
      {
        get
        {
          return this.region;
        }
      }

      public Matrix3x2 OperandTransform
      {
        get
        {
          return this.transform;
        }

        // Settable only inside the assembly, so that TransformRegion can append a matrix to a
        // copied combination.
        internal set
        {
          this.transform = value;
        }
      }

      public RegionCombineMode CombineMode
      {
        get
        {
          return this.combineMode;
        }
      }
    }

    /// <summary>
    /// Mirrors the region's combination tree, with one child scanner per non-empty operand. Each
    /// scanner owns its buffers and hands one of them out from Scan, so a returned array stays
    /// valid only until that scanner's next Scan.
    /// </summary>
    internal class RegionScanner
    {
      private readonly Region baseRegion;

      private readonly List<RegionScanner> together;

      /// <summary>
      /// Scratch array passed to PixelOps.r for Winding fill. It stays null for other fill modes or
      /// when the region has nothing to cross.
      /// </summary>
      private readonly bool[] windCounters;

      private float[] ts;

      /// <summary>
      /// Second buffer, swapped with ts while children are folded in. It is allocated only when
      /// there are children.
      /// </summary>
      private float[] tmps;

      private readonly RegionCombineMode combineMode;

      internal RegionScanner(Region baseRegion, RegionCombineMode combineMode)
      {
        this.baseRegion = baseRegion;
        this.combineMode = combineMode;
        // The base region must already be flattened: both IntersectionCount and each operand's
        // IsEmpty come from the last flatten call.
        int maxNumParams = baseRegion.IntersectionCount;
        if (baseRegion.FillMode == FillMode.Winding && maxNumParams > 0)
          this.windCounters = new bool[maxNumParams];
        List<RegionScanner> ks = null;
        var regions = baseRegion.Combinations;
        if (regions != null)
        {
          for (int id = 0; id < regions.Count; id++)
          {
            var r = regions[id];
            // Empty operands get no scanner, so whatever their combine mode, they play no part in
            // any later Scan.
            if (!r.Operand.IsEmpty)
            {
              if (ks == null)
              {
                ks = new List<RegionScanner>(regions.Count);
                this.together = ks;
              }

              var ici = new RegionScanner(r.Operand, r.CombineMode);
              ks.Add(ici);
              int iabPC = ici.ts.Length;

              // The buffer size caps how many entries the combined result can hold. Union, Xor and
              // Exclude add the operand's full capacity to it.
              if (r.CombineMode != RegionCombineMode.Intersect)
              {
                // Union, Xor or Exclude:
                maxNumParams += iabPC;
              }
              else if (iabPC > 0 && maxNumParams > 0)
              {
                // For Intersect, with current capacity a and operand capacity b, the size becomes
                // max(min(a-1,b)+b, min(b-1,a)+a). With a = 4 and b = 2 that is max(2+2, 1+4) = 5,
                // against 6 for a union. If either capacity is zero, the size is left unchanged.
                int num3 = Math.Min(maxNumParams - 1, iabPC);
                int num4 = Math.Min(iabPC - 1, maxNumParams);
                maxNumParams = Math.Max(num3 + iabPC, num4 + maxNumParams);
              }
            }
          }
        }

        // Sized once here. If the region is re-flattened with higher intersection counts, a new
        // scanner is needed.
        this.ts = new float[maxNumParams];
        if (ks != null)
          this.tmps = new float[maxNumParams];
      }

      /// <summary>
      /// Returns the number of entries written for scanline y and, through ts, the buffer holding
      /// them. minX and maxX are passed to PixelOps.i together with the raw entries from this
      /// region's own figures.
      /// </summary>
      public int Scan(out float[] ts, float y, float minX, float maxX)
      {
        int num = 0;
        var info = this.baseRegion;
        // With no figure points, the base contributes zero entries and only operands can add any.
        if (info.IntersectionCount > 0)
        {
          // Winding fill and the other fill modes go to different PixelOps routines; only the
          // winding one uses windCounters.
          if (info.FillMode == FillMode.Winding)
            num = PixelOps.r(info.FigurePoints, this.ts, this.windCounters, y);
          else
            num = PixelOps.n(info.FigurePoints, this.ts, y);

          num = PixelOps.i(this.ts, num, minX, maxX);
        }

        var ici = this.together;
        if (ici != null)
        {
          for (int j = 0; j < ici.Count; j++)
          {
            RegionScanner scanner = ici[j];
            // The child fills and returns its own buffer before this scanner touches ts, so
            // nesting works without levels sharing arrays.
            int count = scanner.Scan(out var tss, y, minX, maxX);
            // Swapping moves the running result into tmps and frees ts to receive the combined
            // output, which avoids a copy for each operand.
            var tmps = this.ts;
            this.ts = this.tmps;
            this.tmps = tmps;
            // Each mode passes the output buffer, the running result, the child's entries and both
            // counts to its own PixelOps routine. The return value becomes the new running count.
            switch (scanner.combineMode)
            {
              default:
                continue;
              case RegionCombineMode.Union:
                num = PixelOps.j(this.ts, this.tmps, tss, num, count);
                continue;
              case RegionCombineMode.Intersect:
                num = PixelOps.k(this.ts, this.tmps, tss, num, count);
                continue;
              case RegionCombineMode.Xor:
                num = PixelOps.m(this.ts, this.tmps, tss, num, count);
                continue;
              case RegionCombineMode.Exclude:
                num = PixelOps.l(this.ts, this.tmps, tss, num, count);
                continue;
            }
          }
        }

        // The out array is this scanner's own field and is overwritten by the next Scan call.
        ts = this.ts;
        return num;
      }
    }

    /// <summary>
    /// Figures are held by reference, so their transforms and flatten caches are shared with anyone
    /// else who holds them.
    /// </summary>
    private IFigure[] figures;

    /// <summary>
    /// Operands in the order they were combined; null until the first Combine call.
    /// </summary>
    private List<RegionCombination> clippingInfoFigures;

    /// <summary>
    /// One array for each figure that reported intersections. Each entry is that figure's own
    /// cached array, not a copy.
    /// </summary>
    private PointF[][] flattenedPoints;

    private float xMin;

    private float xMax;

    private float yMin;

    private float yMax;

    /// <summary>
    /// Bounds of the flattened points after infigureRegionTransform. Only FlattenTransformed sets
    /// them.
    /// </summary>
    private float transformedMinX;

    private float transformedMaxX;

    private float transformedMinY;

    private float transformedMaxY;

    private FillMode fillMode;

    /// <summary>
    /// Sum of MaxIntersections over the flattened figures; it sizes the RegionScanner buffers.
    /// </summary>
    private int maximumNumberOfParametersOnScanline;

    /// <summary>
    /// True when the last flatten found no content, or when an Intersect operand with no content
    /// cleared it.
    /// </summary>
    private bool empty;

    internal FillMode FillMode => this.fillMode;

    internal List<RegionCombination> Combinations => this.clippingInfoFigures;

    internal PointF[][] FigurePoints => this.flattenedPoints;

    internal float MinX => this.xMin;

    internal float MaxX => this.xMax;

    internal float MinY => this.yMin;

    internal float MaxY => this.yMax;

    internal float TransformedMinX => this.transformedMinX;

    internal float TransformedMaxX => this.transformedMaxX;

    internal float TransformedMinY => this.transformedMinY;

    internal float TransformedMaxY => this.transformedMaxY;

    internal int IntersectionCount => this.maximumNumberOfParametersOnScanline;

    internal bool IsEmpty => this.empty;

    /// <summary>
    /// Leaves fillMode at its default value. The array is stored as passed, not copied.
    /// </summary>
    public Region(params IFigure[] figures)
    {
      if (figures == null)
        throw new ArgumentNullException(nameof(figures));

      for (int i = 0; i < figures.Length; i++)
      {
        if (figures[i] == null)
          throw new ArgumentNullException($"{nameof(figures)}[{i}]");
      }

      this.figures = figures;
    }

    public Region(FillMode fillMode, params IFigure[] figures)
    {
      if (figures == null)
        throw new ArgumentNullException(nameof(figures));

      for (int i = 0; i < figures.Length; i++)
      {
        if (figures[i] == null)
          throw new ArgumentNullException($"{nameof(figures)}[{i}]");
      }

      this.figures = figures;
      this.fillMode = fillMode;
    }

    /// <summary>
    /// With cloneFigures false, the path's figure objects are stored directly, so flattening this
    /// region also updates their cached points.
    /// </summary>
    public Region(GraphicsPath path, bool cloneFigures = true)
    {
      if (path == null)
        throw new ArgumentNullException(nameof(path));

      var figures = path.Figures;
      if (cloneFigures)
      {
        var cfigures = new IFigure[figures.Length];
        for (int i = 0; i < figures.Length; i++)
        {
          cfigures[i] = figures[i].Clone();
        }

        figures = cfigures;
      }

      this.figures = figures;
      this.fillMode = path.FillMode;
    }

    private Region()
    {
    }

    /// <summary>
    /// Deep-copies figures and operands but no flattened state. The clone has no point arrays or
    /// bounds until it is flattened.
    /// </summary>
    public Region Clone()
    {
      Region r = new Region();
      IFigure[] figs = figures;
      IFigure[] cFigs = new IFigure[figs.Length];
      for (int i = 0; i < figs.Length; i++)
      {
        cFigs[i] = figs[i].Clone();
      }

      r.figures = cFigs;
      r.fillMode = this.fillMode;
      if (this.clippingInfoFigures != null)
      {
        int cnt = this.clippingInfoFigures.Count;
        var rf = new List<RegionCombination>(cnt);
        r.clippingInfoFigures = rf;
        for (int i = 0; i < cnt; i++)
        {
          rf.Add(this.clippingInfoFigures[i].Copy());
        }
      }

      return r;
    }

    /// <summary>
    /// Each copied figure and each copied operand gets worldTransform multiplied after its own
    /// matrix, giving the same region moved by worldTransform. The source region is left untouched.
    /// </summary>
    public Region TransformRegion(Matrix3x2 worldTransform)
    {
      Region r = new Region();
      IFigure[] figs = figures;
      IFigure[] cFigs = new IFigure[figs.Length];
      for (int i = 0; i < figs.Length; i++)
      {
        IFigure cloned = figs[i].Clone();
        cloned.Transform *= worldTransform;
        cFigs[i] = cloned;
      }

      r.figures = cFigs;
      r.fillMode = this.fillMode;

      if (this.clippingInfoFigures != null)
      {
        int cnt = this.clippingInfoFigures.Count;
        var rf = new List<RegionCombination>(cnt);
        r.clippingInfoFigures = rf;
        for (int i = 0; i < cnt; i++)
        {
          var clone = this.clippingInfoFigures[i].Copy();
          clone.OperandTransform *= worldTransform;
          rf.Add(clone);
        }
      }

      return r;
    }

    /// <summary>
    /// Returns the operand actually stored, either a clone or inputRegion itself, so callers can
    /// combine further into it. With cloneInputRegion false, later changes to inputRegion also
    /// change this region.
    /// </summary>
    public Region CombineWithRegion(Region inputRegion, RegionCombineMode combineMode, bool cloneInputRegion = true)
    {
      if (inputRegion == null)
        throw new ArgumentNullException(nameof(inputRegion));

      var r = this.clippingInfoFigures;
      if (r == null)
      {
        r = new List<RegionCombination>();
        this.clippingInfoFigures = r;
      }

      var reg = cloneInputRegion ? inputRegion.Clone() : inputRegion;

      r.Add(new RegionCombination(reg, combineMode));
      return reg;
    }

    /// <summary>
    /// This overload always clones. inputRegionTransform is placed before the world matrix whenever
    /// the operand is flattened.
    /// </summary>
    public Region CombineWithRegion(Region inputRegion, RegionCombineMode combineMode, Matrix3x2 inputRegionTransform)
    {
      if (inputRegion == null)
        throw new ArgumentNullException(nameof(inputRegion));

      var r = this.clippingInfoFigures;
      if (r == null)
      {
        r = new List<RegionCombination>();
        this.clippingInfoFigures = r;
      }

      var reg = inputRegion.Clone();
      r.Add(new RegionCombination(reg, combineMode, inputRegionTransform));
      return reg;
    }

    /// <summary>
    /// Wraps the path in a new Region; cloneInputPath decides whether the path's figures are copied
    /// or shared.
    /// </summary>
    public Region CombineWithPath(GraphicsPath inputPath, RegionCombineMode combineMode, bool cloneInputPath = true)
    {
      if (inputPath == null)
        throw new ArgumentNullException(nameof(inputPath));

      var r = this.clippingInfoFigures;
      if (r == null)
      {
        r = new List<RegionCombination>();
        this.clippingInfoFigures = r;
      }

      var reg = new Region(inputPath, cloneInputPath);

      r.Add(new RegionCombination(reg, combineMode));
      return reg;
    }

    public Region CombineWithPath(GraphicsPath inputPath, RegionCombineMode combineMode, Matrix3x2 inputPathTransform)
    {
      if (inputPath == null)
        throw new ArgumentNullException(nameof(inputPath));

      var r = this.clippingInfoFigures;
      if (r == null)
      {
        r = new List<RegionCombination>();
        this.clippingInfoFigures = r;
      }

      var reg = new Region(inputPath, true);
      r.Add(new RegionCombination(reg, combineMode, inputPathTransform));
      return reg;
    }

    /// <summary>
    /// Flattens the figures and operands under worldTransform and returns true when the region has
    /// content. The local isEmpty becomes true once some figure, or some Union or Xor operand, has
    /// produced points, so it tracks presence rather than emptiness.
    /// </summary>
    internal bool FlattenFigures(Matrix3x2 worldTransform)
    {
      bool isEmpty = false;

      float xMin = 0;
      float xMax = 0;
      float yMin = 0;
      float yMax = 0;

      var figs = figures;
      int npolygons = 0;
      for (int i = 0; i < figs.Length; i++)
      {
        IFigure fig = figs[i];
        // The first figure with points seeds the bounds; later ones widen them.
        if (fig.Flatten(worldTransform))
        {
          if (isEmpty)
          {
            if (xMin > fig.TransformedMinX)
              xMin = fig.TransformedMinX;
            if (xMax < fig.TransformedMaxX)
              xMax = fig.TransformedMaxX;
            if (yMin > fig.TransformedMinY)
              yMin = fig.TransformedMinY;
            if (yMax < fig.TransformedMaxY)
              yMax = fig.TransformedMaxY;
          }
          else
          {
            xMin = fig.TransformedMinX;
            xMax = fig.TransformedMaxX;
            yMin = fig.TransformedMinY;
            yMax = fig.TransformedMaxY;
            isEmpty = true;
          }

          npolygons++;
        }
      }

      // No figure produced points, so the arrays are dropped and zero intersections are reported.
      // Operands below may still add content.
      if (!isEmpty)
      {
        this.flattenedPoints = null;
        this.maximumNumberOfParametersOnScanline = 0;
      }
      else
      {
        var figPoints = this.flattenedPoints;
        // The outer array is reused only when its length matches the new polygon count.
        if (figPoints != null && figPoints.Length != npolygons)
          figPoints = null;

        if (figPoints == null)
        {
          // using arrays because quicker that enumeration
          figPoints = new PointF[npolygons][];
          this.flattenedPoints = figPoints;
        }

        int counter = 0;
        int maxIntersections_ = 0;

        for (int i = 0; i < figs.Length; i++)
        {
          IFigure fig = figs[i];
          int maxIntersections = fig.MaxIntersections;

          // Only figures that report intersections contribute arrays, packed from index 0 in
          // figure order.
          if (maxIntersections > 0)
          {
            figPoints[counter] = fig.TransformedPoints;
            maxIntersections_ += maxIntersections;
            counter++;
          }
        }

        this.maximumNumberOfParametersOnScanline = maxIntersections_;
      }

      if (this.clippingInfoFigures != null)
      {
        for (int i = 0; i < this.clippingInfoFigures.Count; i++)
        {
          RegionCombination clippingInfo = this.clippingInfoFigures[i];
          Region reg = clippingInfo.Operand;
          // The operand's matrix comes first and this region's world matrix after it, so nested
          // operands accumulate every matrix above them.
          var matrix = clippingInfo.OperandTransform * worldTransform;
          if (reg.FlattenFigures(matrix))
          {
            // Bounds follow the combined result. Union and Xor widen them to include the operand:
            // an own X range of 0..100 with an operand at 150..200 gives 0..200. Intersect narrows
            // them to the overlap: an operand at 50..300 gives 50..100. Exclude leaves them as
            // they are.
            switch (clippingInfo.CombineMode)
            {
              case RegionCombineMode.Union:
              case RegionCombineMode.Xor:
                if (!isEmpty)
                {
                  xMin = reg.xMin;
                  xMax = reg.xMax;
                  yMin = reg.yMin;
                  yMax = reg.yMax;
                  isEmpty = true;
                }
                else
                {
                  if (xMin > reg.xMin)
                    xMin = reg.xMin;
                  if (xMax < reg.xMax)
                    xMax = reg.xMax;
                  if (yMin > reg.yMin)
                    yMin = reg.yMin;
                  if (yMax < reg.yMax)
                    yMax = reg.yMax;
                }

                continue;

              case RegionCombineMode.Intersect:
                if (isEmpty)
                {
                  if (xMin < reg.xMin)
                    xMin = reg.xMin;
                  if (xMax > reg.xMax)
                    xMax = reg.xMax;
                  if (yMin < reg.yMin)
                    yMin = reg.yMin;
                  if (yMax > reg.yMax)
                    yMax = reg.yMax;
                }

                continue;
            }
          }

          // Reached only when the operand had no content, or when its mode is none of Union, Xor
          // and Intersect. An Intersect with an empty operand leaves this whole region empty.
          if (clippingInfo.CombineMode == RegionCombineMode.Intersect)
          {
            isEmpty = false;
          }
        }
      }

      this.xMin = xMin;
      this.xMax = xMax;
      this.yMin = yMin;
      this.yMax = yMax;

      // empty is always the inverse of the returned value.
      this.empty = !isEmpty;

      return isEmpty;
    }

    /// <summary>
    /// Works like FlattenFigures but also tracks the bounds of every flattened point after
    /// PixelOps.gd with infigureRegionTransform. It recurses through FlattenTransformed, so
    /// operands supply the same extra bounds.
    /// </summary>
    internal bool FlattenTransformed(Matrix3x2 worldTransform, Matrix3x2 infigureRegionTransform)
    {
      bool isEmpty = false;

      float xMin = 0;
      float xMax = 0;
      float yMin = 0;
      float yMax = 0;
      float transformedMinX = 0;
      float transformedMaxX = 0;
      float transformedMinY = 0;
      float transformedMaxY = 0;

      var figs = figures;
      int npolygons = 0;
      for (int i = 0; i < figs.Length; i++)
      {
        IFigure fig = figs[i];
        if (fig.Flatten(worldTransform))
        {
          var transformer = fig.TransformedPoints;
          if (isEmpty)
          {
            if (xMin > fig.TransformedMinX)
              xMin = fig.TransformedMinX;
            if (xMax < fig.TransformedMaxX)
              xMax = fig.TransformedMaxX;
            if (yMin > fig.TransformedMinY)
              yMin = fig.TransformedMinY;
            if (yMax < fig.TransformedMaxY)
              yMax = fig.TransformedMaxY;
          }
          else
          {
            xMin = fig.TransformedMinX;
            xMax = fig.TransformedMaxX;
            yMin = fig.TransformedMinY;
            yMax = fig.TransformedMaxY;
            // The second set of bounds is seeded from the first point of the first figure with
            // points, then widened by every point of every such figure.
            var first = PixelOps.gd(transformer[0], infigureRegionTransform);
            transformedMaxX = transformedMinX = first.X;
            transformedMaxY = transformedMinY = first.Y;
            isEmpty = true;
          }

          npolygons++;
          for (int ii = 0; ii < transformer.Length; ii++)
          {
            var p = PixelOps.gd(transformer[ii], infigureRegionTransform);
            if (transformedMinX > p.X)
              transformedMinX = p.X;
            if (transformedMaxX < p.X)
              transformedMaxX = p.X;
            if (transformedMinY > p.Y)
              transformedMinY = p.Y;
            if (transformedMaxY < p.Y)
              transformedMaxY = p.Y;
          }
        }
      }

      if (!isEmpty)
      {
        this.flattenedPoints = null;
        this.maximumNumberOfParametersOnScanline = 0;
      }
      else
      {
        var figPoints = this.flattenedPoints;
        if (figPoints != null && figPoints.Length != npolygons)
          figPoints = null;

        if (figPoints == null)
        {
          // using arrays because quicker that enumeration
          figPoints = new PointF[npolygons][];
          this.flattenedPoints = figPoints;
        }

        int counter = 0;
        int maxIntersections_ = 0;

        for (int i = 0; i < figs.Length; i++)
        {
          IFigure fig = figs[i];
          int maxIntersections = fig.MaxIntersections;

          if (maxIntersections > 0)
          {
            figPoints[counter] = fig.TransformedPoints;
            maxIntersections_ += maxIntersections;
            counter++;
          }
        }

        this.maximumNumberOfParametersOnScanline = maxIntersections_;
      }

      if (this.clippingInfoFigures != null)
      {
        for (int i = 0; i < this.clippingInfoFigures.Count; i++)
        {
          RegionCombination clippingInfo = this.clippingInfoFigures[i];
          Region reg = clippingInfo.Operand;
          var matrix = clippingInfo.OperandTransform * worldTransform;
          // Operands receive infigureRegionTransform unchanged; only the world matrix gains the
          // operand's own matrix.
          if (reg.FlattenTransformed(matrix, infigureRegionTransform))
          {
            switch (clippingInfo.CombineMode)
            {
              case RegionCombineMode.Union:
              case RegionCombineMode.Xor:
                if (!isEmpty)
                {
                  xMin = reg.xMin;
                  xMax = reg.xMax;
                  yMin = reg.yMin;
                  yMax = reg.yMax;
                  transformedMinX = reg.transformedMinX;
                  transformedMaxX = reg.transformedMaxX;
                  transformedMinY = reg.transformedMinY;
                  transformedMaxY = reg.transformedMaxY;
                  isEmpty = true;
                }
                else
                {
                  if (xMin > reg.xMin)
                    xMin = reg.xMin;
                  if (xMax < reg.xMax)
                    xMax = reg.xMax;
                  if (yMin > reg.yMin)
                    yMin = reg.yMin;
                  if (yMax < reg.yMax)
                    yMax = reg.yMax;
                  if (transformedMinX > reg.transformedMinX)
                    transformedMinX = reg.transformedMinX;
                  if (transformedMaxX < reg.transformedMaxX)
                    transformedMaxX = reg.transformedMaxX;
                  if (transformedMinY > reg.transformedMinY)
                    transformedMinY = reg.transformedMinY;
                  if (transformedMaxY < reg.transformedMaxY)
                    transformedMaxY = reg.transformedMaxY;
                }

                continue;

              case RegionCombineMode.Intersect:
                // Both sets of bounds are narrowed to the overlap, in the same way as in
                // FlattenFigures.
                if (isEmpty)
                {
                  if (xMin < reg.xMin)
                    xMin = reg.xMin;
                  if (xMax > reg.xMax)
                    xMax = reg.xMax;
                  if (yMin < reg.yMin)
                    yMin = reg.yMin;
                  if (yMax > reg.yMax)
                    yMax = reg.yMax;
                  if (transformedMinX < reg.transformedMinX)
                    transformedMinX = reg.transformedMinX;
                  if (transformedMaxX > reg.transformedMaxX)
                    transformedMaxX = reg.transformedMaxX;
                  if (transformedMinY < reg.transformedMinY)
                    transformedMinY = reg.transformedMinY;
                  if (transformedMaxY > reg.transformedMaxY)
                    transformedMaxY = reg.transformedMaxY;
                }

                continue;
            }
          }

          if (clippingInfo.CombineMode == RegionCombineMode.Intersect)
          {
            isEmpty = false;
          }
        }
      }

      this.xMin = xMin;
      this.xMax = xMax;
      this.yMin = yMin;
      this.yMax = yMax;
      this.transformedMinX = transformedMinX;
      this.transformedMaxX = transformedMaxX;
      this.transformedMinY = transformedMinY;
      this.transformedMaxY = transformedMaxY;

      this.empty = !isEmpty;

      return isEmpty;
    }

    /// <summary>
    /// The region and its operands must be flattened first. A scanner's combine mode is read only
    /// by its parent, so Union here has no effect on the root's own entries.
    /// </summary>
    internal RegionScanner CreateScanner()
    {
      return new RegionScanner(this, RegionCombineMode.Union);
    }
  }
}
