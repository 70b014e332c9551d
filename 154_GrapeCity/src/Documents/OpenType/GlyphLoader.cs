/*
 * Decodes glyph outlines into point coordinates, on-curve bits and contour ranges. Simple glyphs
 * are decoded in full when the loader is built. Composite glyphs only parse their component
 * records and keep the shared glyph array, because components may sit at indices not yet filled.
 * EnsureLoaded must be called before reading a glyph's points or contours: for a composite it
 * loads each component recursively, then copies and transforms their points under one lock shared
 * by all glyphs.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
  internal class GlyphLoader : TableBase
  {
    private readonly GlyphBase[] glyphs;

    internal unsafe GlyphLoader(byte* p, LocaTable loca, int numGlyphs)
    {
      glyphs = new GlyphBase[numGlyphs];

      var locaArrayOffsets = loca.Offsets;
      // Clamped so locaArrayOffsets[i + 1] exists; empty glyphs and those beyond the clamp stay
      // null.
      numGlyphs = Math.Min(numGlyphs, locaArrayOffsets.Length - 1);

      for (int i = 0; i < numGlyphs; i++)
      {
        int glyphLength = locaArrayOffsets[i + 1] - locaArrayOffsets[i];
        if (glyphLength > 0)
        {
          byte* glyphData = p + locaArrayOffsets[i];
          // A negative contour count marks a composite glyph.
          int nCont = BigEndian.ReadInt16AsInt32(glyphData);
          GlyphBase r;

          if (nCont >= 0)
          {
            r = new SimpleGlyph(glyphData, nCont);
          }
          else
          {
            // glyphs is still being filled here, so the composite only stores it and resolves
            // components in LoadDeferred.
            r = new CompositeGlyph(glyphData, glyphs);
          }

          glyphs[i] = r;
        }
      }
    }

    public GlyphBase[] Glyphs => glyphs;

    // range of point indices of a contour
    public struct ContourRange
    {
      public int startPoint;
      public int endPoint;

      public int PointCount => endPoint - startPoint + 1;

      /// <summary>
      /// s is the first point and c the count; endPoint is inclusive, so s = 4, c = 3 gives points
      /// 4 to 6 and PointCount 3.
      /// </summary>
      internal ContourRange(int s, int c)
      {
        startPoint = s;
        endPoint = s + c - 1;
      }
    }

    /// <summary>
    /// Common outline data; subclasses fill pointCount, contours, onCurveBits and instructions and
    /// supply GetX and GetY.
    /// </summary>
    public abstract class GlyphBase
    {
      /// <summary>
      /// One bit per point, set when that point is on the curve.
      /// </summary>
      protected uint[] onCurveBits;
      protected ContourRange[] contours;
      protected byte[] instructions;
      protected int pointCount;

      private short xMin;
      private short yMin;
      private short xMax;
      private short yMax;

      public abstract float GetX(int i);

      public abstract float GetY(int i);

      /// <summary>
      /// Reads the bounding box at offsets 2 to 8, after the 16-bit contour count.
      /// </summary>
      internal unsafe void ReadHeader(byte* ptr)
      {
        this.xMin = BigEndian.ReadInt16(ptr + 2);
        this.yMin = BigEndian.ReadInt16(ptr + 4);
        xMax = BigEndian.ReadInt16(ptr + 6);
        this.yMax = BigEndian.ReadInt16(ptr + 8);
      }

      public int PointCount => this.pointCount;

      public uint[] OnCurveBits => onCurveBits;

      public ContourRange[] Contours => this.contours;

      public short XMin => this.xMin;

      public short YMin => this.yMin;

      public short XMax => xMax;

      public short YMax => this.yMax;

      public byte[] Instructions => this.instructions;

      /// <summary>
      /// The unlocked test skips the lock once contours is set, and the second test inside the lock
      /// keeps two threads from loading the same glyph. Simple glyphs set contours in their
      /// constructor, so they never enter. The lock is static, so LoadDeferred retakes it without
      /// blocking when it loads components on the same thread.
      /// </summary>
      public void EnsureLoaded()
      {
        if (this.contours == null && this is CompositeGlyph)
        {
          lock (syncRoot)
          {
            if (this.contours == null)
            {
              LoadDeferred();
            }
          }
        }
      }

      protected virtual void LoadDeferred()
      {
      }

      protected GlyphBase()
      {
      }

      /// <summary>
      /// One lock object for all glyphs of all loaders.
      /// </summary>
      private static readonly object syncRoot = new object();
    }

    /// <summary>
    /// Decodes a simple outline eagerly: contour end points, instructions, then flags and
    /// delta-coded x and y values.
    /// </summary>
    public class SimpleGlyph : GlyphBase
    {
      private const int OnCurvePoint = 1;
      private const int XShortVector = 2;
      private const int YShortVector = 4;
      private const int RepeatFlag = 8;
      private const int XIsSameOrPositive = 16;
      private const int YIsSameOrPositive = 32;

      private readonly short[] xValues;
      private readonly short[] yValues;

      public unsafe SimpleGlyph(byte* p, int numberOfContours)
      {
        this.ReadHeader(p);
        p += 10;

        int lastPoint = 0;
        this.contours = new ContourRange[numberOfContours];

        for (int i = 0; i < numberOfContours; i++)
        {
          // Each end point index plus one is the exclusive end; with ends 3 and 7 the contours are
          // points 0 to 3 and 4 to 7, and pointCount becomes 8.
          int currLoca = BigEndian.ReadUInt16BigEndian(p, i << 1) + 1;
          this.contours[i] = new ContourRange(lastPoint, currLoca - lastPoint);
          lastPoint = currLoca;
        }

        p += numberOfContours << 1;

        {
          this.pointCount = lastPoint;
          // The on-curve bit array is created with four spare bits beyond the point count.
          uint[] flagBits = CoreUtilities.CreateBitArray(lastPoint + 4);
          this.onCurveBits = flagBits;

          int instructLength = BigEndian.ReadUInt16AsInt32(p);
          // A zero length uses UnicodeData.EmptyBytes.
          this.instructions = instructLength != 0 ? CoreUtilities.CopyToNewArray(p + 2, instructLength) : UnicodeData.EmptyBytes;
          p += instructLength + 2;

          // With no contours there are no points, so the coordinate arrays stay null.
          if (numberOfContours == 0)
            return;

          // read flags
          byte[] flags = new byte[lastPoint];
          for (int i = 0; i < lastPoint; i++)
          {
            byte f;
            flags[i] = f = *p;
            bool bitFlagOnCurve;
            if (bitFlagOnCurve = (f & 1) != 0)
              CoreUtilities.SetBit(flagBits, i);

            p++;

            // process compressed flags
            if ((f & 8) != 0)
            {
              // The byte after a flag with bit 8 set is a repeat count: the flag and its on-curve
              // bit are copied to that many following points, and i skips over them. Example: flag
              // 0x09 then count 2 covers three points, all on the curve.
              int repeat = *p;
              for (int k = 1; k <= repeat; k++)
              {
                flags[i + k] = f;
                if (bitFlagOnCurve)
                  CoreUtilities.SetBit(flagBits, i + k);
              }

              i += repeat;
              p++;
            }
          }

          // process x points
          this.xValues = new short[lastPoint];
          this.yValues = new short[lastPoint];

          // Each x is stored as a delta and summed into absolute coordinates in loc. Bit 2 means a
          // one-byte magnitude whose sign comes from bit 16 (set means positive); otherwise bit 16
          // set means no change and clear means a signed 16-bit delta. Example: flag 0x02 with
          // byte 5 gives -5.
          int loc = 0;
          for (int i = 0; i < lastPoint; i++)
          {
            byte f = flags[i];
            int dLoc = 0;

            if ((f & 2) != 0)
            {
              dLoc = *p;
              p++;

              // reinterpret as negative value
              if ((f & XIsSameOrPositive) == 0)
                dLoc = -dLoc;
            }
            else if ((f & XIsSameOrPositive) == 0)
            {
              dLoc = BigEndian.ReadInt16AsInt32(p);
              p += 2;
            }

            loc += dLoc;
            this.xValues[i] = (short)loc;
          }

          // process y points
          loc = 0;
          // Same decoding for y, using bits 4 and 32, starting again from 0 and reading the bytes
          // that follow all x data.
          for (int i = 0; i < lastPoint; i++)
          {
            byte f = flags[i];
            int dLoc = 0;

            if ((f & 4) != 0)
            {
              dLoc = *p;
              p++;

              // reinterpret as negative value
              if ((f & YIsSameOrPositive) == 0)
                dLoc = -dLoc;
            }
            else if ((f & YIsSameOrPositive) == 0)
            {
              dLoc = BigEndian.ReadInt16AsInt32(p);
              p += 2;
            }

            loc += dLoc;
            this.yValues[i] = (short)loc;
          }
        }
      }

      public override float GetX(int i)
      {
        return this.xValues[i];
      }

      public override float GetY(int i)
      {
        return this.yValues[i];
      }
    }

    /// <summary>
    /// Parses component records at construction and builds its points in LoadDeferred from the
    /// component glyphs, each moved by its offset and transform.
    /// </summary>
    public class CompositeGlyph : GlyphBase
    {
      private const int ArgsAreWords = 1;

      private const int ArgsAreXyValues = 2;

      private const int RoundXyToGrid = 4;

      private const int HasSingleScale = 8;

      private const int MoreComponents = 32;

      private const int HasXyScale = 64;

      private const int HasTwoByTwoMatrix = 128;

      private const int HasInstructions = 256;

      private const int UseMyMetrics = 512;

      private const int OverlapCompound = 1024;

      private const int ScaledComponentOffset = 2048;

      private const int UnscaledComponentOffset = 4096;

      private readonly GlyphBase[] glyphs;

      private readonly List<ComponentRecord> components;

      // point coordinates of all components
      private float[] xValues;

      private float[] yValues;

      private bool visiting;

      internal unsafe CompositeGlyph(byte* p, GlyphBase[] g)
      {
        this.glyphs = g;
        this.ReadHeader(p);
        p += 10;

        this.components = new List<ComponentRecord>();
        bool hasInstructs = false;

        int flags;
        do
        {
          var component = new ComponentRecord();

          flags = BigEndian.ReadUInt16AsInt32(p);
          // Keeps only bits 4, 512, 1024, 2048 and 4096 of the font flags; the bits above 16 are
          // left for the ComponentRecord properties.
          component.flags = flags & 0x1E04;
          component.GlyphIndex = BigEndian.ReadUInt16BigEndian(p + 2);

          p += 4;

          // Arguments are two words or two bytes; with ArgsAreXyValues they are signed offsets,
          // otherwise unsigned point indices for point matching.
          if ((flags & ArgsAreWords) != 0)
          {
            if ((flags & ArgsAreXyValues) != 0)
            {
              component.offsetX = BigEndian.ReadInt16(p);
              component.offsetY = BigEndian.ReadInt16(p + 2);
            }
            else
            {
              component.Point1 = BigEndian.ReadUInt16BigEndian(p);
              component.Point2 = BigEndian.ReadUInt16BigEndian(p + 2);
              component.IsPointMatching = true;
            }

            p += 4;
          }
          else
          {
            if ((flags & ArgsAreXyValues) != 0)
            {
              component.offsetX = (sbyte)*p;
              component.offsetY = (sbyte)p[1];
            }
            else
            {
              component.Point1 = *p;
              component.Point2 = p[1];
              component.IsPointMatching = true;
            }

            p += 2;
          }

          // At most one transform form is read: a single scale for both axes, separate x and y
          // scales, or a full 2×2 matrix; with none the scale is 1.
          if ((flags & HasSingleScale) != 0)
          {
            float vv = BigEndian.ReadFixed2Dot30(p);
            component.scaleXx = vv;
            component.scaleYy = vv;
            component.HasScale = true;
            p += 2;
          }
          else if ((flags & HasXyScale) != 0)
          {
            component.scaleXx = BigEndian.ReadFixed2Dot30(p);
            component.scaleYy = BigEndian.ReadFixed2Dot30(p + 2);
            component.HasScale = true;
            p += 4;
          }
          else if ((flags & HasTwoByTwoMatrix) != 0)
          {
            component.scaleXx = BigEndian.ReadFixed2Dot30(p);
            component.scaleXy = BigEndian.ReadFixed2Dot30(p + 2);
            component.scaleYx = BigEndian.ReadFixed2Dot30(p + 4);
            component.scaleYy = BigEndian.ReadFixed2Dot30(p + 6);
            component.HasScale = true;
            component.HasTwoByTwo = true;
            p += 8;
          }
          else
          {
            component.scaleXx = component.scaleYy = 1.0f;
          }

          // Point-matching offsets are unknown until the composite's points exist, so their
          // compensation waits for LoadDeferred.
          if (!component.IsPointMatching)
          {
            component.ApplyScaleCompensation();
          }

          hasInstructs |= (flags & HasInstructions) != 0;
          this.components.Add(component);
        }
        while ((flags & MoreComponents) != 0);

        // The instruction length follows the last component and is read only when some component
        // set HasInstructions.
        int instructLength = hasInstructs ? BigEndian.ReadUInt16AsInt32(p) : 0;
        this.instructions = instructLength != 0 ? CoreUtilities.CopyToNewArray(p + 2, instructLength) : UnicodeData.EmptyBytes;
      }

      public int ComponentCount
      {
        get { return this.components.Count; }
      }

      internal List<ComponentRecord> Components
      {
        get { return this.components; }
      }

      public int GetGlyphIndex(int partId)
      {
        return this.components[partId].GlyphIndex;
      }

      public override float GetX(int i)
      {
        return this.xValues[i];
      }

      public override float GetY(int i)
      {
        return this.yValues[i];
      }

      /// <summary>
      /// The first pass loads each present component and counts its contours (numPts) and points
      /// (numRS). The second pass copies each component's contours, renumbered to follow the points
      /// already placed, transforming each point and carrying its on-curve bit. Missing components
      /// add nothing.
      /// </summary>
      protected override void LoadDeferred()
      {
        // A composite reached again while it is loading returns at once without setting contours.
        if (visiting)
          return;

        this.visiting = true;
        try
        {
          int numPts = 0;
          int numRS = 0;
          for (int i = 0; i < this.components.Count; i++)
          {
            // GlyphIndex indexes the shared array; null entries, such as empty glyphs, are
            // skipped.
            var glyph = this.glyphs[(int)this.components[i].GlyphIndex];
            if (glyph != null)
            {
              glyph.EnsureLoaded();
              numPts += glyph.Contours.Length;
              numRS += glyph.PointCount;
            }
          }

          this.pointCount = numRS;
          uint[] abits = CoreUtilities.CreateBitArray(numRS + 4);
          this.onCurveBits = abits;

          var ranges = new ContourRange[numPts];
          this.xValues = new float[numRS];
          this.yValues = new float[numRS];

          numPts = 0;
          numRS = 0;
          for (int i = 0; i < this.components.Count; i++)
          {
            var part = this.components[i];
            var fp = this.glyphs[(int)part.GlyphIndex];
            if (fp != null)
            {
              if (part.IsPointMatching)
              {
                // Point matching places the component so its point p2 lands on point p1 of the
                // composite built so far, so p1 must belong to an earlier component; the offset
                // uses the component's untransformed point.
                int p1 = part.Point1;
                int p2 = part.Point2;
                part.offsetX = this.xValues[p1] - fp.GetX(p2);
                part.offsetY = this.yValues[p1] - fp.GetY(p2);
                part.ApplyScaleCompensation();
              }

              uint[] parts = fp.OnCurveBits;
              foreach (ContourRange fpr in fp.Contours)
              {
                ranges[numPts] = new ContourRange(numRS, fpr.PointCount);
                numPts++;

                int f = fpr.startPoint; int l = fpr.endPoint;
                while (f <= l)
                {
                  if (CoreUtilities.GetBit(parts, f))
                    CoreUtilities.SetBit(abits, numRS);

                  float x = fp.GetX(f);
                  float y = fp.GetY(f);
                  part.Transform(ref x, ref y);
                  this.xValues[numRS] = x;
                  this.yValues[numRS] = y;
                  f++;
                  numRS++;
                }
              }
            }
          }

          // contours is set last, with a volatile write, since EnsureLoaded treats a non-null
          // value as fully loaded.
          System.Threading.Volatile.Write(ref this.contours, ranges);
        }
        finally
        {
          this.visiting = false;
        }
      }

      /// <summary>
      /// One component's glyph index, offsets and transform; flags mixes the kept font bits with
      /// private bits 65536, 131072 and 262144 behind the properties below.
      /// </summary>
      internal class ComponentRecord
      {
        private const int PointMatchingFlag = 65536;
        /// <summary>
        /// ScaledOffsetMask is HasScaleFlag plus the font's ScaledComponentOffset bit (131072 +
        /// 2048).
        /// </summary>
        private const int ScaledOffsetMask = 133120;
        private const int HasScaleFlag = 131072;
        private const int TwoByTwoFlag = 262144;
        private const float e = 0.00050354004f;

        internal int flags;
        internal float scaleXx;
        internal float scaleXy;
        internal float scaleYx;
        internal float scaleYy;
        internal float offsetX;
        internal float offsetY;

        // index of the component glyph
        internal ushort GlyphIndex;

        // matching point in the points of the composite so far
        internal ushort Point1;

        // matching point in the component glyph
        internal ushort Point2;

        internal bool IsPointMatching
        {
          get => (this.flags & PointMatchingFlag) != 0;
          set
          {
            if (value)
            {
              this.flags |= PointMatchingFlag;
            }
            else
            {
              this.flags &= ~PointMatchingFlag;
            }
          }
        }

        internal bool HasScale
        {
          get => (this.flags & HasScaleFlag) != 0;
          set
          {
            if (value)
            {
              this.flags |= HasScaleFlag;
            }
            else
            {
              this.flags &= ~HasScaleFlag;
            }
          }
        }

        internal bool HasTwoByTwo
        {
          get => (this.flags & TwoByTwoFlag) != 0;
          set
          {
            if (value)
            {
              this.flags |= TwoByTwoFlag;
            }
            else
            {
              this.flags &= ~TwoByTwoFlag;
            }
          }
        }

        /// <summary>
        /// Acts only when a component has a scale and asks for scaled offsets: each offset is
        /// multiplied by the larger absolute entry of its row, doubled when the compared entries
        /// (|xx| with |yx| for x, |xy| with |yy| for y) are within e. Example: uniform scale 0.5
        /// with no rotation gives factors 0.5 and 0.5, halving both offsets.
        /// </summary>
        internal void ApplyScaleCompensation()
        {
          if ((this.flags & ScaledOffsetMask) == ScaledOffsetMask)
          {
            // scale the offsets by the transformation
            float abs0 = Math.Abs(this.scaleXx);
            float abs01 = Math.Abs(this.scaleXy);
            float abs1 = Math.Abs(this.scaleYx);
            float abs11 = Math.Abs(this.scaleYy);

            float max0 = Math.Max(abs0, abs01);
            if (Math.Abs(abs0 - abs1) < e)
            {
              max0 += max0;
            }

            float max1 = Math.Max(abs1, abs11);
            if (Math.Abs(abs01 - abs11) < e)
            {
              max1 += max1;
            }

            this.offsetX *= max0;
            this.offsetY *= max1;
          }
        }

        /// <summary>
        /// With a scale, x takes xx and yx and y takes xy and yy, then the offset; dx keeps the
        /// original x because ux is overwritten first. Without a scale, only the offset is added.
        /// </summary>
        internal void Transform(ref float ux, ref float vy)
        {
          if ((this.flags & HasScaleFlag) != 0)
          {
            float dx = ux;
            ux = dx * this.scaleXx + vy * this.scaleYx + this.offsetX;
            vy = dx * this.scaleXy + vy * this.scaleYy + this.offsetY;
          }
          else
          {
            ux = ux + this.offsetX;
            vy = vy + this.offsetY;
          }
        }

        /// <summary>
        /// These use only the diagonal scale entries, ignoring xy and yx.
        /// </summary>
        internal float TransformX(int x) => this.scaleXx * x + this.offsetX;

        internal float TransformY(int y) => this.scaleYy * y + this.offsetY;
      }
    }
  }
}
