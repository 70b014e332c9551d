/*
 * Writes a multi-page TIFF through WIC. Each constructor opens or takes the output stream, and
 * Init creates a TIFF encoder on it, borrowing a caller's imaging factory or creating an owned
 * one. Pages come from NewFrame, which hands out a GcWicBitmap at the configured resolution and
 * opacity, or from AppendFrame for a ready-made bitmap; FlushFrame turns a bitmap into one encoded
 * page, applying FrameTransform and the current compression settings. A pending frame is written
 * on the next NewFrame call or in Dispose, and Dispose is the only place the encoder is committed.
 * Settings are read when a frame is created or flushed, so changes affect later pages only.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Imaging.Windows.Localization;
using GrapeCity.Documents.Devices;
using ImagingFactory = GrapeCity.Documents.DX.WIC.ImagingFactory;
using LicenseData = GrapeCity.Documents.OpenType.LicenseInfo;
using LicenseKeys = GrapeCity.Documents.OpenType.LicenseManager;

namespace GrapeCity.Documents.Imaging.Windows
{
    /// <summary>
    /// 將 <see cref="GcWicBitmap"/> 寫入影像檔。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GcWicTiffWriter : IDisposable
    {
        #region private/internal fields

        /// <summary>
        /// Shared by every frame this writer creates; held by reference count and released in
        /// Dispose.
        /// </summary>
        private FontCache _fontCache;
        private DX.WIC.TiffBitmapEncoder _encoder;
        /// <summary>
        /// The page handed out for drawing and not yet encoded; NewFrame may return the same bitmap
        /// again after flushing it.
        /// </summary>
        private GcWicBitmap _frame;
        private Stream _stream;
        private LicenseData _license;
        private BaseTransform[] _frameTrans;

        private bool _ownWicFactory;
        private bool _ownStream;
        private ImagingFactory _WicFactory;

        /// <summary>
        /// Defaults are ZIP at full quality, 96 DPI, and an 816 by 1056 frame, which is 8.5 by 11
        /// inches at 96 per inch.
        /// </summary>
        private WicTiffCompression _compression = WicTiffCompression.ZIP;
        private float _compressionLevel = 1.0f;
        private float _resolution = 96;
        private float _defWidth = 816;
        private float _defHeight = 1056;
        private bool _opaque = true;

        #endregion

        #region public properties

        /// <summary>
        /// 應用正式版授權碼。
        /// </summary>
        /// <param name="key">授權碼。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyLicenseKey(string key)
        {
            // Uses the assembly that called ApplyLicenseKey, which NoInlining keeps accurate,
            // before validating and storing the key.
            var trial = OpenType.LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
            OpenType.LicenseValidator2.ValidateLicense(trial, key, true);
            this._license = LicenseKeys.d(key, trial);
        }

        /// <summary>
        /// 是否有暗碼。
        /// </summary>
        [Browsable(false)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLicensed => LicenseKeys.a(this._license);

        /// <summary>
        /// 獲取或設定暗碼。
        /// </summary>
        internal LicenseData License { get => this._license; set => this._license = value; }


        /// <summary>
        /// 目前影格。
        /// </summary>
        public GcWicBitmap CurrentFrame => this._frame;

        /// <summary>
        /// 影像是否不透明，預設 <see langword="true"/>。
        /// </summary>
        public bool Opaque { get => this._opaque; set => this._opaque = value; }

        /// <summary>
        /// 影像解析度，預設 96，單位 DPI。
        /// </summary>
        public float Resolution { get => this._resolution; set => this._resolution = value; }

        /// <summary>
        /// 壓縮方式，預設 <see cref="WicTiffCompression.ZIP"/>。
        /// </summary>
        public WicTiffCompression CompressionMethod { get => this._compression; set => this._compression = value; }

        /// <summary>
        /// 壓縮品質，預設 1.0。
        /// </summary>
        public float CompressionLevel
        {
            get => this._compressionLevel;
            // Clamped to 0..1: 1.5 becomes 1.0 and -0.2 becomes 0.0.
            set => this._compressionLevel = Math.Max(0.0f, Math.Min(1.0f, value));
        }


        /// <summary>
        /// 輸出影像的變形集合。
        /// </summary>
        public BaseTransform[] FrameTransform { get => this._frameTrans; set => this._frameTrans = value; }

        /// <summary>
        /// 預設影格寬度（單位 px），預設 816 px。
        /// </summary>
        public float DefaultFrameWidth { get => this._defWidth; set => this._defWidth = value; }

        /// <summary>
        /// 預設影格高度（單位 px），預設 1056 px。
        /// </summary>
        public float DefaultFrameHeight { get => this._defHeight; set => this._defHeight = value; }
        #endregion

        #region ctor/dtor

        /// <summary>
        /// 初始化<see cref="GcWicTiffWriter"/>類別的新執行個體。
        /// </summary>
        /// <param name="filePath">檔案完整路徑</param>
        /// <param name="imagingFactory">WIC ImagingFactory</param>
        public GcWicTiffWriter(string filePath, ImagingFactory imagingFactory = null)
        {
            if (!GcWicBitmap.IsSupported)
                throw new Exception(Strings.WicNotAvailable);

            // FileMode.Create truncates an existing file, and this writer owns and later closes
            // the stream.
            this._stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            this._ownStream = true;
            this.Init(imagingFactory);
        }

        /// <summary>
        /// 初始化<see cref="GcWicTiffWriter"/>類別的新執行個體。
        /// </summary>
        /// <param name="stream">檔案串流</param>
        /// <param name="ownStream">自動處理檔案</param>
        /// <param name="imagingFactory">WIC ImagingFactory</param>
        public GcWicTiffWriter(Stream stream, bool ownStream = false, ImagingFactory imagingFactory = null)
        {
            if (!GcWicBitmap.IsSupported)
                throw new Exception(Strings.WicNotAvailable);

            // The stream is taken as given; Init creates the encoder on it straight away.
            this._stream = stream;
            this._ownStream = ownStream;
            this.Init(imagingFactory);
        }

        #endregion

        #region public API
        /// <summary>
        /// 釋放對象使用的資源。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 釋放資源。
        /// </summary>
        /// <param name="disposing">設為 <see langword="true"/> 釋放管理和非管理資源； <see langword="false"/> 只釋放非管理資源。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A null stream marks an already disposed writer, so repeated Dispose calls return
                // here.
                if (this._stream == null)
                    return;

                //釋放內部使用的資源
                var frame = this._frame;
                if (frame != null)
                { //保存最後一張影格
                    // The frame still held is encoded before the encoder is committed; without
                    // this the final page would be lost.
                    this.FlushFrame(frame);
                    this._frame = null;
                    frame.Dispose();
                }

                // Commit finishes the TIFF after all frames; it happens only here, so a writer
                // that is never disposed leaves the output unfinished.
                this._encoder.Commit();
                this._encoder.Dispose();
                this._encoder = null;
                if (this._ownStream)
                {
                    this._stream.Dispose();
                }
                else
                {
                    // A stream owned by the caller is only flushed and stays open.
                    this._stream.Flush();
                }
                this._stream = null;
                if (this._fontCache != null)
                {
                    this._fontCache.ReleaseReference();
                    this._fontCache = null;
                }
                if (this._ownWicFactory)
                {
                    this._WicFactory.Dispose();
                }
                this._WicFactory = null;
            }
        }

        /// <summary>
        /// The finalizer passes false, which does nothing, so pending frames are not written if
        /// Dispose is skipped.
        /// </summary>
        ~GcWicTiffWriter()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// 設定字型快取。
        /// </summary>
        /// <param name="fontCache">字型快取</param>
        public void SetFontCache(FontCache fontCache)
        {
            if (fontCache == null)
                throw new ArgumentNullException(nameof(fontCache));
            // Setting the same cache again is a no-op, avoiding a second AddRef; a different cache
            // releases the old reference first. Frames already created keep the cache they were
            // given.
            if (this._fontCache != fontCache)
            {
                if (this._fontCache != null)
                {
                    this._fontCache.ReleaseReference();
                }
                this._fontCache = fontCache;
                fontCache.AddRef();
            }
        }

        /// <summary>
        /// 添增指定影格。
        /// </summary>
        /// <param name="wicBitmap">WIC 點陣圖</param>
        public void AppendFrame(GcWicBitmap wicBitmap)
        {
            if (wicBitmap == null)
                throw new ArgumentNullException(nameof(wicBitmap));

            // Encodes the bitmap at once as its own page, ahead of any frame still pending from
            // NewFrame; the caller keeps ownership of the bitmap, though its Graphics is disposed.
            this.FlushFrame(wicBitmap);
        }

        /// <summary>
        /// 以 <see cref="DefaultFrameWidth"/> 和 <see cref="DefaultFrameHeight"/> 指定的大小建立影格。
        /// </summary>
        /// <returns>影格。</returns>
        public GcWicBitmap NewFrame()
        {
            return this.NewFrame(this._defWidth, this._defHeight);
        }

        /// <summary>
        /// 建立新影格。
        /// </summary>
        /// <param name="width">影格寬度（單位 px）</param>
        /// <param name="height">影格高度（單位 px）</param>
        /// <returns>影格</returns>
        public GcWicBitmap NewFrame(float width, float height)
        {
            // Converts a size given at 96 per inch to pixels at Resolution, rounding up any
            // fraction of 0.1 or more: 100 at 150 DPI is 156.25 + 0.9 = 157.15, giving 157, while
            // 816 at 300 DPI gives exactly 2550.
            var pxWidth = (int)(this._resolution * width / 96.0f + 0.9f);
            var pxHeight = (int)(this._resolution * height / 96.0f + 0.9f);

            var lastFrame = this._frame;
            if (lastFrame != null)
            {
                // The previous page is always encoded first, even when it is about to be reused.
                this.FlushFrame(lastFrame);
                // Only pixel size decides reuse; a frame of the same size is returned again even
                // if Opaque or Resolution changed since it was created.
                if (lastFrame.PixelWidth != pxWidth || lastFrame.PixelHeight != pxHeight)
                {
                    lastFrame.Dispose();
                    lastFrame = null;
                }
            }
            if (lastFrame == null)
            {
                // New frames carry this writer's license data and the shared font cache, which is
                // created here on first need.
                var bitmap = new GcWicBitmap(this._WicFactory);
                bitmap.CreateImage(pxWidth, pxHeight, this._opaque, this._resolution, this._resolution);
                bitmap.LicenseData = this._license;
                if (this._fontCache == null)
                {
                    this._fontCache = new FontCache();
                }
                bitmap.SetFontCache(this._fontCache);
                this._frame = bitmap;
                lastFrame = bitmap;
            }
            // The returned bitmap stays owned by the writer, which disposes it when it is replaced
            // or in Dispose.
            return lastFrame;
        }

        #endregion
        #region private methods

        private void Init(ImagingFactory otherFactory)
        {
            if (otherFactory != null)
            {
                this._WicFactory = otherFactory;
            }
            else
            {
                this._WicFactory = ImagingFactory.Create();
                this._ownWicFactory = true;
            }
            // The encoder is bound to the stream now; pages are appended in the order frames are
            // flushed.
            _encoder = DX.WIC.TiffBitmapEncoder.Create(this._WicFactory, _stream);
        }

        private void FlushFrame(GcWicBitmap f)
        {
            var g = f.Graphics;
            // Any graphics still open on the bitmap is disposed first, which also clears the
            // bitmap's Graphics link.
            g?.Dispose();
            GcWicBitmap tr = null;
            if (_frameTrans != null)
            {
                // With FrameTransform set, a transformed copy is encoded instead of the bitmap,
                // and that copy is disposed once written.
                tr = f.Transform(_frameTrans);
            }
            using (var frameEnc = DX.WIC.BitmapFrameEncode.Create(this._encoder))
            {
                // Quality and method are set before Initialize and read at flush time, so each
                // page uses the values current when it is written.
                frameEnc.Options.CompressionQuality = _compressionLevel;
                frameEnc.Options.TiffCompressionMethod = _compression;
                frameEnc.Initialize();
                if (tr != null)
                {
                    frameEnc.WriteSource(tr.NativeBitmap);
                }
                else
                {
                    frameEnc.WriteSource(f.NativeBitmap);
                }
                frameEnc.Commit();
            }
            tr?.Dispose();
        }

        #endregion
    }
}
