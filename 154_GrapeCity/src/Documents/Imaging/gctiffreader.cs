using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
	/// <summary>
	/// Reads a single or multi-frame TIFF file.
	/// </summary>
	internal class GcTiffReader : IDisposable
	{
		private readonly string _mFilePath;
		private Stream _mStream;
		private ReferenceCounter _mLease;
		private BufferReader _mDecoder;
		private LicenseInfo _operationLicenseFlags;

		private List<TiffFrame> _mFrames;
		private WeakReference<byte[]> _mTiffData;
		private readonly long _mStreamStartPosition;
		private bool _mOwnStream;

		/// <summary>
		/// Applies a license key to this instance.
		/// </summary>
		/// <param name="key">The license key.</param>
		[MethodImpl(MethodImplOptions.NoInlining)] // Constraint: Assembly.GetCallingAssembly() must return user's assembly
		public void ApplyLicenseKey(string key)
		{
			var isInternalCaller = LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
			LicenseValidator2.ValidateLicense(isInternalCaller, key, true);

			_operationLicenseFlags = LicenseManager.GetLicenseInfo(key, isInternalCaller);
		}

		/// <summary>
		/// Gets a value indicating whether license key is applied.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool IsLicensed
		{
			get
			{
				return LicenseManager.IsValid(_operationLicenseFlags);
			}
		}		

		internal LicenseInfo License
		{
			get { return _operationLicenseFlags; }
			set { _operationLicenseFlags = value; }
		}


		/// <summary>
		/// Creates a new instance of <see cref="GcTiffReader"/> class from the specified TIFF file.
		/// </summary>
		/// <param name="filePath">The TIFF path from which to create the <see cref="GcTiffReader"/>.</param>
		/// <param name="frameIndex">Identifies the frame index to read, or -1 to read TIFF metadata only.</param>
		public GcTiffReader(string filePath, int frameIndex = -1)
		{
			_mFilePath = filePath;
			// When built from a path the reader opens the file itself and always owns it. Stream
			// start position stays 0.
			_mStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess);
			_mOwnStream = true;
			Load(frameIndex);
		}

		/// <summary>
		/// Creates a new instance of <see cref="GcTiffReader"/> class from the specified <see cref="Stream"/>.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> from which to create the <see cref="GcTiffReader"/>.</param>
		/// <param name="ownStream">true to take ownership of the <see cref="Stream"/> and have the <see cref="GcTiffReader"/> dispose it in the <see cref="GcTiffReader.Dispose()"/> method;
		/// otherwise, false. The default is false.</param>
		/// <param name="frameIndex">Identifies the frame index to read, or -1 to read TIFF metadata only.</param>
		public GcTiffReader(Stream stream, bool ownStream = false, int frameIndex = -1)
		{
			_mStream = stream ?? throw new ArgumentNullException(nameof(stream));
			// Directory offsets are followed by seeking, so the stream must be seekable as well as
			// readable.
			if (!stream.CanSeek || !stream.CanRead)
			{
				throw new Exception(Strings.NeedSeekForTiffReader);
			}
			_mOwnStream = ownStream;
			// Offsets stored in the file are relative to where the data starts, so a TIFF embedded
			// mid-stream is read relative to this position.
			_mStreamStartPosition = stream.Position;
			Load(frameIndex);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="T:GrapeCity.Documents.Imaging.GcTiffReader"/>.
		/// </summary>
		public void Dispose()
		{
			// A null stream marks the reader as disposed, so repeated Dispose calls do nothing.
			if (_mStream != null)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="T:GrapeCity.Documents.Imaging.GcTiffReader"/> class.
		/// </summary>
		~GcTiffReader()
		{
			Dispose(false);
		}


		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:GrapeCity.Documents.Imaging.GcTiffReader"/> and optionally releases the managed resources. 
		/// </summary>
		/// <param name="disposing">
		/// If disposing equals true, the method has been called directly
		/// or indirectly by a user's code. Managed and unmanaged resources
		/// can be disposed.
		/// If disposing equals false, the method delegate is called by the
		/// runtime from inside the finalizer and you should not reference
		/// other objects. Only unmanaged resources can be disposed.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_mOwnStream)
				{
					// When a lease is shared, the stream is disposed only when Release reports
					// this was the last holder. Without a lease an owned stream is disposed
					// straight away.
					if (_mLease == null || _mLease.Release())
					{
						_mStream.Dispose();
					}
				}
				// Ownership and lease are cleared so a second Dispose(true) can never release or
				// dispose the stream again.
				_mOwnStream = false;
				_mLease = null;
				_mStream = null;
				_mDecoder.Dispose();
				_mDecoder = null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="GrapeCity.Documents.Imaging.GcTiffReader"/> is disposed.
		/// </summary>
		/// <value><see langword="true"/> if disposed; otherwise, <see langword="false"/>.</value>
		public bool IsDisposed => _mStream == null;

		/// <summary>
		/// Gets the path of the TIFF file.
		/// </summary>
		public string FilePath => _mFilePath;

		/// <summary>
		/// Gets the source <see cref="Stream"/> of the reading.
		/// </summary>
		public Stream Stream => _mStream;

		public long StreamStartPosition => _mStreamStartPosition;

		/// <summary>
		/// true to take ownership of the Stream and have the GcTiffReader dispose it in the Dispose method; otherwise, false. 
		/// The default is false.
		/// </summary>		
		public bool OwnStream => _mOwnStream;

		internal ReferenceCounter Lease
		{
			get { return _mLease; }
			set { _mLease = value; }
		}

		/// <summary>
		/// An list of <see cref="T:GrapeCity.Documents.Imaging.TiffFrame"/>.
		/// </summary>
		public List<TiffFrame> Frames => _mFrames;

		internal BufferReader StreamReader => _mDecoder;

		internal WeakReference<byte[]> CachedBytes
		{
			get => _mTiffData;
			set => _mTiffData = value;
		}

		/// <summary>
		/// lastFrameIndex -1 reads every directory. 0 reads only the first. A positive n skips n
		/// directories, reading only their offsets, and then reads directory n. So the list holds
		/// one frame or fewer, with its true index.
		/// </summary>
		void Load(int lastFrameIndex)
		{
			BufferReader decoder = new BufferReader();
			_mDecoder = decoder;
			decoder.LoadFrom(_mStream, 8);
			var magic = decoder.ReadUInt32();
			// Bytes 'M','M',42 read little-endian mark a big-endian file; 'I','I',42 means
			// little-endian. Anything else is rejected.
			if (magic == 0x2A004D4D)
			{
				// MM (Motorola)
				decoder.BigEndian = true;
			}
			else if (magic != 0x002A4949)
			{
				throw new Exception(Strings.UndeterminedTiff);
			}
			var off = decoder.ReadUInt32();
			_mFrames = new List<TiffFrame>();
			int frameIndex = 0;
			var visitedOffsets = new HashSet<uint>();
			// Each directory offset is followed only once, so a loop of offsets in a damaged file
			// ends instead of running forever.
			while (off != 0 && visitedOffsets.Add(off))
			{
				_mStream.Seek(_mStreamStartPosition + off, SeekOrigin.Begin);
				if (lastFrameIndex <= 0)
				{
					var tf = new TiffFrame(this, frameIndex);
					off = tf.ReadDirectory(decoder);
					_mFrames.Add(tf);
					if (lastFrameIndex == 0)
					{
						break;
					}
				}
				else
				{
					decoder.LoadFrom(_mStream, 2);
					// A directory is a 2-byte entry count followed by 12-byte entries and then the
					// 4-byte next offset. For 10 entries, 120 bytes are skipped to reach that
					// offset.
					_mStream.Seek(decoder.ReadUInt16() * 12, SeekOrigin.Current);
					decoder.LoadFrom(_mStream, 4);
					off = decoder.ReadUInt32();
					--lastFrameIndex;
				}
				// The frame index counts skipped directories too, so a frame read after skipping n
				// keeps index n.
				++frameIndex;
			}
		}
	}
}
