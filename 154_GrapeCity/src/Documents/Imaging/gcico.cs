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
	/// Represents an ICO file.
	/// </summary>
	internal class GcIco : IDisposable
	{
		private readonly List<IcoFrame> _mFrames;
		private LicenseInfo _mOperationLicenseFlags;
		private bool _disposed;

		/// <summary>
		/// Applies a license key to this instance.
		/// </summary>
		/// <param name="key">The license key.</param>
		[MethodImpl(MethodImplOptions.NoInlining)] // Constraint: Assembly.GetCallingAssembly() must return user's assembly
		public void ApplyLicenseKey(string key)
		{
			var isInternalCaller = LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
			LicenseValidator2.ValidateLicense(isInternalCaller, key, true);

			_mOperationLicenseFlags = LicenseManager.GetLicenseInfo(key, isInternalCaller);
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
				return LicenseManager.IsValid(_mOperationLicenseFlags);
			}
		}

		internal LicenseInfo License
		{
			get { return _mOperationLicenseFlags; }
			set { _mOperationLicenseFlags = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GcIco"/> class.
		/// </summary>
		public GcIco()
		{
			_mFrames = new List<IcoFrame>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GcIco"/> class from a stream.
		/// </summary>
		/// <param name="stream">The stream that contains ico data.</param>
		public GcIco(Stream stream) : this()
		{
			Load(stream);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GcIco"/> class from a byte array.
		/// </summary>
		/// <param name="bytes">The byte array that contains ico data.</param>
		public GcIco(byte[] bytes) : this()
		{
			using (var stream = new MemoryStream(bytes))
			{
				Load(stream);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GcIco"/> class from file.
		/// </summary>
		/// <param name="path">The path of ico file.</param>
		public GcIco(string path) : this()
		{
			Load(path);
		}

		internal GcIco(Stream stream, int frameIndex) : this()
		{
			Load(stream, frameIndex);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="T:GrapeCity.Documents.Imaging.GcIco"/>.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="T:GrapeCity.Documents.Imaging.GcIco"/> class.
		/// </summary>
		~GcIco()
		{
			Dispose(false);
		}


		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:GrapeCity.Documents.Imaging.GcIco"/> and optionally releases the managed resources. 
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
				var frames = _mFrames;
				for (int i = 0; i < frames.Count; i++)
				{
					frames[i].Dispose();
				}
				frames.Clear();
			}
			_disposed = true;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="GrapeCity.Documents.Imaging.GcIco"/> is disposed.
		/// </summary>
		/// <value><see langword="true"/> if disposed; otherwise, <see langword="false"/>.</value>
		public bool IsDisposed => _disposed;

		/// <summary>
		/// A list of <see cref="T:GrapeCity.Documents.Imaging.IcoFrame"/>.
		/// </summary>
		public List<IcoFrame> Frames => _mFrames;

		/// <summary>
		/// Loads an ICO file given a valid file path.
		/// </summary>		
		/// <param name="path">A string with the file path.</param>
		public void Load(string path)
		{
			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
			{
				Load(fs);
			}
		}

		/// <summary>
		/// Loads an ICO from a byte array.
		/// </summary>
		/// <param name="bytes">The byte array with ICO data.</param>
		public void Load(byte[] bytes)
		{
			using (var stream = new MemoryStream(bytes))
			{
				Load(stream);
			}
		}


		/// <summary>
		/// Loads an ICO from a stream.
		/// </summary>
		/// <param name="stream">The stream with ICO data.</param>
		/// <exception cref="Exception"/>
		public unsafe void Load(Stream stream)
		{
			if (!stream.CanRead)
				throw new Exception(Strings.CannotReadImageFromStream);
			MemoryStream ms = null;
            if (!stream.CanSeek)
			{
                ms = new MemoryStream();
				stream.CopyTo(ms);
				ms.Position = 0;
				stream = ms;
			}
			using (var reader = new PinnedStreamReader(stream))
			{
				int reserved = 0;
				int type = 0;
				// Header fields stay zero when the stream is shorter than 6 bytes, so the check
				// below rejects it as a bad file instead of reading past the end.
				int count = 0;
				if (reader.Length >= 6)
				{
					reader.ReadIntoBuffer(6);
					var header = reader.TakePointer(6);
					reserved = PinnedStreamReader.ReadLittleEndianInt16(header);
					type = PinnedStreamReader.ReadLittleEndianInt16(header + 2);
					count = PinnedStreamReader.ReadLittleEndianInt16(header + 4);
				}

				// The type must be 1 or 2 and reserved must be 0. The count must be 1 to 256, and
				// the stream must hold the whole 16-byte-per-entry directory; for 3 entries that
				// is 3 * 16 + 6 = 54 bytes.
				if (type != 1 && type != 2 || reserved != 0 || count > 256 || count == 0 || reader.Length < count * 16 + 6)
					throw new Exception(Strings.InvalidFormatOfIcoFile);

				// Frames already in the list from an earlier Load are kept, so only entries added
				// by this call get their image data read.
				int sm = _mFrames.Count;
				reader.ReadIntoBuffer(count * 16);
				// All directory entries are parsed from the one buffered block first. Image data
				// is read in a second pass, since reading it would move the reader off the
				// directory.
				for (int i = 0; i < count; i++)
				{
					_mFrames.Add(new IcoFrame(this, reader));
				}
				for (int i = sm; i < _mFrames.Count; i++)
				{
					_mFrames[i].ReadFrame(reader);
				}
			}
			// Only the temporary copy made for a non-seekable stream is disposed here; the
			// caller's stream is left open.
			ms?.Dispose();
		}

		/// <summary>
		/// Reads just one entry and its image. An index outside 0 to count-1 leaves the frame list
		/// unchanged and throws nothing.
		/// </summary>
		private unsafe void Load(Stream stream, int frameIndex)
		{
			if (!stream.CanRead)
				throw new Exception(Strings.CannotReadImageFromStream);
			MemoryStream ms = null;
			if (!stream.CanSeek)
			{
				ms = new MemoryStream();
				stream.CopyTo(ms);
				ms.Position = 0;
				stream = ms;
			}
			using (var reader = new PinnedStreamReader(stream))
			{
				int reserved = 0;
				int type = 0;
				int count = 0;
				if (reader.Length >= 6)
				{
					reader.ReadIntoBuffer(6);
					var header = reader.TakePointer(6);
					reserved = PinnedStreamReader.ReadLittleEndianInt16(header);
					type = PinnedStreamReader.ReadLittleEndianInt16(header + 2);
					count = PinnedStreamReader.ReadLittleEndianInt16(header + 4);
				}

				if (type != 1 && type != 2 || reserved != 0 || count > 256 || count == 0 || reader.Length < count * 16 + 6)
					throw new Exception(Strings.InvalidFormatOfIcoFile);

				if (frameIndex < count && frameIndex >= 0)
				{
					if (frameIndex > 0)
					{
						// Entry n starts at 6 + n * 16, for example 38 for index 2. Index 0 needs
						// no seek because the reader already sits just past the 6-byte header.
						reader.Seek(frameIndex * 16 + 6);
					}
					reader.ReadIntoBuffer(16);
					var i = new IcoFrame(this, reader);
					i.ReadFrame(reader);
					_mFrames.Add(i);
				}
			}
			if (ms != null)
                ms.Dispose();
		}

		/// <summary>
		/// Saves an ICO file to the specified filepath.
		/// </summary>		
		/// <param name="filePath">The path of the new ICO file.</param>
		public void Save(string filePath)
		{
			// Nothing is written, and no file is created, when there are no frames.
			if (_mFrames.Count > 0)
			{
				using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.RandomAccess))
				{
					DoSave(stream);
				}
			}
		}

		/// <summary>
		/// Saves an ICO file to the specified stream.
		/// </summary>
		/// <remarks>The stream must be a seekable and writable stream.</remarks>
		/// <param name="stream">The output writable stream. The stream will be seekable</param>
		public void Save(Stream stream)
		{
			// With no frames this returns before checking the stream, so even a null stream is
			// accepted silently.
			if (_mFrames.Count > 0)
			{
				if (stream == null)
					throw new ArgumentNullException(nameof(stream));
				if (!stream.CanSeek || !stream.CanWrite)
					throw new Exception(Strings.NeedSeekForIcoWriter);

				DoSave(stream);
			}
		}

		/// <exception cref="IOException"/>

		private unsafe void DoSave(Stream stream)
		{
			// The directory count field allows at most 256 entries here; frames beyond the first
			// 256 are not written.
			int icoFramesCount = Math.Min(256, _mFrames.Count);
			using (var writer = new UnmanagedByteWriter(stream))
			{
				// Room for the header and the whole directory is reserved up front. Entry sizes
				// and offsets are only known after the frames are written, so the directory is
				// filled in afterwards.
				var header = writer.ReserveBytes(icoFramesCount * 16 + 6);
				UnmanagedByteWriter.WriteLittleEndianInt16(header, 0);
				// Type 1 is always written, so a file loaded as type 2 is saved as type 1.
				UnmanagedByteWriter.WriteLittleEndianInt16(header + 2, 1);
				UnmanagedByteWriter.WriteLittleEndianInt16(header + 4, icoFramesCount);
				writer.Flush();

				for (int i = 0; i < icoFramesCount; i++)
				{
					_mFrames[i].WriteFrame(writer);
				}

				// The end position is remembered so the writer can be returned there after
				// patching the directory, leaving the stream positioned after all the data.
				var tp = writer.Offset;
				writer.Seek(6);

				for (int i = 0; i < icoFramesCount; i++)
				{
					var bi = _mFrames[i];
					var w = bi.EncodedWidth;
					var h = bi.EncodedHeight;
					var bpp = bi.BitsPerPixel;

					header = writer.ReserveBytes(16);
					// One byte holds width and height; 256 or more is stored as 0.
					header[0] = (byte)(w >= 256 ? 0 : w);
					header[1] = (byte)(h >= 256 ? 0 : h);
					// A palette color count is stored only for depths below 8 (for example 4 bpp
					// gives 16). Deeper images store 0.
					header[2] = (byte)(bpp < 8 ? 1 << bpp : 0);
					header[3] = 0;
					// Color planes are always written as 1.
					UnmanagedByteWriter.WriteLittleEndianInt16(header + 4, 1);
					UnmanagedByteWriter.WriteLittleEndianInt16(header + 6, bpp);
					// EntrySize and EntryOffset are read after WriteFrame, so this loop must stay
					// after the frame-writing loop.
					UnmanagedByteWriter.WriteLittleEndianInt32(header + 8, bi.EntrySize);
					UnmanagedByteWriter.WriteLittleEndianInt32(header + 12, bi.EntryOffset);

				}
				writer.Flush();
				writer.Seek(tp);
			}

		}
	}
}
