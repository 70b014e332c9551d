/*
 * Fills a target bitmap with a solid colour, either over its whole area, over a clip region or
 * inside a path. Settings such as the blend source, the transparency and updated-pixel masks, the
 * clip rectangle, the transform and the hinting flags live in instance fields set through
 * properties. The mask setters check sizes against the target, so the target has to be set first.
 * Clear and FillPath send clipped work to region rendering; otherwise they bound the shape, clamp
 * it to the clip rectangle and scan it row by row. When multithreading is on and at least eight
 * rows are covered, the rows are split into four bands that run as tasks and are awaited before
 * the call returns.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
  public partial class BitmapRenderer
  {
#region Private Fields

    /// <summary>
    /// Named fractional constants held as compile-time floats, for example OneSixth is 1/6 (about
    /// 0.1667) and FiveSixths about 0.8333.
    /// </summary>
    private const float OneSixth = 1.0f/6.0f;
    private const float HalfSample = 0.5f;
    private const float FiveSixths = 5.0f/6.0f;
    private const float Tenth = 0.1f;
    private const float ThreeTenths = 0.3f;
    private const float HalfCoverage = 0.5f;
    private const float SevenTenths = 0.7f;
    private const float NineTenths = 0.9f;

    /// <summary>
    /// Target bitmap that every fill writes into; its pixel width and height are the yardstick for
    /// every mask and background size check.
    /// </summary>
    private GcBitmap bitmap;
    /// <summary>
    /// Exposed as UpdatedPixelMask; when present, each fill sets the bits of the pixels it wrote,
    /// and pixels left untouched stay unset.
    /// </summary>
    private BilevelBitmap bilevelMask;
    /// <summary>
    /// Exposed as BackgroundBitmap; antialiased fills blend against its pixels, and when it is null
    /// the target's own pixels are used instead.
    /// </summary>
    private GcBitmap maskBitmap;
    /// <summary>
    /// Exposed as TransparencyMaskBitmap; it holds one byte per pixel that is merged into the fill
    /// colour's alpha at that pixel.
    /// </summary>
    private GrayscaleBitmap grayscaleMask;
    /// <summary>
    /// The transform and its inverse are kept in step only by the Transform setter;
    /// TransformInverse can overwrite the inverse on its own.
    /// </summary>
    private Matrix3x2 transform = Matrix3x2.Identity;
    private Matrix3x2 brushTransform = Matrix3x2.Identity;
    private InterpolationMode interpolationMode = InterpolationMode.Linear;
    private Region clipRegion;
    /// <summary>
    /// clipBounds has meaning only while useClipBounds is true; it is always clamped to the
    /// target's size at the time it is assigned.
    /// </summary>
    private Rectangle clipBounds;
    private BlendMode blendMode;
    private bool useClipBounds;
    /// <summary>
    /// Exposed as BackgroundBitmapContainsUnmodifiedImage; FillPath passes its negation to the fill
    /// job.
    /// </summary>
    private bool maskInverted;
    /// <summary>
    /// Backs the Aliased property; the fill routines receive it under other parameter names, as
    /// noted where they use it.
    /// </summary>
    private bool UseLightHinting;
    private bool UseFullHinting;
    private bool forceAntialiasingForText;
    /// <summary>
    /// Can be true only where the static probe found task support, because the Multithreaded setter
    /// ANDs the request with that result.
    /// </summary>
    private bool allowParallelRendering;
    /// <summary>
    /// Set once by the static constructor and read by the Multithreaded setter and
    /// IsMultithreadingSupported.
    /// </summary>
    private static readonly bool multithreadingUnsupported;
    private static readonly float[] DotDashPattern;
    private static readonly float[] HyphenDashPattern;

#endregion // Private Fields

#region Public Properties

    /// <summary>
    /// Runs once per process: it builds the dash arrays, then probes threading by starting and
    /// waiting on an empty task, and records missing support only on PlatformNotSupportedException.
    /// </summary>
    static BitmapRenderer()
    {
      DotDashPattern = new float[] { 0f, 2.5f };
      HyphenDashPattern = new float[] { 4f, 1f };
      try
      {
        Task.WaitAll( new Task[] { Task.Run( () => { } ) } );
      }
      catch ( PlatformNotSupportedException )
      {
        multithreadingUnsupported = true;
      }
    }

    /// <summary>
    /// Leaves the target null; Clear and ClipRect then throw ImageDiscarded, and the mask setters
    /// read the target's size, so Bitmap must be assigned first.
    /// </summary>
    internal BitmapRenderer()
    {
    }

    /// <summary>
    /// The license state carried by the given bitmap is checked before that bitmap becomes the
    /// target.
    /// </summary>
    internal BitmapRenderer( GcBitmap graphicsBitmap )
    {
      LicenseManager.CheckLicense( graphicsBitmap.LicenseState );
      bitmap = graphicsBitmap;
    }

    internal static bool IsMultithreadingSupported
    {
      get { return !multithreadingUnsupported; }
    }

    public GcBitmap Bitmap
    {
      get { return bitmap; }
      internal set { bitmap = value; }
    }

    /// <summary>
    /// Null turns off updated-pixel tracking; a non-null mask must match the target's pixel size
    /// exactly, or an exception is thrown and the old mask is kept.
    /// </summary>
    public BilevelBitmap UpdatedPixelMask
    {
      get { return bilevelMask; }
      set
      {
        if ( value != null )
        {
          if ( ( value.PixelWidth != bitmap.PixelWidth ) ||
               ( value.PixelHeight != bitmap.PixelHeight ) )
          {
            throw new Exception( Strings.WrongSizeOfUpdatedPixelMask );
          }
        }
        bilevelMask = value;
      }
    }

    /// <summary>
    /// A non-null background is checked in order: it must not be the target object itself, it must
    /// hold an image, it must match the target's size and it must be straight (not premultiplied)
    /// alpha. Any failure throws and keeps the previous value.
    /// </summary>
    public GcBitmap BackgroundBitmap
    {
      get { return maskBitmap; }
      set
      {
        if ( value != null )
        {
          if ( ReferenceEquals( value, bitmap ) )
          {
            throw new Exception( Strings.SameBackgroundAndTargetBitmap );
          }
          if ( !value.HasImage )
          {
            throw new Exception( Strings.ImageRequired );
          }
          if ( ( value.PixelWidth != bitmap.PixelWidth ) ||
               ( value.PixelHeight != bitmap.PixelHeight ) )
          {
            throw new Exception( Strings.WrongSizeOfBackgroundBitmap );
          }
          if ( value.Premultiplied )
          {
            throw new Exception( Strings.PremultipliedNotSupported );
          }
        }
        maskBitmap = value;
      }
    }

    /// <summary>
    /// Stored in maskInverted and read only by FillPath, which inverts it.
    /// </summary>
    public bool BackgroundBitmapContainsUnmodifiedImage
    {
      get { return maskInverted; }
      set { maskInverted = value; }
    }

    /// <summary>
    /// Null disables per-pixel transparency; otherwise the mask must be exactly the target's size,
    /// so rows can be walked with the target's width as the stride.
    /// </summary>
    public GrayscaleBitmap TransparencyMaskBitmap
    {
      get { return grayscaleMask; }
      set
      {
        if ( value != null )
        {
          if ( ( value.PixelWidth != bitmap.PixelWidth ) ||
               ( value.PixelHeight != bitmap.PixelHeight ) )
          {
            throw new Exception( Strings.WrongSizeOfTransparencyMaskBitmap );
          }
        }
        grayscaleMask = value;
      }
    }

    public BlendMode BlendMode
    {
      get { return blendMode; }
      set { blendMode = value; }
    }

    public InterpolationMode InterpolationMode
    {
      get { return interpolationMode; }
      set { interpolationMode = value; }
    }

    /// <summary>
    /// Reads and writes UseLightHinting; FillRegion2 forwards it as ClipEnabled and FillPath as
    /// SmoothEdges, and RenderRows receives it as its aliased switch.
    /// </summary>
    public bool Aliased
    {
      get { return UseLightHinting; }
      set { UseLightHinting = value; }
    }

    public bool ForceAntialiasingForText
    {
      get { return forceAntialiasingForText; }
      set { forceAntialiasingForText = value; }
    }

    /// <summary>
    /// Reads and writes UseFullHinting, which RenderRows receives as slowAntialiasing (5x5 sampling
    /// instead of 3x3).
    /// </summary>
    public bool SlowAntialiasing
    {
      get { return UseFullHinting; }
      set { UseFullHinting = value; }
    }

    /// <summary>
    /// On a platform without task support, setting true has no effect and the getter keeps
    /// returning false.
    /// </summary>
    public bool Multithreaded
    {
      get { return allowParallelRendering; }
      set { allowParallelRendering = value && !multithreadingUnsupported; }
    }

    /// <summary>
    /// Nothing happens when the value equals the current matrix, so assigning the same transform
    /// again keeps an inverse that was set through TransformInverse. A new value is validated
    /// first, then inverted, then stored.
    /// </summary>
    public Matrix3x2 Transform
    {
      get { return transform; }
      set
      {
        if ( transform != value )
        {
          PixelOps.AssertValidValue( value );
          Matrix3x2.Invert( value, out brushTransform );
          transform = value;
        }
      }
    }

    /// <summary>
    /// Setting this changes only the inverse and leaves Transform as it was; the next assignment of
    /// a different Transform recomputes the inverse.
    /// </summary>
    public Matrix3x2 TransformInverse
    {
      get { return brushTransform; }
      set { brushTransform = value; }
    }

    public Region ClipRegion
    {
      get { return clipRegion; }
      set { clipRegion = value; }
    }

    /// <summary>
    /// Null turns clipping off. Otherwise the rectangle is intersected with the target, for example
    /// on a 100x50 bitmap (-10,40,30,20) becomes (0,40,20,10). A rectangle wholly outside, such as
    /// (150,0,10,10), gives right 100 &lt; left 150, so the clip becomes Empty but stays enabled
    /// and nothing is drawn.
    /// </summary>
    public Rectangle? ClipRect
    {
      get { return useClipBounds ? (Rectangle?)clipBounds : null; }
      set
      {
        if ( !value.HasValue )
        {
          useClipBounds = false;
          return;
        }
        GcBitmap bitmap = this.bitmap;
        if ( bitmap == null )
        {
          throw new Exception( Strings.ImageDiscarded );
        }
        Rectangle rect = value.Value;
        int left = Math.Max( 0, rect.X );
        int right = Math.Min( bitmap.PixelWidth, rect.X + rect.Width );
        int top = Math.Max( 0, rect.Y );
        int bottom = Math.Min( bitmap.PixelHeight, rect.Y + rect.Height );
        if ( right >= left && bottom >= top )
        {
          clipBounds = new Rectangle( left, top, right - left, bottom - top );
        }
        else
        {
          clipBounds = Rectangle.Empty;
        }
        useClipBounds = true;
      }
    }

#endregion // Public Properties

#region Public Methods

    /// <summary>
    /// ToArgb packs the colour as AARRGGBB in a signed int; the uint cast keeps the same bits.
    /// </summary>
    public void Clear( Color color )
    {
      Clear( (uint)color.ToArgb() );
    }

    /// <summary>
    /// The default is white with a zero alpha byte, so a plain Clear() leaves every pixel fully
    /// transparent.
    /// </summary>
    public unsafe void Clear( uint color = 0x00ffffff )
    {
      GcBitmap bitmap = this.bitmap;
      if ( bitmap == null )
      {
        throw new Exception( Strings.ImageDiscarded );
      }
      // With a clip region set, the region is filled with the colour instead, and the
      // updated-pixel bits are set by that fill, not by the code below.
      if ( clipRegion != null )
      {
        FillRegion2( clipRegion, color );
        return;
      }

      // Without a transparency mask, the bitmap clears itself, limited to ClipRect when that is
      // enabled (null means the whole image).
      if ( grayscaleMask == null )
      {
        bitmap.Clear( color, ClipRect );
      }
      else
      {
        // Both buffers hold width elements per row because the mask's size was checked against the
        // target, so one offset of top * width finds row top in each and x indexes into it.
        int width = bitmap.PixelWidth;
        int left, right, top, bottom;
        if ( !useClipBounds )
        {
          left = 0;
          right = width;
          top = 0;
          bottom = bitmap.PixelHeight;
        }
        else
        {
          left = clipBounds.X;
          right = clipBounds.Right;
          top = clipBounds.Y;
          bottom = clipBounds.Bottom;
        }
        uint* dstRow = bitmap.PixelPointer + ( top * width );
        byte* maskRow = grayscaleMask.BitmapBytes + ( top * width );
        for ( int y = top; y < bottom; y++ )
        {
          for ( int x = left; x < right; x++ )
          {
            // Each pixel is overwritten with the colour merged with that pixel's mask byte; the
            // old pixel value is not blended in.
            dstRow[x] = PixelOps.CombineArgb( color, maskRow[x] );
          }
          maskRow += width;
          dstRow += width;
        }
      }
      // Every pixel in the cleared area is marked as updated, even pixels whose transparency byte
      // was zero.
      if ( bilevelMask != null )
      {
        if ( useClipBounds )
        {
          bilevelMask.Clear( true, clipBounds );
        }
        else
        {
          bilevelMask.Clear( true );
        }
      }
    }

    /// <summary>
    /// Builds a tile job for a region fill, checks the target and background, flattens the region
    /// and clamps its bounds to the clip. It then renders the rows inline or in four parallel
    /// bands.
    /// </summary>
    private void FillRegion2( Region region, uint color )
    {
      BitmapTileJob p = new BitmapTileJob();
      
      p.FillColor = color;
      p.Clip = region;

      GcBitmap dstBitmap = bitmap;
      p.ColorBitmap = dstBitmap;
      // An opaque target gets its alpha forced to 0xff so the stored colour matches the opaque
      // format; a premultiplied target is rejected only when it is not opaque.
      if ( dstBitmap.Opaque )
      {
        p.FillColor |= 0xff000000;
      }
      else if ( dstBitmap.Premultiplied )
      {
        throw new Exception( Strings.PremultipliedNotSupported );
      }

      GcBitmap bkgrBitmap = maskBitmap;
      p.AlphaBitmap = bkgrBitmap;
      // With no background, the job blends against the target's own pixels.
      if ( bkgrBitmap == null )
      {
        p.AlphaBitmap = dstBitmap;
      }
      else
      {
        if ( !bkgrBitmap.HasImage )
        {
          throw new Exception( Strings.ImageRequired );
        }
        if ( bkgrBitmap.PixelWidth != dstBitmap.PixelWidth || bkgrBitmap.PixelHeight != dstBitmap.PixelHeight )
        {
          throw new Exception( Strings.WrongSizeOfBackgroundBitmap );
        }
        // A premultiplied background is accepted only when it is also opaque.
        if ( bkgrBitmap.Premultiplied && !bkgrBitmap.Opaque )
        {
          throw new Exception( Strings.PremultipliedNotSupported );
        }
      }

      // When FlattenFigures returns false there is nothing to scan, so the method returns and no
      // pixels or mask bits change.
      if ( !region.FlattenFigures( Matrix3x2.Identity ) )
      {
        return;
      }

      Rectangle bounds;
      if ( !useClipBounds )
      {
        bounds = new Rectangle( 0, 0, dstBitmap.PixelWidth, dstBitmap.PixelHeight );
      }
      else
      {
        bounds = clipBounds;
      }
      // OffsetX and OffsetY hold the horizontal pixel range [left, right), widened by almost a
      // pixel on each side. For example, MinX 10.3 gives (int)9.305 = 9 and MaxX 20.2 gives
      // (int)21.195 = 21. The cast truncates toward zero, so MinX -0.5 gives -1, and the clip's X
      // then raises that to 0.
      p.OffsetX = Math.Max( (int)(region.MinX - 0.995f), bounds.X );
      p.OffsetY = Math.Min( (int)(region.MaxX + 0.995f), bounds.Right );
      // An empty or inverted horizontal range means the region misses the clip area.
      if ( p.OffsetX >= p.OffsetY )
      {
        return;
      }

      p.BilevelMask = bilevelMask;
      p.GrayBitmap = grayscaleMask;
      // The rows are bounded the same way, giving [Bound0, BoundEnd) clamped to the clip's top and
      // bottom.
      p.Bound0 = Math.Max( (int)(region.MinY - 0.995f), bounds.Y );
      p.BoundEnd = Math.Min( (int)(region.MaxY + 0.995f), bounds.Bottom );
      p.ClipEnabled = UseLightHinting;
      p.SmoothEdges = UseFullHinting;

      // Spans shorter than eight rows, or a renderer with multithreading off, are drawn on the
      // calling thread.
      if ( !allowParallelRendering || p.BoundEnd - p.Bound0 < 8 )
      {
        RenderRows( p.Bound0, p.BoundEnd, p.OffsetX, p.OffsetY, p.FillColor, p.ColorBitmap, p.AlphaBitmap, p.GrayBitmap, p.BilevelMask, p.Clip, p.ClipEnabled, p.SmoothEdges );
        return;
      }

      // The rows are split into four nearly equal bands, for example 0..100 gives bounds 25, 50
      // and 75. The bands do not overlap, so the tasks write to separate rows.
      p.Bound1 = ( p.BoundEnd - p.Bound0 ) / 4 + p.Bound0;
      p.Bound2 = ( p.BoundEnd - p.Bound1 ) / 3 + p.Bound1;
      p.Bound3 = ( p.BoundEnd - p.Bound2 ) / 2 + p.Bound2;
      Task[] tasks = new Task[4]
      {
        Task.Run( p.DrawFirstQuadrant ),
        Task.Run( p.DrawSecondQuadrant ),
        Task.Run( p.DrawThirdQuadrant ),
        Task.Run( p.DrawFourthQuadrant )
      };
      // Blocks until all four bands finish; an exception in any task comes back wrapped in an
      // AggregateException.
      Task.WaitAll( tasks );
    }

    /// <summary>
    /// Scans rows [top, bottom) and columns [left, right) of a region into the destination. It
    /// branches on three things: whether there is a transparency mask, whether the fill is aliased
    /// or uses 3x3 or 5x5 supersampling, and whether updated pixels are tracked. Every branch
    /// advances its row pointers by the destination width, which the masks share.
    /// </summary>
    private static unsafe void RenderRows(int top, int bottom, int left, int right, uint color, GcBitmap dstBitmap, GcBitmap bkgrBitmap, GrayscaleBitmap transparencyMask, BilevelBitmap updatedMask, Region region, bool aliased, bool slowAntialiasing)
    {
      // These two limits are handed to the scanner and the coverage fillers as the horizontal
      // extent that crossings are clipped to.
      float extraMinX = left;
      float extraMaxX = right;

      Region.RegionScanner regionRow = region.CreateScanner();
      int dstWidth = dstBitmap.PixelWidth;
      uint* dstRow = dstBitmap.PixelPointer + ( top * dstWidth );
      if ( transparencyMask == null )
      {
        if ( aliased )
        {
          for ( int y = top; y < bottom; y++ )
          {
            float[] bounds;
            // Samples the region at the row's centre; the result is a flat array of start and end
            // x pairs, which is why the loop steps by two.
            int numBounds = regionRow.Scan(out bounds, y + 0.5f, extraMinX, extraMaxX);
            if ( updatedMask == null )
            {
              for (int bound = 0; bound < numBounds; bound += 2)
              {
                // Span ends are rounded to the nearest pixel edge, for example a span 3.4..7.6
                // becomes [3, 8) and fills 5 pixels with the colour, with no blending.
                int min = (int)(bounds[bound] + 0.5f);
                int max = (int)(bounds[bound + 1] + 0.5f);
                PixelOps.FillUInt(dstRow + min, max - min, color);
              }
            }
            else
            {
              byte* updatedRow = updatedMask.GetRow(y);
              for (int bound = 0; bound < numBounds; bound += 2)
              {
                int min = (int)(bounds[bound] + 0.5f);
                int max = (int)(bounds[bound + 1] + 0.5f);
                PixelOps.FillUInt(dstRow + min, max - min, color);
                // Marks the whole span [min, max) in the updated-pixel mask.
                updatedMask.Set(updatedRow, min, max);
              }
            }
            dstRow += dstWidth;
          }
          return;
        }

        // With 3x3 supersampling each pixel owns three adjacent bytes in each of three coverage
        // rows, so the row buffers are three times the span width and start at cell column left *
        // 3.
        if ( !slowAntialiasing )
        {
          uint* bkgrRow = bkgrBitmap.PixelPointer + ( top * dstWidth );

          int cellX = left * 3;
          int cellWidth = ( right - left ) * 3;

          // Allocate and zero clear buffers
          byte[] coverageRow1 = new byte[ cellWidth ];
          byte[] coverageRow2 = new byte[ cellWidth ];
          byte[] coverageRow3 = new byte[ cellWidth ];

          bool opaque = bkgrBitmap.Opaque;

          // The arrays are pinned so the raw pointers stay valid while the coverage fill writes to
          // them.
          fixed( byte* cover1Ptr = coverageRow1, cover2Ptr = coverageRow2, cover3Ptr = coverageRow3 )
          {
            byte* coverRow1 = cover1Ptr;
            byte* coverRow2 = cover2Ptr;
            byte* coverRow3 = cover3Ptr;
            for ( int y = top; y < bottom; y++ )
            {
              // Fresh arrays start zeroed, so the first row skips clearing; later rows must be
              // reset before the buffers are filled again.
              if ( y != top )
              {
                PixelOps.ClearByteBuffer( coverRow1, cellWidth, false );
                PixelOps.ClearByteBuffer( coverRow2, cellWidth, false );
                PixelOps.ClearByteBuffer( coverRow3, cellWidth, false );
              }
              FillMasks3x3( regionRow, coverRow1, coverRow2, coverRow3, cellX, y, extraMinX, extraMaxX );
              uint* bkgrd = bkgrRow + left;
              uint* dst = dstRow + left;
              if ( updatedMask == null )
              {
                for ( int x = 0; x < cellWidth; x += 3 )
                {
                  // Adds the nine samples of one pixel; the result runs from 0 to 9.
                  int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] +
                              coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] +
                              coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2];
                  // Full coverage writes the colour unchanged, zero coverage leaves the pixel
                  // untouched, and partial coverage blends the background pixel with the colour by
                  // count/9, for example 6 samples give about 0.667.
                  if ( count == 9 )
                  {
                    *dst = color;
                  }
                  else if ( count != 0 )
                  {
                    // An opaque background uses the opaque blend, and any other uses
                    // straight-alpha blending.
                    if ( opaque )
                    {
                      *dst = PixelOps.OpaqueBlend( *bkgrd, color, count/9f );
                    }
                    else
                    {
                      *dst = PixelOps.StraightBlend( *bkgrd, color, count/9f );
                    }
                  }
                  // The background and destination pointers advance one pixel for every three
                  // coverage bytes.
                  bkgrd++;
                  dst++;
                }
              }
              else
              {
                // Only pixels with some coverage get their bit set, so pixels with zero coverage
                // stay unmarked.
                byte* updatedRow = updatedMask.GetRow( y );
                int xpos = left;
                for ( int x = 0; x < cellWidth; x += 3 )
                {
                  int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] +
                              coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] +
                              coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2];
                  if ( count == 9 )
                  {
                    *dst = color;
                    updatedMask.Set( updatedRow, xpos );
                  }
                  else if ( count != 0 )
                  {
                    if ( opaque )
                    {
                      *dst = PixelOps.OpaqueBlend( *bkgrd, color, count/9f );
                    }
                    else
                    {
                      *dst = PixelOps.StraightBlend( *bkgrd, color, count/9f );
                    }
                    updatedMask.Set( updatedRow, xpos );
                  }
                  bkgrd++;
                  dst++;
                  xpos++;
                }
              }
              bkgrRow += dstWidth;
              dstRow += dstWidth;
            }
          }
          return;
        }

        // Slow antialiasing.
        //
        {
          // The 5x5 form is the same scheme with five bytes per pixel in five coverage rows, so
          // the buffers are five times the span width.
          uint* bkgrRow = bkgrBitmap.PixelPointer + ( top * dstWidth );
          int cellX = left * 5;
          int cellWidth = ( right - left ) * 5;
          {
            // Allocate and zero clear buffers
            //
            byte[] coverageRow1 = new byte[ cellWidth ];
            byte[] coverageRow2 = new byte[ cellWidth ];
            byte[] coverageRow3 = new byte[ cellWidth ];
            byte[] coverageRow4 = new byte[ cellWidth ];
            byte[] coverageRow5 = new byte[ cellWidth ];

            bool opaque = bkgrBitmap.Opaque;
            fixed( byte* cover1Ptr = coverageRow1, cover2Ptr = coverageRow2, cover3Ptr = coverageRow3, cover4Ptr = coverageRow4, cover5Ptr = coverageRow5 )
            {
              byte* coverRow1 = cover1Ptr;
              byte* coverRow2 = cover2Ptr;
              byte* coverRow3 = cover3Ptr;
              byte* coverRow4 = cover4Ptr;
              byte* coverRow5 = cover5Ptr;
              for ( int y = top; y < bottom; y++ )
              {
                if ( y != top )
                {
                  PixelOps.ClearByteBuffer( coverRow1, cellWidth, false );
                  PixelOps.ClearByteBuffer( coverRow2, cellWidth, false );
                  PixelOps.ClearByteBuffer( coverRow3, cellWidth, false );
                  PixelOps.ClearByteBuffer( coverRow4, cellWidth, false );
                  PixelOps.ClearByteBuffer( coverRow5, cellWidth, false );
                }
                FillMasks5x5( regionRow, coverRow1, coverRow2, coverRow3, coverRow4, coverRow5, cellX, y, extraMinX, extraMaxX );
                uint* bkgrd = bkgrRow + left;
                uint* dst = dstRow + left;
                if ( updatedMask == null )
                {
                  for ( int x = 0; x < cellWidth; x += 5 )
                  {
                    int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] + coverRow1[x + 3] + coverRow1[x + 4] +
                                coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] + coverRow2[x + 3] + coverRow2[x + 4] +
                                coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2] + coverRow3[x + 3] + coverRow3[x + 4] +
                                coverRow4[x] + coverRow4[x + 1] + coverRow4[x + 2] + coverRow4[x + 3] + coverRow4[x + 4] +
                                coverRow5[x] + coverRow5[x + 1] + coverRow5[x + 2] + coverRow5[x + 3] + coverRow5[x + 4];
                    // With 25 samples, partial coverage blends by count/25, for example 10 samples
                    // give 0.4.
                    if ( count == 25 )
                    {
                      *dst = color;
                    }
                    else if ( count != 0 )
                    {
                      if ( opaque )
                      {
                        *dst = PixelOps.OpaqueBlend( *bkgrd, color, count/25f );
                      }
                      else
                      {
                        *dst = PixelOps.StraightBlend( *bkgrd, color, count/25f );
                      }
                    }
                    bkgrd++;
                    dst++;
                  }
                }
                else
                {
                  byte* updatedRow = updatedMask.GetRow( y );
                  int xpos = left;
                  for ( int x = 0; x < cellWidth; x += 5 )
                  {
                    int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] + coverRow1[x + 3] + coverRow1[x + 4] +
                                coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] + coverRow2[x + 3] + coverRow2[x + 4] +
                                coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2] + coverRow3[x + 3] + coverRow3[x + 4] +
                                coverRow4[x] + coverRow4[x + 1] + coverRow4[x + 2] + coverRow4[x + 3] + coverRow4[x + 4] +
                                coverRow5[x] + coverRow5[x + 1] + coverRow5[x + 2] + coverRow5[x + 3] + coverRow5[x + 4];
                    if ( count == 25 )
                    {
                      *dst = color;
                      updatedMask.Set( updatedRow, xpos );
                    }
                    else if ( count != 0 )
                    {
                      if ( opaque )
                      {
                        *dst = PixelOps.OpaqueBlend( *bkgrd, color, count/25f );
                      }
                      else
                      {
                        *dst = PixelOps.StraightBlend( *bkgrd, color, count/25f );
                      }
                      updatedMask.Set( updatedRow, xpos );
                    }
                    bkgrd++;
                    dst++;
                    xpos++;
                  }
                }
                bkgrRow += dstWidth;
                dstRow += dstWidth;
              }
            }
          }
        }
        return;
      }

      // Transparency-mask branch: the mask row tracks the destination row with the same stride and
      // is advanced with it.
      byte* transparencyRow = transparencyMask.BitmapBytes + ( top * dstWidth );
      if ( aliased )
      {
        for ( int y = top; y < bottom; y++ )
        {
          float[] bounds;
          int numBounds = regionRow.Scan(out bounds, y + 0.5f, extraMinX, extraMaxX);
          if ( updatedMask == null )
          {
            for (int bound = 0; bound < numBounds; bound += 2)
            {
              int min = (int)(bounds[bound] + 0.5f);
              int max = (int)(bounds[bound + 1] + 0.5f);
              for ( int index = min; index < max; index++ )
              {
                // Each covered pixel takes the colour merged with its own mask byte and overwrites
                // the destination with no blending.
                dstRow[index] = PixelOps.CombineArgb( color, transparencyRow[index] );
              }
            }
          }
          else
          {
            byte* updatedRow = updatedMask.GetRow(y);
            for (int bound = 0; bound < numBounds; bound += 2)
            {
              int min = (int)(bounds[bound] + 0.5f);
              int max = (int)(bounds[bound + 1] + 0.5f);
              for ( int index = min; index < max; index++ )
              {
                dstRow[index] = PixelOps.CombineArgb( color, transparencyRow[index] );
              }
              // The whole span is marked as updated, even where the mask byte was zero.
              updatedMask.Set( updatedRow, min, max );
            }
          }
          transparencyRow += dstWidth;
          dstRow += dstWidth;
        }
        return;
      }

      // The 3x3 form again, except that the colour is merged with each pixel's mask byte before
      // the coverage test.
      if ( !slowAntialiasing )
      {
        uint* bkgrRow = bkgrBitmap.PixelPointer + ( top * dstWidth );

        int cellX = left * 3;
        int cellWidth = ( right - left ) * 3;

        // Allocate and zero clear buffers
        //
        byte[] coverageRow1 = new byte[ cellWidth ];
        byte[] coverageRow2 = new byte[ cellWidth ];
        byte[] coverageRow3 = new byte[ cellWidth ];

        bool opaque = bkgrBitmap.Opaque;

        fixed( byte* cover1Ptr = coverageRow1, cover2Ptr = coverageRow2, cover3Ptr = coverageRow3 )
        {
          byte* coverRow1 = cover1Ptr;
          byte* coverRow2 = cover2Ptr;
          byte* coverRow3 = cover3Ptr;
          for ( int y = top; y < bottom; y++ )
          {
            if ( y != top )
            {
              PixelOps.ClearByteBuffer( coverRow1, cellWidth, false );
              PixelOps.ClearByteBuffer( coverRow2, cellWidth, false );
              PixelOps.ClearByteBuffer( coverRow3, cellWidth, false );
            }
            FillMasks3x3( regionRow, coverRow1, coverRow2, coverRow3, cellX, y, extraMinX, extraMaxX );
            byte* transparency = transparencyRow + left;
            uint* bkgrd = bkgrRow + left;
            uint* dst = dstRow + left;
            if ( updatedMask == null )
            {
              for ( int x = 0; x < cellWidth; x += 3 )
              {
                // The merged colour is computed for every pixel, including pixels whose coverage
                // turns out to be zero.
                uint colorWithAlpha = PixelOps.CombineArgb( color, *transparency );
                int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] +
                            coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] +
                            coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2];
                if ( count == 9 )
                {
                  *dst = colorWithAlpha;
                }
                else if ( count != 0 )
                {
                  if ( opaque )
                  {
                    *dst = PixelOps.OpaqueBlend( *bkgrd, colorWithAlpha, count/9f );
                  }
                  else
                  {
                    *dst = PixelOps.StraightBlend( *bkgrd, colorWithAlpha, count/9f );
                  }
                }
                // The transparency, background and destination pointers each move one pixel for
                // every three coverage bytes, keeping them aligned.
                transparency++;
                bkgrd++;
                dst++;
              }
            }
            else
            {
              byte* updatedRow = updatedMask.GetRow( y );
              int xpos = left;
              for ( int x = 0; x < cellWidth; x += 3 )
              {
                uint colorWithAlpha = PixelOps.CombineArgb( color, *transparency );
                int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] +
                            coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] +
                            coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2];
                if ( count == 9 )
                {
                  *dst = colorWithAlpha;
                  updatedMask.Set( updatedRow, xpos );
                }
                else if ( count != 0 )
                {
                  if ( opaque )
                  {
                    *dst = PixelOps.OpaqueBlend( *bkgrd, colorWithAlpha, count/9f );
                  }
                  else
                  {
                    *dst = PixelOps.StraightBlend( *bkgrd, colorWithAlpha, count/9f );
                  }
                  updatedMask.Set( updatedRow, xpos );
                }
                transparency++;
                bkgrd++;
                dst++;
                xpos++;
              }
            }
            // The background, transparency and destination rows all advance by the destination
            // width, which all three share.
            bkgrRow += dstWidth;
            transparencyRow += dstWidth;
            dstRow += dstWidth;
          }
        }
        return;
      }

      // Slow antialiasing.
      //
      {
        // The 5x5 form with the transparency mask, following the same per-pixel steps with 25
        // samples.
        uint* bkgrRow = bkgrBitmap.PixelPointer + ( top * dstWidth );
        int cellX = left * 5;
        int cellWidth = ( right - left ) * 5;
        {
          // Allocate and zero clear buffers
          //
          byte[] coverageRow1 = new byte[ cellWidth ];
          byte[] coverageRow2 = new byte[ cellWidth ];
          byte[] coverageRow3 = new byte[ cellWidth ];
          byte[] coverageRow4 = new byte[ cellWidth ];
          byte[] coverageRow5 = new byte[ cellWidth ];

          bool opaque = bkgrBitmap.Opaque;
          fixed( byte* cover1Ptr = coverageRow1, cover2Ptr = coverageRow2, cover3Ptr = coverageRow3, cover4Ptr = coverageRow4, cover5Ptr = coverageRow5 )
          {
            byte* coverRow1 = cover1Ptr;
            byte* coverRow2 = cover2Ptr;
            byte* coverRow3 = cover3Ptr;
            byte* coverRow4 = cover4Ptr;
            byte* coverRow5 = cover5Ptr;
            for ( int y = top; y < bottom; y++ )
            {
              if ( y != top )
              {
                PixelOps.ClearByteBuffer( coverRow1, cellWidth, false );
                PixelOps.ClearByteBuffer( coverRow2, cellWidth, false );
                PixelOps.ClearByteBuffer( coverRow3, cellWidth, false );
                PixelOps.ClearByteBuffer( coverRow4, cellWidth, false );
                PixelOps.ClearByteBuffer( coverRow5, cellWidth, false );
              }
              FillMasks5x5( regionRow, coverRow1, coverRow2, coverRow3, coverRow4, coverRow5, cellX, y, extraMinX, extraMaxX );
              byte* transparency = transparencyRow + left;
              uint* bkgrd = bkgrRow + left;
              uint* dst = dstRow + left;
              if ( updatedMask == null )
              {
                for ( int x = 0; x < cellWidth; x += 5 )
                {
                  // Mask merging happens before the coverage count, so a fully covered pixel
                  // receives the mask-adjusted colour, not the raw colour.
                  uint colorWithAlpha = PixelOps.CombineArgb( color, *transparency );
                  int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] + coverRow1[x + 3] + coverRow1[x + 4] +
                              coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] + coverRow2[x + 3] + coverRow2[x + 4] +
                              coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2] + coverRow3[x + 3] + coverRow3[x + 4] +
                              coverRow4[x] + coverRow4[x + 1] + coverRow4[x + 2] + coverRow4[x + 3] + coverRow4[x + 4] +
                              coverRow5[x] + coverRow5[x + 1] + coverRow5[x + 2] + coverRow5[x + 3] + coverRow5[x + 4];
                  if ( count == 25 )
                  {
                    *dst = colorWithAlpha;
                  }
                  else if ( count != 0 )
                  {
                    if ( opaque )
                    {
                      *dst = PixelOps.OpaqueBlend( *bkgrd, colorWithAlpha, count/25f );
                    }
                    else
                    {
                      *dst = PixelOps.StraightBlend( *bkgrd, colorWithAlpha, count/25f );
                    }
                  }
                  transparency++;
                  bkgrd++;
                  dst++;
                }
              }
              else
              {
                byte* updatedRow = updatedMask.GetRow( y );
                int xpos = left;
                for ( int x = 0; x < cellWidth; x += 5 )
                {
                  uint colorWithAlpha = PixelOps.CombineArgb( color, *transparency );
                  int count = coverRow1[x] + coverRow1[x + 1] + coverRow1[x + 2] + coverRow1[x + 3] + coverRow1[x + 4] +
                              coverRow2[x] + coverRow2[x + 1] + coverRow2[x + 2] + coverRow2[x + 3] + coverRow2[x + 4] +
                              coverRow3[x] + coverRow3[x + 1] + coverRow3[x + 2] + coverRow3[x + 3] + coverRow3[x + 4] +
                              coverRow4[x] + coverRow4[x + 1] + coverRow4[x + 2] + coverRow4[x + 3] + coverRow4[x + 4] +
                              coverRow5[x] + coverRow5[x + 1] + coverRow5[x + 2] + coverRow5[x + 3] + coverRow5[x + 4];
                  if ( count == 25 )
                  {
                    *dst = colorWithAlpha;
                    updatedMask.Set( updatedRow, xpos );
                  }
                  else if ( count != 0 )
                  {
                    if ( opaque )
                    {
                      *dst = PixelOps.OpaqueBlend( *bkgrd, colorWithAlpha, count/25f );
                    }
                    else
                    {
                      *dst = PixelOps.StraightBlend( *bkgrd, colorWithAlpha, count/25f );
                    }
                    updatedMask.Set( updatedRow, xpos );
                  }
                  transparency++;
                  bkgrd++;
                  dst++;
                  xpos++;
                }
              }
              // After a row, the three row pointers step down one row together.
              bkgrRow += dstWidth;
              transparencyRow += dstWidth;
              dstRow += dstWidth;
            }
          }
        }
      }
    }

    /// <summary>
    /// Converts to packed ARGB and calls the uint overload.
    /// </summary>
    public void FillPath( GraphicsPath path, Color color )
    {
      FillPath( path, (uint)color.ToArgb() );
    }

    /// <summary>
    /// Fills a path in the current transform's device space. A clip region sends it to region
    /// rendering; otherwise it validates the bitmaps, flattens the figures, collects their bounds
    /// and point lists, and scans the rows inline or in four parallel bands.
    /// </summary>
    public void FillPath( GraphicsPath path, uint color )
    {
      PathFillState p = new PathFillState();
      p.FillColor = color;
      p.Owner = this;
      if ( path == null )
      {
        throw new ArgumentNullException( "path" );
      }

      float minX, maxX, minY, maxY;
      IFigure[] figs;
      Matrix3x2 transform;
      int number, count;
      Rectangle bounds;
      // The stored clip region is cloned so that intersecting it with the path does not change it.
      // The path is transformed during the intersection, so the result is rendered with the
      // identity matrix.
      if ( clipRegion != null )
      {
        Region region = clipRegion.Clone();
        region.CombineWithPath( path, RegionCombineMode.Intersect, this.transform );
        RenderMaskedRegion( region, p.FillColor, Matrix3x2.Identity );
        return;
      }

      p.ColorBitmap = bitmap;
      if ( p.ColorBitmap == null )
      {
        throw new Exception( Strings.ImageDiscarded );
      }
      // A premultiplied target is allowed only when it is opaque.
      if ( p.ColorBitmap.Premultiplied && !p.ColorBitmap.Opaque )
      {
        throw new Exception( Strings.PremultipliedNotSupported );
      }

      p.AlphaBitmap = maskBitmap;
      // ClipEnabled stays true when a separate background is used and is turned off when the
      // target is its own blend source.
      p.ClipEnabled = true;
      if ( p.AlphaBitmap == null )
      {
        // Without a background bitmap, the fill colour blends against the destination's own
        // pixels. An invisible colour would leave every pixel unchanged, so nothing is drawn.
        if ( !PixelOps.IsVisible( p.FillColor ) )
        {
          return;
        }
        p.AlphaBitmap = p.ColorBitmap;
        p.ClipEnabled = false;
      }
      else
      {
        // The same size and format checks as the BackgroundBitmap setter, run again at fill time.
        if ( !p.AlphaBitmap.HasImage )
        {
          throw new Exception( Strings.ImageRequired );
        }
        if ( p.AlphaBitmap.PixelWidth != p.ColorBitmap.PixelWidth || p.AlphaBitmap.PixelHeight != p.ColorBitmap.PixelHeight )
        {
          throw new Exception( Strings.WrongSizeOfBackgroundBitmap );
        }
        if ( p.AlphaBitmap.Premultiplied && !p.AlphaBitmap.Opaque )
        {
          throw new Exception( Strings.PremultipliedNotSupported );
        }
      }

      minX = 0;
      minY = 0;
      maxX = 0;
      maxY = 0;
      figs = path.Figures;
      transform = this.transform;
      number = 0;
      // Flattens each figure with the current transform and grows the bounding box from the
      // figures that flatten; the first of these sets the box and later ones widen it.
      for ( int figIndex = 0; figIndex < figs.Length; figIndex++ )
      {
        IFigure fig = figs[ figIndex ];
        if ( fig.Flatten( transform ) )
        {
          if ( number != 0 )
          {
            if ( minX > fig.TransformedMinX )
            {
              minX = fig.TransformedMinX;
            }
            if ( maxX < fig.TransformedMaxX )
            {
              maxX = fig.TransformedMaxX;
            }
            if ( minY > fig.TransformedMinY )
            {
              minY = fig.TransformedMinY;
            }
            if ( maxY < fig.TransformedMaxY )
            {
              maxY = fig.TransformedMaxY;
            }
          }
          else
          {
            minX = fig.TransformedMinX;
            maxX = fig.TransformedMaxX;
            minY = fig.TransformedMinY;
            maxY = fig.TransformedMaxY;
          }
          number++;
        }
      }
      // If no figure flattened, there is nothing to fill, so the method returns without touching
      // the bitmap.
      if ( number == 0 )
      {
        return;
      }
      p.Points = new PointF[ number ][];

      // Find maximum possible number of intersections
      //
      count = 0;
      p.Depth = 0;
      // Only figures that report a positive MaxIntersections add their transformed points, and
      // Depth becomes the sum of those maxima.
      for ( int figIndex = 0; figIndex < figs.Length; figIndex++ )
      {
        IFigure fig = figs[ figIndex ];
        int max = fig.MaxIntersections;
        if ( max > 0 )
        {
          p.Points[ count ] = fig.TransformedPoints;
          p.Depth += max;
          count++;
        }
      }

      if ( !useClipBounds )
      {
        bounds = new Rectangle( 0, 0, p.ColorBitmap.PixelWidth, p.ColorBitmap.PixelHeight );
      }
      else
      {
        bounds = clipBounds;
      }
      // Horizontal range [OffsetX, OffsetY) in pixels, widened and clamped exactly as in
      // FillRegion2: minX 4.2 gives 3 and maxX 9.1 gives 10.
      p.OffsetX = Math.Max( (int)(minX - 0.995f), bounds.X );
      p.OffsetY = Math.Min( (int)(maxX + 0.995f), bounds.Right );
      if ( p.OffsetX >= p.OffsetY )
      {
        return;
      }

      p.GrayBitmap = grayscaleMask;
      p.BilevelMask = bilevelMask;
      p.Bound0 = Math.Max( (int)(minY - 0.995f), bounds.Y );
      p.Bound4 = Math.Min( (int)(maxY + 0.995f), bounds.Bottom );
      // Clip is the opposite of BackgroundBitmapContainsUnmodifiedImage, and IsFilled is true only
      // for the winding fill mode, so alternate-fill paths pass false.
      p.Clip = !maskInverted;
      p.IsFilled = path.FillMode == FillMode.Winding;
      p.SmoothEdges = UseLightHinting;
      p.Antialias = UseFullHinting;

      if ( !allowParallelRendering || p.Bound4 - p.Bound0 < 8 )
      {
        // Just do it on the current thread.
        RenderScanlines( p.Bound0, p.Bound4, p.OffsetX, p.OffsetY, p.Points, p.FillColor, p.IsFilled, p.ColorBitmap, p.AlphaBitmap, p.GrayBitmap, p.BilevelMask, p.ClipEnabled, p.Clip, p.Depth, blendMode, p.SmoothEdges, p.Antialias );
        return;
      }

      // The same four-band split as FillRegion2, for example Bound0 10 and Bound4 30 give bounds
      // 15, 20 and 25.
      p.Bound1 = ((p.Bound4 - p.Bound0) / 4) + p.Bound0;
      p.Bound2 = ((p.Bound4 - p.Bound1) / 3) + p.Bound1;
      p.Bound3 = ((p.Bound4 - p.Bound2) / 2) + p.Bound2;
      Task[] tasks = new Task[4]
      {
        Task.Run( p.DrawFirstQuadrant ),
        Task.Run( p.DrawSecondQuadrant ),
        Task.Run( p.DrawThirdQuadrant ),
        Task.Run( p.DrawFourthQuadrant )
      };
      // Returns only after every band has finished, so callers can use the bitmap at once.
      Task.WaitAll(tasks);
    }
#endregion // Public Methods
  }
}
