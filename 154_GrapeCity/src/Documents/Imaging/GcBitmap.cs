/*
 * Holds a 32-bit-per-pixel raster as one row-major block of uint values, with alpha in the top
 * byte and blue in the low byte, and provides loading, saving, clipping, resizing, flipping,
 * compositing, palette reduction and tone adjustment on it. The block has one of three owners: an
 * unmanaged block from Marshal.AllocHGlobal, a memory-mapped temporary file held by
 * TempFileBuffer, or caller memory (a pinned uint array or a raw pointer) marked by
 * externalPixels, and DiscardImage frees only what this object allocated. The pixel methods share
 * pixelBuffer, bitmapWidth (also the row stride), bitmapHeight, isOpaque and isPremultiplied. Most
 * public pixel methods throw when there is no image, and most reject data that is premultiplied
 * and not opaque. Decoding and encoding go through ImageSharp Bgra32 images by straight row
 * copies, while TIFF, GIF and ICO use the GcTiff, GcGif and GcIco reader and writer types.
 */
using GrapeCity.Documents.Imaging.Exif;
using BgraImage = SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Bgra32>;
using IsConfiguration = SixLabors.ImageSharp.Configuration;
using ImageFormatInfo = SixLabors.ImageSharp.Formats.IImageFormat;
using SixLabors.ImageSharp.Advanced;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// Implements IImage so drawing code can take this bitmap directly, and IDisposable because the
  /// pixel store lives outside the managed heap and has to be released explicitly or by the
  /// finalizer.
  /// </summary>
  public class GcBitmap : Drawing.IImage, IDisposable, IJpegEncodable
  {
    /// <summary>
    /// Owns one memory-mapped temporary file that serves as the pixel store. Only one mapping is
    /// held at a time, because AllocateBuffer overwrites the four fields. Callers therefore release
    /// any earlier mapping first, as CreateImage (after DiscardImage), StoreInTempFile and
    /// TakeClippedBuffer do.
    /// </summary>
    internal class TempFileBuffer
    {
      /// <summary>
      /// The four handles are all non-null while a mapping is live and all null otherwise, which is
      /// why ReleaseBuffer tests tempFile alone.
      /// </summary>
      public FileStream tempFile;
      public MemoryMappedFile mappedFile;
      public MemoryMappedViewAccessor mappedView;
      public SafeMemoryMappedViewHandle viewHandle;

      internal unsafe uint* AllocateBuffer(int size)
      {
        byte* pointer = null;
        // GetTempFileName already creates an empty file on disk, so the catch block below deletes
        // it by hand when opening the stream fails.
        string tempFileName = Path.GetTempFileName();
        FileStream fileStream = null;
        MemoryMappedFile memoryMappedFile = null;
        MemoryMappedViewAccessor viewAccessor = null;
        SafeMemoryMappedViewHandle safeMemoryMappedViewHandle;
        try
        {
          // FileMode.Create truncates the file that GetTempFileName made. DeleteOnClose ties the
          // file's lifetime to this stream, so disposing the stream in ReleaseBuffer also removes
          // the file from disk.
          fileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose | FileOptions.RandomAccess);
          // The capacity argument grows the empty file to size bytes. The final true is leaveOpen:
          // disposing the mapping does not close the stream, so the stream is disposed separately
          // on every path.
          memoryMappedFile = MemoryMappedFile.CreateFromFile(fileStream, null, size, MemoryMappedFileAccess.ReadWrite, HandleInheritability.None, true);
          viewAccessor = memoryMappedFile.CreateViewAccessor(0L, size, MemoryMappedFileAccess.ReadWrite);
          safeMemoryMappedViewHandle = viewAccessor.SafeMemoryMappedViewHandle;
          // AcquirePointer adds a reference on the view handle. ReleaseBuffer balances it with
          // ReleasePointer before disposing anything.
          safeMemoryMappedViewHandle.AcquirePointer(ref pointer);
        }
        catch
        {
          // Before the stream exists, DeleteOnClose is not in effect, so the file is deleted
          // explicitly. Errors from that delete are swallowed so that the original exception is
          // the one that propagates.
          if (fileStream == null)
          {
            try
            {
              File.Delete(tempFileName);
            }
            catch
            {
            }
          }
          else
          {
            // Teardown runs in reverse order of creation. The null-conditional calls cover a
            // failure partway through, when the view or the mapping was never created.
            viewAccessor?.Dispose();
            memoryMappedFile?.Dispose();
            fileStream.Dispose();
          }
          throw;
        }
        // A null pointer after a successful acquire counts as failure: everything is torn down and
        // a localized error is thrown instead of returning null.
        if (pointer != null)
        {
          tempFile = fileStream;
          mappedFile = memoryMappedFile;
          mappedView = viewAccessor;
          viewHandle = safeMemoryMappedViewHandle;
        }
        else
        {
          viewAccessor.Dispose();
          memoryMappedFile.Dispose();
          fileStream.Dispose();
          throw new Exception(Localization.Strings.UnableToCreateImageStore);
        }
        // Returns the same address viewed as uint*, four bytes per pixel, which is why callers
        // pass pixelCount << 2 as the size.
        return (uint*)(void*)pointer;
      }

      /// <summary>
      /// Does nothing when no mapping is held. The pointer reference is released before the handle
      /// and the view are disposed. The stream goes last because the mapping was created with
      /// leaveOpen, and disposing the stream deletes the file.
      /// </summary>
      internal void ReleaseBuffer()
      {
        if (tempFile != null)
        {
          viewHandle.ReleasePointer();
          viewHandle.Dispose();
          mappedView.Dispose();
          mappedFile.Dispose();
          tempFile.Dispose();
          tempFile = null;
          mappedFile = null;
          mappedView = null;
          viewHandle = null;
        }
      }
    }

    /// <summary>
    /// Shared by all instances. Each constructor increments it atomically after setup, so every
    /// instance gets a distinct innerId, which PixelDataEquals uses as an identity shortcut.
    /// </summary>
    static int instanceCounter;
    /// <summary>
    /// Start of bitmapWidth × bitmapHeight pixels in row-major order with no row padding; null
    /// means there is no image. Who frees it depends on externalPixels and tempFileBuffer.
    /// </summary>
    unsafe uint* pixelBuffer;
    /// <summary>
    /// Allocated only by CreateImage(uint[] ...) to keep the caller's array in place; DiscardImage
    /// frees it.
    /// </summary>
    GCHandle pinnedHandle;
    /// <summary>
    /// When non-null, new stores are mapped temporary files. The object survives DiscardImage, so
    /// later CreateImage and Load calls keep using temp files.
    /// </summary>
    TempFileBuffer tempFileBuffer;
    BitmapRenderer renderer;
    GcBitmapGraphics graphics;
    LicenseInfo license;
    Exif.ExifProfile exifProfile;
    Drawing.IGlyphPathCache glyphPathCache;
    byte[] iccProfileData;
    /// <summary>
    /// bitmapWidth is also the row stride throughout this class. Width, height and both resolutions
    /// are reset to 0 when the image is discarded.
    /// </summary>
    int bitmapWidth;
    int bitmapHeight;
    float resolutionX;
    float resolutionY;
    readonly int innerId;
    /// <summary>
    /// True when pixelBuffer is caller memory (a pinned array or a raw pointer). DiscardImage then
    /// never frees it, StoreInTempFile refuses to move it, and CreateImage(width, height) discards
    /// it instead of reusing it.
    /// </summary>
    bool externalPixels;
    bool disposed;
    /// <summary>
    /// Marks the color channels as premultiplied by alpha. Most operations refuse to run when this
    /// is set and isOpaque is not.
    /// </summary>
    bool isPremultiplied;
    /// <summary>
    /// When set, operations treat alpha as 255, and many write 255 into the alpha bytes in place
    /// before working, since the stored alpha bytes may hold other values.
    /// </summary>
    bool isOpaque;

    /// <summary>
    /// NoInlining keeps GetCallingAssembly reporting the caller of this method; if the method were
    /// inlined it could report that caller's own caller. The key is validated first and then
    /// handed, with the same calling-assembly flag, to OpenType.LicenseManager.c. Nothing is stored
    /// on this instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetLicenseKey(string key)
    {
      Assembly callingAssembly = Assembly.GetCallingAssembly();
      bool isOwnAssembly = LicenseValidator2.IsGrapeCityAssembly(callingAssembly, false);
      LicenseValidator2.ValidateLicense(isOwnAssembly, key, true);
      OpenType.LicenseManager.c(key, isOwnAssembly);
    }

    /// <summary>
    /// Runs the same validation as SetLicenseKey, but stores the result of LicenseManager.d in this
    /// instance's license field. Clone, Clip, Resize, FlipRotate and the indexed conversions copy
    /// that field to the bitmaps they create.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyLicenseKey(string key)
    {
      Assembly callingAssembly = Assembly.GetCallingAssembly();
      bool isOwnAssembly = LicenseValidator2.IsGrapeCityAssembly(callingAssembly, false);
      LicenseValidator2.ValidateLicense(isOwnAssembly, key, true);
      license = OpenType.LicenseManager.d(key, isOwnAssembly);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsLicensed => OpenType.LicenseManager.a(license);

    internal LicenseInfo LicenseState
    {
      get
      {
        return license;
      }
      set
      {
        license = value;
      }
    }

    /// <summary>
    /// Leaves the bitmap without an image (pixelBuffer is null). CreateImage or Load must run
    /// before any pixel operation.
    /// </summary>
    public GcBitmap()
    {
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    /// <summary>
    /// The temp-file store is set up before CreateImage, so the first allocation already goes to a
    /// mapped file. innerId is assigned after CreateImage, so a throw there does not consume a
    /// counter value.
    /// </summary>
    public GcBitmap(int pixelWidth, int pixelHeight, bool opaque, float dpiX = 96f, float dpiY = 96f, bool storeInTempFile = false)
    {
      if (storeInTempFile)
      {
        tempFileBuffer = new TempFileBuffer();
      }
      CreateImage(pixelWidth, pixelHeight, opaque, dpiX, dpiY);
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    /// <summary>
    /// Wraps the caller's array without copying it. The array stays pinned and shared until
    /// DiscardImage or Dispose, so writes through the array and through this bitmap change the same
    /// pixels.
    /// </summary>
    public GcBitmap(uint[] pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96f, float dpiY = 96f)
    {
      CreateImage(pixelData, pixelWidth, pixelHeight, opaque, premultiplied, dpiX, dpiY);
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    /// <summary>
    /// Uses the caller's memory directly. The caller keeps ownership and must keep at least width ×
    /// height uints valid while the bitmap uses them, because nothing here checks or frees that
    /// memory.
    /// </summary>
    public GcBitmap(IntPtr pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96f, float dpiY = 96f)
    {
      CreateImage(pixelData, pixelWidth, pixelHeight, opaque, premultiplied, dpiX, dpiY);
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    /// <summary>
    /// storeInTempFile is applied before Load, so the decoded pixels go straight into a mapped
    /// file.
    /// </summary>
    public GcBitmap(Stream stream, int frameIndex = 0, Rectangle? imageRect = null, bool storeInTempFile = false)
    {
      if (storeInTempFile)
      {
        tempFileBuffer = new TempFileBuffer();
      }
      Load(stream, frameIndex, imageRect);
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    public GcBitmap(string path, int frameIndex = 0, Rectangle? imageRect = null, bool storeInTempFile = false)
    {
      if (storeInTempFile)
      {
        tempFileBuffer = new TempFileBuffer();
      }
      Load(path, frameIndex, imageRect);
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    public GcBitmap(byte[] bytes, int frameIndex = 0, Rectangle? imageRect = null, bool storeInTempFile = false)
    {
      if (storeInTempFile)
      {
        tempFileBuffer = new TempFileBuffer();
      }
      Load(bytes, frameIndex, imageRect);
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    /// <summary>
    /// Decodes the image again from its original source rather than using pixels that are already
    /// decoded. For a Stream source, the stream is first rewound to StreamStartPosition. A binding
    /// that is none of the three listed leaves this bitmap without an image.
    /// </summary>
    public GcBitmap(Drawing.Image image, Rectangle? imageRect = null, bool storeInTempFile = false)
    {
      if (image == null)
      {
        throw new ArgumentNullException(nameof(image));
      }
      if (!image.Initialized)
      {
        throw new ObjectDisposedException(nameof(image));
      }
      if (storeInTempFile)
      {
        tempFileBuffer = new TempFileBuffer();
      }
      switch (image.Binding)
      {
        case Drawing.ImageBinding.FilePath:
          Load(image.FilePath, image.FrameIndex, imageRect);
          break;
        case Drawing.ImageBinding.Stream:
          image.Stream.Seek(image.StreamStartPosition, SeekOrigin.Begin);
          Load(image.Stream, image.FrameIndex, imageRect);
          break;
        case Drawing.ImageBinding.InMemoryData:
          Load(image.InMemoryData, image.FrameIndex, imageRect);
          break;
      }
      innerId = Interlocked.Increment(ref instanceCounter);
    }

    /// <summary>
    /// Only the first call does anything. SuppressFinalize skips the finalizer because the store
    /// has already been released.
    /// </summary>
    public void Dispose()
    {
      if (!disposed)
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Clears graphics so that DiscardImage does not call Dispose on a graphics object from the
    /// finalizer thread, where that object may already have been finalized. The unmanaged store is
    /// still released.
    /// </summary>
    ~GcBitmap()
    {
      graphics = null;
      Dispose(false);
    }

    /// <summary>
    /// disposing is not consulted: both paths release the store the same way. Once disposed is set,
    /// every CreateImage overload throws ObjectDisposedException.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      DiscardImage();
      disposed = true;
    }

    public bool IsDisposed => disposed;

    /// <summary>
    /// Reports only whether an image is present, unlike IsDisposed. After DiscardImage alone this
    /// is true while the object can still be reused.
    /// </summary>
    unsafe bool Drawing.IImage.Disposed => pixelBuffer == null;

    int Drawing.IImage.Width => bitmapWidth;

    int Drawing.IImage.Height => bitmapHeight;

    float Drawing.IImage.HorizontalResolution => resolutionX;

    float Drawing.IImage.VerticalResolution => resolutionY;

    /// <summary>
    /// Drawing code uses this bitmap as it is and is told not to dispose it.
    /// </summary>
    unsafe GcBitmap Drawing.IImage.ToGcBitmap(out bool disposeAfterDrawing)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      disposeAfterDrawing = false;
      return this;
    }

    /// <summary>
    /// When Exif.ExifProfile.a gives an action other than None for the current profile and
    /// autoRotate is set, a new transformed bitmap is returned and disposeAfterDrawing tells the
    /// caller to dispose it. Otherwise this instance is returned and the caller must leave it
    /// alone.
    /// </summary>
    unsafe GcBitmap Drawing.IImage.ToGcBitmap(bool autoRotate, out bool disposeAfterDrawing)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      FlipRotateAction rotation = Exif.ExifProfile.a(exifProfile);
      if (rotation == FlipRotateAction.None || !autoRotate)
      {
        disposeAfterDrawing = false;
        return this;
      }
      disposeAfterDrawing = true;
      return FlipRotate(rotation);
    }

    void Drawing.IImage.ToGcBitmap(GcBitmap destinationBitmap)
    {
      // Copies pixels into the given bitmap and shares, rather than clones, the EXIF profile
      // object.
      Clone(destinationBitmap, false, false);
    }

    /// <summary>
    /// Encodes the whole image as JPEG and rewinds the stream so reading starts at byte 0. The
    /// caller owns the returned stream.
    /// </summary>
    MemoryStream IJpegEncodable.ToStream(int jpegQuality)
    {
      MemoryStream memoryStream = new MemoryStream();
      SaveAsJpeg(memoryStream, null, jpegQuality);
      memoryStream.Position = 0L;
      return memoryStream;
    }

    /// <summary>
    /// Shared by reference with the bitmaps made by Clone, Clip, Resize, FlipRotate, AddShadow and
    /// AddGlow.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public Drawing.IGlyphPathCache GlyphPathCache
    {
      get
      {
        return glyphPathCache;
      }
      set
      {
        glyphPathCache = value;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public int InnerID => innerId;

    public unsafe bool HasImage => pixelBuffer != null;

    /// <summary>
    /// The setter is internal. CreateGraphics throws while this is non-null, so only one graphics
    /// object exists at a time.
    /// </summary>
    public GcBitmapGraphics Graphics
    {
      get
      {
        return graphics;
      }
      internal set
      {
        graphics = value;
      }
    }

    public BitmapRenderer Renderer
    {
      get
      {
        return renderer;
      }
    }

    public int PixelWidth => bitmapWidth;

    public int PixelHeight => bitmapHeight;

    /// <summary>
    /// Size in 1/96-inch units: 300 pixels at 150 dpi give 300 × 96 / 150 = 192. After DiscardImage
    /// both size and dpi are 0, and the float division yields NaN.
    /// </summary>
    public float Width => bitmapWidth * 96f / resolutionX;

    public float Height => bitmapHeight * 96f / resolutionY;

    public float DpiX => resolutionX;

    public float DpiY => resolutionY;

    /// <summary>
    /// The index is y × PixelWidth + x into the row-major store, with no range or null check. The
    /// caller must keep 0 ≤ x &lt; PixelWidth and 0 ≤ y &lt; PixelHeight and have an image loaded,
    /// or other memory is read or written.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public unsafe uint this[int x, int y]
    {
      get
      {
        return pixelBuffer[bitmapWidth * y + x];
      }
      set
      {
        pixelBuffer[bitmapWidth * y + x] = value;
      }
    }

    public Exif.ExifProfile ExifProfile
    {
      get
      {
        return exifProfile;
      }
      set
      {
        exifProfile = value;
      }
    }

    public FlipRotateAction Rotation => Exif.ExifProfile.a(exifProfile);

    /// <summary>
    /// The array is shared, not copied, with the bitmaps created by Clone, Clip, Resize and
    /// FlipRotate, so changing its bytes affects them as well.
    /// </summary>
    public byte[] IccProfileData
    {
      get
      {
        return iccProfileData;
      }
      set
      {
        iccProfileData = value;
      }
    }

    /// <summary>
    /// Address of the first pixel of the given row. This works because the stride always equals
    /// bitmapWidth in this class.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal unsafe uint* GetRowPointer(int row)
    {
      return pixelBuffer + bitmapWidth * row;
    }

    /// <summary>
    /// Points at whichever store is current. The address changes after CreateImage with a different
    /// pixel count, after StoreInTempFile changes and after a clipped Load, and it becomes zero
    /// after DiscardImage.
    /// </summary>
    public unsafe IntPtr RawData => new IntPtr(pixelBuffer);

    internal unsafe uint* PixelPointer => pixelBuffer;

    /// <summary>
    /// Moving an existing image between stores keeps its pixels: a new store is allocated,
    /// PixelOps.fx receives the old store, the new store and the pixel count, the pointer switches,
    /// and the old store is released.
    /// </summary>
    public unsafe bool StoreInTempFile
    {
      get
      {
        return tempFileBuffer != null;
      }
      set
      {
        if (value)
        {
          if (tempFileBuffer == null)
          {
            // Turning this on with no image only creates the buffer object; the next CreateImage
            // or Load allocates inside it.
            TempFileBuffer buffer = new TempFileBuffer();
            if (pixelBuffer != null)
            {
              // Caller-owned pixels cannot be moved into a file, because this object does not own
              // them.
              if (externalPixels)
              {
                throw new Exception(Localization.Strings.UnmovablePixelData);
              }
              int pixelCount = bitmapWidth * bitmapHeight;
              uint* source = pixelBuffer;
              // The byte size is pixelCount × 4; for example, 1000 × 800 pixels need 3,200,000
              // bytes.
              uint* ptr = buffer.AllocateBuffer(pixelCount << 2);
              PixelOps.fx(source, ptr, pixelCount);
              pixelBuffer = ptr;
              // The old store can only be an HGlobal block here, because external pixels threw
              // above and tempFileBuffer was null.
              Marshal.FreeHGlobal(new IntPtr(source));
            }
            tempFileBuffer = buffer;
            return;
          }
        }
        else if (tempFileBuffer != null)
        {
          // Turning this off moves the pixels into a fresh HGlobal block before the mapping, and
          // with it the temp file, is released.
          if (pixelBuffer != null)
          {
            int pixelCount = bitmapWidth * bitmapHeight;
            uint* ptr = (uint*)(void*)Marshal.AllocHGlobal(pixelCount << 2);
            PixelOps.fx(pixelBuffer, ptr, pixelCount);
            pixelBuffer = ptr;
            tempFileBuffer.ReleaseBuffer();
          }
          // With no image, only the buffer object is dropped.
          tempFileBuffer = null;
        }
      }
    }

    public bool Premultiplied
    {
      get
      {
        return isPremultiplied;
      }
      set
      {
        isPremultiplied = value;
      }
    }

    public bool Opaque
    {
      get
      {
        return isOpaque;
      }
      set
      {
        isOpaque = value;
      }
    }

    /// <summary>
    /// Allocates or reuses a store for width × height pixels and resets flags and metadata. No step
    /// here clears the pixels, and memory from Marshal.AllocHGlobal is not initialized.
    /// </summary>
    public unsafe void CreateImage(int pixelWidth, int pixelHeight, bool opaque, float dpiX = 96f, float dpiY = 96f)
    {
      if (disposed)
      {
        throw new ObjectDisposedException(GetType().ToString());
      }
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroImageSize);
      }
      // Computed in 64 bits so the check itself cannot overflow: 70,000 × 70,000 is 4.9 billion,
      // outside the int range, and is caught here.
      long pixelCount = (long)pixelWidth * (long)pixelHeight;
      // At the cap, the byte size computed below is 536870911 × 4 = 2,147,483,644, which still
      // fits in an int.
      if (pixelCount > 536870911)
      {
        throw new Exception(string.Format(Localization.Strings.TooManyPixels, pixelCount, 536870911, nameof(GcBitmap)));
      }
      if (pixelBuffer != null)
      {
        // An owned store is kept when the pixel count matches, even if the shape differs; for
        // example, 200 × 100 is reused as 100 × 200. External pixels are always discarded, so the
        // new image gets a store of its own.
        if (externalPixels || bitmapWidth * bitmapHeight != pixelWidth * pixelHeight)
        {
          DiscardImage();
        }
        else
        {
          // On reuse, the graphics object is disposed and the renderer detached here, since
          // DiscardImage, which would otherwise do it, is skipped.
          graphics?.Dispose();
          if (renderer != null)
          {
            renderer.Bitmap = null;
            renderer.UpdatedPixelMask = null;
            renderer.BackgroundBitmap = null;
            renderer.TransparencyMaskBitmap = null;
            renderer = null;
          }
        }
      }
      if (pixelBuffer == null)
      {
        // Reached only when there is no store. The temp-file path maps a new file of the same byte
        // size.
        int size = pixelWidth * pixelHeight << 2;
        if (tempFileBuffer == null)
        {
          pixelBuffer = (uint*)(void*)Marshal.AllocHGlobal(size);
        }
        else
        {
          pixelBuffer = tempFileBuffer.AllocateBuffer(size);
        }
      }
      // Metadata from any earlier image is dropped. Callers such as LoadDecodedFrame and Clone
      // assign EXIF and ICC data again after this call.
      isPremultiplied = false;
      exifProfile = null;
      iccProfileData = null;
      bitmapWidth = pixelWidth;
      bitmapHeight = pixelHeight;
      isOpaque = opaque;
      resolutionX = dpiX;
      resolutionY = dpiY;
    }

    /// <summary>
    /// Replaces the current image with the caller's array. The array length must be at least width
    /// × height; when it is too short, the exception names pixelWidth if that is the larger
    /// dimension and pixelHeight otherwise.
    /// </summary>
    public unsafe void CreateImage(uint[] pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96f, float dpiY = 96f)
    {
      if (disposed)
      {
        throw new ObjectDisposedException(GetType().ToString());
      }
      if (pixelData == null)
      {
        throw new ArgumentNullException(nameof(pixelData));
      }
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroImageSize);
      }
      if (pixelData.Length < pixelHeight * pixelWidth)
      {
        string paramName;
        if (pixelWidth <= pixelHeight)
        {
          paramName = nameof(pixelHeight);
        }
        else
        {
          paramName = nameof(pixelWidth);
        }
        throw new ArgumentOutOfRangeException(paramName);
      }
      // Discards first so any owned store is released, then drops tempFileBuffer: a wrapped array
      // never lives in a temp file, and StoreInTempFile reads false afterwards.
      DiscardImage();
      tempFileBuffer = null;
      // Pinning keeps the array from moving, so the raw pointer stays valid. DiscardImage frees
      // the handle.
      pinnedHandle = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
      pixelBuffer = (uint*)(void*)pinnedHandle.AddrOfPinnedObject();
      externalPixels = true;
      bitmapWidth = pixelWidth;
      bitmapHeight = pixelHeight;
      isOpaque = opaque;
      isPremultiplied = premultiplied;
      resolutionX = dpiX;
      resolutionY = dpiY;
    }

    /// <summary>
    /// A raw pointer's length cannot be checked here, so the caller has to guarantee width × height
    /// uints.
    /// </summary>
    public unsafe void CreateImage(IntPtr pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96f, float dpiY = 96f)
    {
      if (disposed)
      {
        throw new ObjectDisposedException(GetType().ToString());
      }
      if (pixelData == IntPtr.Zero)
      {
        throw new ArgumentNullException(nameof(pixelData));
      }
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroImageSize);
      }
      DiscardImage();
      tempFileBuffer = null;
      pixelBuffer = (uint*)(void*)pixelData;
      externalPixels = true;
      bitmapWidth = pixelWidth;
      bitmapHeight = pixelHeight;
      isOpaque = opaque;
      isPremultiplied = premultiplied;
      resolutionX = dpiX;
      resolutionY = dpiY;
    }

    /// <summary>
    /// Does nothing when there is no image. The store is released according to ownership: an
    /// HGlobal block is freed, a mapping is released, a pinned array is unpinned, and raw caller
    /// memory is left alone. Size, dpi, flags and metadata are reset, while tempFileBuffer, license
    /// and glyphPathCache remain for reuse.
    /// </summary>
    public unsafe void DiscardImage()
    {
      if (pixelBuffer != null)
      {
        // The graphics object and the renderer both refer to these pixels, so they are disposed or
        // detached before the store is released.
        graphics?.Dispose();
        if (renderer != null)
        {
          renderer.Bitmap = null;
          renderer.UpdatedPixelMask = null;
          renderer.BackgroundBitmap = null;
          renderer.TransparencyMaskBitmap = null;
          renderer = null;
        }
        if (!externalPixels)
        {
          if (tempFileBuffer == null)
          {
            Marshal.FreeHGlobal(new IntPtr(pixelBuffer));
          }
          else
          {
            tempFileBuffer.ReleaseBuffer();
          }
        }
        else
        {
          if (pinnedHandle.IsAllocated)
          {
            pinnedHandle.Free();
          }
          externalPixels = false;
        }
        pixelBuffer = null;
        exifProfile = null;
        iccProfileData = null;
        bitmapWidth = 0;
        bitmapHeight = 0;
        resolutionX = 0f;
        resolutionY = 0f;
        isPremultiplied = false;
        isOpaque = false;
      }
    }

    public void SetDpi(float dpi)
    {
      SetDpi(dpi, dpi);
    }

    /// <summary>
    /// Changes only the reported resolution (and the graphics object's), not the pixels. PixelWidth
    /// stays the same while Width and Height in 1/96 inch change.
    /// </summary>
    public unsafe void SetDpi(float dpiX, float dpiY)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      resolutionX = dpiX;
      resolutionY = dpiY;
      graphics?.SetDpi(dpiX, dpiY);
    }

    /// <summary>
    /// Throws while Graphics is non-null, so a second graphics object cannot be created. backColor
    /// is passed to the graphics constructor with a zero offset.
    /// </summary>
    public GcBitmapGraphics CreateGraphics(Color? backColor = null)
    {
      if (graphics != null)
      {
        throw new Exception(Localization.Strings.TooManyGraphics);
      }
      return new GcBitmapGraphics(this, backColor, 0, 0);
    }

    /// <summary>
    /// Installs a fresh renderer bound to this bitmap, replacing any existing one, and creates
    /// graphics at the given pixel offset with no background color. The single-graphics check is
    /// skipped here.
    /// </summary>
    internal GcBitmapGraphics CreateGraphicsAt(int offsetX, int offsetY)
    {
      renderer = new BitmapRenderer
      {
        Bitmap = this
      };
      return new GcBitmapGraphics(this, null, offsetX, offsetY);
    }

    /// <summary>
    /// Creates the renderer lazily on first use and returns the same instance afterwards. It throws
    /// only when it has to create one and there is no image.
    /// </summary>
    public unsafe BitmapRenderer EnsureRendererCreated()
    {
      BitmapRenderer bitmapRenderer = renderer;
      if (bitmapRenderer == null)
      {
        if (pixelBuffer == null)
        {
          throw new Exception(Localization.Strings.ImageRequired);
        }
        bitmapRenderer = new BitmapRenderer(this);
        renderer = bitmapRenderer;
      }
      return bitmapRenderer;
    }

    /// <summary>
    /// The stream must be readable, and the format is detected from its content. JPEG, PNG, WebP
    /// and BMP go through ImageSharp decoders into a Bgra32 image that is then copied row by row.
    /// TIFF, ICO and GIF frames are handed this bitmap as their target. When imageRect is given,
    /// the result is limited to that part of the frame.
    /// </summary>
    public unsafe void Load(Stream stream, int frameIndex = 0, Rectangle? imageRect = null)
    {
      if (!stream.CanRead)
      {
        throw new Exception(Localization.Strings.CannotReadImageFromStream);
      }
      MemoryStream memoryStream = null;
      // Format detection and the readers work on a seekable stream, so a forward-only stream is
      // first copied completely into memory and rewound. That copy is disposed at the end.
      if (!stream.CanSeek)
      {
        memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        memoryStream.Position = 0L;
        stream = memoryStream;
      }
      IsConfiguration decodeMode = IsConfiguration.Default;
      BgraImage decodeTask = null;
      // The format object returned by ImageFormatDetector.bv picks the branch below; a format
      // matching none of them throws UnknownImageFormat.
      ImageFormatInfo format = ImageFormatDetector.bv(decodeMode, stream);
      bool opaque = false;
      if (format is global::SixLabors.ImageSharp.Formats.Jpeg.JpegFormat)
      {
        var jpegDecoder = new global::SixLabors.ImageSharp.Formats.Jpeg.JpegDecoder();
        decodeTask = jpegDecoder.Decode<global::SixLabors.ImageSharp.PixelFormats.Bgra32>(decodeMode, stream, default(CancellationToken));
        // Only the JPEG path marks the result as opaque. PNG, WebP and BMP results stay non-opaque
        // even when every pixel has alpha 255.
        opaque = true;
      }
      else if (format is global::SixLabors.ImageSharp.Formats.Png.PngFormat)
      {
        var pngDecoder = new global::SixLabors.ImageSharp.Formats.Png.PngDecoder();
        decodeTask = pngDecoder.Decode<global::SixLabors.ImageSharp.PixelFormats.Bgra32>(decodeMode, stream, default(CancellationToken));
      }
      else if (format is global::SixLabors.ImageSharp.Formats.Webp.WebpFormat)
      {
        var webpDecoder = new global::SixLabors.ImageSharp.Formats.Webp.WebpDecoder();
        decodeTask = webpDecoder.Decode<global::SixLabors.ImageSharp.PixelFormats.Bgra32>(decodeMode, stream, default(CancellationToken));
      }
      else if (format is global::SixLabors.ImageSharp.Formats.Tiff.TiffFormat)
      {
        // Frames[0] is taken after frameIndex was given to the reader. An empty frame list throws
        // FrameNotFound with that index.
        using (GcTiffReader gcTiffReader = new GcTiffReader(stream, false, frameIndex))
        {
          if (gcTiffReader.Frames.Count == 0)
          {
            throw new Exception(string.Format(Localization.Strings.FrameNotFound, frameIndex));
          }
          gcTiffReader.Frames[0].ToGcBitmap(this, false);
          if (imageRect != null)
          {
            Rectangle value = imageRect.Value;
            // Clipping happens only when the rectangle cuts something off. A rectangle of (0, 0,
            // width, height) or larger leaves the frame as decoded.
            if (value.Left > 0 || value.Top > 0 || value.Right < bitmapWidth || value.Bottom < bitmapHeight)
            {
              // Clip makes a separate HGlobal bitmap whose store this bitmap takes over.
              // clipped.pixelBuffer is then nulled so that disposing the temporary frees nothing.
              // Resolution and metadata stay as decoded.
              using (GcBitmap clipped = Clip(value))
              {
                pixelBuffer = TakeClippedBuffer(clipped);
                bitmapWidth = clipped.bitmapWidth;
                bitmapHeight = clipped.bitmapHeight;
                clipped.pixelBuffer = null;
              }
            }
          }
        }
      }
      else if (format is IcoFormat)
      {
        using (GcIco gcIco = new GcIco(stream, frameIndex))
        {
          if (gcIco.Frames.Count == 0)
          {
            throw new Exception(string.Format(Localization.Strings.FrameNotFound, frameIndex));
          }
          gcIco.Frames[0].ToGcBitmap(this);
          if (imageRect != null)
          {
            Rectangle value = imageRect.Value;
            // Same clipping test as the TIFF branch: only a rectangle that cuts off part of the
            // frame triggers a clip.
            if (value.Left > 0 || value.Top > 0 || value.Right < bitmapWidth || value.Bottom < bitmapHeight)
            {
              using (GcBitmap clipped = Clip(value))
              {
                pixelBuffer = TakeClippedBuffer(clipped);
                bitmapWidth = clipped.bitmapWidth;
                bitmapHeight = clipped.bitmapHeight;
                clipped.pixelBuffer = null;
              }
            }
          }
        }
      }
      else if (format is global::SixLabors.ImageSharp.Formats.Gif.GifFormat)
      {
        using (GcGifReader gcGifReader = new GcGifReader(stream, false, frameIndex))
        {
          // Unlike the TIFF and ICO branches, the GIF frame list is indexed by frameIndex, so
          // having fewer than frameIndex + 1 frames throws.
          if (gcGifReader.Frames.Count <= frameIndex)
          {
            throw new Exception(string.Format(Localization.Strings.FrameNotFound, frameIndex));
          }
          gcGifReader.Frames[frameIndex].ToGcBitmap(this, -1);
          if (imageRect != null)
          {
            Rectangle value = imageRect.Value;
            if (value.Left > 0 || value.Top > 0 || value.Right < bitmapWidth || value.Bottom < bitmapHeight)
            {
              using (GcBitmap clipped = Clip(value))
              {
                pixelBuffer = TakeClippedBuffer(clipped);
                bitmapWidth = clipped.bitmapWidth;
                bitmapHeight = clipped.bitmapHeight;
                clipped.pixelBuffer = null;
              }
            }
          }
        }
      }
      else if (format is Jpeg2000Format)
      {
        // The stream and this bitmap are passed to Jpeg2000SizeReader.j. decodeTask stays null, so
        // the shared copy step below is skipped and imageRect is not applied on this path.
        Jpeg2000SizeReader.j(stream, this);
      }
      else if (format is global::SixLabors.ImageSharp.Formats.Bmp.BmpFormat)
      {
        var bmpDecoder = new global::SixLabors.ImageSharp.Formats.Bmp.BmpDecoder();
        CancellationTokenSource source = new CancellationTokenSource();
        decodeTask = bmpDecoder.Decode<global::SixLabors.ImageSharp.PixelFormats.Bgra32>(decodeMode, stream, source.Token);
      }
      else
      {
        throw new Exception(Localization.Strings.UnknownImageFormat);
      }
      // Decoder output is copied into this bitmap, whole or as a region, and the ImageSharp image
      // is then disposed.
      if (decodeTask != null)
      {
        if (imageRect != null)
        {
          LoadDecodedFrameRegion(decodeTask, opaque, imageRect.Value);
        }
        else
        {
          LoadDecodedFrame(decodeTask, opaque);
        }
        decodeTask.Dispose();
      }
      // Only the internal copy is disposed; the caller's stream stays open.
      memoryStream?.Dispose();
    }

    /// <summary>
    /// Frees the current store and returns a store holding the clipped pixels. With a temp-file
    /// store the pixels are copied into a new mapping and the clipped bitmap's block is freed.
    /// </summary>
    private unsafe uint* TakeClippedBuffer(GcBitmap clipped)
    {
      // The non-temp path takes over the clipped bitmap's HGlobal block as it is and frees the
      // current store as an HGlobal block.
      if (tempFileBuffer == null)
      {
        Marshal.FreeHGlobal(new IntPtr(pixelBuffer));
        return clipped.pixelBuffer;
      }
      int pixelCount = clipped.bitmapWidth * clipped.bitmapHeight;
      tempFileBuffer.ReleaseBuffer();
      // pixelBuffer is cleared right after the release because it pointed into the view that was
      // just released.
      pixelBuffer = null;
      uint* ptr = tempFileBuffer.AllocateBuffer(pixelCount << 2);
      PixelOps.fx(clipped.pixelBuffer, ptr, pixelCount);
      Marshal.FreeHGlobal(new IntPtr(clipped.pixelBuffer));
      clipped.pixelBuffer = null;
      return ptr;
    }

    /// <summary>
    /// Opens the file read-only with shared read access and closes it after decoding.
    /// </summary>
    public void Load(string path, int frameIndex = 0, Rectangle? imageRect = null)
    {
      using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
      {
        Load(stream, frameIndex, imageRect);
      }
    }

    /// <summary>
    /// MemoryStream wraps the array without copying it and is always seekable, so Load makes no
    /// second copy.
    /// </summary>
    public void Load(byte[] bytes, int frameIndex = 0, Rectangle? imageRect = null)
    {
      using (MemoryStream stream = new MemoryStream(bytes))
      {
        Load(stream, frameIndex, imageRect);
      }
    }

    /// <summary>
    /// For an opaque bitmap, the alpha bytes inside clipRect (or everywhere) are set to 255 in this
    /// bitmap's own pixels before export, so saving modifies the image. Premultiplied non-opaque
    /// images are rejected. The BMP encoder writes transparency only for non-opaque images.
    /// </summary>
    public unsafe void SaveAsBmp(Stream stream, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      // ExportRegionAsFrame clamps clipRect to the image and throws when nothing is left. The
      // exported frame carries dpi, EXIF and ICC data.
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        image.Save(stream, new global::SixLabors.ImageSharp.Formats.Bmp.BmpEncoder { SupportTransparency = !isOpaque });
      }
    }

    /// <summary>
    /// Same steps as the stream overload. File.Create creates or truncates the file, and the file
    /// is closed after encoding.
    /// </summary>
    public unsafe void SaveAsBmp(string path, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        using (Stream stream = File.Create(path))
        {
          image.Save(stream, new global::SixLabors.ImageSharp.Formats.Bmp.BmpEncoder { SupportTransparency = !isOpaque });
        }
      }
    }

    /// <summary>
    /// Same preparation as SaveAsBmp. For non-opaque images, the stored alpha values are what the
    /// PNG encoder receives.
    /// </summary>
    public unsafe void SaveAsPng(Stream stream, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        image.Save(stream, new global::SixLabors.ImageSharp.Formats.Png.PngEncoder());
      }
    }

    /// <summary>
    /// Same steps as the stream overload, writing through a file created or truncated by
    /// File.Create.
    /// </summary>
    public unsafe void SaveAsPng(string path, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        using (Stream stream = File.Create(path))
        {
          image.Save(stream, new global::SixLabors.ImageSharp.Formats.Png.PngEncoder());
        }
      }
    }

    /// <summary>
    /// Quality is validated first, accepting 0 to 100 inclusive, before the image check. Opaque
    /// images get alpha 255 in place, as with the other formats.
    /// </summary>
    public unsafe void SaveAsJpeg(Stream stream, Rectangle? clipRect = null, int quality = 95)
    {
      if (quality < 0 || quality > 100)
      {
        throw new ArgumentException(Localization.Strings.WrongJpegQuality, nameof(quality));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        image.Save(stream, new global::SixLabors.ImageSharp.Formats.Jpeg.JpegEncoder { Quality = quality });
      }
    }

    /// <summary>
    /// Same checks and export as the stream overload, writing through a file created or truncated
    /// by File.Create.
    /// </summary>
    public unsafe void SaveAsJpeg(string path, Rectangle? clipRect = null, int quality = 95)
    {
      if (quality < 0 || quality > 100)
      {
        throw new ArgumentException(Localization.Strings.WrongJpegQuality, nameof(quality));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        using (Stream stream = File.Create(path))
        {
          image.Save(stream, new global::SixLabors.ImageSharp.Formats.Jpeg.JpegEncoder { Quality = quality });
        }
      }
    }

    /// <summary>
    /// There is no premultiplied check and no alpha normalization here: the GIF writer receives
    /// this bitmap, or a clipped copy, directly. For non-opaque images AllowAddingTransparentColor
    /// is set and the count argument is 255 instead of 256. The ICC data is passed to the writer.
    /// </summary>
    public unsafe void SaveAsGif(Stream stream, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      bool transparent = !isOpaque;
      if (clipRect == null)
      {
        using (GcGifWriter gcGifWriter = new GcGifWriter(stream, false))
        {
          gcGifWriter.AllowAddingTransparentColor = transparent;
          gcGifWriter.IccProfileData = iccProfileData;
          gcGifWriter.AppendFrame(this, transparent ? 255 : 256, 0, 0, GifDisposalMethod.DoNotDispose, 2, false);
          // Returning inside the using block still disposes the writer.
          return;
        }
      }
      // Clip clamps the rectangle to the image, and the clipped copy is disposed after writing.
      using (GcBitmap img = Clip(clipRect.Value))
      {
        using (GcGifWriter gcGifWriter2 = new GcGifWriter(stream, false))
        {
          gcGifWriter2.AllowAddingTransparentColor = transparent;
          gcGifWriter2.IccProfileData = iccProfileData;
          gcGifWriter2.AppendFrame(img, transparent ? 255 : 256, 0, 0, GifDisposalMethod.DoNotDispose, 2, false);
        }
      }
    }

    /// <summary>
    /// Same logic as the stream overload, but the writer is constructed from the path.
    /// </summary>
    public unsafe void SaveAsGif(string path, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      bool transparent = !isOpaque;
      if (clipRect == null)
      {
        using (GcGifWriter gcGifWriter = new GcGifWriter(path))
        {
          gcGifWriter.AllowAddingTransparentColor = transparent;
          gcGifWriter.IccProfileData = iccProfileData;
          gcGifWriter.AppendFrame(this, transparent ? 255 : 256, 0, 0, GifDisposalMethod.DoNotDispose, 2, false);
          return;
        }
      }
      using (GcBitmap img = Clip(clipRect.Value))
      {
        using (GcGifWriter gcGifWriter2 = new GcGifWriter(path))
        {
          gcGifWriter2.AllowAddingTransparentColor = transparent;
          gcGifWriter2.IccProfileData = iccProfileData;
          gcGifWriter2.AppendFrame(img, transparent ? 255 : 256, 0, 0, GifDisposalMethod.DoNotDispose, 2, false);
        }
      }
    }

    /// <summary>
    /// frameSettings may be null. The whole image, or a clipped copy, is appended as the only
    /// frame.
    /// </summary>
    public unsafe void SaveAsTiff(Stream stream, Rectangle? clipRect = null, TiffFrameSettings frameSettings = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (clipRect == null)
      {
        using (GcTiffWriter gcTiffWriter = new GcTiffWriter(stream, false, true))
        {
          gcTiffWriter.AppendFrame(this, frameSettings);
          return;
        }
      }
      using (GcBitmap imageToAppend = Clip(clipRect.Value))
      {
        using (GcTiffWriter gcTiffWriter2 = new GcTiffWriter(stream, false, true))
        {
          gcTiffWriter2.AppendFrame(imageToAppend, frameSettings);
        }
      }
    }

    /// <summary>
    /// Same logic as the stream overload, with the writer created from the path.
    /// </summary>
    public unsafe void SaveAsTiff(string path, Rectangle? clipRect = null, TiffFrameSettings frameSettings = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (clipRect == null)
      {
        using (GcTiffWriter gcTiffWriter = new GcTiffWriter(path, true))
        {
          gcTiffWriter.AppendFrame(this, frameSettings);
          return;
        }
      }
      using (GcBitmap imageToAppend = Clip(clipRect.Value))
      {
        using (GcTiffWriter gcTiffWriter2 = new GcTiffWriter(path, true))
        {
          gcTiffWriter2.AppendFrame(imageToAppend, frameSettings);
        }
      }
    }

    /// <summary>
    /// The icon frame gets a copy made by Clone or Clip, so the container never refers to this
    /// bitmap's store. Frames are PNG-encoded by default.
    /// </summary>
    public unsafe void SaveAsIco(Stream stream, Rectangle? clipRect = null, IcoFrameEncoding encoding = IcoFrameEncoding.Png)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      using (GcIco gcIco = new GcIco())
      {
        GcBitmap image = clipRect == null ? Clone() : Clip(clipRect.Value);
        gcIco.Frames.Add(new IcoFrame(image, encoding));
        gcIco.Save(stream);
      }
    }

    /// <summary>
    /// Same as the stream overload, saving the icon container to the path.
    /// </summary>
    public unsafe void SaveAsIco(string path, Rectangle? clipRect = null, IcoFrameEncoding encoding = IcoFrameEncoding.Png)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      using (GcIco gcIco = new GcIco())
      {
        GcBitmap image = clipRect == null ? Clone() : Clip(clipRect.Value);
        gcIco.Frames.Add(new IcoFrame(image, encoding));
        gcIco.Save(path);
      }
    }

    /// <summary>
    /// quality (0 to 100) and method (0 to 6) are checked before the image check. lossless selects
    /// the lossless file format, otherwise the lossy one at the given quality. method is cast
    /// straight to the encoder's method enumeration.
    /// </summary>
    public unsafe void SaveAsWebp(Stream stream, Rectangle? clipRect = null, bool lossless = false, int quality = 75, int method = 5)
    {
      if (quality < 0 || quality > 100)
      {
        throw new ArgumentException(Localization.Strings.WrongWebPQuality, nameof(quality));
      }
      if (method < 0 || method > 6)
      {
        throw new ArgumentException(Localization.Strings.WrongWebPMethod, nameof(method));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        image.Save(stream, new global::SixLabors.ImageSharp.Formats.Webp.WebpEncoder { FileFormat = lossless ? global::SixLabors.ImageSharp.Formats.Webp.WebpFileFormatType.Lossless : global::SixLabors.ImageSharp.Formats.Webp.WebpFileFormatType.Lossy, Quality = quality, Method = (global::SixLabors.ImageSharp.Formats.Webp.WebpEncodingMethod)method });
      }
    }

    /// <summary>
    /// Same checks and export as the stream overload, writing through a file created or truncated
    /// by File.Create.
    /// </summary>
    public unsafe void SaveAsWebp(string path, Rectangle? clipRect = null, bool lossless = false, int quality = 75, int method = 5)
    {
      if (quality < 0 || quality > 100)
      {
        throw new ArgumentException(Localization.Strings.WrongWebPQuality, nameof(quality));
      }
      if (method < 0 || method > 6)
      {
        throw new ArgumentException(Localization.Strings.WrongWebPMethod, nameof(method));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSaved);
      }
      using (BgraImage image = clipRect == null ? ExportAsFrame() : ExportRegionAsFrame(clipRect.Value))
      {
        using (Stream stream = File.Create(path))
        {
          image.Save(stream, new global::SixLabors.ImageSharp.Formats.Webp.WebpEncoder { FileFormat = lossless ? global::SixLabors.ImageSharp.Formats.Webp.WebpFileFormatType.Lossless : global::SixLabors.ImageSharp.Formats.Webp.WebpFileFormatType.Lossy, Quality = quality, Method = (global::SixLabors.ImageSharp.Formats.Webp.WebpEncodingMethod)method });
        }
      }
    }

    /// <summary>
    /// Public counterpart of IJpegEncodable.ToStream; a quality outside 0 to 100 throws.
    /// </summary>
    public MemoryStream ToJpegStream(int quality)
    {
      MemoryStream memoryStream = new MemoryStream();
      SaveAsJpeg(memoryStream, null, quality);
      memoryStream.Position = 0L;
      return memoryStream;
    }

    /// <summary>
    /// The copy always gets its own HGlobal store, even when this bitmap uses a temp file or
    /// external pixels. With metadataOnly, the new store's contents are left as allocated.
    /// cloneExif chooses between a deep copy and sharing the same profile object, while ICC data
    /// and the glyph cache are always shared by reference.
    /// </summary>
    public unsafe GcBitmap Clone(bool cloneExif = false, bool metadataOnly = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      GcBitmap gcBitmap = new GcBitmap();
      gcBitmap.CreateImage(bitmapWidth, bitmapHeight, isOpaque, resolutionX, resolutionY);
      if (!metadataOnly)
      {
        PixelOps.fx(pixelBuffer, gcBitmap.pixelBuffer, bitmapWidth * bitmapHeight);
      }
      // License state carries over, so the copy gets the same IsLicensed result.
      gcBitmap.license = license;
      gcBitmap.exifProfile = (cloneExif ? exifProfile?.Clone() : exifProfile);
      gcBitmap.glyphPathCache = glyphPathCache;
      gcBitmap.iccProfileData = iccProfileData;
      gcBitmap.isPremultiplied = isPremultiplied;
      return gcBitmap;
    }

    /// <summary>
    /// The target keeps its own license and storage mode. Its CreateImage reuses its store when the
    /// pixel count matches, and otherwise allocates in its HGlobal or temp-file mode.
    /// </summary>
    public unsafe void Clone(GcBitmap bmp, bool cloneExif = false, bool metadataOnly = false)
    {
      if (bmp == null)
      {
        throw new ArgumentNullException(nameof(bmp));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      // Returns before CreateImage, which would otherwise discard or reuse this bitmap's own store
      // while copying from it.
      if (bmp == this) return;

      bmp.CreateImage(bitmapWidth, bitmapHeight, isOpaque, resolutionX, resolutionY);
      if (!metadataOnly)
      {
        PixelOps.fx(pixelBuffer, bmp.pixelBuffer, bitmapWidth * bitmapHeight);
      }
      bmp.exifProfile = (cloneExif ? exifProfile?.Clone() : exifProfile);
      bmp.glyphPathCache = glyphPathCache;
      bmp.iccProfileData = iccProfileData;
      bmp.isPremultiplied = isPremultiplied;
    }

    /// <summary>
    /// Produces a new bitmap of exactly the target size from the clamped source region; an empty
    /// region throws ZeroSourceImageSize. Premultiplied non-opaque sources are rejected. ICC data,
    /// license and glyph cache carry over, but the EXIF profile does not.
    /// </summary>
    public unsafe GcBitmap Resize(int targetPixelWidth, int targetPixelHeight, Drawing.InterpolationMode interpolationMode = Drawing.InterpolationMode.Linear, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int left;
      int top;
      int sourceWidth;
      int sourceHeight;
      int imageWidth = bitmapWidth;
      int imageHeight = bitmapHeight;
      if (clipRect == null)
      {
        left = 0;
        top = 0;
        sourceWidth = imageWidth;
        sourceHeight = imageHeight;
      }
      else
      {
        Rectangle value = clipRect.Value;
        left = value.X;
        top = value.Y;
        sourceWidth = value.Width;
        sourceHeight = value.Height;
        // A negative X shrinks the width by the overhang, so X = −10 with Width = 50 gives left 0
        // and width 40. The right edge is then cut to the image, so left 80 with width 40 on a
        // 100-wide image gives width 20. Y is handled the same way.
        if (left < 0)
        {
          sourceWidth += left;
          left = 0;
        }
        if (top < 0)
        {
          sourceHeight += top;
          top = 0;
        }
        if (left + sourceWidth > imageWidth)
        {
          sourceWidth = imageWidth - left;
        }
        if (top + sourceHeight > imageHeight)
        {
          sourceHeight = imageHeight - top;
        }
      }
      if (sourceWidth <= 0 || sourceHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroSourceImageSize);
      }
      // The target is created with this bitmap's dpi. A target size of 0 or less throws
      // ZeroImageSize from that constructor.
      GcBitmap gcBitmap = new GcBitmap(targetPixelWidth, targetPixelHeight, isOpaque, resolutionX, resolutionY);
      PixelSampler sampler = null;
      // Samplers receive the region's top-left address, the full image width as row stride, and
      // the region and target sizes.
      uint* source = pixelBuffer + top * imageWidth + left;
      // Each interpolation mode has one sampler for opaque images and one for images with
      // transparency; isOpaque picks between them.
      switch (interpolationMode)
      {
        case Drawing.InterpolationMode.NearestNeighbor:
          if (!isOpaque)
          {
            sampler = new DirectPixelSampler(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          else
          {
            sampler = new OpaquePixelSampler(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          break;
        case Drawing.InterpolationMode.Linear:
          if (!isOpaque)
          {
            sampler = new BilinearSampler2(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          else
          {
            sampler = new OpaqueBilinearSampler(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          break;
        case Drawing.InterpolationMode.Cubic:
          if (!isOpaque)
          {
            sampler = new BicubicSampler3(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          else
          {
            sampler = new BicubicInterpolator(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          break;
        case Drawing.InterpolationMode.Downscale:
          if (!isOpaque)
          {
            sampler = new AreaSampler(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          else
          {
            sampler = new OpaqueAreaSampler(source, imageWidth, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
          }
          break;
      }

      // Sample(x, y) is called for every target pixel in row-major order, writing straight into
      // the new store.
      uint* ptr = gcBitmap.pixelBuffer;
      for (int y = 0; y < targetPixelHeight; y++)
      {
        for (int x = 0; x < targetPixelWidth; x++)
        {
          *ptr = sampler.Sample(x, y);
          ptr++;
        }
      }
      gcBitmap.iccProfileData = iccProfileData;
      gcBitmap.isPremultiplied = isPremultiplied;
      gcBitmap.license = license;
      gcBitmap.glyphPathCache = glyphPathCache;
      return gcBitmap;
    }

    /// <summary>
    /// Runs every pixel through PixelOps.fz and sets the flag. The flag is not checked first, so a
    /// second call runs fz over the data again.
    /// </summary>
    public unsafe void ConvertToPremultipliedAlpha()
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      PixelOps.fz(pixelBuffer, bitmapWidth * bitmapHeight);
      isPremultiplied = true;
    }

    /// <summary>
    /// Converts only the clamped region and leaves isPremultiplied unchanged, so the caller has to
    /// track which parts were converted. An empty region does nothing.
    /// </summary>
    public unsafe void ConvertToPremultipliedAlpha(Rectangle clipRect)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int left = clipRect.X;
      int top = clipRect.Y;
      int clipWidth = clipRect.Width;
      int clipHeight = clipRect.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        // A region spanning full rows is one contiguous run that starts at row top and covers
        // height × width pixels.
        if (clipWidth == imageWidth)
        {
          PixelOps.fz(pixelBuffer + top * clipWidth, clipHeight * clipWidth);
          return;
        }
        // Otherwise the region is processed row by row, stepping by the image width.
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          PixelOps.fz(ptr, clipWidth);
          ptr += imageWidth;
        }
      }
    }

    /// <summary>
    /// Runs every pixel through PixelOps.gb and clears the flag, whatever the flag was before.
    /// </summary>
    public unsafe void ConvertFromPremultipliedAlpha()
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      PixelOps.gb(pixelBuffer, bitmapWidth * bitmapHeight);
      isPremultiplied = false;
    }

    /// <summary>
    /// Region version: only the clamped area goes through PixelOps.gb, and isPremultiplied keeps
    /// its value. An empty region does nothing.
    /// </summary>
    public unsafe void ConvertFromPremultipliedAlpha(Rectangle clipRect)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int left = clipRect.X;
      int top = clipRect.Y;
      int clipWidth = clipRect.Width;
      int clipHeight = clipRect.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        // Full-width region: one contiguous run from row top; otherwise row by row with the image
        // width as stride.
        if (clipWidth == imageWidth)
        {
          PixelOps.gb(pixelBuffer + top * clipWidth, clipHeight * clipWidth);
          return;
        }
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          PixelOps.gb(ptr, clipWidth);
          ptr += imageWidth;
        }
      }
    }

    public Rectangle GetContentRect(Color bgColor)
    {
      // Color.ToArgb packs alpha into the top byte, matching this pixel layout, so the value is
      // compared directly.
      return GetContentRect((uint)bgColor.ToArgb());
    }

    /// <summary>
    /// Finds the smallest rectangle holding every pixel that differs from bgColor by trimming
    /// background rows at the top and bottom and background columns at the left and right. It
    /// returns Rectangle.Empty when every pixel equals bgColor. Comparisons use the full 32-bit
    /// value.
    /// </summary>
    public unsafe Rectangle GetContentRect(uint bgColor)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      // For an opaque image, the alpha bytes are first set to 255 in place, so pixels compare with
      // alpha 255; bgColor is not changed and matches only if its alpha is 255. For premultiplied
      // images, bgColor is replaced by PixelOps.ga's result.
      if (isOpaque)
      {
        SetAlphaTo255();
      }
      else if (isPremultiplied)
      {
        bgColor = PixelOps.ga(bgColor);
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      int left = 0;
      int top = 0;
      int contentWidth = width;
      int contentHeight = height;
      bool firstPixelDiffers = false;
      bool lastPixelDiffers = false;
      uint* ptr = pixelBuffer;
      // The top-left and bottom-right corners are checked first, and if both differ the full image
      // is returned at once. A differing top-left pixel skips the top and left scans, and a
      // differing bottom-right pixel skips the bottom and right scans.
      if (*ptr != bgColor)
      {
        firstPixelDiffers = true;
      }
      ptr += width * height - 1;
      if (*ptr != bgColor)
      {
        if (firstPixelDiffers)
        {
          return new Rectangle(0, 0, width, height);
        }
        lastPixelDiffers = true;
      }
      // Rows are tested in blocks. For heights of at least 16 and widths under 1600, a block is
      // min(40, height / 8) rows, cut back to stay under 3200 pixels. For a 100 × 400 image,
      // min(40, 50) = 40 rows and 40 × 100 = 4000 ≥ 3200, so the block becomes 3199 / 100 = 31
      // rows.
      int rowStep = 1;
      if (height >= 16 && width < 1600)
      {
        rowStep = Math.Min(40, height >> 3);
        if (rowStep * width >= 3200)
        {
          rowStep = 3199 / width;
        }
      }
      if (!firstPixelDiffers)
      {
        int rows = rowStep;
        ptr = pixelBuffer;
        // Top scan: a block for which PixelOps.af returns true is skipped and the top edge moves
        // down. Otherwise the block shrinks to a quarter, at least one row, and is retried, and
        // the scan stops when a single row fails. Near the bottom the block shrinks to a quarter
        // of the remaining rows, so it never exceeds them.
        while (contentHeight > 0)
        {
          int count = rows * width;
          if (PixelOps.af(ptr, count, bgColor))
          {
            ptr += count;
            contentHeight -= rows;
            top += rows;
            if (contentHeight <= rows)
            {
              rows = Math.Max(1, contentHeight >> 2);
            }
          }
          else
          {
            if (rows <= 1)
            {
              break;
            }
            rows = Math.Max(1, rows >> 2);
          }
        }
        // The top scan consumed every row, so the whole image matches bgColor.
        if (contentHeight == 0)
        {
          return Rectangle.Empty;
        }
      }
      if (!lastPixelDiffers)
      {
        // The bottom scan works upward from the end of the store with the same block rules. It
        // reduces contentHeight only, leaving top where the top scan put it.
        int rows = rowStep;
        ptr = pixelBuffer + width * height;
        while (true)
        {
          if (contentHeight <= rows)
          {
            rows = Math.Max(1, contentHeight >> 2);
          }
          int count = rows * width;
          if (PixelOps.af(ptr - count, count, bgColor))
          {
            ptr -= count;
            contentHeight -= rows;
            continue;
          }
          if (rows <= 1)
          {
            break;
          }
          rows = Math.Max(1, rows >> 2);
        }
      }
      // Left scan over the remaining rows: four columns at a time through PixelOps.ah while more
      // than 4 columns remain, then single columns through PixelOps.ag. Images narrower than 8
      // pixels start with single columns. Each trimmed column moves left one step right and
      // narrows the width.
      if (!firstPixelDiffers)
      {
        bool singleColumns = width < 8;
        ptr = pixelBuffer + width * top;
        while (true)
        {
          if (singleColumns)
          {
            if (!PixelOps.ag(ptr + left, width, contentHeight, bgColor))
            {
              break;
            }
            contentWidth--;
            left++;
          }
          else if (PixelOps.ah(ptr + left, width, contentHeight, bgColor))
          {
            contentWidth -= 4;
            if (contentWidth <= 4)
            {
              singleColumns = true;
            }
            left += 4;
          }
          else
          {
            singleColumns = true;
          }
        }
      }
      // The right scan mirrors the left scan. It tests the last four or the last single column of
      // the current width and shrinks only contentWidth.
      if (!lastPixelDiffers)
      {
        bool singleColumns = contentWidth < 8;
        ptr = pixelBuffer + width * top;
        while (true)
        {
          if (singleColumns)
          {
            if (!PixelOps.ag(ptr + (left + contentWidth - 1), width, contentHeight, bgColor))
            {
              break;
            }
            contentWidth--;
          }
          else if (PixelOps.ah(ptr + (left + contentWidth - 4), width, contentHeight, bgColor))
          {
            contentWidth -= 4;
            if (contentWidth <= 4)
            {
              singleColumns = true;
            }
          }
          else
          {
            singleColumns = true;
          }
        }
      }
      return new Rectangle(left, top, contentWidth, contentHeight);
    }

    /// <summary>
    /// Returns a new HGlobal bitmap of the clamped region carrying this bitmap's dpi, flags, ICC
    /// data, license and glyph cache, but not its EXIF profile. A region entirely outside the image
    /// leaves a size of 0 or less, and CreateImage throws ZeroImageSize. metadataOnly skips copying
    /// the pixels.
    /// </summary>
    public unsafe GcBitmap Clip(Rectangle rect, bool metadataOnly = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int left = rect.X;
      int top = rect.Y;
      int clipWidth = rect.Width;
      int clipHeight = rect.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      GcBitmap gcBitmap = new GcBitmap();
      gcBitmap.CreateImage(clipWidth, clipHeight, isOpaque, resolutionX, resolutionY);
      gcBitmap.iccProfileData = iccProfileData;
      gcBitmap.isPremultiplied = isPremultiplied;
      gcBitmap.license = license;
      gcBitmap.glyphPathCache = glyphPathCache;
      if (!metadataOnly)
      {
        // A full-width region is one contiguous run starting at row top. Otherwise each row is
        // passed separately, with the image width as source stride and the region width as
        // destination stride.
        if (clipWidth == imageWidth)
        {
          PixelOps.fx(pixelBuffer + top * clipWidth, gcBitmap.pixelBuffer, clipHeight * clipWidth);
        }
        else
        {
          uint* source = pixelBuffer + top * imageWidth + left;
          uint* ptr = gcBitmap.pixelBuffer;
          for (int i = 0; i < clipHeight; i++)
          {
            PixelOps.fx(source, ptr, clipWidth);
            source += imageWidth;
            ptr += clipWidth;
          }
        }
      }
      return gcBitmap;
    }

    /// <summary>
    /// Writes the clamped region into a new bitmap transformed by action; None falls back to Clip
    /// or Clone. Quarter-turn actions swap the output's width and height and also its horizontal
    /// and vertical dpi. The EXIF profile is not copied.
    /// </summary>
    public unsafe GcBitmap FlipRotate(FlipRotateAction action, Rectangle? clipRect = null)
    {
      if (action == FlipRotateAction.None)
      {
        if (clipRect != null)
        {
          return Clip(clipRect.Value);
        }
        return Clone();
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int left;
      int top;
      int clipWidth;
      int clipHeight;
      int imageWidth = bitmapWidth;
      int imageHeight = bitmapHeight;
      if (clipRect == null)
      {
        left = 0;
        top = 0;
        clipWidth = imageWidth;
        clipHeight = imageHeight;
      }
      else
      {
        Rectangle value = clipRect.Value;
        left = value.X;
        top = value.Y;
        clipWidth = value.Width;
        clipHeight = value.Height;
        if (left < 0)
        {
          clipWidth += left;
          left = 0;
        }
        if (top < 0)
        {
          clipHeight += top;
          top = 0;
        }
        if (left + clipWidth > imageWidth)
        {
          clipWidth = imageWidth - left;
        }
        if (top + clipHeight > imageHeight)
        {
          clipHeight = imageHeight - top;
        }
      }
      // Top-left address of the region. Every copy helper walks the source rows with the image
      // width as stride.
      uint* source = pixelBuffer + top * imageWidth + left;
      GcBitmap gcBitmap = new GcBitmap();
      switch (action)
      {
        case FlipRotateAction.Rotate90:
          gcBitmap.CreateImage(clipHeight, clipWidth, isOpaque, resolutionY, resolutionX);
          CopyRotated90(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
        case FlipRotateAction.Rotate180:
          gcBitmap.CreateImage(clipWidth, clipHeight, isOpaque, resolutionX, resolutionY);
          CopyRotated180(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
        case FlipRotateAction.Rotate270:
          gcBitmap.CreateImage(clipHeight, clipWidth, isOpaque, resolutionY, resolutionX);
          CopyRotated270(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
        case FlipRotateAction.FlipHorizontal:
          gcBitmap.CreateImage(clipWidth, clipHeight, isOpaque, resolutionX, resolutionY);
          CopyFlippedHorizontal(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
        case FlipRotateAction.FlipHRotate90:
          gcBitmap.CreateImage(clipHeight, clipWidth, isOpaque, resolutionY, resolutionX);
          CopyFlippedRotated90(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
        case FlipRotateAction.FlipHRotate270:
          gcBitmap.CreateImage(clipHeight, clipWidth, isOpaque, resolutionY, resolutionX);
          CopyFlippedRotated270(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
        case FlipRotateAction.FlipVertical:
          gcBitmap.CreateImage(clipWidth, clipHeight, isOpaque, resolutionX, resolutionY);
          CopyFlippedVertical(source, gcBitmap.pixelBuffer, clipWidth, clipHeight, imageWidth);
          break;
      }
      gcBitmap.iccProfileData = iccProfileData;
      gcBitmap.isPremultiplied = isPremultiplied;
      gcBitmap.license = license;
      gcBitmap.glyphPathCache = glyphPathCache;
      return gcBitmap;
    }

    /// <summary>
    /// Source pixel (x, r) of a width × height region goes to destination row x, column height − 1
    /// − r, in an output that is height pixels wide. For a 3 × 2 region, source (0, 0) lands at
    /// index 1 and (2, 1) lands at index 4.
    /// </summary>
    private static unsafe void CopyRotated90(uint* source, uint* destination, int width, int height, int stride)
    {
      for (int column = 1; column <= height; column++)
      {
        uint* src = source;
        uint* dst = destination + height - column;
        for (int i = 0; i < width; i++)
        {
          *dst = *src;
          src++;
          dst += height;
        }
        source += stride;
      }
    }

    /// <summary>
    /// Destination index is width × height − 1 − (r × width + x). The output is written backward
    /// while the source is read forward, so (0, 0) lands in the last slot.
    /// </summary>
    private static unsafe void CopyRotated180(uint* source, uint* destination, int width, int height, int stride)
    {
      destination += width * height - 1;
      for (int row = 0; row < height; row++)
      {
        uint* src = source;
        for (int i = 0; i < width; i++)
        {
          *destination = *src;
          src++;
          destination--;
        }
        source += stride;
      }
    }

    /// <summary>
    /// Source pixel (x, r) goes to destination row width − 1 − x, column r: each source row fills
    /// one column from the bottom up, starting at (width − 1) × height + r. For a 3 × 2 region, (0,
    /// 0) lands at index 4 and (2, 1) at index 1.
    /// </summary>
    private static unsafe void CopyRotated270(uint* source, uint* destination, int width, int height, int stride)
    {
      int lastRowOffset = (width - 1) * height;
      for (int row = 0; row < height; row++)
      {
        uint* src = source;
        uint* dst = destination + lastRowOffset + row;
        for (int i = 0; i < width; i++)
        {
          *dst = *src;
          src++;
          dst -= height;
        }
        source += stride;
      }
    }

    /// <summary>
    /// Mirrors each row, so (x, r) goes to (width − 1 − x, r). The pointer starts one before the
    /// output, so adding width lands on the row's last pixel. Writing backward ends one before the
    /// row start, and the second addition of width moves to one before the next row's start.
    /// </summary>
    private static unsafe void CopyFlippedHorizontal(uint* source, uint* destination, int width, int height, int stride)
    {
      destination--;
      for (int row = 0; row < height; row++)
      {
        uint* src = source;
        destination += width;
        for (int i = 0; i < width; i++)
        {
          *destination = *src;
          src++;
          destination--;
        }
        source += stride;
        destination += width;
      }
    }

    /// <summary>
    /// Rows are written in reverse order: source row r goes whole to destination row height − 1 − r
    /// through PixelOps.fx.
    /// </summary>
    private static unsafe void CopyFlippedVertical(uint* source, uint* destination, int width, int height, int stride)
    {
      destination += (height - 1) * width;
      for (int row = 0; row < height; row++)
      {
        PixelOps.fx(source, destination, width);
        source += stride;
        destination -= width;
      }
    }

    /// <summary>
    /// Source pixel (x, r) goes to destination row width − 1 − x, column height − 1 − r, which is
    /// index width × height − 1 − r − x × height. For a 3 × 2 region, (0, 0) lands at index 5 and
    /// (2, 1) at index 0.
    /// </summary>
    private static unsafe void CopyFlippedRotated90(uint* source, uint* destination, int width, int height, int stride)
    {
      int total = width * height;
      for (int column = 1; column <= height; column++)
      {
        uint* src = source;
        uint* dst = destination + total - column;
        for (int i = 0; i < width; i++)
        {
          *dst = *src;
          src++;
          dst -= height;
        }
        source += stride;
      }
    }

    /// <summary>
    /// A transpose: source pixel (x, r) goes to destination row x, column r, which is index r + x ×
    /// height. For a 3 × 2 region, (2, 1) lands at index 5.
    /// </summary>
    private static unsafe void CopyFlippedRotated270(uint* source, uint* destination, int width, int height, int stride)
    {
      for (int row = 0; row < height; row++)
      {
        uint* src = source;
        uint* dst = destination + row;
        for (int i = 0; i < width; i++)
        {
          *dst = *src;
          src++;
          dst += height;
        }
        source += stride;
      }
    }

    public void Clear(Color color, Rectangle? clipRect = null)
    {
      // ToArgb packs alpha into the top byte, matching this pixel layout.
      Clear((uint)color.ToArgb(), clipRect);
    }

    /// <summary>
    /// The default 16777215 has zero alpha and white color bits, so it clears a non-opaque image to
    /// transparent white. Opaque images OR in a full alpha byte, which turns the default into
    /// opaque white. Premultiplied non-opaque images throw.
    /// </summary>
    public unsafe void Clear(uint color = 16777215u, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        color |= 4278190080u;
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (clipRect == null)
      {
        PixelOps.fq(pixelBuffer, bitmapWidth * bitmapHeight, color);
        return;
      }
      Rectangle value = clipRect.Value;
      int left = value.X;
      int top = value.Y;
      int clipWidth = value.Width;
      int clipHeight = value.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        if (clipWidth == imageWidth)
        {
          // A full-width region is one run of height × width pixels starting at row top.
          PixelOps.fq(pixelBuffer + top * imageWidth, clipHeight * imageWidth, color);
          return;
        }
        // Otherwise the color is written row by row, stepping by the image width.
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          PixelOps.fq(ptr, clipWidth, color);
          ptr += imageWidth;
        }
      }
    }

    /// <summary>
    /// Opaque images first get alpha 255 in the region. The matrix is then applied through
    /// PixelOps.dh to the clamped region, in one run for full-width regions and row by row
    /// otherwise.
    /// </summary>
    public unsafe void ApplyColorMatrix(ColorMatrix5x4 colorMatrix, Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (clipRect == null)
      {
        PixelOps.dh(pixelBuffer, colorMatrix, bitmapWidth * bitmapHeight);
        return;
      }
      Rectangle value = clipRect.Value;
      int left = value.X;
      int top = value.Y;
      int clipWidth = value.Width;
      int clipHeight = value.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        if (clipWidth == imageWidth)
        {
          PixelOps.dh(pixelBuffer + top * clipWidth, colorMatrix, clipHeight * clipWidth);
          return;
        }
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          PixelOps.dh(ptr, colorMatrix, clipWidth);
          ptr += imageWidth;
        }
      }
    }

    /// <summary>
    /// effect.SupportsPremultiplied lets an effect run on premultiplied data, which most operations
    /// here reject. Without targetRect, the whole image goes to Apply(this). Otherwise the clamped
    /// rectangle's position and size are passed, and an empty rectangle does nothing.
    /// </summary>
    public unsafe void ApplyEffect(BaseInplaceEffect effect, Rectangle? targetRect = null)
    {
      if (effect == null)
      {
        throw new ArgumentNullException(nameof(effect));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(targetRect);
      }
      else if (isPremultiplied && !effect.SupportsPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (targetRect == null)
      {
        effect.Apply(this);
        return;
      }
      Rectangle value = targetRect.Value;
      int left = value.X;
      int top = value.Y;
      int clipWidth = value.Width;
      int clipHeight = value.Height;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > bitmapWidth)
      {
        clipWidth = bitmapWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        effect.Apply(this, left, top, clipWidth, clipHeight);
      }
    }

    /// <summary>
    /// Writes 255 into the alpha byte of each pixel in the clamped region and leaves the color
    /// bytes untouched. The isOpaque flag is not changed.
    /// </summary>
    public unsafe void SetAlphaTo255(Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (clipRect == null)
      {
        FillAlphaRun(pixelBuffer, bitmapWidth * bitmapHeight);
        return;
      }
      Rectangle value = clipRect.Value;
      int left = value.X;
      int top = value.Y;
      int clipWidth = value.Width;
      int clipHeight = value.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        if (clipWidth == imageWidth)
        {
          FillAlphaRun(pixelBuffer + top * clipWidth, clipHeight * clipWidth);
          return;
        }
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          FillAlphaRun(ptr, clipWidth);
          ptr += imageWidth;
        }
      }
    }

    /// <summary>
    /// When width equals stride the rows are adjacent, so height × stride pixels are handled as one
    /// run; otherwise each row is filled and the pointer steps by stride.
    /// </summary>
    private static unsafe void FillAlphaRows(uint* pixels, int width, int stride, int height)
    {
      if (width == stride)
      {
        FillAlphaRun(pixels, height * stride);
        return;
      }
      for (int i = 0; i < height; i++)
      {
        FillAlphaRun(pixels, width);
        pixels += stride;
      }
    }

    /// <summary>
    /// With little-endian byte order, byte offset 3 of each 4-byte pixel is the top byte of the
    /// uint, which is alpha here. The loop steps 4 bytes per pixel, unrolled 16 and then 4 at a
    /// time with a tail loop, so a count of 0 writes nothing.
    /// </summary>
    internal static unsafe void FillAlphaRun(uint* pixels, int count)
    {
      byte* ptr = (byte*)pixels + 3;
      while (count >= 16)
      {
        *ptr = byte.MaxValue;
        ptr[4] = byte.MaxValue;
        ptr[8] = byte.MaxValue;
        ptr[12] = byte.MaxValue;
        ptr[16] = byte.MaxValue;
        ptr[20] = byte.MaxValue;
        ptr[24] = byte.MaxValue;
        ptr[28] = byte.MaxValue;
        ptr[32] = byte.MaxValue;
        ptr[36] = byte.MaxValue;
        ptr[40] = byte.MaxValue;
        ptr[44] = byte.MaxValue;
        ptr[48] = byte.MaxValue;
        ptr[52] = byte.MaxValue;
        ptr[56] = byte.MaxValue;
        ptr[60] = byte.MaxValue;
        ptr += 64;
        count -= 16;
      }
      while (count >= 4)
      {
        *ptr = byte.MaxValue;
        ptr[4] = byte.MaxValue;
        ptr[8] = byte.MaxValue;
        ptr[12] = byte.MaxValue;
        ptr += 16;
        count -= 4;
      }
      while (count > 0)
      {
        *ptr = byte.MaxValue;
        count--;
        ptr += 4;
      }
    }

    /// <summary>
    /// Opaque images return false without reading any pixels, whatever their stored alpha. An empty
    /// clamped region also returns false.
    /// </summary>
    public unsafe bool HasTransparentPixels(Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        return false;
      }
      if (clipRect == null)
      {
        return HasNonOpaquePixel(pixelBuffer, bitmapWidth * bitmapHeight);
      }
      Rectangle value = clipRect.Value;
      int left = value.X;
      int top = value.Y;
      int clipWidth = value.Width;
      int clipHeight = value.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        if (clipWidth == imageWidth)
        {
          return HasNonOpaquePixel(pixelBuffer + top * clipWidth, clipHeight * clipWidth);
        }
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          if (HasNonOpaquePixel(ptr, clipWidth))
          {
            return true;
          }
          ptr += imageWidth;
        }
      }
      return false;
    }

    /// <summary>
    /// The complement ~p has a non-zero top byte exactly when p's alpha is below 255; alpha 0xFE,
    /// for example, gives a top byte of 0x01. OR-ing complements and testing bits 24–31 therefore
    /// finds any such pixel. The first pixel is read unconditionally, so count must be at least 1,
    /// and callers pass only non-empty regions.
    /// </summary>
    private static unsafe bool HasNonOpaquePixel(uint* pixels, int count)
    {
      if (~*pixels >> 24 != 0)
      {
        return true;
      }
      pixels++;
      count--;
      // A set bit returns at once, so carrying the accumulator across blocks never hides a result.
      uint accumulated = 0u;
      while (count >= 16)
      {
        accumulated |= ~*pixels;
        accumulated |= ~pixels[1];
        accumulated |= ~pixels[2];
        accumulated |= ~pixels[3];
        accumulated |= ~pixels[4];
        accumulated |= ~pixels[5];
        accumulated |= ~pixels[6];
        accumulated |= ~pixels[7];
        accumulated |= ~pixels[8];
        accumulated |= ~pixels[9];
        accumulated |= ~pixels[10];
        accumulated |= ~pixels[11];
        accumulated |= ~pixels[12];
        accumulated |= ~pixels[13];
        accumulated |= ~pixels[14];
        accumulated |= ~pixels[15];
        if (accumulated >> 24 != 0)
        {
          return true;
        }
        pixels += 16;
        count -= 16;
      }
      while (count >= 4)
      {
        accumulated |= ~*pixels;
        accumulated |= ~pixels[1];
        accumulated |= ~pixels[2];
        accumulated |= ~pixels[3];
        if (accumulated >> 24 != 0)
        {
          return true;
        }
        pixels += 4;
        count -= 4;
      }
      while (count > 0)
      {
        if (~*pixels >> 24 != 0)
        {
          return true;
        }
        count--;
        pixels++;
      }
      return false;
    }

    /// <summary>
    /// Scales or clears the alpha of the region's pixels using the mask. An opaque image first gets
    /// alpha 255 everywhere and is then marked non-opaque, so it is treated as having transparency
    /// from then on. Premultiplied non-opaque images throw.
    /// </summary>
    public unsafe void ApplyTransparencyMask(BilevelBitmap transparencyMask, Rectangle? clipRect = null)
    {
      if (transparencyMask == null)
      {
        throw new ArgumentNullException(nameof(transparencyMask));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(null);
        isPremultiplied = false;
        isOpaque = false;
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int left;
      int top;
      int clipWidth;
      int clipHeight;
      int imageWidth = bitmapWidth;
      if (clipRect == null)
      {
        left = 0;
        top = 0;
        clipWidth = imageWidth;
        clipHeight = bitmapHeight;
      }
      else
      {
        Rectangle value = clipRect.Value;
        left = value.X;
        top = value.Y;
        clipWidth = value.Width;
        clipHeight = value.Height;
        if (left < 0)
        {
          clipWidth += left;
          left = 0;
        }
        if (top < 0)
        {
          clipHeight += top;
          top = 0;
        }
        if (left + clipWidth > imageWidth)
        {
          clipWidth = imageWidth - left;
        }
        if (top + clipHeight > bitmapHeight)
        {
          clipHeight = bitmapHeight - top;
        }
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        uint* ptr = pixelBuffer + (top * imageWidth + left);
        int maskWidth = transparencyMask.PixelWidth;
        int maskHeight = transparencyMask.PixelHeight;
        // When the mask size differs from the region, the mask is resampled and each alpha becomes
        // coverage × alpha, rounded. Coverage 0.5 with alpha 255 gives (uint)(127.5 + 0.5) = 128.
        // Color bits are kept.
        if (maskWidth != clipWidth || maskHeight != clipHeight)
        {
          BilevelAreaSampler sampler = new BilevelAreaSampler(transparencyMask, clipWidth, clipHeight);
          for (int y = 0; y < clipHeight; y++)
          {
            uint* pixel = ptr;
            for (int x = 0; x < clipWidth; x++)
            {
              uint color = *pixel;
              uint alpha = (uint)(sampler.GetCoverage(x, y) * (float)(color >> 24) + 0.5f);
              *pixel = ((color & 16777215u) | (alpha << 24));
              pixel++;
            }
            ptr += imageWidth;
          }
        }
        else
        {
          // Same size: each mask byte serves 8 consecutive pixels (byte index x >> 3), and the
          // entry of PixelOps.ikx, or ikz when LowerBitsFirst is false, for x & 7 is ANDed with
          // it. A zero result clears only the alpha byte. Mask rows advance by ScanLineLength and
          // pixel rows by the image width.
          byte* maskRow = transparencyMask.t;
          int scanLineLength = transparencyMask.ScanLineLength;
          if (transparencyMask.LowerBitsFirst)
          {
            for (int y = 0; y < clipHeight; y++)
            {
              uint* pixel = ptr;
              for (int x = 0; x < clipWidth; x++)
              {
                if ((PixelOps.ikx[x & 7] & maskRow[x >> 3]) == 0)
                {
                  *pixel &= 16777215u;
                }
                pixel++;
              }
              maskRow += scanLineLength;
              ptr += imageWidth;
            }
          }
          else
          {
            for (int y = 0; y < clipHeight; y++)
            {
              uint* pixel = ptr;
              for (int x = 0; x < clipWidth; x++)
              {
                if ((PixelOps.ikz[x & 7] & maskRow[x >> 3]) == 0)
                {
                  *pixel &= 16777215u;
                }
                pixel++;
              }
              maskRow += scanLineLength;
              ptr += imageWidth;
            }
          }
        }
      }
    }

    /// <summary>
    /// Follows the bilevel overload's flow, with a GrayscaleAreaSampler when the mask size differs
    /// from the region.
    /// </summary>
    public unsafe void ApplyTransparencyMask(GrayscaleBitmap transparencyMask, Rectangle? clipRect = null)
    {
      if (transparencyMask == null)
      {
        throw new ArgumentNullException(nameof(transparencyMask));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(null);
        isPremultiplied = false;
        isOpaque = false;
      }
      else if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int left;
      int top;
      int clipWidth;
      int clipHeight;
      int imageWidth = bitmapWidth;
      if (clipRect == null)
      {
        left = 0;
        top = 0;
        clipWidth = imageWidth;
        clipHeight = bitmapHeight;
      }
      else
      {
        Rectangle value = clipRect.Value;
        left = value.X;
        top = value.Y;
        clipWidth = value.Width;
        clipHeight = value.Height;
        if (left < 0)
        {
          clipWidth += left;
          left = 0;
        }
        if (top < 0)
        {
          clipHeight += top;
          top = 0;
        }
        if (left + clipWidth > imageWidth)
        {
          clipWidth = imageWidth - left;
        }
        if (top + clipHeight > bitmapHeight)
        {
          clipHeight = bitmapHeight - top;
        }
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        uint* ptr = pixelBuffer + (top * imageWidth + left);
        int maskWidth = transparencyMask.PixelWidth;
        int maskHeight = transparencyMask.PixelHeight;
        if (maskWidth != clipWidth || maskHeight != clipHeight)
        {
          GrayscaleAreaSampler sampler = new GrayscaleAreaSampler(transparencyMask, clipWidth, clipHeight);
          for (int y = 0; y < clipHeight; y++)
          {
            uint* pixel = ptr;
            for (int x = 0; x < clipWidth; x++)
            {
              uint color = *pixel;
              uint alpha = (uint)(sampler.SampleGray(x, y) * (float)(color >> 24) + 0.5f);
              *pixel = ((color & 16777215u) | (alpha << 24));
              pixel++;
            }
            ptr += imageWidth;
          }
        }
        else
        {
          // Same size: mask bytes are read one after another across the whole region, and each
          // alpha becomes PixelOps.iks[mask byte] × alpha, rounded.
          byte* mask = transparencyMask.fm_;
          for (int y = 0; y < clipHeight; y++)
          {
            uint* pixel = ptr;
            for (int x = 0; x < clipWidth; x++)
            {
              uint color = *pixel;
              uint alpha = (uint)(PixelOps.iks[*mask] * (float)(color >> 24) + 0.5f);
              mask++;
              *pixel = ((color & 16777215u) | (alpha << 24));
              pixel++;
            }
            ptr += imageWidth;
          }
        }
      }
    }

    /// <summary>
    /// Opaque images only get their alpha bytes set to 255. Otherwise every pixel is replaced by
    /// PixelOps.by(background, pixel) and the bitmap is marked opaque.
    /// </summary>
    public unsafe void ConvertToOpaque(Color backColor)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255();
        return;
      }
      if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      BlendOverBackground(pixelBuffer, bitmapWidth * bitmapHeight, (uint)backColor.ToArgb());
      isOpaque = true;
    }

    /// <summary>
    /// Region version: only the clamped area is combined with the background and isOpaque stays
    /// false, so the rest keeps its transparency. For opaque images only the region's alpha bytes
    /// are set.
    /// </summary>
    public unsafe void ConvertToOpaque(Color backColor, Rectangle clipRect)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        SetAlphaTo255(clipRect);
        return;
      }
      if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int left = clipRect.X;
      int top = clipRect.Y;
      int clipWidth = clipRect.Width;
      int clipHeight = clipRect.Height;
      int imageWidth = bitmapWidth;
      if (left < 0)
      {
        clipWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        clipHeight += top;
        top = 0;
      }
      if (left + clipWidth > imageWidth)
      {
        clipWidth = imageWidth - left;
      }
      if (top + clipHeight > bitmapHeight)
      {
        clipHeight = bitmapHeight - top;
      }
      if (clipWidth > 0 && clipHeight > 0)
      {
        uint background = (uint)backColor.ToArgb();
        if (clipWidth == imageWidth)
        {
          BlendOverBackground(pixelBuffer + top * clipWidth, clipHeight * clipWidth, background);
          return;
        }
        uint* ptr = pixelBuffer + top * imageWidth + left;
        for (int i = 0; i < clipHeight; i++)
        {
          BlendOverBackground(ptr, clipWidth, background);
          ptr += imageWidth;
        }
      }
    }

    /// <summary>
    /// Replaces each pixel in place with PixelOps.by(background, pixel), unrolled by 8 with a tail
    /// loop.
    /// </summary>
    private static unsafe void BlendOverBackground(uint* pixels, int count, uint background)
    {
      while (count >= 8)
      {
        *pixels = PixelOps.by(background, *pixels);
        pixels[1] = PixelOps.by(background, pixels[1]);
        pixels[2] = PixelOps.by(background, pixels[2]);
        pixels[3] = PixelOps.by(background, pixels[3]);
        pixels[4] = PixelOps.by(background, pixels[4]);
        pixels[5] = PixelOps.by(background, pixels[5]);
        pixels[6] = PixelOps.by(background, pixels[6]);
        pixels[7] = PixelOps.by(background, pixels[7]);
        pixels += 8;
        count -= 8;
      }
      while (count > 0)
      {
        *pixels = PixelOps.by(background, *pixels);
        count--;
        pixels++;
      }
    }

    /// <summary>
    /// Copies a block of srcBitmap into this bitmap with no blending. Both bitmaps must agree on
    /// Opaque, and non-opaque ones also on Premultiplied. width and height default to int.MaxValue,
    /// meaning as much as fits; the final size is cut by the clip rectangle, this bitmap's edges
    /// and the source's edges.
    /// </summary>
    public unsafe void BitBlt(GcBitmap srcBitmap, int xDst, int yDst, Rectangle? clipRect = null, int width = int.MaxValue, int height = int.MaxValue, int xSrc = 0, int ySrc = 0)
    {
      if (srcBitmap == null)
      {
        throw new ArgumentNullException(nameof(srcBitmap));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!srcBitmap.HasImage)
      {
        throw new Exception(Localization.Strings.SourceImageRequired);
      }
      bool opaque = isOpaque;
      if (srcBitmap.Opaque != opaque)
      {
        throw new Exception(Localization.Strings.DifferentOpaque);
      }
      if (!opaque && isPremultiplied != srcBitmap.Premultiplied)
      {
        throw new Exception(Localization.Strings.DifferentPremultiplied);
      }
      int clipLeft;
      int clipRight;
      int clipTop;
      int clipBottom;
      if (clipRect == null)
      {
        clipLeft = 0;
        clipRight = bitmapWidth;
        clipTop = 0;
        clipBottom = bitmapHeight;
      }
      else
      {
        // clipRight and clipBottom hold widths until the two additions below turn them into right
        // and bottom edges, after any negative X or Y has been folded into the width.
        Rectangle value = clipRect.Value;
        clipLeft = value.X;
        clipTop = value.Y;
        clipRight = value.Width;
        clipBottom = value.Height;
        if (clipLeft < 0)
        {
          clipRight += clipLeft;
          clipLeft = 0;
        }
        if (clipTop < 0)
        {
          clipBottom += clipTop;
          clipTop = 0;
        }
        clipRight += clipLeft;
        clipBottom += clipTop;
        if (clipRight > bitmapWidth)
        {
          clipRight = bitmapWidth;
        }
        if (clipBottom > bitmapHeight)
        {
          clipBottom = bitmapHeight;
        }
      }
      // A destination left of the clip edge moves right, and the source start moves by the same
      // amount. With xDst −10 and clip left 0, the shift is 10, so xDst becomes 0, xSrc becomes 10
      // and width drops by 10.
      if (xDst < clipLeft)
      {
        int shift = clipLeft - xDst;
        width -= shift;
        xSrc += shift;
        xDst = clipLeft;
      }
      if (yDst < clipTop)
      {
        int shift = clipTop - yDst;
        height -= shift;
        ySrc += shift;
        yDst = clipTop;
      }
      // A negative source start moves the destination right instead: xSrc −5 gives xDst + 5, width
      // − 5 and xSrc 0.
      if (xSrc < 0)
      {
        xDst -= xSrc;
        width += xSrc;
        xSrc = 0;
      }
      if (ySrc < 0)
      {
        yDst -= ySrc;
        height += ySrc;
        ySrc = 0;
      }
      int limit;
      // Width is capped by the room left before the clip's right edge and by what the source has
      // left. For a 100-wide target, a 50-wide source, xDst 0 and xSrc 10, the cap is min(100, 40)
      // = 40.
      limit = Math.Min(clipRight - xDst, srcBitmap.PixelWidth - xSrc);
      if (limit < width)
      {
        width = limit;
      }
      limit = Math.Min(clipBottom - yDst, srcBitmap.PixelHeight - ySrc);
      if (limit < height)
      {
        height = limit;
      }
      if (width > 0 && height > 0)
      {
        // Copying within the same bitmap goes through a temporary copy of the block, so
        // overlapping source and destination areas never read pixels that were already
        // overwritten.
        if (srcBitmap != this)
        {
          CopyRegionFrom(srcBitmap, xDst, yDst, width, height, xSrc, ySrc);
          return;
        }
        using (GcBitmap gcBitmap = new GcBitmap(width, height, false))
        {
          gcBitmap.CopyRegionFrom(srcBitmap, 0, 0, width, height, xSrc, ySrc);
          CopyRegionFrom(gcBitmap, xDst, yDst, width, height, 0, 0);
        }
      }
    }

    /// <summary>
    /// Blends srcBitmap onto this bitmap with an opacity factor through AlphaBlendRegion. Neither
    /// bitmap may be premultiplied unless it is opaque. An opacity below 0.00192, or NaN, does
    /// nothing, and values above 1 are clamped to 1. Clipping follows the same steps as BitBlt.
    /// </summary>
    public unsafe void AlphaBlend(GcBitmap srcBitmap, int xDst, int yDst, Rectangle? clipRect = null, float opacity = 1f, int width = int.MaxValue, int height = int.MaxValue, int xSrc = 0, int ySrc = 0)
    {
      if (srcBitmap == null)
      {
        throw new ArgumentNullException(nameof(srcBitmap));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!srcBitmap.HasImage)
      {
        throw new Exception(Localization.Strings.SourceImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (!srcBitmap.Opaque && srcBitmap.Premultiplied)
      {
        throw new Exception(Localization.Strings.SourcePremultiplied);
      }
      if (opacity < 0.00192f || float.IsNaN(opacity))
      {
        return;
      }
      if (opacity > 1f)
      {
        opacity = 1f;
      }
      int clipLeft;
      int clipRight;
      int clipTop;
      int clipBottom;
      int limit;
      if (clipRect == null)
      {
        clipLeft = 0;
        clipRight = bitmapWidth;
        clipTop = 0;
        clipBottom = bitmapHeight;
      }
      else
      {
        Rectangle value = clipRect.Value;
        clipLeft = value.X;
        clipTop = value.Y;
        clipRight = value.Width;
        clipBottom = value.Height;
        if (clipLeft < 0)
        {
          clipRight += clipLeft;
          clipLeft = 0;
        }
        if (clipTop < 0)
        {
          clipBottom += clipTop;
          clipTop = 0;
        }
        clipRight += clipLeft;
        clipBottom += clipTop;
        if (clipRight > bitmapWidth)
        {
          clipRight = bitmapWidth;
        }
        if (clipBottom > bitmapHeight)
        {
          clipBottom = bitmapHeight;
        }
      }
      if (xDst < clipLeft)
      {
        int shift = clipLeft - xDst;
        width -= shift;
        xSrc += shift;
        xDst = clipLeft;
      }
      if (yDst < clipTop)
      {
        int shift = clipTop - yDst;
        height -= shift;
        ySrc += shift;
        yDst = clipTop;
      }
      if (xSrc < 0)
      {
        xDst -= xSrc;
        width += xSrc;
        xSrc = 0;
      }
      if (ySrc < 0)
      {
        yDst -= ySrc;
        height += ySrc;
        ySrc = 0;
      }
      limit = Math.Min(clipRight - xDst, srcBitmap.PixelWidth - xSrc);
      if (limit < width)
      {
        width = limit;
      }
      limit = Math.Min(clipBottom - yDst, srcBitmap.PixelHeight - ySrc);
      if (limit < height)
      {
        height = limit;
      }
      if (width > 0 && height > 0)
      {
        if (srcBitmap != this)
        {
          AlphaBlendRegion(srcBitmap, xDst, yDst, opacity, width, height, xSrc, ySrc);
          return;
        }
        // Self-blend: the block is first copied into a temporary bitmap with the source's opacity
        // flag, so blending reads the original pixels.
        using (GcBitmap gcBitmap = new GcBitmap(width, height, srcBitmap.Opaque))
        {
          gcBitmap.CopyRegionFrom(srcBitmap, 0, 0, width, height, xSrc, ySrc);
          AlphaBlendRegion(gcBitmap, xDst, yDst, opacity, width, height, 0, 0);
        }
      }
    }

    /// <summary>
    /// Combines srcBitmap with this bitmap pixel by pixel through CompositeRegion, using the given
    /// composite and blend modes. Clipping and the self case follow the same steps as AlphaBlend,
    /// and premultiplied non-opaque bitmaps are rejected.
    /// </summary>
    public unsafe void CompositeAndBlend(GcBitmap srcBitmap, int xDst, int yDst, CompositeMode compositeMode, Drawing.BlendMode blendMode = Drawing.BlendMode.Normal, Rectangle? clipRect = null, int width = int.MaxValue, int height = int.MaxValue, int xSrc = 0, int ySrc = 0)
    {
      if (srcBitmap == null)
      {
        throw new ArgumentNullException(nameof(srcBitmap));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!srcBitmap.HasImage)
      {
        throw new Exception(Localization.Strings.SourceImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (!srcBitmap.Opaque && srcBitmap.Premultiplied)
      {
        throw new Exception(Localization.Strings.SourcePremultiplied);
      }
      int clipLeft;
      int clipRight;
      int clipTop;
      int clipBottom;
      if (clipRect == null)
      {
        clipLeft = 0;
        clipRight = bitmapWidth;
        clipTop = 0;
        clipBottom = bitmapHeight;
      }
      else
      {
        Rectangle value = clipRect.Value;
        clipLeft = value.X;
        clipTop = value.Y;
        clipRight = value.Width;
        clipBottom = value.Height;
        if (clipLeft < 0)
        {
          clipRight += clipLeft;
          clipLeft = 0;
        }
        if (clipTop < 0)
        {
          clipBottom += clipTop;
          clipTop = 0;
        }
        clipRight += clipLeft;
        clipBottom += clipTop;
        if (clipRight > bitmapWidth)
        {
          clipRight = bitmapWidth;
        }
        if (clipBottom > bitmapHeight)
        {
          clipBottom = bitmapHeight;
        }
      }
      if (xDst < clipLeft)
      {
        int shift = clipLeft - xDst;
        width -= shift;
        xSrc += shift;
        xDst = clipLeft;
      }
      if (yDst < clipTop)
      {
        int shift = clipTop - yDst;
        height -= shift;
        ySrc += shift;
        yDst = clipTop;
      }
      if (xSrc < 0)
      {
        xDst -= xSrc;
        width += xSrc;
        xSrc = 0;
      }
      if (ySrc < 0)
      {
        yDst -= ySrc;
        height += ySrc;
        ySrc = 0;
      }
      int limit;
      limit = Math.Min(clipRight - xDst, srcBitmap.PixelWidth - xSrc);
      if (limit < width)
      {
        width = limit;
      }
      limit = Math.Min(clipBottom - yDst, srcBitmap.PixelHeight - ySrc);
      if (limit < height)
      {
        height = limit;
      }
      if (width > 0 && height > 0)
      {
        if (srcBitmap != this)
        {
          CompositeRegion(srcBitmap, xDst, yDst, compositeMode, blendMode, width, height, xSrc, ySrc);
          return;
        }
        // Self case: the source block is copied into a temporary bitmap first, so compositing
        // reads unmodified pixels.
        using (GcBitmap gcBitmap = new GcBitmap(width, height, srcBitmap.Opaque))
        {
          gcBitmap.CopyRegionFrom(srcBitmap, 0, 0, width, height, xSrc, ySrc);
          CompositeRegion(gcBitmap, xDst, yDst, compositeMode, blendMode, width, height, 0, 0);
        }
      }
    }

    /// <summary>
    /// Builds a 256-bin histogram of the low byte of each pixel in the clamped region, which is the
    /// blue byte in this layout, and returns OtsuThresholdFromHistogram's level. An empty region
    /// returns 0. Green, red and alpha are ignored.
    /// </summary>
    public unsafe int CalculateOtsuThreshold(Rectangle? sourceRect = null)
    {
      uint* ptr = pixelBuffer;
      if (ptr == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int stride = bitmapWidth;
      int regionWidth;
      int regionHeight;
      int left;
      int top;
      if (sourceRect == null)
      {
        regionWidth = stride;
        regionHeight = bitmapHeight;
        left = 0;
        top = 0;
      }
      else
      {
        Rectangle value = sourceRect.Value;
        left = value.X;
        top = value.Y;
        regionWidth = value.Width;
        regionHeight = value.Height;
        if (left < 0)
        {
          regionWidth += left;
          left = 0;
        }
        if (top < 0)
        {
          regionHeight += top;
          top = 0;
        }
        if (left + regionWidth > stride)
        {
          regionWidth = stride - left;
        }
        if (top + regionHeight > bitmapHeight)
        {
          regionHeight = bitmapHeight - top;
        }
      }
      int result = 0;
      if (regionWidth > 0 && regionHeight > 0)
      {
        int[] histogram = new int[256];
        fixed (int* histogramPtr = histogram)
        {
          int* counts = histogramPtr;
          // ptr moves to row top. In the full-width case, height × width pixels are counted in one
          // run starting at column 0.
          ptr += top * stride;
          if (regionWidth == stride)
          {
            int remaining = regionWidth * regionHeight;
            while (remaining >= 8)
            {
              counts[*ptr & 0xFFu]++;
              counts[ptr[1] & 0xFFu]++;
              counts[ptr[2] & 0xFFu]++;
              counts[ptr[3] & 0xFFu]++;
              counts[ptr[4] & 0xFFu]++;
              counts[ptr[5] & 0xFFu]++;
              counts[ptr[6] & 0xFFu]++;
              counts[ptr[7] & 0xFFu]++;
              ptr += 8;
              remaining -= 8;
            }
            while (remaining > 0)
            {
              counts[*ptr & 0xFFu]++;
              ptr++;
              remaining--;
            }
          }
          else
          {
            // Partial width: counting starts at column left, and stride becomes the number of
            // pixels skipped after each region row, which is image width − region width.
            ptr += left;
            stride -= regionWidth;
            for (int i = 0; i < regionHeight; i++)
            {
              int remaining = regionWidth;
              while (remaining >= 8)
              {
                counts[*ptr & 0xFFu]++;
                counts[ptr[1] & 0xFFu]++;
                counts[ptr[2] & 0xFFu]++;
                counts[ptr[3] & 0xFFu]++;
                counts[ptr[4] & 0xFFu]++;
                counts[ptr[5] & 0xFFu]++;
                counts[ptr[6] & 0xFFu]++;
                counts[ptr[7] & 0xFFu]++;
                ptr += 8;
                remaining -= 8;
              }
              while (remaining > 0)
              {
                counts[*ptr & 0xFFu]++;
                ptr++;
                remaining--;
              }
              ptr += stride;
            }
          }
          result = OtsuThresholdFromHistogram(counts, regionWidth * regionHeight);
        }
      }
      return result;
    }

    /// <summary>
    /// The first pass sums level × count over all 256 bins in 64 bits. The second pass moves a
    /// split point up from level 0, keeping background count and sum as it goes, and scores each
    /// split as (mean difference)² × background count × foreground count; the best split's level +
    /// 1 is returned. With half the pixels at 0 and half at 255, the maximum is at level 0 and
    /// later levels only tie, so the result is 1.
    /// </summary>
    internal static unsafe int OtsuThresholdFromHistogram(int* histogram, int totalCount)
    {
      long weightedSum = 0L;
      int* ptr = histogram;
      for (int i = 0; i < 256; i += 8)
      {
        weightedSum += (long)i * *ptr + (long)(i + 1) * ptr[1] + (long)(i + 2) * ptr[2] + (long)(i + 3) * ptr[3];
        weightedSum += (long)(i + 4) * ptr[4] + (long)(i + 5) * ptr[5] + (long)(i + 6) * ptr[6] + (long)(i + 7) * ptr[7];
        ptr += 8;
      }
      long backgroundSum = 0L;
      double maxVariance = 0.0;
      int threshold = 0;
      int backgroundCount = 0;
      for (int level = 0; level < 255; level++)
      {
        backgroundCount += *histogram;
        // Splits with an empty background are skipped, and the scan stops once the foreground is
        // empty, because no later split can separate anything.
        if (backgroundCount != 0)
        {
          int foregroundCount = totalCount - backgroundCount;
          if (foregroundCount == 0)
          {
            break;
          }
          backgroundSum += (long)level * *histogram;
          double meanDifference = (double)backgroundSum / (double)backgroundCount - (double)(weightedSum - backgroundSum) / (double)foregroundCount;
          double variance = meanDifference * meanDifference * backgroundCount * foregroundCount;
          if (maxVariance < variance)
          {
            maxVariance = variance;
            threshold = level + 1;
          }
        }
        histogram++;
      }
      return threshold;
    }

    /// <summary>
    /// True when every pixel is exactly opaque black or opaque white. For opaque images the mask
    /// drops alpha, so only the color bits are compared. A pixel's lowest bit selects which of the
    /// two it must equal, and XOR with that value is zero only on a match.
    /// </summary>
    public unsafe bool IsBlackAndWhite()
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int count = bitmapWidth * bitmapHeight;
      uint mask = (uint)(isOpaque ? 16777215 : (-1));
      uint* ptr = pixelBuffer;
      uint* expected = stackalloc uint[2];
      *expected = 4278190080u;
      expected[1] = uint.MaxValue;
      // Quick rejection: the first pixel, three fixed indices and 32 indices from PixelOps.gy
      // (seed 1), each taken modulo the pixel count, are tested before the full scan.
      uint pixel = *ptr;
      uint difference = expected[pixel & 1] ^ pixel;
      pixel = ptr[2976221 % count];
      difference |= expected[pixel & 1] ^ pixel;
      pixel = ptr[25964951 % count];
      difference |= expected[pixel & 1] ^ pixel;
      pixel = ptr[43112609 % count];
      difference |= expected[pixel & 1] ^ pixel;
      if ((difference & mask) != 0)
      {
        return false;
      }
      long seed = 1L;
      for (int i = 0; i < 32; i++)
      {
        pixel = ptr[PixelOps.gy(ref seed) % count];
        difference |= expected[pixel & 1] ^ pixel;
      }
      if ((difference & mask) != 0)
      {
        return false;
      }
      // The full scan starts at index 1 because index 0 was already tested. difference restarts
      // with each block of 8 and is checked after each block; the tail carries the last value,
      // which is zero if the code gets there.
      ptr++;
      count--;
      while (count >= 8)
      {
        pixel = *ptr;
        difference = expected[pixel & 1] ^ pixel;
        pixel = ptr[1];
        difference |= expected[pixel & 1] ^ pixel;
        pixel = ptr[2];
        difference |= expected[pixel & 1] ^ pixel;
        pixel = ptr[3];
        difference |= expected[pixel & 1] ^ pixel;
        pixel = ptr[4];
        difference |= expected[pixel & 1] ^ pixel;
        pixel = ptr[5];
        difference |= expected[pixel & 1] ^ pixel;
        pixel = ptr[6];
        difference |= expected[pixel & 1] ^ pixel;
        pixel = ptr[7];
        difference |= expected[pixel & 1] ^ pixel;
        if ((difference & mask) != 0)
        {
          return false;
        }
        ptr += 8;
        count -= 8;
      }
      while (count != 0)
      {
        pixel = *ptr;
        difference |= expected[pixel & 1] ^ pixel;
        ptr++;
        count--;
      }
      return (difference & mask) == 0;
    }

    /// <summary>
    /// Uses the same sampling and scan as IsBlackAndWhite, but a pixel passes when it equals the
    /// PixelOps.ikw entry selected by its low byte, within the mask. For opaque images alpha is not
    /// compared.
    /// </summary>
    public unsafe bool IsGrayscale()
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      int count = bitmapWidth * bitmapHeight;
      uint mask = (uint)(isOpaque ? 16777215 : (-1));
      fixed (uint* grayTable = PixelOps.ikw)
      {
        uint* table = grayTable;
        uint* ptr = pixelBuffer;
        uint pixel = *ptr;
        uint difference = table[pixel & byte.MaxValue] ^ pixel;
        pixel = ptr[2976221 % count];
        difference |= table[pixel & byte.MaxValue] ^ pixel;
        pixel = ptr[25964951 % count];
        difference |= table[pixel & byte.MaxValue] ^ pixel;
        pixel = ptr[43112609 % count];
        difference |= table[pixel & byte.MaxValue] ^ pixel;
        if ((difference & mask) != 0)
        {
          return false;
        }
        long seed = 1L;
        for (int i = 0; i < 32; i++)
        {
          pixel = ptr[PixelOps.gy(ref seed) % count];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
        }
        if ((difference & mask) != 0)
        {
          return false;
        }
        ptr++;
        count--;
        while (count >= 8)
        {
          pixel = *ptr;
          difference = table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[1];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[2];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[3];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[4];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[5];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[6];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          pixel = ptr[7];
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          if ((difference & mask) != 0)
          {
            return false;
          }
          ptr += 8;
          count -= 8;
        }
        while (count != 0)
        {
          pixel = *ptr;
          difference |= table[pixel & byte.MaxValue] ^ pixel;
          ptr++;
          count--;
        }
        return (difference & mask) == 0;
      }
    }

    /// <summary>
    /// Rejects premultiplied non-opaque images. The result comes from BilevelBitmap.s, given this
    /// bitmap, the channel and both flags.
    /// </summary>
    public unsafe BilevelBitmap ToBilevelBitmap(ColorChannel colorChannel = ColorChannel.Blue, bool lowerBitsFirst = false, bool whiteIsZero = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      return BilevelBitmap.s(this, colorChannel, lowerBitsFirst, whiteIsZero);
    }

    /// <summary>
    /// Rejects premultiplied non-opaque images and builds the result from one channel through
    /// GrayscaleBitmap.FromChannel.
    /// </summary>
    public unsafe GrayscaleBitmap ToGrayscaleBitmap(ColorChannel colorChannel = ColorChannel.Blue, bool whiteIsZero = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      return GrayscaleBitmap.FromChannel(this, colorChannel, whiteIsZero);
    }

    /// <summary>
    /// maxColors is clamped to 8..16. A transparent palette entry is added only for non-opaque
    /// images with fewer than 16 colors; it goes at index palette.Length with value 16777215, which
    /// has zero alpha. The license carries over to the result.
    /// </summary>
    public unsafe Indexed4bppBitmap ToIndexed4bppBitmap(int maxColors, bool appendTransparentColor = false, bool lowerBitsFirst = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (maxColors < 8)
      {
        maxColors = 8;
      }
      else if (maxColors > 16)
      {
        maxColors = 16;
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      if (isOpaque || maxColors == 16)
      {
        appendTransparentColor = false;
      }
      OctreeNode octree;
      // The octree filled by OctreeQuantizer.Quantize is passed, with the transparent index (−1
      // when there is none), to PixelOps.dj to produce the pixel data.
      uint[] palette = OctreeQuantizer.Quantize(pixelBuffer, out octree, width * height, maxColors, appendTransparentColor);
      Indexed4bppBitmap indexed4bppBitmap = new Indexed4bppBitmap(width, height, !appendTransparentColor, false, lowerBitsFirst, resolutionX, resolutionY)
      {
        License = license
      };
      PaletteEntry[] colorMap = indexed4bppBitmap.ColorMap;
      for (int i = 0; i < palette.Length; i++)
      {
        colorMap[i] = PixelOps.cu(palette[i]);
      }
      if (!appendTransparentColor)
      {
        PixelOps.dj(pixelBuffer, indexed4bppBitmap.PixelDataPointer, octree, width, height, lowerBitsFirst, -1);
      }
      else
      {
        int transparentIndex = palette.Length;
        colorMap[transparentIndex] = PixelOps.ct(16777215u);
        PixelOps.dj(pixelBuffer, indexed4bppBitmap.PixelDataPointer, octree, width, height, lowerBitsFirst, transparentIndex);
      }
      return indexed4bppBitmap;
    }

    /// <summary>
    /// A null palette, or one with fewer than 2 entries, becomes opaque black and opaque white.
    /// Only the first 16 entries enter the color map, but the whole array and colorCount go to
    /// PixelOps.dl. When allowed, the transparent entry follows at index colorCount.
    /// </summary>
    public unsafe Indexed4bppBitmap ToIndexed4bppBitmap(uint[] palette, DitheringMethod ditheringMethod, bool appendTransparentColor = false, bool lowerBitsFirst = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (palette == null || palette.Length < 2)
      {
        palette = new uint[2]
        {
          4278190080u,
          uint.MaxValue
        };
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      Indexed4bppBitmap indexed4bppBitmap = new Indexed4bppBitmap(width, height, true, false, lowerBitsFirst, resolutionX, resolutionY)
      {
        License = license
      };
      PaletteEntry[] colorMap = indexed4bppBitmap.ColorMap;
      int colorCount = Math.Min(palette.Length, 16);
      if (isOpaque || colorCount == 16)
      {
        appendTransparentColor = false;
      }
      for (int i = 0; i < colorCount; i++)
      {
        colorMap[i] = PixelOps.cu(palette[i]);
      }
      if (!appendTransparentColor)
      {
        PixelOps.dl(pixelBuffer, indexed4bppBitmap.PixelDataPointer, palette, colorCount, width, height, true, lowerBitsFirst, ditheringMethod, -1);
      }
      else
      {
        colorMap[colorCount] = PixelOps.ct(16777215u);
        PixelOps.dl(pixelBuffer, indexed4bppBitmap.PixelDataPointer, palette, colorCount, width, height, true, lowerBitsFirst, ditheringMethod, colorCount);
      }
      return indexed4bppBitmap;
    }

    /// <summary>
    /// With no palette given: if the image has at most 16 distinct colors, they form an exact
    /// palette. Otherwise a palette of spread-out levels per channel is built from each channel's
    /// range, and the pixels go to PixelOps.dz with it. For opaque images the scan writes alpha 255
    /// into every pixel of this bitmap.
    /// </summary>
    public unsafe Indexed4bppBitmap ToIndexed4bppBitmap(DitheringMethod ditheringMethod, bool lowerBitsFirst = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      bool opaque = isOpaque;
      if (!opaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      uint[] colors = new uint[16];
      uint* ptr = pixelBuffer;
      uint* end = ptr + width * height;
      // The first pixel seeds the sorted color list and the minimum and maximum of every channel.
      uint pixel = *ptr;
      if (opaque)
      {
        pixel = (*ptr = (pixel | 4278190080u));
      }
      colors[0] = pixel;
      int lastColorIndex = 0;
      uint maxAlpha;
      uint minAlpha = maxAlpha = pixel >> 24;
      uint maxRed;
      uint minRed = maxRed = (pixel >> 16) & 0xFFu;
      uint maxGreen;
      uint minGreen = maxGreen = (pixel >> 8) & 0xFFu;
      uint maxBlue;
      uint minBlue = maxBlue = pixel & 0xFFu;
      ptr++;
      while (ptr < end)
      {
        pixel = *ptr;
        uint component = pixel & 0xFFu;
        if (component < minBlue)
        {
          minBlue = component;
        }
        else if (component > maxBlue)
        {
          maxBlue = component;
        }
        component = (pixel >> 8) & 0xFFu;
        if (component < minGreen)
        {
          minGreen = component;
        }
        else if (component > maxGreen)
        {
          maxGreen = component;
        }
        component = (pixel >> 16) & 0xFFu;
        if (component < minRed)
        {
          minRed = component;
        }
        else if (component > maxRed)
        {
          maxRed = component;
        }
        if (opaque)
        {
          pixel = (*ptr = (pixel | 4278190080u));
        }
        else
        {
          component = pixel >> 24;
          if (component < minAlpha)
          {
            minAlpha = component;
          }
          else if (component > maxAlpha)
          {
            maxAlpha = component;
          }
        }
        // The list is kept sorted: the index returned by PixelOps.co is the insertion point, and a
        // new color shifts entries from there up by one. A 17th distinct color sets lastColorIndex
        // to −1, which stops collecting and selects the level palette below.
        if (lastColorIndex >= 0)
        {
          int position = PixelOps.co(pixel, colors, lastColorIndex);
          if (position > lastColorIndex || colors[position] != pixel)
          {
            if (lastColorIndex == 15)
            {
              lastColorIndex = -1;
            }
            else
            {
              for (int i = lastColorIndex; i >= position; i--)
              {
                colors[i + 1] = colors[i];
              }
              colors[position] = pixel;
              lastColorIndex++;
            }
          }
        }
        ptr++;
      }
      // A non-opaque image whose pixels all have alpha 255 is treated as opaque for the output.
      if (minAlpha == 255)
      {
        opaque = true;
      }
      Indexed4bppBitmap indexed4bppBitmap = new Indexed4bppBitmap(width, height, opaque, false, lowerBitsFirst, resolutionX, resolutionY)
      {
        License = license
      };
      PaletteEntry[] colorMap = indexed4bppBitmap.ColorMap;
      if (lastColorIndex >= 0)
      {
        if (opaque)
        {
          for (int i = 0; i <= lastColorIndex; i++)
          {
            colorMap[i] = PixelOps.cu(colors[i]);
          }
        }
        else
        {
          for (int i = 0; i <= lastColorIndex; i++)
          {
            colorMap[i] = PixelOps.ct(colors[i]);
          }
        }
        uint* source = pixelBuffer;
        byte* destination = indexed4bppBitmap.PixelDataPointer;
        // Two pixels per byte: the first pixel goes in the high nibble unless lowerBitsFirst is
        // set. An odd last pixel in a row gets a byte of its own. Each index comes from
        // PixelOps.co over the sorted list.
        if (!lowerBitsFirst)
        {
          for (int row = 0; row < height; row++)
          {
            int remaining = width;
            while (remaining > 1)
            {
              int packed = PixelOps.co(*source, colors, lastColorIndex) << 4;
              packed |= PixelOps.co(source[1], colors, lastColorIndex);
              *destination = (byte)packed;
              source += 2;
              destination++;
              remaining -= 2;
            }
            if (remaining > 0)
            {
              *destination = (byte)(PixelOps.co(*source, colors, lastColorIndex) << 4);
              source++;
              destination++;
            }
          }
        }
        else
        {
          for (int row = 0; row < height; row++)
          {
            int remaining = width;
            while (remaining > 1)
            {
              int packed = PixelOps.co(*source, colors, lastColorIndex);
              packed |= PixelOps.co(source[1], colors, lastColorIndex) << 4;
              *destination = (byte)packed;
              source += 2;
              destination++;
              remaining -= 2;
            }
            if (remaining > 0)
            {
              *destination = (byte)PixelOps.co(*source, colors, lastColorIndex);
              source++;
              destination++;
            }
          }
        }
      }
      else
      {
        // Level palette: a channel whose range is under 4 gets one level at its midpoint, (min +
        // max) / 510 on a 0..1 scale. Each wider channel starts with 2 steps and halves
        // remainingFactor, which begins at 8.
        List<float> alphaLevels = new List<float>();
        List<float> redLevels = new List<float>();
        List<float> greenLevels = new List<float>();
        List<float> blueLevels = new List<float>();
        int remainingFactor = 8;
        int alphaSteps = 0;
        int redSteps = 0;
        int greenSteps = 0;
        int blueSteps = 0;
        if (maxAlpha - minAlpha < 4)
        {
          alphaLevels.Add((float)(minAlpha + maxAlpha) / 510f);
        }
        else
        {
          alphaSteps = 2;
          remainingFactor >>= 1;
        }
        if (maxRed - minRed < 4)
        {
          redLevels.Add((float)(minRed + maxRed) / 510f);
        }
        else
        {
          redSteps = 2;
          remainingFactor >>= 1;
        }
        if (maxGreen - minGreen < 4)
        {
          greenLevels.Add((float)(minGreen + maxGreen) / 510f);
        }
        else
        {
          greenSteps = 2;
          remainingFactor >>= 1;
        }
        if (maxBlue - minBlue < 4)
        {
          blueLevels.Add((float)(minBlue + maxBlue) / 510f);
        }
        else
        {
          blueSteps = 2;
          remainingFactor >>= 1;
        }
        // With one varying channel (factor 4), that channel gets 16 steps. With two (factor 2),
        // each gets 4, giving 16 combinations. With three or four varying channels, each keeps 2
        // steps, giving 8 or 16 combinations.
        if (remainingFactor == 4)
        {
          if (alphaSteps != 0)
          {
            alphaSteps = 16;
          }
          else if (greenSteps != 0)
          {
            greenSteps = 16;
          }
          else if (redSteps != 0)
          {
            redSteps = 16;
          }
          else
          {
            blueSteps = 16;
          }
        }
        else if (remainingFactor == 2)
        {
          if (alphaSteps != 0)
          {
            alphaSteps = 4;
          }
          if (greenSteps != 0)
          {
            greenSteps = 4;
          }
          if (redSteps != 0)
          {
            redSteps = 4;
          }
          if (blueSteps != 0)
          {
            blueSteps = 4;
          }
        }
        // Each level list is passed to PixelOps.en with its step count and the channel's range.
        PixelOps.en(alphaLevels, alphaSteps, minAlpha, maxAlpha);
        PixelOps.en(redLevels, redSteps, minRed, maxRed);
        PixelOps.en(greenLevels, greenSteps, minGreen, maxGreen);
        PixelOps.en(blueLevels, blueSteps, minBlue, maxBlue);
        int entryIndex = 0;
        // Palette entries are every combination of the level lists, with alpha outermost and blue
        // innermost, scaled to 16-bit values: a level of 0.5 gives (int)(32767.5 + 0.5) = 32768.
        // Opaque output leaves alpha out.
        if (opaque)
        {
          for (int redIndex = 0; redIndex < redLevels.Count; redIndex++)
          {
            float red = redLevels[redIndex];
            for (int greenIndex = 0; greenIndex < greenLevels.Count; greenIndex++)
            {
              float green = greenLevels[greenIndex];
              for (int blueIndex = 0; blueIndex < blueLevels.Count; blueIndex++)
              {
                float blue = blueLevels[blueIndex];
                colorMap[entryIndex] = new PaletteEntry((int)((red * 65535f) + 0.5f), (int)((green * 65535f) + 0.5f), (int)((blue * 65535f) + 0.5f));
                entryIndex++;
              }
            }
          }
        }
        else
        {
          for (int alphaIndex = 0; alphaIndex < alphaLevels.Count; alphaIndex++)
          {
            float alpha = alphaLevels[alphaIndex];
            for (int redIndex = 0; redIndex < redLevels.Count; redIndex++)
            {
              float red = redLevels[redIndex];
              for (int greenIndex = 0; greenIndex < greenLevels.Count; greenIndex++)
              {
                float green = greenLevels[greenIndex];
                for (int blueIndex = 0; blueIndex < blueLevels.Count; blueIndex++)
                {
                  float blue = blueLevels[blueIndex];
                  colorMap[entryIndex] = new PaletteEntry((int)((red * 65535f) + 0.5f), (int)((green * 65535f) + 0.5f), (int)((blue * 65535f) + 0.5f), (int)((alpha * 65535f) + 0.5f));
                  entryIndex++;
                }
              }
            }
          }
        }
        // With no varying channel there is only one palette entry, so the pixel data goes to
        // PixelOps.fp. Otherwise PixelOps.dz receives only the level lists that have more than one
        // entry.
        if (remainingFactor == 8)
        {
          PixelOps.fp(indexed4bppBitmap.PixelDataPointer, indexed4bppBitmap.ScanLineLength * height, false);
        }
        else
        {
          PixelOps.dz(pixelBuffer, indexed4bppBitmap.PixelDataPointer, width, height, true, lowerBitsFirst, ditheringMethod, (alphaLevels.Count > 1) ? alphaLevels.ToArray() : null, (redLevels.Count > 1) ? redLevels.ToArray() : null, (greenLevels.Count > 1) ? greenLevels.ToArray() : null, (blueLevels.Count > 1) ? blueLevels.ToArray() : null);
        }
      }
      return indexed4bppBitmap;
    }

    /// <summary>
    /// maxColors is clamped to 8..256. A transparent entry is added only for non-opaque images with
    /// fewer than 256 colors, at index palette.Length. The octree from the quantizer then goes to
    /// PixelOps.dk with that index, or −1 when there is none.
    /// </summary>
    public unsafe Indexed8bppBitmap ToIndexed8bppBitmap(int maxColors, bool appendTransparentColor = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (maxColors < 8)
      {
        maxColors = 8;
      }
      else if (maxColors > 256)
      {
        maxColors = 256;
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      if (isOpaque || maxColors == 256)
      {
        appendTransparentColor = false;
      }
      OctreeNode octree;
      uint[] palette = OctreeQuantizer.Quantize(pixelBuffer, out octree, width * height, maxColors, appendTransparentColor);
      Indexed8bppBitmap indexed8bppBitmap = new Indexed8bppBitmap(width, height, !appendTransparentColor, false, resolutionX, resolutionY)
      {
        License = license
      };
      PaletteEntry[] colorMap = indexed8bppBitmap.ColorMap;
      for (int i = 0; i < palette.Length; i++)
      {
        colorMap[i] = PixelOps.cu(palette[i]);
      }
      if (!appendTransparentColor)
      {
        PixelOps.dk(pixelBuffer, indexed8bppBitmap.PixelData, octree, width * height, -1);
      }
      else
      {
        int transparentIndex = palette.Length;
        colorMap[transparentIndex] = PixelOps.ct(16777215u);
        PixelOps.dk(pixelBuffer, indexed8bppBitmap.PixelData, octree, width * height, transparentIndex);
      }
      return indexed8bppBitmap;
    }

    /// <summary>
    /// A null palette or one with fewer than 2 entries becomes black and white. Up to 256 entries
    /// enter the color map, the full array goes to PixelOps.dl, and any transparent entry follows
    /// at index colorCount.
    /// </summary>
    public unsafe Indexed8bppBitmap ToIndexed8bppBitmap(uint[] palette, DitheringMethod ditheringMethod, bool appendTransparentColor = false)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (palette == null || palette.Length < 2)
      {
        palette = new uint[2]
        {
          4278190080u,
          uint.MaxValue
        };
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      Indexed8bppBitmap indexed8bppBitmap = new Indexed8bppBitmap(width, height, true, false, resolutionX, resolutionY)
      {
        License = license
      };
      PaletteEntry[] colorMap = indexed8bppBitmap.ColorMap;
      int colorCount = Math.Min(palette.Length, 256);
      if (isOpaque || colorCount == 256)
      {
        appendTransparentColor = false;
      }
      for (int i = 0; i < colorCount; i++)
      {
        colorMap[i] = PixelOps.cu(palette[i]);
      }
      if (!appendTransparentColor)
      {
        PixelOps.dl(pixelBuffer, indexed8bppBitmap.PixelData, palette, colorCount, width, height, false, false, ditheringMethod, -1);
      }
      else
      {
        colorMap[colorCount] = PixelOps.ct(16777215u);
        PixelOps.dl(pixelBuffer, indexed8bppBitmap.PixelData, palette, colorCount, width, height, false, false, ditheringMethod, colorCount);
      }
      return indexed8bppBitmap;
    }

    /// <summary>
    /// Follows the same plan as the 4-bit version with 256 slots: an exact palette for up to 256
    /// distinct colors, one byte per pixel, and otherwise a level palette of up to 256
    /// combinations. Opaque images get alpha 255 written into every pixel during the scan.
    /// </summary>
    public unsafe Indexed8bppBitmap ToIndexed8bppBitmap(DitheringMethod ditheringMethod)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      bool opaque = isOpaque;
      if (!opaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      uint[] colors = new uint[256];
      uint* ptr = pixelBuffer;
      uint* end = ptr + width * height;
      uint pixel = *ptr;
      if (opaque)
      {
        pixel = (*ptr = (pixel | 4278190080u));
      }
      colors[0] = pixel;
      int lastColorIndex = 0;
      uint maxAlpha;
      uint minAlpha = maxAlpha = pixel >> 24;
      uint maxRed;
      uint minRed = maxRed = (pixel >> 16) & 0xFFu;
      uint maxGreen;
      uint minGreen = maxGreen = (pixel >> 8) & 0xFFu;
      uint maxBlue;
      uint minBlue = maxBlue = pixel & 0xFFu;
      ptr++;
      while (ptr < end)
      {
        pixel = *ptr;
        uint component = pixel & 0xFFu;
        if (component < minBlue)
        {
          minBlue = component;
        }
        else if (component > maxBlue)
        {
          maxBlue = component;
        }
        component = (pixel >> 8) & 0xFFu;
        if (component < minGreen)
        {
          minGreen = component;
        }
        else if (component > maxGreen)
        {
          maxGreen = component;
        }
        component = (pixel >> 16) & 0xFFu;
        if (component < minRed)
        {
          minRed = component;
        }
        else if (component > maxRed)
        {
          maxRed = component;
        }
        if (opaque)
        {
          pixel = (*ptr = (pixel | 4278190080u));
        }
        else
        {
          component = pixel >> 24;
          if (component < minAlpha)
          {
            minAlpha = component;
          }
          else if (component > maxAlpha)
          {
            maxAlpha = component;
          }
        }
        // Sorted insertion as in the 4-bit version. A 257th distinct color sets lastColorIndex to
        // −1 and switches to the level palette.
        if (lastColorIndex >= 0)
        {
          int position = PixelOps.co(pixel, colors, lastColorIndex);
          if (position > lastColorIndex || colors[position] != pixel)
          {
            if (lastColorIndex == 255)
            {
              lastColorIndex = -1;
            }
            else
            {
              for (int i = lastColorIndex; i >= position; i--)
              {
                colors[i + 1] = colors[i];
              }
              colors[position] = pixel;
              lastColorIndex++;
            }
          }
        }
        ptr++;
      }
      if (minAlpha == 255)
      {
        opaque = true;
      }
      Indexed8bppBitmap indexed8bppBitmap = new Indexed8bppBitmap(width, height, opaque, false, resolutionX, resolutionY)
      {
        License = license
      };
      PaletteEntry[] colorMap = indexed8bppBitmap.ColorMap;
      if (lastColorIndex >= 0)
      {
        if (opaque)
        {
          for (int i = 0; i <= lastColorIndex; i++)
          {
            colorMap[i] = PixelOps.cu(colors[i]);
          }
        }
        else
        {
          for (int i = 0; i <= lastColorIndex; i++)
          {
            colorMap[i] = PixelOps.ct(colors[i]);
          }
        }
        uint* source = pixelBuffer;
        byte* destination = indexed8bppBitmap.PixelData;
        // Indices are written one byte per pixel, two per iteration, with a final single pixel
        // when the count is odd.
        int remaining = width * height;
        for (; remaining > 1; remaining -= 2)
        {
          *destination = (byte)PixelOps.co(*source, colors, lastColorIndex);
          destination[1] = (byte)PixelOps.co(source[1], colors, lastColorIndex);
          source += 2;
          destination += 2;
        }
        if (remaining > 0)
        {
          *destination = (byte)PixelOps.co(*source, colors, lastColorIndex);
        }
      }
      else
      {
        List<float> alphaLevels = new List<float>();
        List<float> redLevels = new List<float>();
        List<float> greenLevels = new List<float>();
        List<float> blueLevels = new List<float>();
        // Each varying channel starts at 4 steps and divides remainingFactor (128) by 4. A factor
        // of 0 means all four channels vary (4⁴ = 256 combinations), and 128 means none does.
        int remainingFactor = 128;
        int alphaSteps = 0;
        int redSteps = 0;
        int greenSteps = 0;
        int blueSteps = 0;
        if (maxAlpha - minAlpha < 4)
        {
          alphaLevels.Add((float)(minAlpha + maxAlpha) / 510f);
        }
        else
        {
          alphaSteps = 4;
          remainingFactor >>= 2;
        }
        if (maxRed - minRed < 4)
        {
          redLevels.Add((float)(minRed + maxRed) / 510f);
        }
        else
        {
          redSteps = 4;
          remainingFactor >>= 2;
        }
        if (maxGreen - minGreen < 4)
        {
          greenLevels.Add((float)(minGreen + maxGreen) / 510f);
        }
        else
        {
          greenSteps = 4;
          remainingFactor >>= 2;
        }
        if (maxBlue - minBlue < 4)
        {
          blueLevels.Add((float)(minBlue + maxBlue) / 510f);
        }
        else
        {
          blueSteps = 4;
          remainingFactor >>= 2;
        }
        switch (remainingFactor)
        {
          case 128:
            break;
          case 0:
            break;
          // Each remaining doubling goes to the channel with the largest spacing, where the alpha
          // and red ranges count double, green counts four times and blue once. After doubling,
          // that spacing is rescaled by (old steps − 1) / (new steps − 1). Green wins only when
          // strictly largest, alpha when larger than red and blue, red when larger than blue, and
          // blue otherwise.
          default:
            {
              float alphaSpacing = ((alphaSteps != 0) ? ((maxAlpha - minAlpha) << 1) : 0);
              float redSpacing = ((redSteps != 0) ? ((maxRed - minRed) << 1) : 0);
              float greenSpacing = ((greenSteps != 0) ? ((maxGreen - minGreen) << 2) : 0);
              float blueSpacing = ((blueSteps != 0) ? (maxBlue - minBlue) : 0);
              // Example with only red (range 200) and green (range 100) varying: the factor is 8,
              // so there are four doublings. Red (400 vs 400) goes to 8 steps and spacing 171.4,
              // then green goes to 8 steps, then red to 16 steps (spacing 80), then green to 16
              // steps: 16 × 16 = 256 entries.
              while (remainingFactor != 0)
              {
                if (greenSpacing > alphaSpacing && greenSpacing > redSpacing && greenSpacing > blueSpacing)
                {
                  greenSpacing *= greenSteps - 1;
                  greenSteps <<= 1;
                  greenSpacing /= greenSteps - 1;
                }
                else if (alphaSpacing > redSpacing && alphaSpacing > blueSpacing)
                {
                  alphaSpacing *= alphaSteps - 1;
                  alphaSteps <<= 1;
                  alphaSpacing /= alphaSteps - 1;
                }
                else if (redSpacing > blueSpacing)
                {
                  redSpacing *= redSteps - 1;
                  redSteps <<= 1;
                  redSpacing /= redSteps - 1;
                }
                else
                {
                  blueSpacing *= blueSteps - 1;
                  blueSteps <<= 1;
                  blueSpacing /= blueSteps - 1;
                }
                remainingFactor >>= 1;
              }
              break;
            }
        }
        PixelOps.en(alphaLevels, alphaSteps, minAlpha, maxAlpha);
        PixelOps.en(redLevels, redSteps, minRed, maxRed);
        PixelOps.en(greenLevels, greenSteps, minGreen, maxGreen);
        PixelOps.en(blueLevels, blueSteps, minBlue, maxBlue);
        int entryIndex = 0;
        if (opaque)
        {
          for (int redIndex = 0; redIndex < redLevels.Count; redIndex++)
          {
            float red = redLevels[redIndex];
            for (int greenIndex = 0; greenIndex < greenLevels.Count; greenIndex++)
            {
              float green = greenLevels[greenIndex];
              for (int blueIndex = 0; blueIndex < blueLevels.Count; blueIndex++)
              {
                float blue = blueLevels[blueIndex];
                colorMap[entryIndex] = new PaletteEntry((int)((red * 65535f) + 0.5f), (int)((green * 65535f) + 0.5f), (int)((blue * 65535f) + 0.5f));
                entryIndex++;
              }
            }
          }
        }
        else
        {
          for (int alphaIndex = 0; alphaIndex < alphaLevels.Count; alphaIndex++)
          {
            float alpha = alphaLevels[alphaIndex];
            for (int redIndex = 0; redIndex < redLevels.Count; redIndex++)
            {
              float red = redLevels[redIndex];
              for (int greenIndex = 0; greenIndex < greenLevels.Count; greenIndex++)
              {
                float green = greenLevels[greenIndex];
                for (int blueIndex = 0; blueIndex < blueLevels.Count; blueIndex++)
                {
                  float blue = blueLevels[blueIndex];
                  colorMap[entryIndex] = new PaletteEntry((int)((red * 65535f) + 0.5f), (int)((green * 65535f) + 0.5f), (int)((blue * 65535f) + 0.5f), (int)((alpha * 65535f) + 0.5f));
                  entryIndex++;
                }
              }
            }
          }
        }
        // With no varying channel the single entry covers every pixel, so the pixel data goes to
        // PixelOps.fp. Otherwise PixelOps.dz receives the level lists that have more than one
        // entry.
        if (remainingFactor == 128)
        {
          PixelOps.fp(indexed8bppBitmap.PixelData, width * height, false);
        }
        else
        {
          PixelOps.dz(pixelBuffer, indexed8bppBitmap.PixelData, width, height, false, false, ditheringMethod, (alphaLevels.Count > 1) ? alphaLevels.ToArray() : null, (redLevels.Count > 1) ? redLevels.ToArray() : null, (greenLevels.Count > 1) ? greenLevels.ToArray() : null, (blueLevels.Count > 1) ? blueLevels.ToArray() : null);
        }
      }
      return indexed8bppBitmap;
    }

    /// <summary>
    /// maxColors is clamped to 8..16777215 before the image check. Skipping transparent pixels is
    /// turned off for opaque images.
    /// </summary>
    public unsafe uint[] GenerateOctreePalette(int maxColors, bool skipTransparentPixels = false)
    {
      if (maxColors < 8)
      {
        maxColors = 8;
      }
      else if (maxColors > 16777215)
      {
        maxColors = 16777215;
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      if (isOpaque)
      {
        skipTransparentPixels = false;
      }
      OctreeNode octree;
      return OctreeQuantizer.Quantize(pixelBuffer, out octree, bitmapWidth * bitmapHeight, maxColors, skipTransparentPixels);
    }

    /// <summary>
    /// The sizes must match exactly. The alpha of an opaque image is written as a constant 255
    /// instead of reading the stored alpha bytes, which may hold other values.
    /// </summary>
    public unsafe void ExportColorChannel(GrayscaleBitmap destinationImage, ColorChannel colorChannel)
    {
      if (destinationImage == null)
      {
        throw new ArgumentNullException(nameof(destinationImage));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      if (width != destinationImage.PixelWidth || height != destinationImage.PixelHeight)
      {
        throw new Exception(Localization.Strings.ImageSizeMismatch);
      }
      int pixelCount = width * height;
      if (pixelCount > 0)
      {
        if (colorChannel != ColorChannel.Alpha || !isOpaque)
        {
          destinationImage.ReadChannel(pixelBuffer, pixelCount, colorChannel);
        }
        else
        {
          destinationImage.Clear(255);
        }
      }
    }

    /// <summary>
    /// Writes the grayscale bytes into the chosen channel of every pixel. The isOpaque and
    /// isPremultiplied flags are not changed.
    /// </summary>
    public unsafe void ImportColorChannel(GrayscaleBitmap sourceImage, ColorChannel colorChannel)
    {
      if (sourceImage == null)
      {
        throw new ArgumentNullException(nameof(sourceImage));
      }
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      if (width != sourceImage.PixelWidth || height != sourceImage.PixelHeight)
      {
        throw new Exception(Localization.Strings.ImageSizeMismatch);
      }
      int pixelCount = width * height;
      if (pixelCount > 0)
      {
        sourceImage.WriteChannel(pixelBuffer, pixelCount, colorChannel);
      }
    }

    /// <summary>
    /// Adjusts the blue, green and red channels through PixelOps helpers; alpha is never touched.
    /// The clip percentages are clamped to 0..10 and turned into rounded pixel counts, so 0.2% of
    /// 1,000,000 pixels is 2000.
    /// </summary>
    public unsafe void AutoLevel(bool keepRelativeIntensities = true, float lowClipPercent = 0.2f, float highClipPercent = 0.2f)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int pixelCount = bitmapWidth * bitmapHeight;
      if (pixelCount == 0)
      {
        return;
      }
      if (lowClipPercent > 10f)
      {
        lowClipPercent = 10f;
      }
      else if (lowClipPercent < 0f)
      {
        lowClipPercent = 0f;
      }
      if (highClipPercent > 10f)
      {
        highClipPercent = 10f;
      }
      else if (highClipPercent < 0f)
      {
        highClipPercent = 0f;
      }
      int lowClipCount = (int)(lowClipPercent * 0.01f * pixelCount + 0.5f);
      int highClipCount = (int)(highClipPercent * 0.01f * pixelCount + 0.5f);
      // With keepRelativeIntensities false, each channel goes through PixelOps.z on its own, using
      // one reused grayscale buffer that is read and written back before the next channel.
      if (!keepRelativeIntensities)
      {
        using (GrayscaleBitmap grayscaleBitmap = new GrayscaleBitmap(bitmapWidth, bitmapHeight, false, false, 96f, 96f))
        {
          grayscaleBitmap.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
          PixelOps.z(grayscaleBitmap.fm_, pixelCount, lowClipCount, highClipCount);
          grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
          grayscaleBitmap.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Green);
          PixelOps.z(grayscaleBitmap.fm_, pixelCount, lowClipCount, highClipCount);
          grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Green);
          grayscaleBitmap.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Red);
          PixelOps.z(grayscaleBitmap.fm_, pixelCount, lowClipCount, highClipCount);
          grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Red);
          return;
        }
      }
      // Otherwise all three channels share one range: the low and high outputs of PixelOps.w are
      // merged into the lowest low and the highest high, and PixelOps.x gets that same pair for
      // every channel.
      using (GrayscaleBitmap blueChannel = new GrayscaleBitmap(bitmapWidth, bitmapHeight, false, false, 96f, 96f))
      {
        using (GrayscaleBitmap greenChannel = new GrayscaleBitmap(bitmapWidth, bitmapHeight, false, false, 96f, 96f))
        {
          using (GrayscaleBitmap redChannel = new GrayscaleBitmap(bitmapWidth, bitmapHeight, false, false, 96f, 96f))
          {
            blueChannel.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
            PixelOps.w(blueChannel.fm_, pixelCount, lowClipCount, highClipCount, out int low, out int high);
            greenChannel.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Green);
            PixelOps.w(greenChannel.fm_, pixelCount, lowClipCount, highClipCount, out int channelLow, out int channelHigh);
            if (channelLow < low)
            {
              low = channelLow;
            }
            if (channelHigh > high)
            {
              high = channelHigh;
            }
            redChannel.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Red);
            PixelOps.w(redChannel.fm_, pixelCount, lowClipCount, highClipCount, out channelLow, out channelHigh);
            if (channelLow < low)
            {
              low = channelLow;
            }
            if (channelHigh > high)
            {
              high = channelHigh;
            }
            // Nothing changes when the merged range is empty or already 0..255. The channels are
            // written back only after all three have been processed.
            if (low >= high)
            {
              return;
            }
            if (low == 0 && high == 255)
            {
              return;
            }
            PixelOps.x(blueChannel.fm_, pixelCount, low, high);
            PixelOps.x(greenChannel.fm_, pixelCount, low, high);
            PixelOps.x(redChannel.fm_, pixelCount, low, high);
            redChannel.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Red);
            greenChannel.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Green);
            blueChannel.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
          }
        }
      }
    }

    public void AdjustLevels(Color blackPoint, Color whitePoint, Color outputBlack, Color outputWhite, float midtone = 1f)
    {
      AdjustLevels((uint)blackPoint.ToArgb(), (uint)whitePoint.ToArgb(), (uint)outputBlack.ToArgb(), (uint)outputWhite.ToArgb(), midtone);
    }

    /// <summary>
    /// Each color channel takes its own byte from the four packed colors: blue from bits 0–7, green
    /// from 8–15 and red from 16–23; alpha is never touched. A midtone below 0 becomes 0, and NaN
    /// becomes 1.
    /// </summary>
    public unsafe void AdjustLevels(uint blackPoint, uint whitePoint, uint outputBlack, uint outputWhite, float midtone = 1f)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (!isOpaque && isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      int pixelCount = bitmapWidth * bitmapHeight;
      if (pixelCount != 0)
      {
        if (midtone < 0f)
        {
          midtone = 0f;
        }
        else if (float.IsNaN(midtone))
        {
          midtone = 1f;
        }
        using (GrayscaleBitmap grayscaleBitmap = new GrayscaleBitmap(bitmapWidth, bitmapHeight, false, false, 96f, 96f))
        {
          int inputBlack = (int)blackPoint & 255;
          int inputWhite = (int)whitePoint & 255;
          int targetBlack = (int)outputBlack & 255;
          int targetWhite = (int)outputWhite & 255;
          // Equal output black and white fill the channel with that value. Otherwise the channel
          // changes only when input black < input white and output black < output white, and is
          // left alone in any other case. For example, blackPoint 0xFF102030 gives input black
          // 0x30 for blue, 0x20 for green and 0x10 for red.
          if (targetBlack == targetWhite)
          {
            grayscaleBitmap.Clear((byte)targetBlack);
            grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
          }
          else if (inputBlack < inputWhite && targetBlack < targetWhite)
          {
            grayscaleBitmap.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
            PixelOps.aa(grayscaleBitmap.fm_, pixelCount, inputBlack, inputWhite, targetBlack, targetWhite, midtone);
            grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Blue);
          }
          inputBlack = ((int)blackPoint >> 8) & 255;
          inputWhite = ((int)whitePoint >> 8) & 255;
          targetBlack = ((int)outputBlack >> 8) & 255;
          targetWhite = ((int)outputWhite >> 8) & 255;
          if (targetBlack == targetWhite)
          {
            grayscaleBitmap.Clear((byte)targetBlack);
            grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Green);
          }
          else if (inputBlack < inputWhite && targetBlack < targetWhite)
          {
            grayscaleBitmap.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Green);
            PixelOps.aa(grayscaleBitmap.fm_, pixelCount, inputBlack, inputWhite, targetBlack, targetWhite, midtone);
            grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Green);
          }
          inputBlack = ((int)blackPoint >> 16) & 255;
          inputWhite = ((int)whitePoint >> 16) & 255;
          targetBlack = ((int)outputBlack >> 16) & 255;
          targetWhite = ((int)outputWhite >> 16) & 255;
          if (targetBlack == targetWhite)
          {
            grayscaleBitmap.Clear((byte)targetBlack);
            grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Red);
          }
          else if (inputBlack < inputWhite && targetBlack < targetWhite)
          {
            grayscaleBitmap.ReadChannel(pixelBuffer, pixelCount, ColorChannel.Red);
            PixelOps.aa(grayscaleBitmap.fm_, pixelCount, inputBlack, inputWhite, targetBlack, targetWhite, midtone);
            grayscaleBitmap.WriteChannel(pixelBuffer, pixelCount, ColorChannel.Red);
          }
        }
      }
    }

    /// <summary>
    /// Works on a copy made by Clone or Clip, so this bitmap is not changed. Opaque copies get
    /// alpha 255 and premultiplied copies are converted back first. An empty region returns an
    /// empty array.
    /// </summary>
    public unsafe uint[] ExtractColors(Rectangle? clipRect = null)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      uint[] array = null;
      GcBitmap gcBitmap;
      if (clipRect == null)
      {
        gcBitmap = Clone();
      }
      else
      {
        Rectangle value = clipRect.Value;
        int left = value.X;
        int top = value.Y;
        int clipWidth = value.Width;
        int clipHeight = value.Height;
        int width = bitmapWidth;
        if (left < 0)
        {
          clipWidth += left;
          left = 0;
        }
        if (top < 0)
        {
          clipHeight += top;
          top = 0;
        }
        if (left + clipWidth > width)
        {
          clipWidth = width - left;
        }
        if (top + clipHeight > bitmapHeight)
        {
          clipHeight = bitmapHeight - top;
        }
        if (clipWidth <= 0 || clipHeight <= 0)
        {
          return new uint[0];
        }
        gcBitmap = Clip(value);
      }
      try
      {
        if (gcBitmap.isOpaque)
        {
          gcBitmap.SetAlphaTo255();
        }
        else if (gcBitmap.isPremultiplied)
        {
          gcBitmap.ConvertFromPremultipliedAlpha();
        }
        int remaining = gcBitmap.bitmapWidth * gcBitmap.bitmapHeight;
        uint* ptr = gcBitmap.pixelBuffer;
        // After PixelOps.cp has run over the copy, runs of equal neighboring values are collapsed
        // in place at the front of the copy's store, and the first uniqueCount values are
        // returned.
        PixelOps.cp(ptr, remaining);
        uint lastColor = *ptr;
        int uniqueCount = 1;
        uint* current = ptr + 1;
        remaining--;
        while (remaining != 0)
        {
          if (*current != lastColor)
          {
            ptr[uniqueCount] = (lastColor = *current);
            uniqueCount++;
          }
          remaining--;
          current++;
        }
        array = new uint[uniqueCount];
        fixed (uint* destination = array)
        {
          PixelOps.fx(ptr, destination, uniqueCount);
          return array;
        }
      }
      finally
      {
        // The temporary copy is disposed on every path, including exceptions.
        gcBitmap.Dispose();
      }
    }

    /// <summary>
    /// Merges palettes k ways: each round appends the smallest head value and advances every
    /// palette whose head equals it, so a value shared by several palettes appears once. The output
    /// is ascending only if each input is. Null palettes, and palettes with nothing at or above the
    /// threshold, are ignored.
    /// </summary>
    public static unsafe uint[] MergePalettes(int minimalAlpha, params uint[][] palettes)
    {
      if (palettes == null)
      {
        throw new ArgumentNullException(nameof(palettes));
      }
      int paletteCount = palettes.Length;
      int[] positions = new int[paletteCount];
      int[] lengths = new int[paletteCount];
      uint[][] sources = new uint[paletteCount][];
      int maxLength = 0;
      // With minimalAlpha 128 the threshold is 0x80000000. Compared as unsigned values, every
      // color with alpha below 128 is smaller, so in an ascending palette those colors form the
      // leading run that is skipped.
      uint alphaThreshold = (uint)(minimalAlpha << 24);
      int activeCount = 0;
      for (int i = 0; i < paletteCount; i++)
      {
        uint[] palette = palettes[i];
        if (palette == null)
        {
          continue;
        }
        int length = palette.Length;
        if (maxLength < length)
        {
          maxLength = length;
        }
        int start;
        for (start = 0; start < length && palette[start] < alphaThreshold; start++)
        {
        }
        if (start < length)
        {
          lengths[activeCount] = length;
          positions[activeCount] = start;
          sources[activeCount] = palette;
          activeCount++;
        }
      }
      if (activeCount == 0)
      {
        return new uint[0];
      }
      // The initial capacity is 1.5 × the longest palette.
      List<uint> list = new List<uint>((maxLength >> 1) + maxLength);
      fixed (int* positionsPtr = positions)
      {
        int* position = positionsPtr;
        while (activeCount > 1)
        {
          uint minColor = sources[0][*position];
          for (int j = 1; j < activeCount; j++)
          {
            uint color = sources[j][position[j]];
            if (color < minColor)
            {
              minColor = color;
            }
          }
          list.Add(minColor);
          // Palettes are checked from the last one down, so a finished palette can be replaced by
          // the last active one, which has already been handled this round.
          for (int k = activeCount - 1; k >= 0; k--)
          {
            if (sources[k][position[k]] == minColor)
            {
              int next = position[k] + 1;
              if (next < lengths[k])
              {
                position[k] = next;
              }
              else
              {
                activeCount--;
                if (k < activeCount)
                {
                  position[k] = position[activeCount];
                  lengths[k] = lengths[activeCount];
                  sources[k] = sources[activeCount];
                }
              }
            }
          }
        }
        // With one palette left, its remaining entries are appended unchanged.
        if (activeCount == 1)
        {
          uint[] lastPalette = sources[0];
          int end = lengths[0];
          for (int index = *position; index < end; index++)
          {
            list.Add(lastPalette[index]);
          }
        }
      }
      return list.ToArray();
    }

    public void ShrinkARGBFormat(int bitsPerChannel, DitheringMethod ditheringMethod)
    {
      ShrinkARGBFormat(bitsPerChannel, bitsPerChannel, bitsPerChannel, bitsPerChannel, ditheringMethod);
    }

    /// <summary>
    /// Passes each channel that has fewer than 8 bits to DitherChannel, in place. The call returns
    /// at once when every relevant channel has 8 or more bits. Alpha is processed, and its bit
    /// count validated, only for non-opaque images.
    /// </summary>
    public unsafe void ShrinkARGBFormat(int bitsPerAlpha, int bitsPerRed, int bitsPerGreen, int bitsPerBlue, DitheringMethod ditheringMethod)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      bool opaque = isOpaque;
      if (!opaque)
      {
        if (isPremultiplied)
        {
          throw new Exception(Localization.Strings.PremultipliedNotSupported);
        }
        if (bitsPerAlpha < 1)
        {
          throw new ArgumentException(Localization.Strings.IncorrectNumberOfBitsPerChannel, nameof(bitsPerAlpha));
        }
      }
      if (bitsPerRed < 1)
      {
        throw new ArgumentException(Localization.Strings.IncorrectNumberOfBitsPerChannel, nameof(bitsPerRed));
      }
      if (bitsPerGreen < 1)
      {
        throw new ArgumentException(Localization.Strings.IncorrectNumberOfBitsPerChannel, nameof(bitsPerGreen));
      }
      if (bitsPerBlue < 1)
      {
        throw new ArgumentException(Localization.Strings.IncorrectNumberOfBitsPerChannel, nameof(bitsPerBlue));
      }
      if (bitsPerRed >= 8 && bitsPerGreen >= 8 && bitsPerBlue >= 8)
      {
        if (opaque || bitsPerAlpha >= 8)
        {
          return;
        }
      }
      int height = bitmapHeight;
      int width = bitmapWidth;
      // Three float row buffers are shared by all channels: the current row, the next one and the
      // one after. Images of one or two rows get fewer buffers.
      float[] currentRow = new float[width];
      float[] nextRow = null;
      float[] afterNextRow = null;
      if (height > 1)
      {
        nextRow = new float[width];
      }
      if (height > 2)
      {
        afterNextRow = new float[width];
      }
      // The channel byte offsets 0, 1, 2 and 3 are blue, green, red and alpha.
      if (bitsPerBlue < 8)
      {
        DitherChannel(0, bitsPerBlue, ditheringMethod, currentRow, nextRow, afterNextRow);
      }
      if (bitsPerGreen < 8)
      {
        DitherChannel(1, bitsPerGreen, ditheringMethod, currentRow, nextRow, afterNextRow);
      }
      if (bitsPerRed < 8)
      {
        DitherChannel(2, bitsPerRed, ditheringMethod, currentRow, nextRow, afterNextRow);
      }
      if (!opaque && bitsPerAlpha < 8)
      {
        DitherChannel(3, bitsPerAlpha, ditheringMethod, currentRow, nextRow, afterNextRow);
      }
    }

    /// <summary>
    /// Walks one channel, every 4th byte starting at channelOffset, row by row. PixelOps.eo
    /// receives the row pointer, the bit count, the width, a byte step of 4 and the three float
    /// rows.
    /// </summary>
    private unsafe void DitherChannel(int channelOffset, int bits, DitheringMethod ditheringMethod, float[] currentRow, float[] nextRow, float[] afterNextRow)
    {
      byte* ptr = (byte*)pixelBuffer + channelOffset;
      int width = bitmapWidth;
      int rowBytes = width << 2;
      int twoRowBytes = width << 3;
      // The first three rows are loaded fresh, so values left in the buffers by the previous
      // channel are replaced.
      LoadChannelRow(ptr, width, currentRow);
      if (nextRow != null)
      {
        LoadChannelRow(ptr + rowBytes, width, nextRow);
      }
      if (afterNextRow != null)
      {
        LoadChannelRow(ptr + twoRowBytes, width, afterNextRow);
      }
      int height = bitmapHeight;
      for (int i = 0; i < height; i++)
      {
        PixelOps.eo(ditheringMethod, ptr, bits, width, 4, currentRow, nextRow, afterNextRow);
        ptr += rowBytes;
        // The buffers rotate by reference: after row i, the old current buffer is reloaded with
        // row i + 3 (ptr already points at row i + 1, plus two rows), or the third slot becomes
        // null near the end. The caller's array references are not affected.
        float[] recycled = currentRow;
        currentRow = nextRow;
        nextRow = afterNextRow;
        if (i + 3 < height)
        {
          LoadChannelRow(ptr + twoRowBytes, width, afterNextRow = recycled);
        }
        else
        {
          afterNextRow = null;
        }
      }
    }

    /// <summary>
    /// Reads count bytes spaced 4 apart, which is one channel of consecutive pixels, into floats,
    /// unrolled by 4.
    /// </summary>
    private unsafe static void LoadChannelRow(byte* source, int count, float[] destination)
    {
      fixed (float* destinationPtr = destination)
      {
        float* ptr = destinationPtr;
        while (count >= 4)
        {
          *ptr = *source;
          ptr[1] = source[4];
          ptr[2] = source[8];
          ptr[3] = source[12];
          source += 16;
          ptr += 4;
          count -= 4;
        }
        while (count != 0)
        {
          *ptr = *source;
          source += 4;
          ptr++;
          count--;
        }
      }
    }

    /// <summary>
    /// Returns a new bitmap of the same size with this image drawn over a blurred copy of its alpha
    /// placed at the offset and passed through ToShadowBitmap. Shadow parts moved outside the
    /// bounds are lost. Requires a non-opaque, non-premultiplied image, and backColor, if given,
    /// makes the result opaque.
    /// </summary>
    public unsafe GcBitmap AddShadow(int xOffset, int yOffset, Color? backColor, Color shadowColor, float shadowOpacity = 0.6f, int gaussianBlurRadius = 9)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        throw new Exception(Localization.Strings.SemitransparentImageRequired);
      }
      if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      GcBitmap gcBitmap = new GcBitmap();
      gcBitmap.CreateImage(bitmapWidth, bitmapHeight, false, resolutionX, resolutionY);
      gcBitmap.license = license;
      gcBitmap.glyphPathCache = glyphPathCache;
      gcBitmap.Clear(Color.Transparent);
      // BitBlt needs matching opaque and premultiplied flags. Both are false here, because this
      // bitmap passed the checks above and the new one was created non-opaque.
      gcBitmap.BitBlt(this, xOffset, yOffset);
      using (GrayscaleBitmap grayscaleBitmap = gcBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false))
      {
        grayscaleBitmap.ApplyGaussianBlur(gaussianBlurRadius, GaussianBlurBorderMode.Default);
        grayscaleBitmap.ToShadowBitmap(gcBitmap, shadowColor, shadowOpacity, false);
      }
      // The original image is blended over the shadow at the origin.
      gcBitmap.AlphaBlend(this, 0, 0);
      if (backColor.HasValue)
      {
        gcBitmap.ConvertToOpaque(backColor.Value);
      }
      return gcBitmap;
    }

    /// <summary>
    /// Works like AddShadow without an offset: the copied alpha goes through ApplyGlow with the
    /// inflation and blur radii before ToShadowBitmap, and then the original is blended on top.
    /// </summary>
    public unsafe GcBitmap AddGlow(Color? backColor, Color glowColor, float glowOpacity = 0.8f, int inflationRadius = 6, int gaussianBlurRadius = 9)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isOpaque)
      {
        throw new Exception(Localization.Strings.SemitransparentImageRequired);
      }
      if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      GcBitmap gcBitmap = new GcBitmap();
      gcBitmap.CreateImage(bitmapWidth, bitmapHeight, false, resolutionX, resolutionY);
      PixelOps.fx(pixelBuffer, gcBitmap.pixelBuffer, bitmapWidth * bitmapHeight);
      gcBitmap.license = license;
      gcBitmap.glyphPathCache = glyphPathCache;
      using (GrayscaleBitmap grayscaleBitmap = gcBitmap.ToGrayscaleBitmap(ColorChannel.Alpha, false))
      {
        grayscaleBitmap.ApplyGlow(inflationRadius, gaussianBlurRadius);
        grayscaleBitmap.ToShadowBitmap(gcBitmap, glowColor, glowOpacity, false);
      }
      gcBitmap.AlphaBlend(this, 0, 0);
      if (backColor.HasValue)
      {
        gcBitmap.ConvertToOpaque(backColor.Value);
      }
      return gcBitmap;
    }

    /// <summary>
    /// Works in place: this bitmap's own alpha, passed through ApplyGlow (with a negative
    /// inflationRadius by default), becomes its transparency mask. ApplyTransparencyMask turns an
    /// opaque image non-opaque, so without backColor it ends up with transparency.
    /// </summary>
    public unsafe void ApplySoftEdges(Color? backColor, int inflationRadius = -6, int gaussianBlurRadius = 9)
    {
      if (pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (isPremultiplied)
      {
        throw new Exception(Localization.Strings.PremultipliedNotSupported);
      }
      using (GrayscaleBitmap grayscaleBitmap = ToGrayscaleBitmap(ColorChannel.Alpha, false))
      {
        grayscaleBitmap.ApplyGlow(inflationRadius, gaussianBlurRadius);
        ApplyTransparencyMask(grayscaleBitmap);
      }
      if (backColor.HasValue)
      {
        ConvertToOpaque(backColor.Value);
      }
    }

    /// <summary>
    /// Equal innerId returns true at once, which covers comparing a bitmap with itself. Otherwise
    /// size, opacity, dpi and the premultiplied flag must match before the pixel bits are compared.
    /// </summary>
    internal unsafe bool PixelDataEquals(GcBitmap bmp2)
    {
      if (bmp2 == null)
      {
        throw new ArgumentNullException("bmp2");
      }
      uint* ptr = pixelBuffer;
      if (ptr == null || bmp2.pixelBuffer == null)
      {
        throw new Exception(Localization.Strings.ImageRequired);
      }
      if (innerId == bmp2.innerId)
      {
        return true;
      }
      int width = bitmapWidth;
      int height = bitmapHeight;
      if (width != bmp2.bitmapWidth || height != bmp2.bitmapHeight || isOpaque != bmp2.isOpaque || resolutionX != bmp2.resolutionX || resolutionY != bmp2.resolutionY || isPremultiplied != bmp2.isPremultiplied)
      {
        return false;
      }
      int pixelCount = width * height;
      long* first = (long*)ptr;
      long* second = (long*)bmp2.pixelBuffer;
      // Pixels are compared as 64-bit words, two pixels per word. The first loop covers 32 pixels
      // per pass up to pixelCount rounded down to a multiple of 32, the second covers the
      // remaining pairs, and an odd last pixel is compared as a uint. For 37 pixels that is 32,
      // then 4, then 1.
      long* end = (long*)(ptr + (pixelCount & 0x7FFFFFE0));
      while (first < end)
      {
        // Differences are ORed together, so any mismatch in the block gives a non-zero result.
        long difference = *first - *second;
        difference |= first[1] - second[1];
        difference |= first[2] - second[2];
        difference |= first[3] - second[3];
        difference |= first[4] - second[4];
        difference |= first[5] - second[5];
        difference |= first[6] - second[6];
        difference |= first[7] - second[7];
        difference |= first[8] - second[8];
        difference |= first[9] - second[9];
        difference |= first[10] - second[10];
        difference |= first[11] - second[11];
        difference |= first[12] - second[12];
        difference |= first[13] - second[13];
        difference |= first[14] - second[14];
        difference |= first[15] - second[15];
        if (difference != 0L)
        {
          return false;
        }
        first += 16;
        second += 16;
      }
      end = (long*)(ptr + (pixelCount & 0x7FFFFFFE));
      while (first < end)
      {
        if (*first != *second)
        {
          return false;
        }
        first++;
        second++;
      }
      if ((pixelCount & 1) != 0 && *(uint*)first != *(uint*)second)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Builds this image from a decoded Bgra32 frame: the resolution from metadata.j and metadata.k
    /// is converted to dpi, CreateImage makes a fresh store, EXIF and ICC data are attached, and
    /// the rows are copied straight across.
    /// </summary>
    internal unsafe void LoadDecodedFrame(BgraImage decodeTask, bool opaque)
    {
      ImageMetadataInfo metadata = ImageMetadataInfo.From(decodeTask.Metadata);
      double dpiX = metadata.j;
      double dpiY = metadata.k;
      SixLabors.Metadata.PixelResolutionUnit resolutionUnit = metadata.l;
      // Conversion to dots per inch: pixels per centimeter × 2.54 (100 becomes 254), pixels per
      // meter × 0.0254 (3780 becomes 96.012). AspectRatio values are only a ratio, so the smaller
      // side becomes 96 and the other keeps the ratio: 2 : 1 gives 192 × 96. Values under 0.00001
      // fall back to 96 × 96, and any other unit is used as is.
      switch (resolutionUnit)
      {
        case SixLabors.Metadata.PixelResolutionUnit.AspectRatio:
          if (dpiX < 1E-05 || dpiY < 1E-05)
          {
            dpiX = 96.0;
            dpiY = 96.0;
          }
          else if (dpiX >= dpiY)
          {
            dpiX *= 96.0 / dpiY;
            dpiY = 96.0;
          }
          else
          {
            dpiY *= 96.0 / dpiX;
            dpiX = 96.0;
          }
          break;
        case SixLabors.Metadata.PixelResolutionUnit.PixelsPerCentimeter:
          dpiX *= 2.54;
          dpiY *= 2.54;
          break;
        case SixLabors.Metadata.PixelResolutionUnit.PixelsPerMeter:
          dpiX *= 0.0254;
          dpiY *= 0.0254;
          break;
      }
      BgraImage pixelRows = decodeTask;
      int width = pixelRows.Width;
      int height = pixelRows.Height;
      // CreateImage clears the EXIF and ICC data, so both are assigned after it.
      CreateImage(width, height, opaque, (float)dpiX, (float)dpiY);
      exifProfile = metadata.m;
      iccProfileData = metadata.n;
      uint* ptr = pixelBuffer;
      for (int i = 0; i < height; i++)
      {
        ref byte destination = ref System.Runtime.CompilerServices.Unsafe.AsRef<byte>(ptr);
        ref byte source = ref System.Runtime.CompilerServices.Unsafe.As<global::SixLabors.ImageSharp.PixelFormats.Bgra32, byte>(ref MemoryMarshal.GetReference(pixelRows.DangerousGetPixelRowMemory(i).Span));
        // Each row is width × 4 bytes, so a Bgra32 pixel must occupy 4 bytes in the same byte
        // order as a pixel here.
        System.Runtime.CompilerServices.Unsafe.CopyBlock(ref destination, ref source, (uint)(width << 2));
        ptr += width;
      }
    }

    /// <summary>
    /// Works like LoadDecodedFrame for a rectangle of the frame. The rectangle is clamped to the
    /// frame, and one lying outside leaves a size of 0 or less that CreateImage rejects. Row i is
    /// copied from frame row top + i, starting at column left.
    /// </summary>
    private unsafe void LoadDecodedFrameRegion(BgraImage decodeTask, bool opaque, Rectangle region)
    {
      ImageMetadataInfo metadata = ImageMetadataInfo.From(decodeTask.Metadata);
      double dpiX = metadata.j;
      double dpiY = metadata.k;
      int left = region.X;
      int top = region.Y;
      int regionWidth = region.Width;
      int regionHeight = region.Height;
      if (left < 0)
      {
        regionWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        regionHeight += top;
        top = 0;
      }
      BgraImage pixelRows = decodeTask;
      int frameWidth = pixelRows.Width;
      if (left + regionWidth > frameWidth)
      {
        regionWidth = frameWidth - left;
      }
      if (top + regionHeight > pixelRows.Height)
      {
        regionHeight = pixelRows.Height - top;
      }
      SixLabors.Metadata.PixelResolutionUnit resolutionUnit = metadata.l;
      switch (resolutionUnit)
      {
        case SixLabors.Metadata.PixelResolutionUnit.AspectRatio:
          if (dpiX < 1E-05 || dpiY < 1E-05)
          {
            dpiX = 96.0;
            dpiY = 96.0;
          }
          else if (dpiX >= dpiY)
          {
            dpiX *= 96.0 / dpiY;
            dpiY = 96.0;
          }
          else
          {
            dpiY *= 96.0 / dpiX;
            dpiX = 96.0;
          }
          break;
        case SixLabors.Metadata.PixelResolutionUnit.PixelsPerCentimeter:
          dpiX *= 2.54;
          dpiY *= 2.54;
          break;
        case SixLabors.Metadata.PixelResolutionUnit.PixelsPerMeter:
          dpiX *= 0.0254;
          dpiY *= 0.0254;
          break;
      }
      CreateImage(regionWidth, regionHeight, opaque, (float)dpiX, (float)dpiY);
      exifProfile = metadata.m;
      iccProfileData = metadata.n;
      uint* ptr = pixelBuffer;
      for (int i = 0; i < regionHeight; i++)
      {
        ref byte destination = ref System.Runtime.CompilerServices.Unsafe.AsRef<byte>(ptr);
        ref byte source = ref System.Runtime.CompilerServices.Unsafe.As<global::SixLabors.ImageSharp.PixelFormats.Bgra32, byte>(ref MemoryMarshal.GetReference(pixelRows.DangerousGetPixelRowMemory(top + i).Span.Slice(left)));
        System.Runtime.CompilerServices.Unsafe.CopyBlock(ref destination, ref source, (uint)(regionWidth << 2));
        ptr += regionWidth;
      }
    }

    /// <summary>
    /// Creates a new ImageSharp image of the same size, applies dpi, EXIF and ICC data through
    /// ImageMetadataInfo.ApplyTo, and copies the rows byte for byte. The caller disposes the
    /// result.
    /// </summary>
    internal unsafe BgraImage ExportAsFrame()
    {
      ImageMetadataInfo metadata = new ImageMetadataInfo
      {
        j = resolutionX,
        k = resolutionY,
        m = exifProfile,
        n = iccProfileData
      };
      int width = bitmapWidth;
      int height = bitmapHeight;
      BgraImage frame = new BgraImage(IsConfiguration.Default, width, height);
      metadata.ApplyTo(frame);
      BgraImage pixelRows = frame;
      uint* ptr = pixelBuffer;
      for (int i = 0; i < height; i++)
      {
        ref byte source = ref System.Runtime.CompilerServices.Unsafe.AsRef<byte>(ptr);
        ref byte destination = ref System.Runtime.CompilerServices.Unsafe.As<global::SixLabors.ImageSharp.PixelFormats.Bgra32, byte>(ref MemoryMarshal.GetReference(pixelRows.DangerousGetPixelRowMemory(i).Span));
        System.Runtime.CompilerServices.Unsafe.CopyBlock(ref destination, ref source, (uint)(width << 2));
        ptr += width;
      }
      return frame;
    }

    /// <summary>
    /// The clamped region is copied with the image width as source stride. An empty region throws
    /// ZeroExportImageSize.
    /// </summary>
    private unsafe BgraImage ExportRegionAsFrame(Rectangle region)
    {
      int left = region.X;
      int top = region.Y;
      int regionWidth = region.Width;
      int regionHeight = region.Height;
      if (left < 0)
      {
        regionWidth += left;
        left = 0;
      }
      if (top < 0)
      {
        regionHeight += top;
        top = 0;
      }
      int width = bitmapWidth;
      if (left + regionWidth > width)
      {
        regionWidth = width - left;
      }
      if (top + regionHeight > bitmapHeight)
      {
        regionHeight = bitmapHeight - top;
      }
      if (regionWidth <= 0 || regionHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroExportImageSize);
      }
      ImageMetadataInfo metadata = new ImageMetadataInfo
      {
        j = resolutionX,
        k = resolutionY,
        m = exifProfile,
        n = iccProfileData
      };
      BgraImage frame = new BgraImage(IsConfiguration.Default, regionWidth, regionHeight);
      metadata.ApplyTo(frame);
      BgraImage pixelRows = frame;
      uint* ptr = pixelBuffer + top * width + left;
      for (int i = 0; i < regionHeight; i++)
      {
        ref byte source = ref System.Runtime.CompilerServices.Unsafe.AsRef<byte>(ptr);
        ref byte destination = ref System.Runtime.CompilerServices.Unsafe.As<global::SixLabors.ImageSharp.PixelFormats.Bgra32, byte>(ref MemoryMarshal.GetReference(pixelRows.DangerousGetPixelRowMemory(i).Span));
        System.Runtime.CompilerServices.Unsafe.CopyBlock(ref destination, ref source, (uint)(regionWidth << 2));
        ptr += width;
      }
      return frame;
    }

    /// <summary>
    /// Does no bounds checking; BitBlt, AlphaBlend and CompositeAndBlend clip coordinates and size
    /// before calling. When both bitmaps are exactly width pixels wide, the rows are adjacent on
    /// both sides and one call covers the whole block.
    /// </summary>
    internal unsafe void CopyRegionFrom(GcBitmap source, int xDst, int yDst, int width, int height, int xSrc, int ySrc)
    {
      uint* destination = pixelBuffer;
      uint* src = source.pixelBuffer;
      int destinationStride = bitmapWidth;
      destination += destinationStride * yDst + xDst;
      int sourceStride = source.bitmapWidth;
      src += sourceStride * ySrc + xSrc;
      if (destinationStride == width && sourceStride == width)
      {
        PixelOps.fx(src, destination, width * height);
        return;
      }
      for (int i = 0; i < height; i++)
      {
        PixelOps.fx(src, destination, width);
        destination += destinationStride;
        src += sourceStride;
      }
    }

    /// <summary>
    /// If the source is opaque, the alpha bytes of its region are set to 255 in the source bitmap
    /// itself before blending. One of four row helpers is chosen by the destination's opacity and
    /// by whether opacity exceeds 0.99808, above which the opacity factor is dropped.
    /// </summary>
    internal unsafe void AlphaBlendRegion(GcBitmap source, int xDst, int yDst, float opacity, int width, int height, int xSrc, int ySrc)
    {
      uint* destination = pixelBuffer;
      uint* src = source.pixelBuffer;
      int destinationStride = bitmapWidth;
      destination += destinationStride * yDst + xDst;
      int sourceStride = source.bitmapWidth;
      src += sourceStride * ySrc + xSrc;
      if (source.Opaque)
      {
        FillAlphaRows(src, width, sourceStride, height);
      }
      if (isOpaque)
      {
        if (opacity > 0.99808f)
        {
          for (int i = 0; i < height; i++)
          {
            BlendOpaqueRow(destination, src, width);
            destination += destinationStride;
            src += sourceStride;
          }
        }
        else
        {
          for (int i = 0; i < height; i++)
          {
            BlendOpaqueRowWithOpacity(destination, src, width, opacity);
            destination += destinationStride;
            src += sourceStride;
          }
        }
      }
      else if (opacity > 0.99808f)
      {
        for (int i = 0; i < height; i++)
        {
          BlendRow(destination, src, width);
          destination += destinationStride;
          src += sourceStride;
        }
      }
      else
      {
        for (int i = 0; i < height; i++)
        {
          BlendRowWithOpacity(destination, src, width, opacity);
          destination += destinationStride;
          src += sourceStride;
        }
      }
    }

    private unsafe static void BlendOpaqueRowWithOpacity(uint* destination, uint* source, int count, float opacity)
    {
      while (count >= 8)
      {
        *destination = PixelOps.bx(*destination, *source, opacity);
        destination[1] = PixelOps.bx(destination[1], source[1], opacity);
        destination[2] = PixelOps.bx(destination[2], source[2], opacity);
        destination[3] = PixelOps.bx(destination[3], source[3], opacity);
        destination[4] = PixelOps.bx(destination[4], source[4], opacity);
        destination[5] = PixelOps.bx(destination[5], source[5], opacity);
        destination[6] = PixelOps.bx(destination[6], source[6], opacity);
        destination[7] = PixelOps.bx(destination[7], source[7], opacity);
        destination += 8;
        source += 8;
        count -= 8;
      }
      while (count > 0)
      {
        *destination = PixelOps.bx(*destination, *source, opacity);
        count--;
        destination++;
        source++;
      }
    }

    private unsafe static void BlendOpaqueRow(uint* destination, uint* source, int count)
    {
      while (count >= 8)
      {
        *destination = PixelOps.by(*destination, *source);
        destination[1] = PixelOps.by(destination[1], source[1]);
        destination[2] = PixelOps.by(destination[2], source[2]);
        destination[3] = PixelOps.by(destination[3], source[3]);
        destination[4] = PixelOps.by(destination[4], source[4]);
        destination[5] = PixelOps.by(destination[5], source[5]);
        destination[6] = PixelOps.by(destination[6], source[6]);
        destination[7] = PixelOps.by(destination[7], source[7]);
        destination += 8;
        source += 8;
        count -= 8;
      }
      while (count > 0)
      {
        *destination = PixelOps.by(*destination, *source);
        count--;
        destination++;
        source++;
      }
    }

    private unsafe static void BlendRowWithOpacity(uint* destination, uint* source, int count, float opacity)
    {
      while (count >= 8)
      {
        *destination = PixelOps.bv(*destination, *source, opacity);
        destination[1] = PixelOps.bv(destination[1], source[1], opacity);
        destination[2] = PixelOps.bv(destination[2], source[2], opacity);
        destination[3] = PixelOps.bv(destination[3], source[3], opacity);
        destination[4] = PixelOps.bv(destination[4], source[4], opacity);
        destination[5] = PixelOps.bv(destination[5], source[5], opacity);
        destination[6] = PixelOps.bv(destination[6], source[6], opacity);
        destination[7] = PixelOps.bv(destination[7], source[7], opacity);
        destination += 8;
        source += 8;
        count -= 8;
      }
      while (count > 0)
      {
        *destination = PixelOps.bv(*destination, *source, opacity);
        count--;
        destination++;
        source++;
      }
    }

    private unsafe static void BlendRow(uint* destination, uint* source, int count)
    {
      while (count >= 8)
      {
        *destination = PixelOps.bw(*destination, *source);
        destination[1] = PixelOps.bw(destination[1], source[1]);
        destination[2] = PixelOps.bw(destination[2], source[2]);
        destination[3] = PixelOps.bw(destination[3], source[3]);
        destination[4] = PixelOps.bw(destination[4], source[4]);
        destination[5] = PixelOps.bw(destination[5], source[5]);
        destination[6] = PixelOps.bw(destination[6], source[6]);
        destination[7] = PixelOps.bw(destination[7], source[7]);
        destination += 8;
        source += 8;
        count -= 8;
      }
      while (count > 0)
      {
        *destination = PixelOps.bw(*destination, *source);
        count--;
        destination++;
        source++;
      }
    }

    /// <summary>
    /// The regions of an opaque source and an opaque destination get alpha 255 in place first.
    /// PixelOps.ak returns the blend function for blendMode, and the switch picks the composite
    /// function for compositeMode.
    /// </summary>
    internal unsafe void CompositeRegion(GcBitmap source, int xDst, int yDst, CompositeMode compositeMode, Drawing.BlendMode blendMode, int width, int height, int xSrc, int ySrc)
    {
      uint* destination = pixelBuffer;
      uint* src = source.pixelBuffer;
      int destinationStride = bitmapWidth;
      destination += destinationStride * yDst + xDst;
      int sourceStride = source.bitmapWidth;
      src += sourceStride * ySrc + xSrc;
      if (source.Opaque)
      {
        FillAlphaRows(src, width, sourceStride, height);
      }
      if (isOpaque)
      {
        FillAlphaRows(destination, width, destinationStride, height);
      }
      PixelOps.BlendOperation blend = PixelOps.ak(blendMode);
      PixelOps.csc composite;
      switch (compositeMode)
      {
        case CompositeMode.Clear:
          composite = PixelOps.bg;
          break;
        case CompositeMode.Copy:
          composite = PixelOps.bh;
          break;
        case CompositeMode.BoundedCopy:
          composite = PixelOps.bi;
          break;
        case CompositeMode.Destination:
          composite = PixelOps.bj;
          break;
        case CompositeMode.SourceOver:
          composite = PixelOps.bk;
          break;
        case CompositeMode.DestinationOver:
          composite = PixelOps.bl;
          break;
        case CompositeMode.SourceIn:
          composite = PixelOps.bm;
          break;
        case CompositeMode.DestinationIn:
          composite = PixelOps.bn;
          break;
        case CompositeMode.SourceOut:
          composite = PixelOps.bo;
          break;
        case CompositeMode.DestinationOut:
          composite = PixelOps.bp;
          break;
        case CompositeMode.SourceAtop:
          composite = PixelOps.bq;
          break;
        case CompositeMode.DestinationAtop:
          composite = PixelOps.br;
          break;
        case CompositeMode.XOR:
          composite = PixelOps.bs;
          break;
        case CompositeMode.Lighter:
          composite = PixelOps.bt;
          break;
        default:
          composite = null;
          break;
      }
      int destinationSkip = destinationStride - width;
      int sourceSkip = sourceStride - width;
      for (int row = 0; row < height; row++)
      {
        for (int remaining = width; remaining > 0; remaining--)
        {
          // PixelOps.aj unpacks each pixel to floats. The blended color is mixed back toward the
          // source color by the destination alpha: src + (blended − src) × dstAlpha. With source
          // red 0.8, blended 0.4 and dstAlpha 0.5, red becomes 0.6.
          PixelOps.aj(*src, out float srcAlpha, out float srcRed, out float srcGreen, out float srcBlue);
          PixelOps.aj(*destination, out float dstAlpha, out float dstRed, out float dstGreen, out float dstBlue);
          float red = srcRed;
          float green = srcGreen;
          float blue = srcBlue;
          blend(ref srcRed, ref srcGreen, ref srcBlue, dstRed, dstGreen, dstBlue);
          srcRed = (srcRed - red) * dstAlpha + red;
          srcGreen = (srcGreen - green) * dstAlpha + green;
          srcBlue = (srcBlue - blue) * dstAlpha + blue;
          composite(ref srcAlpha, ref srcRed, ref srcGreen, ref srcBlue, dstAlpha, dstRed, dstGreen, dstBlue);
          // The result alpha is clamped to 0..1 and rounded to a byte, and zero alpha stores
          // 16777215 (white with zero alpha). Otherwise each channel is multiplied by 255 / alpha,
          // clamped and rounded: alpha 0.5 stores 128, and red 0.3 becomes 0.3 × 510 = 153.
          uint result = (uint)(Math.Max(0f, Math.Min(1f, srcAlpha)) * 255f + 0.5f);
          if (result == 0)
          {
            *destination = 16777215u;
          }
          else
          {
            srcAlpha = 255f / srcAlpha;
            result = (result << 8) | (uint)(Math.Max(0f, Math.Min(255f, srcRed * srcAlpha)) + 0.5f);
            result = (result << 8) | (uint)(Math.Max(0f, Math.Min(255f, srcGreen * srcAlpha)) + 0.5f);
            result = (result << 8) | (uint)(Math.Max(0f, Math.Min(255f, srcBlue * srcAlpha)) + 0.5f);
            *destination = result;
          }
          destination++;
          src++;
        }
        destination += destinationSkip;
        src += sourceSkip;
      }
    }

    /// <summary>
    /// Composites source over this bitmap, taking the blend against backdrop, or against the
    /// destination when backdrop is null, with source alpha scaled by opacity and by the mask byte
    /// / 255. Clipping is only against this bitmap and the source. backdrop and the mask are
    /// indexed with this bitmap's width as stride at the same coordinates, so they must share this
    /// bitmap's layout.
    /// </summary>
    internal unsafe void CompositeWithMasks(GcBitmap source, GcBitmap backdrop, GrayscaleBitmap mask, float opacity, int xDst, int yDst, Drawing.BlendMode blendMode, int width, int height, int xSrc, int ySrc)
    {
      int clipLeft = 0;
      int clipRight = bitmapWidth;
      int clipTop = 0;
      int clipBottom = bitmapHeight;
      if (xDst < clipLeft)
      {
        int shift = clipLeft - xDst;
        width -= shift;
        xSrc += shift;
        xDst = clipLeft;
      }
      if (yDst < clipTop)
      {
        int shift = clipTop - yDst;
        height -= shift;
        ySrc += shift;
        yDst = clipTop;
      }
      if (xSrc < 0)
      {
        xDst -= xSrc;
        width += xSrc;
        xSrc = 0;
      }
      if (ySrc < 0)
      {
        yDst -= ySrc;
        height += ySrc;
        ySrc = 0;
      }
      int limit = Math.Min(clipRight - xDst, source.PixelWidth - xSrc);
      if (limit < width)
      {
        width = limit;
      }
      limit = Math.Min(clipBottom - yDst, source.PixelHeight - ySrc);
      if (limit < height)
      {
        height = limit;
      }
      if (width <= 0 || height <= 0)
      {
        return;
      }
      uint* destination = pixelBuffer;
      uint* src = source.pixelBuffer;
      uint* backdropPixel = backdrop == null ? null : backdrop.pixelBuffer;
      byte* maskPixel = mask == null ? null : mask.fm_;
      int destinationStride = bitmapWidth;
      destination += destinationStride * yDst + xDst;
      if (backdropPixel != null)
      {
        backdropPixel += destinationStride * yDst + xDst;
      }
      if (maskPixel != null)
      {
        maskPixel += destinationStride * yDst + xDst;
      }
      int sourceStride = source.bitmapWidth;
      src += sourceStride * ySrc + xSrc;
      if (source.Opaque)
      {
        FillAlphaRows(src, width, sourceStride, height);
      }
      if (isOpaque)
      {
        FillAlphaRows(destination, width, destinationStride, height);
      }
      PixelOps.BlendOperation blend = PixelOps.ak(blendMode);
      int destinationSkip = destinationStride - width;
      int sourceSkip = sourceStride - width;
      for (int row = 0; row < height; row++)
      {
        for (int remaining = width; remaining > 0; remaining--)
        {
          PixelOps.aj(*src, out float srcAlpha, out float srcRed, out float srcGreen, out float srcBlue);
          srcAlpha *= opacity;
          if (maskPixel != null)
          {
            srcAlpha *= (float)(int)(*maskPixel) / 255f;
          }
          // Pixels with zero effective alpha are left untouched, whereas CompositeRegion writes
          // every pixel.
          if (srcAlpha != 0f)
          {
            float dstAlpha;
            float dstRed;
            float dstGreen;
            float dstBlue;
            float backAlpha;
            float backRed;
            float backGreen;
            float backBlue;
            if (backdropPixel == null)
            {
              PixelOps.aj(*destination, out dstAlpha, out dstRed, out dstGreen, out dstBlue);
              backAlpha = dstAlpha;
              backRed = dstRed;
              backGreen = dstGreen;
              backBlue = dstBlue;
            }
            else
            {
              PixelOps.aj(*backdropPixel, out backAlpha, out backRed, out backGreen, out backBlue);
              PixelOps.aj(*destination, out dstAlpha, out dstRed, out dstGreen, out dstBlue);
            }
            float red = srcRed;
            float green = srcGreen;
            float blue = srcBlue;
            blend(ref srcRed, ref srcGreen, ref srcBlue, backRed, backGreen, backBlue);
            srcRed = (srcRed - red) * backAlpha + red;
            srcGreen = (srcGreen - green) * backAlpha + green;
            srcBlue = (srcBlue - blue) * backAlpha + blue;
            // PixelOps.bk is the same function CompositeRegion uses for CompositeMode.SourceOver.
            PixelOps.bk(ref srcAlpha, ref srcRed, ref srcGreen, ref srcBlue, dstAlpha, dstRed, dstGreen, dstBlue);
            uint result = (uint)(Math.Max(0f, Math.Min(1f, srcAlpha)) * 255f + 0.5f);
            if (result == 0)
            {
              *destination = 16777215u;
            }
            else
            {
              srcAlpha = 255f / srcAlpha;
              result = (result << 8) | (uint)(Math.Max(0f, Math.Min(255f, srcRed * srcAlpha)) + 0.5f);
              result = (result << 8) | (uint)(Math.Max(0f, Math.Min(255f, srcGreen * srcAlpha)) + 0.5f);
              result = (result << 8) | (uint)(Math.Max(0f, Math.Min(255f, srcBlue * srcAlpha)) + 0.5f);
              *destination = result;
            }
          }
          destination++;
          src++;
          // The backdrop and mask pointers advance in step with the destination, including the
          // same skip at the end of each row.
          if (backdropPixel != null)
          {
            backdropPixel++;
          }
          if (maskPixel != null)
          {
            maskPixel++;
          }
        }
        destination += destinationSkip;
        src += sourceSkip;
        if (backdropPixel != null)
        {
          backdropPixel += destinationSkip;
        }
        if (maskPixel != null)
        {
          maskPixel += destinationSkip;
        }
      }
    }
  }
}
