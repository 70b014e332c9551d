/*
 * Represents one frame of a GIF read by GcGifReader and holds its header values. It produces
 * pixels only when asked: an indexed bitmap of just this frame, a composed full-screen GcBitmap,
 * an Image bound to the reader's source, or the sorted distinct colors of its local palette.
 * Palette bytes and decoded indices are fetched from the reader on demand and held only through
 * weak references, so they can be reclaimed and read again later. Composition walks the
 * BasedOnFrame chain back through earlier frames and applies each one's disposal method. It then
 * paints this frame with the private Draw routine. The bitmap and Image conversions throw
 * ObjectDisposedException once the reader is disposed.
 */
#nullable enable annotations
using System;
using System.IO;

using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
  internal class GifFrame
  {
    #region フィールド

    /// <summary>
    /// Holds -1 until a value is set through the internal DelayTime setter.
    /// </summary>
    private int delayTime = -1;
    private readonly GcGifReader reader;

    // get in ReadLocalPalette
    private WeakReference<byte[]?>? localPaletteCache;

    // get in ReadPixelData
    private WeakReference<byte[]?>? pixelDataCache;

    // get in GetLocalPalette
    private WeakReference<uint[]?>? sortedPaletteCache;

    private long dataStart;
    private long dataLength;
    /// <summary>
    /// Zero makes ReadPixelData return null without asking the reader to decode anything.
    /// </summary>
    private int pixelDataLength;
    /// <summary>
    /// Number of RGB entries in the local palette. Zero means ReadAsIndexed8bppBitmap and Draw use
    /// the reader's global palette instead.
    /// </summary>
    private int localPaletteSize;
    private int left;
    private int top;
    private int width;
    private int height;
    private int extraFlags;

    /// <summary>
    /// Palette index treated as transparent, or -1 when there is none. It decides Opaque and which
    /// of the two pixel loops Draw runs.
    /// </summary>
    private int transparentIndex = -1;
    /// <summary>
    /// Index of the earlier frame this one is composed over, or -1 when there is none. ToGcBitmap
    /// follows this chain backwards and stops at -1.
    /// </summary>
    private int basedOnFrame = -1;
    private readonly int frameIndex;
    private GifDisposalMethod disposalMethod;
    private bool isInterlaced;
    private bool userInput;

    #endregion フィールド

    #region コンストラクタ

    internal GifFrame(GcGifReader reader, int frameIndex)
    {
      this.reader = reader;
      this.frameIndex = frameIndex;
    }

    #endregion コンストラクタ

    #region プロパティ（public）

    public GcGifReader Reader { get { return this.reader; } }

    public int FrameIndex { get { return this.frameIndex; } }

    public int BasedOnFrame { get { return this.basedOnFrame; } internal set { this.basedOnFrame = value; } }

    public GifDisposalMethod DisposalMethod { get { return this.disposalMethod; } internal set { this.disposalMethod = value; } }

    public int DelayTime { get { return this.delayTime; } internal set { this.delayTime = value; } }

    public bool UserInput { get { return this.userInput; } internal set { this.userInput = value; } }

    public int Left { get { return this.left; } internal set { this.left = value; } }

    /// <summary>
    /// Exclusive right edge on the logical screen; for example, Left 10 and Width 5 give 15. Bottom
    /// works the same way with Top and Height.
    /// </summary>
    public int Right { get { return this.left + this.width; } }

    public int Top { get { return this.top; } internal set { this.top = value; } }

    public int Bottom { get { return this.top + this.height; } }

    public int Width { get { return this.width; } internal set { this.width = value; } }

    public int Height { get { return this.height; } internal set { this.height = value; } }

    /// <summary>
    /// 透明色インデックスがないかどうか、を取得します。
    /// </summary>
    public bool Opaque { get { return this.transparentIndex < 0; } }

    public bool HasLocalPalette { get { return this.localPaletteSize > 0; } }

    #endregion プロパティ（public）

    #region メソッド

    public unsafe Indexed8bppBitmap ReadAsIndexed8bppBitmap()
    {
      var reader = this.reader;

      if (reader.IsDisposed)
        throw new ObjectDisposedException(reader.GetType().ToString());

      PaletteEntry[]? entries = null;

      var tidx = this.transparentIndex;

      // A local palette is converted on every call. Only the global palette is cached on the
      // reader, and that cache is reused only while BlockOffset holds the transparent index it was
      // built with, because that index decides which entry becomes the zero, transparent entry.
      if (this.localPaletteSize > 0)
        entries = CreateIdbPaletteEntries(this.ReadLocalPalette()!, this.localPaletteSize, tidx);
      else if (reader.CachedPalette == null || reader.BlockOffset != tidx || !reader.CachedPalette.TryGetTarget(out entries))
      {
        entries = CreateIdbPaletteEntries(reader.GlobalPaletteData, reader.GlobalPaletteSize, tidx);
        reader.CachedPalette = new WeakReference<PaletteEntry[]?>(entries);
        reader.BlockOffset = tidx;
      }

      var ret = new Indexed8bppBitmap(entries, this.width, this.height, tidx < 0, false, reader.DpiX, reader.DpiY)
      {
        License = reader.LicenseState,
        IccProfileData = reader.IccProfileData,
      };

      // The decoded index bytes are pinned and passed to PixelOps.fy with the bitmap's pixel data
      // and the pixel count width * height.
      fixed (byte* ptr0 = this.ReadPixelData()!)
        PixelOps.fy(ptr0, ret.PixelData, this.width * this.height);

      return ret;
    }

    /// <summary>
    /// Composes onto a fresh bitmap. The default contentFrameIndex of -1 forces the full replay of
    /// the base chain.
    /// </summary>
    public GcBitmap ToGcBitmap()
    {
      var bmp = new GcBitmap
      {
        LicenseState = this.reader.LicenseState
      };
      this.ToGcBitmap(bmp);
      return bmp;
    }

    /// <summary>
    /// Composes into bmp the full logical screen as it looks after this frame. contentFrameIndex is
    /// treated as the frame whose composed result bmp already holds. A suitable value lets the
    /// method paint only this frame instead of replaying its base chain.
    /// </summary>
    public void ToGcBitmap(GcBitmap bmp, int contentFrameIndex = -1)
    {
      if (bmp == null)
        throw new ArgumentNullException("bmp");

      var reader = this.reader;

      if (reader.IsDisposed)
        throw new ObjectDisposedException(reader.GetType().ToString());

      int width = reader.LogicalScreenWidth;
      int height = reader.LogicalScreenHeight;

      // The hint is honoured only if bmp already has an image of exactly the logical screen size.
      // Otherwise the image is recreated and the hint is dropped, which forces a full redraw.
      if (contentFrameIndex < 0 || !bmp.HasImage ||
        width != bmp.PixelWidth || height != bmp.PixelHeight)
      {
        bmp.CreateImage(width, height, false, reader.DpiX, reader.DpiY);
        contentFrameIndex = -1;
      }

      bmp.IccProfileData = reader.IccProfileData;
      bmp.ExifProfile = null;

      // Because && binds tighter than ||, a negative hint alone forces a full redraw. Otherwise
      // bmp is reused in three cases. In the first, it holds the base frame. In the second, it
      // holds the previous frame and that frame is not RestoreToPrevious. In the third, it holds
      // the frame two back and the frame in between is RestoreToPrevious, so that frame's output
      // counts as undone. For example, with frameIndex 5, contentFrameIndex 3 and frame 4
      // RestoreToPrevious, only this frame is drawn.
      bool needsFullRedraw = contentFrameIndex < 0 || contentFrameIndex != this.basedOnFrame &&
      (contentFrameIndex != frameIndex - 1 || reader.Frames[contentFrameIndex].DisposalMethod == GifDisposalMethod.RestoreToPrevious) &&
      (contentFrameIndex != frameIndex - 2 || reader.Frames[contentFrameIndex + 1].DisposalMethod != GifDisposalMethod.RestoreToPrevious);


      if (needsFullRedraw)
      {
        //前回のフレームを必要とする場合、必要なフレームを順に描画する

        var frame = this;
        // depth counts steps back along the chain. restoringToBackgroundDepth keeps the farthest
        // step whose frame is not RestoreToBackgroundColor, so a run of such frames at the far end
        // is never replayed. For example, with ancestors None, RestoreToBackgroundColor,
        // RestoreToBackgroundColor, depth ends at 1.
        int depth = 0, restoringToBackgroundDepth = 0;
        while (frame.BasedOnFrame >= 0)
        {
          frame = reader.Frames[frame.BasedOnFrame];
          depth++;

          if (frame.DisposalMethod != GifDisposalMethod.RestoreToBackgroundColor)
            restoringToBackgroundDepth = depth;
        }

        depth = restoringToBackgroundDepth;

        frame = this;

        GifFrame[]? frames = null;

        if (depth > 0)
        {
          frames = new GifFrame[depth];

          // Filled from the end, so frames[0] is the oldest frame to replay and frames[depth - 1]
          // is the direct base. Afterwards frame refers to that oldest frame, or to this frame
          // when depth is 0.
          for (int i = depth - 1; i >= 0; i--)
          {
            frame = reader.Frames[frame.BasedOnFrame];
            frames[i] = frame;
          }
        }

        // The clear to 0 is skipped only when the first frame painted has no transparent index and
        // covers the whole screen from (0, 0), because it then overwrites every pixel.
        if (frame.TransparentIndex >= 0 || frame.Left > 0 || frame.Top > 0 ||
          frame.Width < width || frame.Height < height)
        {
          bmp.Clear(0);
        }

        for (int i = 0; i < depth; i++)
        {
          var f = frames![i];

          // A base frame disposed to the background leaves only a cleared rectangle for the frames
          // after it, so its area is cleared instead of drawn.
          if (f.DisposalMethod != GifDisposalMethod.RestoreToBackgroundColor)
            Draw(f, bmp);
          else
          {
            bmp.Clear(0, new System.Drawing.Rectangle(f.Left, f.Top, f.Width, f.Height));
          }
        }
      }
      else if (contentFrameIndex >= 0)
      {
        // The hinted frame is already on bmp. If its disposal is RestoreToBackgroundColor, its
        // rectangle is cleared before this frame is drawn over it.
        var f = reader.Frames[contentFrameIndex];

        if (f.DisposalMethod == GifDisposalMethod.RestoreToBackgroundColor)
        {
          bmp.Clear(0, new System.Drawing.Rectangle(f.Left, f.Top, f.Width, f.Height));
        }
      }

      Draw(this, bmp);
    }

    /// <summary>
    /// Builds an Image that refers to this frame of the whole GIF at the logical screen size. It is
    /// bound to the reader's source by file path, by shared stream or by in-memory bytes, according
    /// to binding.
    /// </summary>
    public Image ToImage(ImageBinding binding = ImageBinding.FilePath)
    {
      var reader = this.reader;

      if (reader.IsDisposed)
        throw new ObjectDisposedException(reader.GetType().ToString());

      var image = Image.CreateGif(frameIndex, reader.LogicalScreenWidth, reader.LogicalScreenHeight, reader.DpiX, reader.DpiY);

      if (binding == ImageBinding.FilePath)
      {
        // Throws when the reader has no FilePath to bind to.
        if (reader.FilePath == null)
          throw new Exception(Strings.NoFilePathSpecified);
        image.FilePath = reader.FilePath;
      }
      else if (binding == ImageBinding.Stream)
      {
        image.Stream = reader.Stream;
        image.StreamStartPosition = reader.StreamStartPosition;
        // When the reader owns its stream, one ReferenceCounter is created lazily on the reader
        // and shared by all images bound this way. Each such image increments it once and keeps a
        // reference to it.
        if (reader.OwnStream)
        {
          image.OwnStream = true;
          var s = reader.StreamOwnership;
          if (s == null)
          {
            s = new ReferenceCounter();
            reader.StreamOwnership = s;
          }
          s.Increment();
          image.StreamRefCount = s;
        }
      }
      else if (binding == ImageBinding.InMemoryData)
      {
        WeakReference<byte[]?>? cache = reader.CachedBytes;
        byte[]? data;
        // len is the byte count from StreamStartPosition to the end of the stream. The seek
        // positions the stream there before BitFlags.bi is called with it and len. The returned
        // array is cached weakly on the reader, so later calls for any frame reuse it while it is
        // alive.
        if (cache == null || !cache.TryGetTarget(out data))
        {
          var stream = reader.Stream!;
          int len = (int)(stream.Length - reader.StreamStartPosition);
          stream.Seek(reader.StreamStartPosition, SeekOrigin.Begin);
          data = BitFlags.bi(stream, len);
          reader.CachedBytes = new WeakReference<byte[]?>(data);
        }
        image.InMemoryData = data;
      }
      else
        throw new ArgumentException(Strings.UnknownImageBinding, "binding");

      image.Binding = binding;
      return image;
    }

    /// <summary>
    /// Returns the distinct colors of the local palette as 0xAARRGGBB values with alpha 0xFF,
    /// without the transparent entry. It returns null when there is no local palette. The result is
    /// cached weakly, so calls made while it is alive get the same array.
    /// </summary>
    public uint[]? GetLocalPalette()
    {
      if (this.localPaletteSize == 0) return null;
      uint[]? ret;
      if (this.sortedPaletteCache == null || !this.sortedPaletteCache.TryGetTarget(out ret))
      {
        var colosCount = this.localPaletteSize;
        unsafe
        {
          // The working copy is stack-allocated with one slot per local palette entry.
          uint* colors = stackalloc uint[colosCount];
          fixed (byte* ptr0 = this.ReadLocalPalette()!)
          {
            byte* ptr = ptr0;

            for (int i = 0; i < colosCount; i++)
            {
              // Each palette entry is three bytes in R, G, B order; for example, bytes 12 34 56
              // (hex) become 0xFF123456.
              colors[i] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                  0xff000000;
              ptr += 3;
            }
          }

          var tidx = this.transparentIndex;
          // The transparent entry is removed by moving the last color into its slot. For example,
          // with 4 colors and tidx 1, the count drops to 3 and colors[1] takes colors[3]. An index
          // outside the palette removes nothing.
          if (tidx >= 0 && tidx < colosCount)
          {
            // 透明色をパレットから削除する
            colosCount--;
            if (tidx < colosCount)
              colors[tidx] = colors[colosCount];
          }

          // A palette holding only the transparent entry yields an empty array, which is cached
          // like any other result.
          if (colosCount == 0)
            ret = new uint[0];
          else
          {
            // After PixelOps.cp, the loop compacts colors in place, keeping a value only when it
            // differs from the last value kept. Runs of equal neighbours collapse, so 5, 5, 7, 7,
            // 9 becomes 5, 7, 9 with j = 3.
            PixelOps.cp(colors, colosCount);
            uint* tmp = &colors[1];
            uint col0 = colors[0];
            int j = 1;
            for (colosCount--; colosCount != 0; colosCount--, tmp++)
            {
              if (*tmp != col0)
              {
                colors[j] = col0 = *tmp;
                j++;
              }
            }
            // ret is sized to exactly the j kept entries and is passed, pinned, to PixelOps.fx
            // together with the stack copy.
            ret = new uint[j];
            fixed (uint* ptr0 = ret)
              PixelOps.fx(colors, ptr0, j);
          }
        }
        this.sortedPaletteCache = new WeakReference<uint[]?>(ret);
      }
      return ret;
    }
    #endregion メソッド

    #region 内部プロパティ

    /// <summary>
    /// ローカルパレットの配列を参照します。
    /// </summary>
    internal byte[]? ReadLocalPalette()
    {
      if (this.localPaletteSize == 0)
        return null;

      byte[]? value;

      // The reader is asked again whenever the weakly held array has been collected. A zero
      // palette size returns null without touching the reader.
      if (this.localPaletteCache == null || !this.localPaletteCache.TryGetTarget(out value))
      {
        value = this.reader.ReadLocalPalette(this);
        this.localPaletteCache = new WeakReference<byte[]?>(value);
      }

      return value;
    }

    internal byte[]? ReadPixelData()
    {
      if (this.pixelDataLength == 0) return null;

      byte[]? ret;
      // Decoding happens on first use and again after the garbage collector has reclaimed the
      // weakly held result.
      if (this.pixelDataCache == null || !this.pixelDataCache.TryGetTarget(out ret))
      {
        ret = this.reader.DecodeFrameIndices(this);
        this.pixelDataCache = new WeakReference<byte[]?>(ret);
      }
      return ret;
    }

    #endregion

    #region 内部プロパティ（set）

    /// <summary>
    /// フレームのローカルパレットのサイズを取得設定します。
    /// </summary>
    internal int LocalPaletteSize { get { return this.localPaletteSize; } set { this.localPaletteSize = value; } }

    internal long DataLength { get { return this.dataLength; } set { this.dataLength = value; } }

    internal long DataStart { get { return this.dataStart; } set { this.dataStart = value; } }

    internal int PixelDataLength { get { return this.pixelDataLength; } set { this.pixelDataLength = value; } }

    /// <summary>
    /// 透過色を取得設定します。
    /// </summary>
    internal int TransparentIndex { get { return this.transparentIndex; } set { this.transparentIndex = value; } }

    internal int ExtraFlags { get { return this.extraFlags; } set { this.extraFlags = value; } }

    internal bool IsInterlaced { get { return this.isInterlaced; } set { this.isInterlaced = value; } }

    #endregion 内部プロパティ（set）

    #region private メソッド

    /// <summary>
    /// Paints frame's indices onto bmp at the frame's position, clipped at the bitmap's right and
    /// bottom edges, as opaque 0xAARRGGBB colors from the local or global palette. With a
    /// transparent index, matching pixels are skipped so the content underneath stays. The palette
    /// is padded to 256 entries first, so every byte index reads within the array, and unfilled
    /// entries give black.
    /// </summary>
    private unsafe void Draw(GifFrame frame, GcBitmap bmp)
    {
      var pixels = ExpandPalette(frame.ReadLocalPalette() ?? this.reader.GlobalPaletteData);
      var alphas = frame.ReadPixelData();
      var tidx = frame.TransparentIndex;

      int bw = bmp.PixelWidth, bh = bmp.PixelHeight;
      // For example, with bw 100, Left 90 and Width 20, only 10 columns are drawn.
      int width = Math.Min(frame.Width, bw - frame.Left);
      int height = Math.Min(frame.Height, bh - frame.Top);
      // pidb0 points at the frame's top-left pixel, and destination rows are bw pixels apart.
      uint* pidb0 = bmp.PixelPointer + (frame.Top * bw + frame.Left);
      fixed (byte* paptr0 = alphas!, piaptr0 = pixels)
      {
        byte* paptr = paptr0, piaptr = piaptr0;

        if (tidx < 0)
        {

          if (!frame.IsInterlaced)
          {
            // Rounds the width down to a multiple of 4 for the unrolled loop, and the tail loop
            // handles the rest; for example, width 10 gives rest 8, leaving 2 pixels for the tail.
            int rest = width & unchecked((int)0x7ffffffc);
            for (int j = 0; j < height; j++)
            {
              uint* pidb = pidb0 + j * bw;
              for (int end = rest; end > 0; end -= 4)
              {
                byte* ptr = piaptr + *paptr * 3;

                *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;
                ptr = piaptr + paptr[1] * 3;

                pidb[1] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;
                ptr = piaptr + paptr[2] * 3;

                pidb[2] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;
                ptr = piaptr + paptr[3] * 3;

                pidb[3] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;

                pidb += 4;
                paptr += 4;
              }

              for (int i = rest; i < width; i++)
              {
                byte* ptr = piaptr + *paptr * 3;

                *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;
                pidb++;
                paptr++;
              }

              // Skips the source columns cut off at the right edge, so paptr starts at the next
              // source row.
              paptr += frame.Width - width;
            }
          }
          else
          {
            // Interlaced data stores rows in the four GIF passes: every 8th row from 0, every 8th
            // from 4, every 4th from 2, and every 2nd from 1. Each pass draws only rows below the
            // clipped height.
            for (int j = 0; j < height; j += 8)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                byte* ptr = piaptr + *paptr * 3;

                *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
            // Moves paptr past the rows of this pass that lie below the clipped height, so the
            // next pass starts at its own data.
            paptr += SkippedRows(height, frame.Height, 0, 8) * frame.Width;

            for (int j = 4; j < height; j += 8)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                byte* ptr = piaptr + *paptr * 3;

                *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
            paptr += SkippedRows(height, frame.Height, 4, 8) * frame.Width;

            for (int j = 2; j < height; j += 4)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                byte* ptr = piaptr + *paptr * 3;

                *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
            paptr += SkippedRows(height, frame.Height, 2, 4) * frame.Width;

            // No skip follows the last pass because nothing is read after it.
            for (int j = 1; j < height; j += 2)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                byte* ptr = piaptr + *paptr * 3;

                *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                    0xff000000;

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
          }
        }
        else
        {

          // Same layout as the opaque branch, except that pixels whose index equals tidx leave the
          // destination pixel unchanged.
          if (!frame.IsInterlaced)
          {
            int rest = width & unchecked((int)0x7ffffffc);
            for (int j = 0; j < height; j++)
            {
              uint* pidb = pidb0 + j * bw;
              for (int end = rest; end > 0; end -= 4)
              {
                int num = *paptr;
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                num = paptr[1];
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  pidb[1] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                num = paptr[2];
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  pidb[2] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                num = paptr[3];
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  pidb[3] = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                pidb += 4;
                paptr += 4;
              }

              for (int i = rest; i < width; i++)
              {
                int num = *paptr;
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
          }
          else
          {
            for (int j = 0; j < height; j += 8)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                int num = *paptr;
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
            paptr += SkippedRows(height, frame.Height, 0, 8) * frame.Width;

            for (int j = 4; j < height; j += 8)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                int num = *paptr;
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
            paptr += SkippedRows(height, frame.Height, 4, 8) * frame.Width;

            for (int j = 2; j < height; j += 4)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                int num = *paptr;
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
            paptr += SkippedRows(height, frame.Height, 2, 4) * frame.Width;

            for (int j = 1; j < height; j += 2)
            {
              uint* pidb = pidb0 + j * bw;
              for (int i = 0; i < width; i++)
              {
                int num = *paptr;
                if (num != tidx)
                {
                  byte* ptr = piaptr + num * 3;

                  *pidb = (uint)ptr[0] << 16 | (uint)ptr[1] << 8 | (uint)ptr[2] |
                      0xff000000;
                }

                pidb++;
                paptr++;
              }

              paptr += frame.Width - width;
            }
          }
        }
      }
    }

    /// <summary>
    /// インターレースのパスのうち、描画範囲外の行数を取得します。
    /// </summary>
    private static int SkippedRows(int drawn, int total, int start, int step)
    {
      int count = 0;
      // Counts the rows start, start + step, and so on below total that are at or beyond drawn.
      // For example, drawn 10, total 20, start 0 and step 8 give rows 0, 8 and 16, and only 16
      // counts, so the result is 1.
      for (int j = start; j < total; j += step)
        if (j >= drawn) count++;
      return count;
    }

    /// <summary>
    /// 任意の 8 ビットインデックスで参照できるよう、パレットを 256 色分に拡張します。
    /// </summary>
    private static byte[] ExpandPalette(byte[]? pal)
    {
      // A palette of at least 256 entries is returned as is. A shorter one is copied into a
      // zero-filled 768-byte array, and null gives all zeros.
      if (pal != null && pal.Length >= 256 * 3)
        return pal;
      var ret = new byte[256 * 3];
      if (pal != null)
        Buffer.BlockCopy(pal, 0, ret, 0, pal.Length);
      return ret;
    }

    /// <summary>
    /// Builds a 256-entry table from count RGB triples, and entries past count keep their default
    /// value. Each 8-bit channel is widened by repeating the byte, so 0xAB becomes 0xABAB and 0xFF
    /// becomes 0xFFFF.
    /// </summary>
    private static unsafe PaletteEntry[] CreateIdbPaletteEntries(byte[] pal, int count, int tidx)
    {
      var ret = new PaletteEntry[256];
      fixed (byte* ptr0 = pal)
      {
        byte* ptr = ptr0;

        if (tidx < 0)
        {
          for (int i = 0; i < count; i++)
          {
            ret[i] = new PaletteEntry(
                *ptr << 8 | *ptr,
                ptr[1] << 8 | ptr[1],
                ptr[2] << 8 | ptr[2]);

            ptr += 3;
          }
        }
        else
        {
          for (int i = 0; i < count; i++)
          {
            if (i != tidx)
            {
              ret[i] = new PaletteEntry(
                  *ptr << 8 | *ptr,
                  ptr[1] << 8 | ptr[1],
                  ptr[2] << 8 | ptr[2]);
            }
            else
            {
              // The transparent index gets the four-argument form with every component 0.
              ret[i] = new PaletteEntry(0, 0, 0, 0);
            }

            ptr += 3;
          }
        }
      }
      return ret;
    }

    #endregion private メソッド
  }
}
