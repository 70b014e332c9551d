/*
 * Opens a TIFF image through WIC and exposes its pages as WicTiffFrame objects. A constructor
 * either opens the file itself or takes a readable, seekable stream. Init then borrows or creates
 * a WIC imaging factory, wraps the stream for WIC, initializes a TIFF decoder with on-demand
 * caching and builds the frame list. The frames, decoder, WIC stream, factory and stream stay
 * alive together until Dispose, which releases them in reverse order of creation and closes the
 * stream and factory only when this reader owns them. Licensing state and a weak byte-buffer
 * reference are held here and exposed through internal properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Imaging.Windows.Localization;
using GrapeCity.Documents.Devices;
using LicenseData = GrapeCity.Documents.OpenType.LicenseInfo;
using LicenseKeys = GrapeCity.Documents.OpenType.LicenseManager;
using RefCounter = GrapeCity.Documents.OpenType.ReferenceCounter;

namespace GrapeCity.Documents.Imaging.Windows
{
    /// <summary>
    /// 讀取圖片檔。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GcWicTiffReader : IDisposable
    {
        #region private/internal fields

        /// <summary>
        /// Set only by the path constructor; stays null when reading from a caller's stream.
        /// </summary>
        private string _filePath;
        private Stream _stream;
        /// <summary>
        /// Exposed as LicenseChecker and cleared at the end of Dispose whatever its Release
        /// returns.
        /// </summary>
        private RefCounter _securityZoneAccess;
        private DX.WIC.ImagingFactory _wicFactory;
        private LicenseData _license;
        /// <summary>
        /// Non-null after Init, though it may be empty when the requested frame index is past the
        /// last page; Dispose sets it back to null.
        /// </summary>
        private List<WicTiffFrame> _frames;
        private DX.WIC.TiffBitmapDecoder _decoder;
        private DX.WIC.WicStream _wicStream;
        /// <summary>
        /// Only stored and returned through FrameCache; being weak, it lets the buffer be collected
        /// once nothing else holds it.
        /// </summary>
        private WeakReference<byte[]> _weakStreamBuffer;
        /// <summary>
        /// Recorded only by the stream constructor; a reader opened by path keeps 0.
        /// </summary>
        private long _streamStartPosition;

        /// <summary>
        /// True only when Init created the factory, and it decides whether Dispose disposes it; the
        /// public OwnWicFactory setter can change it after construction.
        /// </summary>
        private bool _ownWicFactory;
        private bool _ownStream;

        #endregion

        #region public API

        /// <summary>
        /// 應用正式版授權碼。
        /// </summary>
        /// <param name="key">授權碼。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyLicenseKey(string key)
        {
            // NoInlining keeps GetCallingAssembly pointing at the real caller of ApplyLicenseKey,
            // whose result is passed on to validation.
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
        /// 暗碼。
        /// </summary>
        internal LicenseData License { get => this._license; set => this._license = value; }

        /// <summary>
        /// 初始化 <see cref="GcWicTiffReader"/> 類別的新執行個體。
        /// </summary>
        /// <param name="filePath">檔案路徑。</param>
        /// <param name="frameIndex">要取出的影格索引，-1 為取出所有影格。</param>
        /// <param name="imagingFactory">WIC ImagingFactory。</param>
        public GcWicTiffReader(string filePath, int frameIndex = -1, DX.WIC.ImagingFactory imagingFactory = null)
        {
            // Checked before any stream is opened, so an unsupported platform throws without
            // leaving a file handle behind.
            if (!GcWicBitmap.IsSupported)
                throw new Exception(Strings.WicNotAvailable);

            this._filePath = filePath;
            // Opened read-only with FileShare.Read so other readers can open the same file
            // meanwhile; RandomAccess hints that the decoder seeks rather than reads sequentially.
            this._stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096,
                FileOptions.RandomAccess);
            this._ownStream = true;
            Init(imagingFactory, frameIndex);        
        }

        /// <summary>
        /// 初始化 <see cref="GcWicTiffReader"/> 類別的新執行個體。
        /// </summary>
        /// <param name="stream">檔案串流。</param>
        /// <param name="ownStream">自動處理檔案。</param>
        /// <param name="frameIndex">要取出的影格索引，-1 為取出所有影格。</param>
        /// <param name="imagingFactory">WIC ImagingFactory。</param>
        public GcWicTiffReader(Stream stream, bool ownStream = false, int frameIndex = -1, DX.WIC.ImagingFactory imagingFactory = null)
        {
            if (!GcWicBitmap.IsSupported)
                throw new Exception(Strings.WicNotAvailable);

            // A null stream throws before the capability check, and streams that cannot seek or
            // read are refused because the decoder needs random access.
            this._stream = stream ?? throw new ArgumentNullException(nameof(stream));
            if (!stream.CanSeek || !stream.CanRead)
            {
                throw new Exception(Strings.NeedSeekForTiffReader);
            }
            this._ownStream = ownStream;
            // The position at construction is kept and exposed as StreamStartPosition.
            this._streamStartPosition = stream.Position;
            Init(imagingFactory, frameIndex);
        }

        /// <summary>
        /// 釋放對象使用的資源。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 釋放對象。
        /// </summary>
        ~GcWicTiffReader()
        {
            // Dispose(false) releases nothing; only an explicit Dispose frees the frames, decoder,
            // factory and stream.
            this.Dispose(false);
        }

        /// <summary>
        /// 釋放對象。
        /// </summary>
        /// <param name="disposing">是否正在釋放對象，非終止設為 <see langword="false"/>。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A null stream marks an already disposed reader, so repeated Dispose calls return
                // here.
                if (this._stream == null)
                    return;

                //釋放內部使用的資源
                var frames = this._frames;
                // The field is cleared before the loop, then frames are disposed from last to
                // first, ahead of the decoder and WIC stream they came from.
                this._frames = null;
                for (int i = frames.Count - 1; i >= 0; i--)
                {
                    frames[i].Dispose();
                }

                this._decoder.Dispose();
                this._decoder = null;
                this._wicStream.Dispose();
                this._wicStream = null;
                // A factory passed in by the caller is left alive; only the reference is dropped.
                if (this._ownWicFactory)
                {
                    this._wicFactory.Dispose();
                }
                this._wicFactory = null;

                //釋放檔案串流
                if (this._ownStream)
                {
                    // When a LicenseChecker counter is attached, the result of its Release() decides
                    // whether the owned stream is closed.
                    if (this._securityZoneAccess == null || this._securityZoneAccess.Release())
                    {
                        this._stream.Dispose();
                    }
                }
                // Ownership and the checker are reset even when the stream was left open, so
                // nothing later can close it through this reader.
                this._ownStream = false;
                this._securityZoneAccess = null;
                this._stream = null;
            }
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        private void Init(DX.WIC.ImagingFactory otherFactory, int frameIndex)
        {
            // A caller-supplied factory is borrowed; otherwise a new one is created and marked as
            // owned for Dispose.
            if (otherFactory != null)
            {
                this._wicFactory = otherFactory;
            }
            else
            {
                this._wicFactory = DX.WIC.ImagingFactory.Create();
                this._ownWicFactory = true;
            }
            _decoder = DX.WIC.TiffBitmapDecoder.Create(this._wicFactory);
            this._wicStream = DX.WIC.WicStream.Create(this._wicFactory, _stream);
            // CacheOnDemand lets WIC read pixel data only when a frame needs it, which is why the
            // stream has to stay open for the reader's lifetime.
            this._decoder.Initialize(this._wicStream, DX.WIC.DecodeOptions.CacheOnDemand);
            int frameCount = this._decoder.GetFrameCount();
            // Any negative index loads every page: a 3-page file gives frames numbered 0, 1 and 2.
            if (frameIndex < 0)
            {
                var frames = new List<WicTiffFrame>(frameCount);
                this._frames = frames;
                for (int i = 0; i < frameCount; i++)
                {
                    frames.Add(new WicTiffFrame(this, this._decoder.GetFrame(i), i));
                }
            }
            else if (frameIndex < frameCount)
            {
                // An index in range yields a one-item list whose frame keeps its page number, e.g.
                // index 1 of 3 gives a single frame numbered 1.
                this._frames = new List<WicTiffFrame>()
                {
                    new WicTiffFrame(this, this._decoder.GetFrame(frameIndex), frameIndex)
                };
            }
            else
            {
                // An index at or past the page count, e.g. 5 for a 3-page file, gives an empty
                // list rather than an exception.
                this._frames = new List<WicTiffFrame>();
            }
        }

        #endregion

        #region internal properties

        /// <summary>
        /// 檔案路徑。
        /// </summary>
        public string FilePath => this._filePath;

        /// <summary>
        /// 檔案串流。
        /// </summary>
        public Stream Stream => this._stream;

        /// <summary>
        /// Zero for a reader opened by file path.
        /// </summary>
        public long StreamStartPosition => this._streamStartPosition;

        /// <summary>
        /// 是否自動處理檔案。
        /// </summary>
        public bool OwnStream => this._ownStream;

        internal RefCounter LicenseChecker
        {
            get => _securityZoneAccess;
            set => _securityZoneAccess = value;
        }

        /// <summary>
        /// Only stored here; Dispose does not touch it.
        /// </summary>
        internal WeakReference<byte[]> FrameCache { get => _weakStreamBuffer; set => this._weakStreamBuffer = value; }

        /// <summary>
        /// 取得影格列表。
        /// </summary>
        public List<WicTiffFrame> Frames => this._frames;


        /// <summary>
        /// WIC ImagingFactory 物件。
        /// </summary>
        public DX.WIC.ImagingFactory WicFactory => this._wicFactory;

        /// <summary>
        /// 是否自動處理 WIC ImagingFactory 物件。
        /// </summary>
        public bool OwnWicFactory { get => _ownWicFactory; set => this._ownWicFactory = value; }


        #endregion
    }
}
