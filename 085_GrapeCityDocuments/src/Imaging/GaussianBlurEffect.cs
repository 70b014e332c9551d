/*
 * Blurs a bitmap in place, whole or within one rectangle, on the calling thread or with one task
 * per channel, using a kernel from Dither.cz sized by the radius. Each channel byte is turned into
 * a float through the Dither.fos table and stored in a plane padded by the radius on every side.
 * The Dither helpers are then called on that plane and a scratch plane of the same size, and the
 * result is rounded back to bytes. Single-threaded paths reuse one plane pair and write each
 * channel before reading the next, so alpha comes last. Multithreaded paths give each channel its
 * own pair and write after all tasks finish.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using GrapeCity.Documents.Dithering;

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// The class implements Gaussian blur effect.
  /// </summary>
  public class GaussianBlurEffect : BaseInplaceEffect
  {
    /// <summary>
    /// Kernel from Dither.cz for the current radius. It is null whenever the radius is 0, and every
    /// apply method returns before pinning it in that case.
    /// </summary>
    private float[] _kernel;
    /// <summary>
    /// Color given to the Get overloads. It is turned into premultiplied channel values only when a
    /// border mode asks for it.
    /// </summary>
    private Color _borderColor;
    /// <summary>
    /// The X and Y modes start equal from the constructor but can be set apart. The apply methods
    /// compare each against BorderColor and Default to choose which helper prepares that axis.
    /// </summary>
    private GaussianBlurBorderMode _borderModeX;
    private GaussianBlurBorderMode _borderModeY;
    /// <summary>
    /// Always 0 or positive, because the Radius setter stores 0 for any value not above 0.
    /// </summary>
    private int _radius;
    /// <summary>
    /// When true, the apply methods hand off to Apply_MT or ApplyRegion_MT, which allocate separate
    /// planes per channel and blur them on parallel tasks.
    /// </summary>
    private bool _multithreaded = false;

    #region constructor

    /// <summary>
    /// Private, so instances come only from the Get overloads. Because _radius is still 0 when
    /// Radius is set here, a radius of 0 or less hits the equality or clamp path and leaves _kernel
    /// null.
    /// </summary>
    private GaussianBlurEffect(Color borderColor, int radius, GaussianBlurBorderMode borderMode)
    {
      _borderColor = borderColor;
      _borderModeX = borderMode;
      _borderModeY = borderMode;

      Radius = radius;
    }

    #endregion constructor

    #region Get methods

    /// <summary>
    /// Allocates and initializes an instance of the <see cref="GaussianBlurEffect"/> class.
    /// </summary>
    /// <param name="radius">A value that specifies the blur radius.
    /// The value must be greater than or equal to 0.
    /// The value 0 indicates that the source image remains unchanged.
    /// The default value is 9.
    /// </param>
    /// <param name="borderMode">A value that specifies how to process the border of the source image.
    /// <see cref="GaussianBlurBorderMode.Default"/> indicates that the effect simulates as if the bitmap pixels
    /// continue infinitely in every direction, thus blur is applied to the entire source image.
    /// The default value is <see cref="GaussianBlurBorderMode.Default"/>. </param>
    /// <returns>The object created.</returns>
    public static GaussianBlurEffect Get(int radius = 9,
      GaussianBlurBorderMode borderMode = GaussianBlurBorderMode.Default)
    {
      // Uses Color.Transparent as the border color. That color is read only when a border-color
      // mode, or Default near an edge in the region paths, asks for it.
      return new GaussianBlurEffect(Color.Transparent, radius, borderMode);
    }

    /// <summary>
    /// Allocates and initializes an instance of the <see cref="GaussianBlurEffect"/> class.
    /// </summary>
    /// <param name="borderColor">A color value that specifies the color of the border around the source image.</param>
    /// <param name="radius">A value that specifies the blur radius.
    /// The value must be greater than or equal to 0.
    /// The value 0 indicates that the source image remains unchanged.
    /// The default value is 9.
    /// </param>
    /// <param name="borderMode">A value that specifies how to process the border of the source image.
    /// <see cref="GaussianBlurBorderMode.Default"/> indicates that the effect simulates as if the bitmap pixels
    /// continue infinitely in every direction, thus blur is applied to the entire source image.
    /// The default value is <see cref="GaussianBlurBorderMode.Default"/>. </param>
    /// <returns>The object created.</returns>

    public static GaussianBlurEffect Get(Color borderColor, int radius = 9,
      GaussianBlurBorderMode borderMode = GaussianBlurBorderMode.Default)
    {
      return new GaussianBlurEffect(borderColor, radius, borderMode);
    }

    #endregion Get methods

    #region properties

    /// <summary>
    /// Gets a value that indicates whether this effect supports premultiplied bitmaps.
    /// </summary>
    public override bool SupportsPremultiplied => true;

    /// <summary>
    /// Gets or sets a value that specifies the blur radius. The value must be greater than or equal to 0.
    /// The value 0 indicates that the source image remains unchanged. The default value is 9.
    /// </summary>
    public int Radius
    {
      get { return _radius; }
      set
      {
        // Skipping an unchanged value avoids rebuilding the kernel through Dither.cz.
        if (_radius == value)
          return;

        // A positive radius r is paired in the apply methods with kernelWidth 2r + 1, for example
        // 19 for the default of 9.
        if (value > 0)
        {
          _kernel = Dither.cz(value);
          _radius = value;
        }
        else
        {
          // Zero and negative values both end here. Setting -5 reads back as 0, and every apply
          // call then returns without changing the bitmap.
          _kernel = null;
          _radius = 0;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that specifies the color of the border around the blurred image.
    /// </summary>
    public Color BorderColor
    {
      get { return _borderColor; }
      set { _borderColor = value; }
    }

    /// <summary>
    /// Gets or sets a value that specifies how to process the border of the source image in X direction.
    /// <see cref="GaussianBlurBorderMode.Default"/> indicates that the effect simulates as if the bitmap pixels
    /// continue infinitely in X direction, thus blur is applied to the entire source image in X direction.
    /// The default value is <see cref="GaussianBlurBorderMode.Default"/>.
    /// </summary>
    public GaussianBlurBorderMode BorderModeX
    {
      get { return _borderModeX; }
      set { _borderModeX = value; }
    }

    /// <summary>
    /// Gets or sets a value that specifies how to process the border of the source image in Y direction.
    /// <see cref="GaussianBlurBorderMode.Default"/> indicates that the effect simulates as if the bitmap pixels
    /// continue infinitely in Y direction, thus blur is applied to the entire source image in Y direction.
    /// The default value is <see cref="GaussianBlurBorderMode.Default"/>.
    /// </summary>
    public GaussianBlurBorderMode BorderModeY
    {
      get { return _borderModeY; }
      set { _borderModeY = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to use multi-threading for this blur effect.
    /// </summary>
    public bool Multithreaded
    {
      get { return _multithreaded; }
      set { _multithreaded = value; }
    }

    #endregion properties

    #region Apply

    /// <summary>
    /// Signature shared by ToRedData, ToGreenData, ToBlueData, ToAlphaData and the three rectangle
    /// Premult readers. It lets BlurRegionPlane take the channel reader as a parameter.
    /// </summary>
    private unsafe delegate void BlurPassDelegate(int width, int height, int bitmapWidth, int wr2,
      uint* bitmapPix, float* data, float* toLinear);

    /// <summary>
    /// Blurs the whole bitmap on the calling thread, using one padded data plane and one scratch
    /// plane for every channel in turn. Each channel is read, blurred and written back before the
    /// next is read, so the order red, green, blue, alpha matters: the straight-alpha color reads
    /// still need the original alpha byte.
    /// </summary>
    protected internal override unsafe void Apply(PelvoNo bitmap)
    {
      // The multithreaded path is chosen before the radius check, and Apply_MT makes its own check
      // for 0.
      if (Multithreaded)
      {
        Apply_MT(bitmap);
        return;
      }

      int radius = _radius;

      if (radius == 0)
        return;

      float[] kernel = _kernel;
      // Radius 9 gives 19.
      int kernelWidth = radius + radius + 1;
      int width = bitmap.PixelWidth;
      int height = bitmap.PixelHeight;
      // The padded sizes add the radius on each side, so a 100 x 50 bitmap with radius 9 gives a
      // 118 x 68 plane.
      int wr2 = width + radius + radius;
      int hr2 = height + radius + radius;

      var modeX = _borderModeX;
      var modeY = _borderModeY;
      // Byte count for wr2 * hr2 floats of 4 bytes each. In the 118 x 68 example this is 8024
      // floats, or 32096 bytes.
      int bufferSize = (wr2 * hr2) << 2;
      // Both planes are unmanaged and are freed in the finally block, which also runs on the
      // return paths inside the try.
      float* pData = (float*)Marshal.AllocHGlobal(bufferSize);
      float* tempData = (float*)Marshal.AllocHGlobal(bufferSize);

      try
      {
        // The kernel array and the lookup table are pinned for the whole pass, so the raw pointers
        // handed to the Dither helpers stay valid.
        fixed (float* kr = kernel)
        {
          fixed (float* gammaToLinear = Dither.fos)
          {
            // Layout inside the planes: dataR is column 0 of row radius in the data plane, and
            // dataG is that plane's inner start at row radius and column radius. tempG is the same
            // inner position in the scratch plane, and tempB is column radius of row 0 in the
            // scratch plane.
            var dataR = pData + wr2 * radius;
            var dataG = dataR + radius;
            var tempG = tempData + wr2 * radius + radius;
            var tempB = tempData + radius;

            // The border channel values stay 0 unless a border-color mode needs them.
            float br = 0, bg = 0, bb = 0, ba = 0;

            // On each axis, a mode at or below BorderColor takes da or db with a border value. Any
            // higher mode takes dc or dd with the mode itself.
            bool borderColor = modeX <= GaussianBlurBorderMode.BorderColor;
            bool borderColorY = modeY <= GaussianBlurBorderMode.BorderColor;

            if (borderColor || borderColorY)
            {
              // Color.ToArgb puts alpha in the top byte, then red, green and blue. Each color
              // byte's table value is multiplied by the alpha table value, giving premultiplied
              // border values.
              var pixel = (uint)_borderColor.ToArgb();
              ba = gammaToLinear[pixel >> 24];
              br = gammaToLinear[(pixel & 0x00ff0000) >> 16] * ba;
              bg = gammaToLinear[(pixel & 0x0000ff00) >> 8] * ba;
              bb = gammaToLinear[pixel & 0x000000ff] * ba;
            }

            // The border calls are made for red before the channel sequence starts. Later channels
            // repeat them only when their border value differs.
            if (borderColor)
              Dither.da(radius, width, height, dataR, br);

            if (borderColorY)
              Dither.db(radius, width, height, tempB, br);

            // bb_ is used as packed 32-bit pixels in rows of PixelWidth, read and written through
            // one pointer.
            var pixPtr = bitmap.bb_;

            // Opaque and premultiplied bitmaps are blurred channel by channel as stored.
            // Straight-alpha bitmaps take the else branch, which multiplies colors by alpha on the
            // way in and divides on the way out.
            if (bitmap.Opaque || bitmap.Premultiplied)
            {
              // Only the red byte of each pixel is read, into the data plane from its inner start,
              // with rows spaced wr2 apart.
              ToRedDataUnsafe(width, height, wr2, pixPtr, dataG, gammaToLinear);
              // For modes above BorderColor, dc is called after the reader, so it is given a plane
              // that already holds this channel's pixel values.
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              // de gets the data plane from column 0 of row radius and the scratch plane at its
              // inner start, with wr2 as the row stride for both.
              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              // Update reads dataG right after this call, so df must leave the channel's result
              // there.
              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              // Writes only the red byte of each pixel and keeps the other three, so the green
              // read that follows still sees unblurred green.
              UpdateRedUnsafeOpaque(width, height, width, wr2, dataG, pixPtr);

              // Skips the repeat of da and db when green's border value equals red's, taking the
              // earlier calls with that value as still in force.
              if (bg != br)
              {
                if (borderColor)
                  Dither.da(radius, width, height, dataR, bg);
                if (borderColorY)
                  Dither.db(radius, width, height, tempB, bg);
              }

              // The same sequence of read, dc, de, dd, df and write as for red, now on the green
              // byte.
              ToGreenDataUnsafe(width, height, wr2, pixPtr, dataG, gammaToLinear);
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateGreenUnsafeOpaque(width, height, width, wr2, dataG, pixPtr);

              if (bb != bg)
              {
                if (borderColor)
                  Dither.da(radius, width, height, dataR, bb);
                if (borderColorY)
                  Dither.db(radius, width, height, tempB, bb);
              }

              // Blue pass. After UpdateBlueUnsafeOpaque all three color bytes are blurred and only
              // alpha is untouched.
              ToBlueDataUnsafe(width, height, wr2, pixPtr, dataG, gammaToLinear);
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateBlueUnsafeOpaque(width, height, width, wr2, dataG, pixPtr);

              // Opaque bitmaps skip the alpha pass and keep their alpha bytes. Premultiplied ones
              // blur alpha last.
              if (!bitmap.Opaque)
              {
                if (ba != bb)
                {
                  if (borderColor)
                    Dither.da(radius, width, height, dataR, ba);
                  if (borderColorY)
                    Dither.db(radius, width, height, tempB, ba);
                }

                ToAlphaDataUnsafe(width, height, wr2, pixPtr, dataG, gammaToLinear);
                if (!borderColor)
                  Dither.dc(radius, width, height, dataR, modeX);

                Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
                if (!borderColorY)
                  Dither.dd(radius, width, height, tempB, modeY);

                Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
                // Replaces only the alpha byte and leaves the color bytes already written as they
                // are.
                UpdateAlphaUnsafe(width, height, width, wr2, dataG, pixPtr);
                // Leaves through the finally block, which frees both planes.
                return;
              }
            }
            else
            {
              // Straight-alpha branch: each color byte's table value is multiplied by the table
              // value of the same pixel's alpha byte before blurring.
              ToRedDataUnsafePremult(width, height, wr2, pixPtr, dataG, gammaToLinear);
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              // Writes the blurred premultiplied red as a byte. The alpha byte is still the
              // original, so the green and blue reads below multiply by the same alpha that red
              // used.
              UpdateRedUnsafeOpaque(width, height, width, wr2, dataG, pixPtr);

              if (bg != br)
              {
                if (borderColor)
                  Dither.da(radius, width, height, dataR, bg);
                if (borderColorY)
                  Dither.db(radius, width, height, tempB, bg);
              }

              ToGreenDataUnsafePremult(width, height, wr2, pixPtr, dataG, gammaToLinear);
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateGreenUnsafeOpaque(width, height, width, wr2, dataG, pixPtr);

              if (bb != bg)
              {
                if (borderColor)
                  Dither.da(radius, width, height, dataR, bb);
                if (borderColorY)
                  Dither.db(radius, width, height, tempB, bb);
              }

              ToBlueDataUnsafePremult(width, height, wr2, pixPtr, dataG, gammaToLinear);
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateBlueUnsafeOpaque(width, height, width, wr2, dataG, pixPtr);

              // Opaque is false in this branch, so alpha is always blurred here.
              if (ba != bb)
              {
                if (borderColor)
                  Dither.da(radius, width, height, dataR, ba);
                if (borderColorY)
                  Dither.db(radius, width, height, tempB, ba);
              }

              // Alpha must be read last, because every color read above used the original alpha
              // byte that this pass replaces.
              ToAlphaDataUnsafe(width, height, wr2, pixPtr, dataG, gammaToLinear);
              if (!borderColor)
                Dither.dc(radius, width, height, dataR, modeX);

              Dither.de(width, height, wr2, kernelWidth, dataR, tempG, kr);
              if (!borderColorY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              // Sets the blurred alpha and divides the premultiplied color bytes already stored by
              // it, turning them back into straight colors.
              UpdateAlphaUnsafeUnpremult(width, height, width, wr2, dataG, pixPtr);
            }
            return;
          }
        }
      }
      finally
      {
        // Frees in reverse order of allocation. No other code holds these pointers after Apply
        // returns.
        Marshal.FreeHGlobal((IntPtr)tempData);
        Marshal.FreeHGlobal((IntPtr)pData);
      }
    }


    /// <summary>
    /// Whole-bitmap blur with a data plane and a scratch plane per channel, each (width + 2r) x
    /// (height + 2r) floats. All channels are read into their planes on this thread, blurred
    /// together on tasks through BlurPlane, and packed back into the bitmap in one pass after every
    /// task has finished.
    /// </summary>
    private unsafe void Apply_MT(PelvoNo bitmap)
    {
      var ctx = new MultithreadedBlurState();
      ctx.Radius2 = _radius;
      if (ctx.Radius2 == 0)
        return;

      ctx.Width = bitmap.PixelWidth;
      ctx.Height = bitmap.PixelHeight;

      // Same size rule as the single-threaded path: a 100 x 50 bitmap with radius 9 needs 32096
      // bytes per plane. An opaque bitmap uses six such planes and any other bitmap uses eight.
      int bufferSize = ((ctx.Width + ctx.Radius2 + ctx.Radius2) * (ctx.Height + ctx.Radius2 + ctx.Radius2)) << 2;
      // Null alpha pointers mark that no alpha planes exist, and the finally block frees them
      // under the same Opaque test.
      ctx.AlphaBuffer = null;
      ctx.AlphaScratch = null;
      if (!bitmap.Opaque)
      {
        ctx.AlphaBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
        ctx.AlphaScratch = (float*)Marshal.AllocHGlobal(bufferSize);
      }
      ctx.RedBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.RedScratch = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.GreenBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.GreenScratch = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.BlueBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.BlueScratch = (float*)Marshal.AllocHGlobal(bufferSize);

      try
      {
        // Tasks reach the kernel through ctx.Kernel, a raw pointer into this pinned array, so
        // every WaitAll sits inside the fixed block and the tasks finish before the array is
        // unpinned.
        fixed (float* kr = _kernel)
        {
          fixed (float* gammaToLinear = Dither.fos)
          {
            ctx.Kernel = kr;
            // Border values default to 0 and are set only when some axis uses a mode at or below
            // BorderColor.
            ctx.BorderAlpha = 0;
            ctx.BorderRed = 0;
            ctx.BorderGreen = 0;
            ctx.BorderBlue = 0;
            ctx.BorderModeX2 = _borderModeX;
            ctx.BorderModeY2 = _borderModeY;

            if (ctx.BorderModeX2 <= GaussianBlurBorderMode.BorderColor ||
                ctx.BorderModeY2 <= GaussianBlurBorderMode.BorderColor)
            {
              // Same premultiplied border values as the single-threaded path, stored on ctx so
              // each task picks up its own channel's value.
              uint pixel = (uint)_borderColor.ToArgb();
              ctx.BorderAlpha = gammaToLinear[pixel >> 24];
              ctx.BorderRed = gammaToLinear[(pixel & 0x00ff0000) >> 16] * ctx.BorderAlpha;
              ctx.BorderGreen = gammaToLinear[(pixel & 0x0000ff00) >> 8] * ctx.BorderAlpha;
              ctx.BorderBlue = gammaToLinear[pixel & 0x000000ff] * ctx.BorderAlpha;
            }

            var pixPtr = bitmap.bb_;
            if (bitmap.Opaque)
            {
              // Reads each pixel once and splits red, green and blue into their planes. Alpha is
              // not read, and FromLinearDataOpaque later writes it as 0xff.
              ToLinearDataOpaque(ctx.Radius2, ctx.Width, ctx.Height, pixPtr, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, gammaToLinear);

              // Each task touches only its own buffer and scratch plane and shares the kernel
              // read-only, so the three run at once.
              var tasks = new Task[]
              {
                Task.Run(new Action(ctx.BlurRed)), Task.Run(new Action(ctx.BlurGreen)), Task.Run(new Action(ctx.BlurBlue))
              };
              // The wait makes all planes hold their results before they are packed into the
              // bitmap.
              Task.WaitAll(tasks);

              FromLinearDataOpaque(ctx.Radius2, ctx.Width, ctx.Height, ctx.Width, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, pixPtr);
              return;
            }

            // Straight-alpha bitmaps: ToLinearData multiplies colors by the alpha table value, and
            // FromLinearData divides them by the blurred alpha.
            if (!bitmap.Premultiplied)
            {
              ToLinearData(ctx.Radius2, ctx.Width, ctx.Height, pixPtr, ctx.AlphaBuffer, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, gammaToLinear);

              // BlurAlpha and the three Repeat methods each pass a different channel's planes to
              // BlurPlane.
              var tasks = new Task[]
              {
                Task.Run(new Action(ctx.BlurAlpha)), Task.Run(new Action(ctx.BlurRedRepeat)),
                Task.Run(new Action(ctx.BlurGreenRepeat)), Task.Run(new Action(ctx.BlurBlueRepeat))
              };
              Task.WaitAll(tasks);

              FromLinearData(ctx.Radius2, ctx.Width, ctx.Height, ctx.Width, ctx.AlphaBuffer, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, pixPtr);
              return;
            }

            // Premultiplied bitmaps: channels are read as stored and packed back without any
            // division.
            ToLinearDataPremult(ctx.Radius2, ctx.Width, ctx.Height, pixPtr, ctx.AlphaBuffer, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, gammaToLinear);

            Task[] tasks1 =
            {
              Task.Run(new Action(ctx.BlurAlphaRepeat)), Task.Run(new Action(ctx.BlurRedReuse)),
              Task.Run(new Action(ctx.BlurGreenReuse)), Task.Run(new Action(ctx.BlurBlueReuse))
            };
            Task.WaitAll(tasks1);

            FromLinearDataPremult(ctx.Radius2, ctx.Width, ctx.Height, ctx.Width, ctx.AlphaBuffer, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, pixPtr);
            return;
          }
        }
      }
      finally
      {
        Marshal.FreeHGlobal((IntPtr)ctx.BlueScratch);
        Marshal.FreeHGlobal((IntPtr)ctx.BlueBuffer);
        Marshal.FreeHGlobal((IntPtr)ctx.GreenScratch);
        Marshal.FreeHGlobal((IntPtr)ctx.GreenBuffer);
        Marshal.FreeHGlobal((IntPtr)ctx.RedScratch);
        Marshal.FreeHGlobal((IntPtr)ctx.RedBuffer);
        // Alpha planes are freed only under the condition that allocated them, because they stay
        // null for opaque bitmaps.
        if (!bitmap.Opaque)
        {
          Marshal.FreeHGlobal((IntPtr)ctx.AlphaScratch);
          Marshal.FreeHGlobal((IntPtr)ctx.AlphaBuffer);
        }
      }
    }

    /// <summary>
    /// Runs the pad and filter sequence on one channel plane already filled by a ToLinear reader.
    /// Input and result both sit at offset width2 * radius + radius, which FromLinear reads. For
    /// radius 2 and width 4, width2 is 8, dataPix moves to offset 16 (row 2, column 0) and tempPix
    /// to offset 2 (row 0, column 2).
    /// </summary>
    private static unsafe void BlurPlane(int radius, int width, int height,
      float* dataPix, float* tempPix, float* kernel, float color,
      GaussianBlurBorderMode modeX, GaussianBlurBorderMode modeY)
    {
      int kernelWidth = radius + radius + 1;
      int width2 = width + radius + radius;
      int beginOffset = width2 * radius;
      dataPix += beginOffset;
      tempPix += radius;

      // color goes to da only for modes at or below BorderColor; any other mode goes to dc.
      if (modeX <= GaussianBlurBorderMode.BorderColor)
        Dither.da(radius, width, height, dataPix, color);
      else
        Dither.dc(radius, width, height, dataPix, modeX);

      // de gets the data plane from row radius and the scratch plane at row radius, column radius.
      Dither.de(width, height, width2, kernelWidth, dataPix, tempPix + beginOffset, kernel);

      if (modeY <= GaussianBlurBorderMode.BorderColor)
        Dither.db(radius, width, height, tempPix, color);
      else
        Dither.dd(radius, width, height, tempPix, modeY);

      // df gets the scratch plane from row 0 and the data plane at its inner start, which is where
      // the FromLinear methods read the result.
      Dither.df(width, height, width2, kernelWidth, tempPix, dataPix + radius, kernel);
    }

    /// <summary>
    /// Blurs only the width x height rectangle at (x, y). In Default mode the read area grows by
    /// the radius on each side, clamped to the bitmap, so nearby pixels feed the result; only the
    /// rectangle is written. The planes are sized from the rectangle, not from the read area.
    /// </summary>
    protected internal override unsafe void Apply(PelvoNo bitmap, int x, int y, int width, int height)
    {
      int bitmapWidth = bitmap.PixelWidth;
      int bitmapHeight = bitmap.PixelHeight;
      // A rectangle as large as the bitmap is handled by the whole-bitmap path.
      if (bitmapWidth == width && bitmapHeight == height)
      {
        Apply(bitmap);
        return;
      }

      if (Multithreaded)
      {
        ApplyRegion_MT(bitmap, x, y, width, height, bitmapWidth, bitmapHeight);
        return;
      }

      int radius = _radius;

      if (radius == 0)
        return;

      int kernelWidth = radius + radius + 1;
      var modeX = _borderModeX;
      var modeY = _borderModeY;
      int actualX;
      int actualWidth;

      // Example with a 100-wide bitmap, x 5, width 20 and radius 9: actualX is max(0, -4) = 0, and
      // actualWidth is min(34, 100) - 0 = 34, so bitmap columns 0 to 33 are read.
      if (modeX == GaussianBlurBorderMode.Default)
      {
        actualX = Math.Max(0, x - radius);
        actualWidth = Math.Min(x + width + radius, bitmapWidth) - actualX;
      }
      else
      {
        // Other modes read only the rectangle's own columns.
        actualX = x;
        actualWidth = width;
      }

      int actualY;
      int actualHeight;
      // Same rule for rows: with bitmap height 50, y 3, height 10 and radius 9, actualY is 0 and
      // actualHeight is min(22, 50) - 0 = 22.
      if (modeY == GaussianBlurBorderMode.Default)
      {
        actualY = Math.Max(0, y - radius);
        actualHeight = Math.Min(y + height + radius, bitmapHeight) - actualY;
      }
      else
      {
        actualY = y;
        actualHeight = height;
      }

      // In the example wr2 is 38 and hr2 is 28, so the 34 read columns and 22 read rows fit inside
      // the padded plane.
      int wr2 = width + radius + radius;
      int hr2 = height + radius + radius;

      int bufferSize = (wr2 * hr2) << 2;
      float* pData = (float*)Marshal.AllocHGlobal(bufferSize);
      float* tempData = (float*)Marshal.AllocHGlobal(bufferSize);

      try
      {
        fixed (float* kr = _kernel)
        {
          fixed (float* gammaToLinear = Dither.fos)
          {
            // Plane row where the first read row lands. In the example (0 + 9 - 3) gives row 6, so
            // the rectangle's top row 3 lands on row 9, the radius.
            int start = (actualY + radius - y) * wr2;
            int dataOffset = wr2 * radius + radius;
            var dataR = pData + start;
            // Inner start at row radius and column radius, from which the Update calls read each
            // channel's result after df.
            var dataG = pData + dataOffset;
            var tempB = tempData + radius;
            // Column where the first read column lands. In the example this is 0 + 9 - 5 = 4, so
            // the rectangle's left column 5 lands on column 9.
            var dataStart = dataR + (actualX + radius - x);
            // Scratch plane at the first read row and column radius. de gets it as its second
            // plane.
            var tempG = tempData + (start + radius);

            float r = 0, g = 0, b = 0, a = 0;
            // Modes above BorderColor take dc and dd with the mode itself.
            bool replicateX = modeX > GaussianBlurBorderMode.BorderColor;
            bool replicateY = modeY > GaussianBlurBorderMode.BorderColor;
            // Border values are used for BorderColor, or for Default when the clamped read area is
            // narrower than the plane. Example: x 20, width 20 and radius 9 on a 100-wide bitmap
            // read columns 11 to 48, which is 38 columns, equal to wr2, so X uses no border value.
            bool borderColorX = (modeX == GaussianBlurBorderMode.Default && actualWidth < wr2) || modeX == GaussianBlurBorderMode.BorderColor;
            bool borderColorY = (modeY == GaussianBlurBorderMode.Default && actualHeight < hr2) || modeY == GaussianBlurBorderMode.BorderColor;

            if (borderColorX || borderColorY)
            {
              uint pixel = (uint)_borderColor.ToArgb();
              a = gammaToLinear[pixel >> 24];
              r = gammaToLinear[(pixel & 0x00ff0000) >> 16] * a;
              g = gammaToLinear[(pixel & 0x0000ff00) >> 8] * a;
              b = gammaToLinear[pixel & 0x000000ff] * a;
            }

            var pix = bitmap.bb_;
            // Top-left of the read area in the bitmap, with bitmapWidth pixels per row.
            var pixStart = pix + (bitmapWidth * actualY + actualX);
            // Top-left of the rectangle. The Update calls write from here with the same row
            // stride.
            var dest = pix + (bitmapWidth * y + x);

            // da gets actualHeight and the first read row. It runs before the readers, which then
            // write pixel values into the same rows.
            if (borderColorX)
              Dither.da(radius, width, actualHeight, dataR, r);

            // db gets the full rectangle height and the scratch plane from row 0.
            if (borderColorY)
              Dither.db(radius, width, height, tempB, r);

            if (bitmap.Opaque || bitmap.Premultiplied)
            {
              // Reads only the red byte of the read area. ToRedData steps the bitmap by
              // bitmapWidth and the plane by wr2 per row.
              ToRedData(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              // de covers actualHeight rows, the ones the reader filled, while df below covers the
              // rectangle height.
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              // Writes red into the rectangle only. Pixels read around it in Default mode keep
              // their values.
              UpdateRedUnsafeOpaque(width, height, bitmapWidth, wr2, dataG, dest);

              // As in the whole-bitmap path, the border calls are repeated only when the next
              // channel's value differs.
              if (g != r)
              {
                if (borderColorX)
                  Dither.da(radius, width, actualHeight, dataR, g);

                if (borderColorY)
                  Dither.db(radius, width, height, tempB, g);
              }

              // The green read sees this area with red already blurred but green untouched,
              // because each Update replaces one byte.
              ToGreenData(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateGreenUnsafeOpaque(width, height, bitmapWidth, wr2, dataG, dest);

              if (b != g)
              {
                if (borderColorX)
                  Dither.da(radius, width, actualHeight, dataR, b);

                if (borderColorY)
                  Dither.db(radius, width, height, tempB, b);
              }

              ToBlueData(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateBlueUnsafeOpaque(width, height, bitmapWidth, wr2, dataG, dest);

              // Alpha is blurred only for non-opaque bitmaps, and only after all three colors.
              if (!bitmap.Opaque)
              {
                if (a != b)
                {
                  if (borderColorX)
                    Dither.da(radius, width, actualHeight, dataR, a);

                  if (borderColorY)
                    Dither.db(radius, width, height, tempB, a);
                }

                ToAlphaData(
                  actualWidth, actualHeight, bitmapWidth,
                  wr2, pixStart, dataStart, gammaToLinear);

                if (replicateX)
                  Dither.dc(radius, width, actualHeight, dataR, modeX);
                Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

                if (replicateY)
                  Dither.dd(radius, width, height, tempB, modeY);

                Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
                UpdateAlphaUnsafe(width, height, bitmapWidth, wr2, dataG, dest);
                return;
              }
            }
            else
            {
              // Straight-alpha branch: colors are multiplied by their pixel's alpha table value
              // while being read, and the alpha bytes are still the originals here.
              ToRedDataPremult(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateRedUnsafeOpaque(width, height, bitmapWidth, wr2, dataG, dest);

              if (g != r)
              {
                if (borderColorX)
                  Dither.da(radius, width, actualHeight, dataR, g);

                if (borderColorY)
                  Dither.db(radius, width, height, tempB, g);
              }

              ToGreenDataPremult(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateGreenUnsafeOpaque(width, height, bitmapWidth, wr2, dataG, dest);

              if (b != g)
              {
                if (borderColorX)
                  Dither.da(radius, width, actualHeight, dataR, b);

                if (borderColorY)
                  Dither.db(radius, width, height, tempB, b);
              }

              ToBlueDataPremult(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              UpdateBlueUnsafeOpaque(width, height, bitmapWidth, wr2, dataG, dest);

              if (a != b)
              {
                if (borderColorX)
                  Dither.da(radius, width, actualHeight, dataR, a);

                if (borderColorY)
                  Dither.db(radius, width, height, tempB, a);
              }

              // Alpha is read last, after every color read has used the original alpha.
              ToAlphaData(
                actualWidth, actualHeight, bitmapWidth,
                wr2, pixStart, dataStart, gammaToLinear);

              if (replicateX)
                Dither.dc(radius, width, actualHeight, dataR, modeX);
              Dither.de(width, actualHeight, wr2, kernelWidth, dataR, tempG, kr);

              if (replicateY)
                Dither.dd(radius, width, height, tempB, modeY);

              Dither.df(width, height, wr2, kernelWidth, tempB, dataG, kr);
              // Sets the blurred alpha and divides the rectangle's stored color bytes by it.
              UpdateAlphaUnsafeUnpremult(width, height, bitmapWidth, wr2, dataG, dest);
            }
            return;
          }
        }
      }
      finally
      {
        Marshal.FreeHGlobal((IntPtr)tempData);
        Marshal.FreeHGlobal((IntPtr)pData);
      }
    }

    /// <summary>
    /// Rectangle blur on parallel tasks. The read area and border flags are worked out as in the
    /// single-threaded region path and kept in a RegionBlurState. Each task reads its own channel
    /// through BlurRegionPlane, and the rectangle is written only after all tasks finish, so every
    /// task reads original pixels.
    /// </summary>
    private unsafe void ApplyRegion_MT(PelvoNo bitmap, int x, int y, int width, int height,
      int bitmapWidth, int bitmapHeight)
    {
      var ctx = new RegionBlurState();
      ctx.Width = width;
      ctx.Height = height;
      // Stride is the bitmap row length in pixels, used both for reading and for the final write.
      ctx.Stride = bitmapWidth;
      ctx.Radius3 = _radius;

      if (ctx.Radius3 == 0)
        return;

      ctx.BorderModeX3 = _borderModeX;
      ctx.BorderModeY3 = _borderModeY;

      int actualX;
      // Same clamped widening as Apply for Default mode. RegionWidth and RegionHeight hold the
      // read area's size.
      if (ctx.BorderModeX3 == GaussianBlurBorderMode.Default)
      {
        actualX = Math.Max(0, x - ctx.Radius3);
        ctx.RegionWidth = Math.Min(x + ctx.Width + ctx.Radius3, ctx.Stride) - actualX;
      }
      else
      {
        actualX = x;
        ctx.RegionWidth = ctx.Width;
      }

      int actualY;
      if (ctx.BorderModeY3 == GaussianBlurBorderMode.Default)
      {
        actualY = Math.Max(0, y - ctx.Radius3);
        ctx.RegionHeight = Math.Min(y + ctx.Height + ctx.Radius3, bitmapHeight) - actualY;
      }
      else
      {
        actualY = y;
        ctx.RegionHeight = ctx.Height;
      }

      int wr2 = ctx.Width + ctx.Radius3 + ctx.Radius3;
      int hr2 = ctx.Height + ctx.Radius3 + ctx.Radius3;

      int bufferSize = (wr2 * hr2) << 2;
      ctx.AlphaBuffer = null;
      ctx.AlphaScratch = null;
      // Alpha planes exist only for non-opaque bitmaps, matching the conditional frees in the
      // finally block.
      if (!bitmap.Opaque)
      {
        ctx.AlphaBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
        ctx.AlphaScratch = (float*)Marshal.AllocHGlobal(bufferSize);
      }
      ctx.RedBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.RedScratch = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.GreenBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.GreenScratch = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.BlueBuffer = (float*)Marshal.AllocHGlobal(bufferSize);
      ctx.BlueScratch = (float*)Marshal.AllocHGlobal(bufferSize);

      try
      {
        fixed (float* kr = _kernel)
        {
          fixed (float* gammaToLinear = Dither.fos)
          {
            ctx.Kernel = kr;
            // The table pointer is kept on ctx because the readers run inside the tasks here, not
            // before them.
            ctx.ColorTable = gammaToLinear;
            ctx.BorderAlpha = 0;
            ctx.BorderRed = 0;
            ctx.BorderGreen = 0;
            ctx.BorderBlue = 0;
            // Same rule as borderColorX in Apply: BorderColor, or Default when the clamped read
            // area is narrower than the padded plane.
            ctx.UseBorderX = (ctx.BorderModeX3 == GaussianBlurBorderMode.Default && ctx.RegionWidth < wr2) ||
                             ctx.BorderModeX3 == GaussianBlurBorderMode.BorderColor;
            ctx.UseBorderY = (ctx.BorderModeY3 == GaussianBlurBorderMode.Default && ctx.RegionHeight < hr2) ||
                             ctx.BorderModeY3 == GaussianBlurBorderMode.BorderColor;

            if (ctx.UseBorderX || ctx.UseBorderY)
            {
              uint pixel = (uint)_borderColor.ToArgb();
              ctx.BorderAlpha = gammaToLinear[pixel >> 24];
              ctx.BorderRed = gammaToLinear[(pixel & 0x00ff0000) >> 16] * ctx.BorderAlpha;
              ctx.BorderGreen = gammaToLinear[(pixel & 0x0000ff00) >> 8] * ctx.BorderAlpha;
              ctx.BorderBlue = gammaToLinear[pixel & 0x000000ff] * ctx.BorderAlpha;
            }

            // OffsetX counts columns, and OffsetY is already multiplied by wr2, so BlurRegionPlane
            // adds both straight to a plane pointer. In the Apply example they are 4 and 6 * 38 =
            // 228.
            ctx.OffsetX = actualX + ctx.Radius3 - x;
            ctx.OffsetY = (actualY + ctx.Radius3 - y) * wr2;

            var pix = bitmap.bb_;
            // Destination holds the top-left of the read area and is given to every channel reader
            // as its source. Results are written through dest.
            ctx.Destination = pix + (ctx.Stride * actualY + actualX);
            var dest = pix + (ctx.Stride * y + x);

            // Opaque bitmaps blur three color planes. Alpha is left out and written as 0xff by
            // FromLinearDataOpaque.
            if (bitmap.Opaque)
            {
              var tasks = new Task[]
              {
                Task.Run(new Action(ctx.BlurRedRegion)), Task.Run(new Action(ctx.BlurGreenRegion)),
                Task.Run(new Action(ctx.BlurBlueRegion))
              };
              // The tasks only read the bitmap, and all writes happen after this wait.
              Task.WaitAll(tasks);

              FromLinearDataOpaque(ctx.Radius3, ctx.Width, ctx.Height, ctx.Stride, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, dest);
              return;
            }

            // Straight-alpha bitmaps read colors through the Premult readers, and FromLinearData
            // divides them by alpha again.
            if (!bitmap.Premultiplied)
            {
              var tasks = new Task[]
              {
                Task.Run(new Action(ctx.BlurAlphaRegion)), Task.Run(new Action(ctx.BlurRedRegionRepeat)),
                Task.Run(new Action(ctx.BlurGreenRegionRepeat)), Task.Run(new Action(ctx.BlurBlueRegionRepeat))
              };
              Task.WaitAll(tasks);

              FromLinearData(ctx.Radius3, ctx.Width, ctx.Height, ctx.Stride, ctx.AlphaBuffer, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, dest);
              return;
            }

            // Premultiplied bitmaps: BlurAlphaRegionRepeat and the Reuse methods use ToAlphaData
            // and the plain color readers.
            Task[] tasks1 =
            {
              Task.Run(new Action(ctx.BlurAlphaRegionRepeat)), Task.Run(new Action(ctx.BlurRedRegionReuse)),
              Task.Run(new Action(ctx.BlurGreenRegionReuse)), Task.Run(new Action(ctx.BlurBlueRegionReuse))
            };
            Task.WaitAll(tasks1);

            FromLinearDataPremult(ctx.Radius3, ctx.Width, ctx.Height, ctx.Stride, ctx.AlphaBuffer, ctx.RedBuffer, ctx.GreenBuffer, ctx.BlueBuffer, dest);
            return;
          }
        }
      }
      finally
      {
        Marshal.FreeHGlobal((IntPtr)ctx.BlueScratch);
        Marshal.FreeHGlobal((IntPtr)ctx.BlueBuffer);
        Marshal.FreeHGlobal((IntPtr)ctx.GreenScratch);
        Marshal.FreeHGlobal((IntPtr)ctx.GreenBuffer);
        Marshal.FreeHGlobal((IntPtr)ctx.RedScratch);
        Marshal.FreeHGlobal((IntPtr)ctx.RedBuffer);
        if (!bitmap.Opaque)
        {
          Marshal.FreeHGlobal((IntPtr)ctx.AlphaScratch);
          Marshal.FreeHGlobal((IntPtr)ctx.AlphaBuffer);
        }
      }
    }

    /// <summary>
    /// Handles one channel of a rectangle blur on its own plane pair. Unlike BlurPlane it reads the
    /// bitmap itself through convert. It uses actualHeight for the steps covering the read rows and
    /// the rectangle height for the rest.
    /// </summary>
    private static unsafe void BlurRegionPlane(int radius, int width, int height,
      int xOffset, int yOffset, int actualWidth, int actualHeight, int bitmapWidth,
      uint* bitmapPix, float* toLinear, float* dataPix, float* tempPix, float* kernel,
      float color, BlurPassDelegate convert,
      GaussianBlurBorderMode modeX, GaussianBlurBorderMode modeY,
      bool borderColorX, bool borderColorY)
    {
      int kernelWidth = radius + radius + 1;
      int width2 = width + radius + radius;
      // rows is the plane row where the first read row lands; the caller has already multiplied
      // yOffset by the plane row length.
      float* rows = dataPix + yOffset;
      // dataPix now points at row radius, column radius, where df is given the plane and
      // FromLinear reads it.
      dataPix += width2 * radius + radius;
      tempPix += radius;

      // da runs before the reader, which then writes pixel values into the same rows.
      if (borderColorX)
        Dither.da(radius, width, actualHeight, rows, color);

      // Fills actualHeight rows of actualWidth values, starting xOffset columns into the first
      // read row.
      convert(actualWidth, actualHeight, bitmapWidth, width2, bitmapPix, rows + xOffset, toLinear);

      // dc follows the reader for modes above BorderColor.
      if (modeX > GaussianBlurBorderMode.BorderColor)
        Dither.dc(radius, width, actualHeight, rows, modeX);

      if (borderColorY)
        Dither.db(radius, width, height, tempPix, color);

      // de covers the read rows only, from rows into the scratch plane at the same row offset and
      // column radius.
      Dither.de(width, actualHeight, width2, kernelWidth, rows, tempPix + yOffset, kernel);

      if (modeY > GaussianBlurBorderMode.BorderColor)
        Dither.dd(radius, width, height, tempPix, modeY);

      // df covers the rectangle height and targets the inner start set above.
      Dither.df(width, height, width2, kernelWidth, tempPix, dataPix, kernel);
    }

    /// <summary>
    /// Reads the red byte of a whole bitmap, whose rows are contiguous, and stores each table value
    /// in plane rows of stride wr2. Used only by the whole-bitmap Apply.
    /// </summary>
    private static unsafe void ToRedDataUnsafe(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* dr = data;
        for (int j = 0; j < width; j++)
        {
          *dr = toLinear[(*bitmapData & 0x00ff0000) >> 16];
          bitmapData++;
          dr++;
        }
        // Only the plane pointer needs a row step, because the bitmap pointer already sits at the
        // next row's first pixel.
        data += wr2;
      }
    }

    /// <summary>
    /// Same as the red reader but takes bits 8 to 15.
    /// </summary>
    private static unsafe void ToGreenDataUnsafe(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* dg = data;
        for (int j = 0; j < width; j++)
        {
          *dg = toLinear[(*bitmapData & 0x0000ff00) >> 8];
          bitmapData++;
          dg++;
        }
        data += wr2;
      }
    }

    /// <summary>
    /// Same as the red reader but takes bits 0 to 7.
    /// </summary>
    private static unsafe void ToBlueDataUnsafe(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* db = data;
        for (int j = 0; j < width; j++)
        {
          *db = toLinear[*bitmapData & 0x000000ff];
          bitmapData++;
          db++;
        }
        data += wr2;
      }
    }

    /// <summary>
    /// Premultiplying reader for straight-alpha bitmaps: the red table value is multiplied by the
    /// table value of the same pixel's alpha byte.
    /// </summary>
    private static unsafe void ToRedDataUnsafePremult(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* dr = data;
        for (int j = 0; j < width; j++)
        {
          uint s = *bitmapData;
          *dr = toLinear[(s & 0x00ff0000) >> 16] * toLinear[s >> 24];
          bitmapData++;
          dr++;
        }
        data += wr2;
      }
    }

    private static unsafe void ToGreenDataUnsafePremult(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* dg = data;
        for (int j = 0; j < width; j++)
        {
          uint s = *bitmapData;
          *dg = toLinear[(s & 0x0000ff00) >> 8] * toLinear[s >> 24];
          bitmapData++;
          dg++;
        }
        data += wr2;
      }
    }

    private static unsafe void ToBlueDataUnsafePremult(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* db = data;
        for (int j = 0; j < width; j++)
        {
          uint s = *bitmapData;
          *db = toLinear[s & 0x000000ff] * toLinear[s >> 24];
          bitmapData++;
          db++;
        }
        data += wr2;
      }
    }

    /// <summary>
    /// Reads the alpha byte, bits 24 to 31, through the same table with no multiplication.
    /// </summary>
    private static unsafe void ToAlphaDataUnsafe(int width, int height, int wr2,
      uint* bitmapData, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        float* da = data;
        for (int j = 0; j < width; j++)
        {
          *da = toLinear[*bitmapData >> 24];
          bitmapData++;
          da++;
        }
        data += wr2;
      }
    }

    /// <summary>
    /// Rectangle reader: like ToRedDataUnsafe, but the bitmap pointer advances by bitmapWidth per
    /// row, so width can be smaller than the bitmap width.
    /// </summary>
    private static unsafe void ToRedData(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* dr = data;
        for (int j = 0; j < width; j++)
        {
          *dr = toLinear[(*src & 0x00ff0000) >> 16];
          src++;
          dr++;
        }
        // The source and plane strides are separate, so a read area narrower than the bitmap maps
        // onto the plane row by row.
        bitmapPix += bitmapWidth;
        data += wr2;
      }
    }

    private static unsafe void ToGreenData(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* dg = data;
        for (int j = 0; j < width; j++)
        {
          *dg = toLinear[(*src & 0x0000ff00) >> 8];
          src++;
          dg++;
        }
        bitmapPix += bitmapWidth;
        data += wr2;
      }
    }

    private static unsafe void ToBlueData(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* db = data;
        for (int j = 0; j < width; j++)
        {
          *db = toLinear[*src & 0x000000ff];
          src++;
          db++;
        }
        bitmapPix += bitmapWidth;
        data += wr2;
      }
    }

    /// <summary>
    /// Rectangle form of the premultiplying red reader.
    /// </summary>
    private static unsafe void ToRedDataPremult(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix,
      float* dataR, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* dr = dataR;
        for (int j = 0; j < width; j++)
        {
          uint s = *src;
          *dr = toLinear[(s & 0x00ff0000) >> 16] * toLinear[s >> 24];
          src++;
          dr++;
        }
        bitmapPix += bitmapWidth;
        dataR += wr2;
      }
    }

    private static unsafe void ToGreenDataPremult(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix, float* dataG, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* dg = dataG;
        for (int j = 0; j < width; j++)
        {
          uint s = *src;
          *dg = toLinear[(s & 0x0000ff00) >> 8] * toLinear[s >> 24];
          src++;
          dg++;
        }
        bitmapPix += bitmapWidth;
        dataG += wr2;
      }
    }

    private static unsafe void ToBlueDataPremult(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix, float* dataB, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* db = dataB;
        for (int j = 0; j < width; j++)
        {
          uint s = *src;
          *db = toLinear[s & 0x000000ff] * toLinear[s >> 24];
          src++;
          db++;
        }
        bitmapPix += bitmapWidth;
        dataB += wr2;
      }
    }

    /// <summary>
    /// Rectangle alpha reader, used for both straight and premultiplied bitmaps.
    /// </summary>
    private static unsafe void ToAlphaData(
      int width, int height, int bitmapWidth,
      int wr2,
      uint* bitmapPix, float* data, float* toLinear)
    {
      for (int i = 0; i < height; i++)
      {
        uint* src = bitmapPix;
        float* da = data;
        for (int j = 0; j < width; j++)
        {
          *da = toLinear[*src >> 24];
          src++;
          da++;
        }
        bitmapPix += bitmapWidth;
        data += wr2;
      }
    }

    /// <summary>
    /// Writes a plane's values into the red byte of width x height pixels and keeps alpha, green
    /// and blue. It is used for every bitmap kind, whatever its name says.
    /// </summary>
    private static unsafe void UpdateRedUnsafeOpaque(
      int width, int height, int bitmapWidth,
      int wr2,
      float* data, uint* bitmapData)
    {
      for (int i = 0; i < height; i++)
      {
        float* dr = data;
        uint* src = bitmapData;
        for (int j = 0; j < width; j++)
        {
          uint s = *src & 0xff00ffff;
          // Scales to a byte with rounding: 0.5 gives 127.5 + 0.5 = 128, so the red byte becomes
          // 0x80.
          uint v = (uint)(*dr * 255f + 0.5f);
          *src = (v << 16) | s;
          dr++;
          src++;
        }
        data += wr2;
        bitmapData += bitmapWidth;
      }
    }

    private static unsafe void UpdateGreenUnsafeOpaque(
      int width, int height, int bitmapWidth,
      int wr2,
      float* data, uint* bitmapData)
    {
      for (int i = 0; i < height; i++)
      {
        float* dg = data;
        uint* src = bitmapData;
        for (int j = 0; j < width; j++)
        {
          uint s = *src & 0xffff00ff;
          uint v = (uint)(*dg * 255f + 0.5f);
          *src = (v << 8) | s;
          dg++;
          src++;
        }
        data += wr2;
        bitmapData += bitmapWidth;
      }
    }

    private static unsafe void UpdateBlueUnsafeOpaque(
      int width, int height, int bitmapWidth,
      int wr2,
      float* data, uint* bitmapData)
    {
      for (int i = 0; i < height; i++)
      {
        float* db = data;
        uint* src = bitmapData;
        for (int j = 0; j < width; j++)
        {
          uint s = *src & 0xffffff00;
          uint v = (uint)(*db * 255f + 0.5f);
          *src = v | s;
          db++;
          src++;
        }
        data += wr2;
        bitmapData += bitmapWidth;
      }
    }

    /// <summary>
    /// Sets the blurred alpha and turns the premultiplied color bytes already in each pixel back
    /// into straight color by scaling them by 255 / alpha.
    /// </summary>
    private static unsafe void UpdateAlphaUnsafeUnpremult(
      int width, int height, int bitmapWidth,
      int wr2,
      float* data, uint* bitmapData)
    {
      for (int i = 0; i < height; i++)
      {
        float* da = data;
        uint* src = bitmapData;
        for (int j = 0; j < width; j++)
        {
          uint s = *src & 0x00ffffff;
          uint v = (uint)(*da * 255f + 0.5f);
          // An alpha that rounds to 0 stores 0x00ffffff: alpha 0 with all color bytes 0xff.
          if (v == 0)
            *src = 0xffffff;
          else if (v == 255)
            *src = s | 0xff000000;
          else
          {
            // Example: alpha 128 and stored red 64 give q = 255 / 128 = 1.9921875, and 64 * q +
            // 0.5 = 128, so red becomes 128 at alpha 128.
            float q = 255f / v;
            // v starts as alpha and each color byte is shifted in below it, ending as alpha, red,
            // green, blue from the top byte down.
            v = (v << 8) | (uint)(q * (s >> 16) + 0.5f);
            v = (v << 8) | (uint)(q * ((s >> 8) & 0xff) + 0.5f);
            *src = (v << 8) | (uint)(q * (s & 0xff) + 0.5f);
          }
          da++;
          src++;
        }
        data += wr2;
        bitmapData += bitmapWidth;
      }
    }

    /// <summary>
    /// Replaces only the alpha byte. It is used where colors were blurred as stored, so no division
    /// is needed.
    /// </summary>
    private static unsafe void UpdateAlphaUnsafe(
      int width, int height, int bitmapWidth,
      int wr2,
      float* data, uint* bitmapData)
    {
      for (int i = 0; i < height; i++)
      {
        float* da = data;
        uint* src = bitmapData;
        for (int j = 0; j < width; j++)
        {
          uint s = *src & 0x00ffffff;
          uint v = (uint)(*da * 255f + 0.5f);
          *src = (v << 24) | s;
          da++;
          src++;
        }
        data += wr2;
        bitmapData += bitmapWidth;
      }
    }

    /// <summary>
    /// Opaque reader for Apply_MT: one read per pixel feeds the red, green and blue planes at their
    /// inner start. Radius 9 and width 100 give an offset of 118 * 9 + 9 = 1071.
    /// </summary>
    private static unsafe void ToLinearDataOpaque(
      int radius, int width, int height,
      uint* bitmapData,
      float* dataR, float* dataG, float* dataB,
      float* toLinear)
    {
      int wr2 = width + radius + radius;
      int start = wr2 * radius + radius;
      dataR += start;
      dataG += start;
      dataB += start;

      for (int i = 0; i < height; i++)
      {
        float* rr = dataR;
        float* gg = dataG;
        float* bb = dataB;
        for (int j = 0; j < width; j++)
        {
          uint x = *bitmapData;
          *rr = toLinear[(x & 0x00ff0000) >> 16];
          *gg = toLinear[(x & 0x0000ff00) >> 8];
          *bb = toLinear[x & 0x000000ff];
          bitmapData++;
          rr++;
          gg++;
          bb++;
        }
        dataR += wr2;
        dataG += wr2;
        dataB += wr2;
      }
    }

    /// <summary>
    /// Straight-alpha reader for Apply_MT: stores alpha, and each color multiplied by it, all
    /// through the lookup table.
    /// </summary>
    private static unsafe void ToLinearData(
      int radius, int width, int height,
      uint* bitmapData,
      float* dataA, float* dataR, float* dataG, float* dataB,
      float* toLinear)
    {
      int wr2 = width + radius + radius;
      int start = wr2 * radius + radius;
      dataA += start;
      dataR += start;
      dataG += start;
      dataB += start;

      for (int i = 0; i < height; i++)
      {
        float* aa = dataA;
        float* rr = dataR;
        float* gg = dataG;
        float* bb = dataB;
        for (int j = 0; j < width; j++)
        {
          uint x = *bitmapData;
          // The alpha table value is fetched once per pixel and reused for all three color
          // products.
          float a = toLinear[x >> 24];
          *aa = a;
          *rr = toLinear[(x & 0x00ff0000) >> 16] * a;
          *gg = toLinear[(x & 0x0000ff00) >> 8] * a;
          *bb = toLinear[x & 0x000000ff] * a;
          bitmapData++;
          aa++;
          rr++;
          gg++;
          bb++;
        }
        dataA += wr2;
        dataR += wr2;
        dataG += wr2;
        dataB += wr2;
      }
    }

    /// <summary>
    /// Premultiplied reader: stores all four channels through the table without multiplying.
    /// </summary>
    private static unsafe void ToLinearDataPremult(
      int radius, int width, int height,
      uint* bitmapData,
      float* dataA, float* dataR, float* dataG, float* dataB,
      float* toLinear)
    {
      int wr2 = width + radius + radius;
      int start = wr2 * radius + radius;
      dataA += start;
      dataR += start;
      dataG += start;
      dataB += start;

      for (int i = 0; i < height; i++)
      {
        float* aa = dataA;
        float* rr = dataR;
        float* gg = dataG;
        float* bb = dataB;
        for (int j = 0; j < width; j++)
        {
          uint x = *bitmapData;
          *aa = toLinear[x >> 24];
          *rr = toLinear[(x & 0x00ff0000) >> 16];
          *gg = toLinear[(x & 0x0000ff00) >> 8];
          *bb = toLinear[x & 0x000000ff];
          bitmapData++;
          aa++;
          rr++;
          gg++;
          bb++;
        }
        dataA += wr2;
        dataR += wr2;
        dataG += wr2;
        dataB += wr2;
      }
    }

    /// <summary>
    /// Packs the red, green and blue planes into pixels with alpha 0xff, reading from the inner
    /// start and writing rows of bitmapWidth pixels.
    /// </summary>
    private static unsafe void FromLinearDataOpaque(
      int radius, int width, int height, int bitmapWidth,
      float* dataR, float* dataG, float* dataB, uint* dst)
    {
      int wr2 = width + radius + radius;
      int start_offset = wr2 * radius + radius;
      dataR += start_offset;
      dataG += start_offset;
      dataB += start_offset;

      for (int i = 0; i < height; i++)
      {
        var rr = dataR;
        var gg = dataG;
        var bb = dataB;
        var dest = dst;
        for (int j = 0; j < width; j++)
        {
          // 0xff00 puts 0xff above red, so after two more shifts the pixel reads 0xffRRGGBB. Red
          // 1.0 makes v 0xffff at this point.
          uint v = (uint)(*rr * 255f + 0.5f) | 0xff00;
          v = (v << 8) | (uint)(*gg * 255f + 0.5f);
          *dest = (v << 8) | (uint)(*bb * 255f + 0.5f);
          rr++;
          gg++;
          bb++;
          dest++;
        }
        dataR += wr2;
        dataG += wr2;
        dataB += wr2;
        dst += bitmapWidth;
      }
    }

    /// <summary>
    /// Packs straight-alpha pixels from premultiplied planes by dividing each color by its blurred
    /// alpha.
    /// </summary>
    private static unsafe void FromLinearData(
      int radius, int width, int height, int bitmapWidth,
      float* dataA, float* dataR, float* dataG, float* dataB, uint* dst)
    {
      int wr2 = width + radius + radius;
      int start_offset = wr2 * radius + radius;
      dataA += start_offset;
      dataR += start_offset;
      dataG += start_offset;
      dataB += start_offset;

      for (int i = 0; i < height; i++)
      {
        float* aa = dataA;
        float* rr = dataR;
        float* gg = dataG;
        float* bb = dataB;
        uint* dest = dst;
        for (int j = 0; j < width; j++)
        {
          uint t = (uint)(*aa * 255f + 0.5f);
          // Rounded alpha 0 stores 0x00ffffff. Rounded alpha 255 packs the color planes without
          // dividing by alpha.
          if (t == 0)
            *dest = 0xffffff;
          else if (t == 0xff)
          {
            uint v = (uint)(*rr * 255f + 0.5f) | 0xff00;
            v = (v << 8) | (uint)(*gg * 255f + 0.5f);
            *dest = (v << 8) | (uint)(*bb * 255f + 0.5f);
          }
          else
          {
            // q uses the plane's alpha, not the rounded byte t. Alpha 0.5 gives q = 510, so red
            // 0.25 becomes 127.5 + 0.5 = 128.
            float q = 255f / *aa;
            uint v = (t << 8) | (uint)(*rr * q + 0.5f);
            v = (v << 8) | (uint)(*gg * q + 0.5f);
            *dest = (v << 8) | (uint)(*bb * q + 0.5f);
          }
          aa++;
          rr++;
          gg++;
          bb++;
          dest++;
        }
        dataA += wr2;
        dataR += wr2;
        dataG += wr2;
        dataB += wr2;
        dst += bitmapWidth;
      }
    }

    /// <summary>
    /// Packs all four planes as they are, for premultiplied bitmaps, each scaled by 255 and
    /// rounded.
    /// </summary>
    private static unsafe void FromLinearDataPremult(
      int radius, int width, int height, int bitmapWidth,
      float* dataA, float* dataR, float* dataG, float* dataB, uint* dst)
    {
      int wr2 = width + radius + radius;
      int start_offset = wr2 * radius + radius;
      dataA += start_offset;
      dataR += start_offset;
      dataG += start_offset;
      dataB += start_offset;

      for (int i = 0; i < height; i++)
      {
        float* aa = dataA;
        float* rr = dataR;
        float* gg = dataG;
        float* bb = dataB;
        uint* dest = dst;
        for (int j = 0; j < width; j++)
        {
          uint v = (uint)(*aa * 255f + 0.5f);
          v = (v << 8) | (uint)(*rr * 255f + 0.5f);
          v = (v << 8) | (uint)(*gg * 255f + 0.5f);
          *dest = (v << 8) | (uint)(*bb * 255f + 0.5f);
          aa++;
          rr++;
          gg++;
          bb++;
          dest++;
        }
        dataA += wr2;
        dataR += wr2;
        dataG += wr2;
        dataB += wr2;
        dst += bitmapWidth;
      }
    }

    /// <summary>
    /// Per-call state for Apply_MT, shared by the tasks it starts. Every field is set before the
    /// tasks run and only read inside them. Each Blur method hands one channel's buffer, scratch
    /// plane and border value to BlurPlane.
    /// </summary>
    private sealed class MultithreadedBlurState
    {
      /// <summary>
      /// Radius in pixels. Width and Height are the bitmap's, and the planes are sized from all
      /// three.
      /// </summary>
      public int Radius2;
      public int Width;
      public int Height;
      public unsafe float* RedBuffer;
      public unsafe float* RedScratch;
      public unsafe float* GreenBuffer;
      public unsafe float* GreenScratch;
      public unsafe float* BlueBuffer;
      public unsafe float* BlueScratch;
      /// <summary>
      /// Null for opaque bitmaps. Apply_MT starts BlurAlpha or BlurAlphaRepeat only for non-opaque
      /// ones.
      /// </summary>
      public unsafe float* AlphaBuffer;
      public unsafe float* AlphaScratch;
      /// <summary>
      /// Points into the kernel array pinned by Apply_MT and is valid only until that fixed block
      /// ends.
      /// </summary>
      public unsafe float* Kernel;
      /// <summary>
      /// Premultiplied table values, 0 unless a border-color mode asked for them.
      /// </summary>
      public float BorderRed;
      public GaussianBlurBorderMode BorderModeX2;
      public GaussianBlurBorderMode BorderModeY2;
      public float BorderGreen;
      public float BorderBlue;
      public float BorderAlpha;

      internal unsafe void BlurRed()
      {
        BlurPlane(Radius2, Width, Height, RedBuffer, RedScratch, Kernel, BorderRed, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurGreen()
      {
        BlurPlane(Radius2, Width, Height, GreenBuffer, GreenScratch, Kernel, BorderGreen, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurBlue()
      {
        BlurPlane(Radius2, Width, Height, BlueBuffer, BlueScratch, Kernel, BorderBlue, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurAlpha()
      {
        BlurPlane(Radius2, Width, Height, AlphaBuffer, AlphaScratch, Kernel, BorderAlpha, BorderModeX2, BorderModeY2);
      }

      /// <summary>
      /// The Repeat methods pass BlurPlane the same arguments as the plain method for the same
      /// channel.
      /// </summary>
      internal unsafe void BlurRedRepeat()
      {
        BlurPlane(Radius2, Width, Height, RedBuffer, RedScratch, Kernel, BorderRed, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurGreenRepeat()
      {
        BlurPlane(Radius2, Width, Height, GreenBuffer, GreenScratch, Kernel, BorderGreen, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurBlueRepeat()
      {
        BlurPlane(Radius2, Width, Height, BlueBuffer, BlueScratch, Kernel, BorderBlue, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurAlphaRepeat()
      {
        BlurPlane(Radius2, Width, Height, AlphaBuffer, AlphaScratch, Kernel, BorderAlpha, BorderModeX2, BorderModeY2);
      }

      /// <summary>
      /// The Reuse methods also match the plain methods argument for argument.
      /// </summary>
      internal unsafe void BlurRedReuse()
      {
        BlurPlane(Radius2, Width, Height, RedBuffer, RedScratch, Kernel, BorderRed, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurGreenReuse()
      {
        BlurPlane(Radius2, Width, Height, GreenBuffer, GreenScratch, Kernel, BorderGreen, BorderModeX2, BorderModeY2);
      }

      internal unsafe void BlurBlueReuse()
      {
        BlurPlane(Radius2, Width, Height, BlueBuffer, BlueScratch, Kernel, BorderBlue, BorderModeX2, BorderModeY2);
      }
    }

    /// <summary>
    /// Per-call state for ApplyRegion_MT. Unlike MultithreadedBlurState it also carries the read
    /// area, its plane offsets, the bitmap stride and the lookup table, since each task reads the
    /// bitmap itself.
    /// </summary>
    private sealed class RegionBlurState
    {
      public int Radius3;
      public int Width;
      public int Height;
      /// <summary>
      /// Size of the clamped read area. It equals Width and Height in modes other than Default.
      /// </summary>
      public int RegionWidth;
      public int RegionHeight;
      public int Stride;
      public unsafe float* RedBuffer;
      public unsafe float* RedScratch;
      public GaussianBlurBorderMode BorderModeX3;
      public GaussianBlurBorderMode BorderModeY3;
      public unsafe float* GreenBuffer;
      public unsafe float* GreenScratch;
      public unsafe float* BlueBuffer;
      public unsafe float* BlueScratch;
      public unsafe float* AlphaBuffer;
      public unsafe float* AlphaScratch;
      /// <summary>
      /// Column of the first read column inside a plane row. OffsetY is already multiplied by the
      /// plane row length.
      /// </summary>
      public int OffsetX;
      public int OffsetY;
      /// <summary>
      /// Top-left of the read area in the bitmap, given to each channel reader as its source.
      /// </summary>
      public unsafe uint* Destination;
      /// <summary>
      /// Points into the Dither.fos table pinned by ApplyRegion_MT and is valid only inside its
      /// fixed block.
      /// </summary>
      public unsafe float* ColorTable;
      public unsafe float* Kernel;
      public float BorderRed;
      /// <summary>
      /// Whether border values go to da on X and to db on Y.
      /// </summary>
      public bool UseBorderX;
      public bool UseBorderY;
      public float BorderGreen;
      public float BorderBlue;
      public float BorderAlpha;

      /// <summary>
      /// Used for opaque bitmaps: reads red as stored.
      /// </summary>
      internal unsafe void BlurRedRegion()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, RedBuffer, RedScratch, Kernel, BorderRed,
          new BlurPassDelegate(ToRedData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurGreenRegion()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, GreenBuffer, GreenScratch, Kernel, BorderGreen,
          new BlurPassDelegate(ToGreenData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurBlueRegion()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, BlueBuffer, BlueScratch, Kernel, BorderBlue,
          new BlurPassDelegate(ToBlueData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurAlphaRegion()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, AlphaBuffer, AlphaScratch, Kernel, BorderAlpha,
          new BlurPassDelegate(ToAlphaData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      /// <summary>
      /// Used for straight-alpha bitmaps: reads red multiplied by its pixel's alpha table value.
      /// </summary>
      internal unsafe void BlurRedRegionRepeat()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, RedBuffer, RedScratch, Kernel, BorderRed,
          new BlurPassDelegate(ToRedDataPremult), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurGreenRegionRepeat()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, GreenBuffer, GreenScratch, Kernel, BorderGreen,
          new BlurPassDelegate(ToGreenDataPremult), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurBlueRegionRepeat()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, BlueBuffer, BlueScratch, Kernel, BorderBlue,
          new BlurPassDelegate(ToBlueDataPremult), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      /// <summary>
      /// Same reader as BlurAlphaRegion, so alpha is never multiplied.
      /// </summary>
      internal unsafe void BlurAlphaRegionRepeat()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, AlphaBuffer, AlphaScratch, Kernel, BorderAlpha,
          new BlurPassDelegate(ToAlphaData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      /// <summary>
      /// Used for premultiplied bitmaps: reads color as stored, like the plain Region methods.
      /// </summary>
      internal unsafe void BlurRedRegionReuse()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, RedBuffer, RedScratch, Kernel, BorderRed,
          new BlurPassDelegate(ToRedData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurGreenRegionReuse()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, GreenBuffer, GreenScratch, Kernel, BorderGreen,
          new BlurPassDelegate(ToGreenData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }

      internal unsafe void BlurBlueRegionReuse()
      {
        BlurRegionPlane(Radius3, Width, Height, OffsetX, OffsetY, RegionWidth, RegionHeight, Stride,
          Destination, ColorTable, BlueBuffer, BlueScratch, Kernel, BorderBlue,
          new BlurPassDelegate(ToBlueData), BorderModeX3, BorderModeY3, UseBorderX, UseBorderY);
      }
    }

    #endregion Apply
  }
}
