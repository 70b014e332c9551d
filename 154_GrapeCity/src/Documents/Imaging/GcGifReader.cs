/*
 * Parses a GIF from a seekable stream, recording each frame's geometry, timing, palette and data
 * offsets without decoding pixels, then decodes a frame's LZW-compressed index data on demand. The
 * constructors run ReadStructure once. It walks the header, the optional global palette and the
 * block sequence until the end block or the requested frame, and gathers comments, the loop count
 * and an embedded ICC profile along the way. Later calls such as GetCommentData, ReadLocalPalette
 * and DecodeFrameIndices seek the shared stream back to stored offsets and read through one pinned
 * ReadBuffer2, so they move the stream position and must not overlap on one reader. Derived arrays
 * are held through weak references and rebuilt after collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;
using LicenseManager = GrapeCity.Documents.OpenType.LicenseManager;

namespace GrapeCity.Documents.Imaging
{
	internal class GcGifReader : IDisposable
	{
		/// <summary>
		/// Holds one pinned byte array that is reused across reads, so callers can reach the last
		/// bytes read through a raw pointer. Pointer stays valid until a FillFrom needs a larger
		/// array, or until Dispose.
		/// </summary>
		internal class ReadBuffer2 : IDisposable
		{
			private byte[] _buffer;

			private unsafe byte* _pointer;

			private System.Runtime.InteropServices.GCHandle _handle;

			private int _bytesRead;

			internal ReadBuffer2()
			{
			}

			/// <summary>
			/// Releases the pin only when a buffer was allocated, so disposing an unused or already
			/// disposed buffer does nothing.
			/// </summary>
			public unsafe void Dispose()
			{
				if (_pointer != null)
				{
					_pointer = null;
					_bytesRead = 0;
					_handle.Free();
					_buffer = null;
				}
				GC.SuppressFinalize(this);
			}

			~ReadBuffer2()
			{
			}

			internal unsafe byte* Pointer
			{
				get
				{
					return _pointer;
				}
			}

			internal int BytesRead => _bytesRead;

			/// <summary>
			/// Reads count bytes into the start of the buffer, and BytesRead gives how many
			/// arrived. A large enough existing array is reused; otherwise its pin is freed and a
			/// larger array is pinned, which changes Pointer, so callers re-read Pointer after each
			/// fill. A count of zero or less leaves BytesRead at 0.
			/// </summary>
			internal unsafe void FillFrom(Stream stream, int count)
			{
				_bytesRead = 0;
				if (_pointer != null)
				{
					if (_buffer.Length < count)
					{
						_handle.Free();
					}
					else
					{
						if (count > 0)
						{
							_bytesRead = BitFlags.bk(stream, _buffer, 0, count);
						}
						return;
					}
				}
				if (count > 0)
				{
					_buffer = new byte[GetCapacity(count)];
					_bytesRead = BitFlags.bk(stream, _buffer, 0, count);
					_handle = System.Runtime.InteropServices.GCHandle.Alloc(_buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
					_pointer = (byte*)(void*)_handle.AddrOfPinnedObject();
				}
			}

			/// <summary>
			/// Gives new arrays headroom so later, slightly larger reads can reuse them: requests
			/// below 2048 get 3072, those below 131071 get one and a half times the size (4000
			/// becomes 6000), and larger ones get exactly the size.
			/// </summary>
			private static int GetCapacity(int size)
			{
				if (size < 2048)
				{
					size = 3072;
				}
				else if (size < 131071)
				{
					size = (size >> 1) * 3;
				}
				return size;
			}
		}

		/// <summary>
		/// dataOffset is the position of the comment's first sub-block size byte and dataLength its
		/// summed payload size; the bytes are reloaded whenever the weak cache has been collected.
		/// </summary>
		private class CommentEntry
		{
			internal WeakReference<byte[]> cachedData;

			internal long dataOffset;

			internal int dataLength;
		}

		private readonly string _filePath;

		private Stream _stream;

		private readonly long _startPosition;

		private ReferenceCounter _streamOwnership;

		private ReadBuffer2 _readBuffer;

		private LicenseInfo _license;

		private IReadOnlyList<GifFrame> _frames;

		private WeakReference<byte[]> _cachedBytes;

		private WeakReference<int[]> _codeTable;

		private WeakReference<PaletteEntry[]> _cachedPalette;

		private WeakReference<uint[]> _globalPaletteCache;

		private byte[] _globalPalette;

		private byte[] _iccProfile;

		private List<CommentEntry> _comments;

		/// <summary>
		/// Stays 1 unless a loop-count application extension is found.
		/// </summary>
		private int _loopCount = 1;

		private float _pixelAspectRatio;

		private float _dpiX;

		private float _dpiY;

		private int _globalPaletteSize;

		private int _screenWidth;

		private int _screenHeight;

		private int _blockOffset;

		private bool _ownStream;

		internal LicenseInfo LicenseState
		{
			get
			{
				return _license;
			}
			set
			{
				_license = value;
			}
		}

		/// <summary>
		/// NoInlining keeps this method in its own frame, so GetCallingAssembly reports the
		/// assembly that called it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyLicenseKey(string key)
		{
			bool flag = LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
			LicenseValidator2.ValidateLicense(flag, key, true);
			_license = LicenseManager.d(key, flag);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public bool IsLicensed => LicenseManager.a(_license);

		/// <summary>
		/// Opens the file read-only with read sharing and owns the stream, so the start position
		/// stays 0. A frameIndex of 0 or more stops parsing after that frame, leaving Frames with
		/// only the frames up to it; -1 never matches, so all frames are parsed.
		/// </summary>
		public GcGifReader(string filePath, int frameIndex = -1)
		{
			_filePath = filePath;
			_stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess);
			_ownStream = true;
			try
			{
				ReadStructure(frameIndex);
			}
			catch
			{
				// Closes the stream just opened before rethrowing, because the caller never
				// receives an instance to dispose.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Requires a readable, seekable stream because later reads seek back to recorded offsets.
		/// The current position is kept as StreamStartPosition. With ownStream false, the caller
		/// stays responsible for closing the stream.
		/// </summary>
		public GcGifReader(Stream stream, bool ownStream = false, int frameIndex = -1)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			_stream = stream;
			if (!stream.CanSeek || !stream.CanRead)
			{
				throw new Exception(Strings.NeedSeekForGifReader);
			}
			_ownStream = ownStream;
			_startPosition = stream.Position;
			try
			{
				ReadStructure(frameIndex);
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// After the first call _stream is null, so further calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (_stream != null)
			{
				Dispose(disposing: true);
				GC.SuppressFinalize(this);
			}
		}

		~GcGifReader()
		{
			Dispose(disposing: false);
		}

		/// <summary>
		/// Under disposing, the stream is closed only if this reader owns it and either no counter
		/// is shared or Release returns true. The read buffer is disposed in every case. The
		/// finalizer path does no work.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_ownStream && (_streamOwnership == null || _streamOwnership.Release()))
				{
					_stream.Dispose();
				}
				_ownStream = false;
				_streamOwnership = null;
				_stream = null;
				_readBuffer.Dispose();
				_readBuffer = null;
			}
		}

		public bool IsDisposed => _stream == null;

		public int LogicalScreenWidth => _screenWidth;

		public int LogicalScreenHeight => _screenHeight;

		public float PixelAspectRatio => _pixelAspectRatio;

		public float DpiX => _dpiX;

		public float DpiY => _dpiY;

		public string FilePath => _filePath;

		public Stream Stream => _stream;

		public long StreamStartPosition => _startPosition;

		public bool OwnStream => _ownStream;

		internal ReferenceCounter StreamOwnership
		{
			get
			{
				return _streamOwnership;
			}
			set
			{
				_streamOwnership = value;
			}
		}

		public IReadOnlyList<GifFrame> Frames => _frames;

		public byte[] IccProfileData
		{
			get
			{
				return _iccProfile;
			}
			set
			{
				_iccProfile = value;
			}
		}

		public int LoopCount => _loopCount;

		public int CommentCount
		{
			get
			{
				if (_comments != null)
				{
					return _comments.Count;
				}
				return 0;
			}
		}

		public bool HasGlobalPalette => _globalPalette != null;

		/// <summary>
		/// Returns null when no comments exist or the index is out of range.
		/// </summary>
		public string GetComment(Encoding textEncoding, int commentIndex = 0)
		{
			if (textEncoding == null)
			{
				throw new ArgumentNullException("textEncoding");
			}
			byte[] commentData = GetCommentData(commentIndex);
			if (commentData != null)
			{
				return textEncoding.GetString(commentData);
			}
			return null;
		}

		public byte[] GetCommentData(int commentIndex = 0)
		{
			byte[] array = null;
			if (_comments != null && commentIndex >= 0 && commentIndex < _comments.Count)
			{
				CommentEntry entry = _comments[commentIndex];
				// Comment bytes are cached weakly; after collection they are read again from the
				// stream, which moves its position.
				if (entry.cachedData == null || !entry.cachedData.TryGetTarget(out array))
				{
					array = ReadCommentBytes(entry.dataOffset, entry.dataLength);
					entry.cachedData = new WeakReference<byte[]>(array);
				}
			}
			return array;
		}

		/// <summary>
		/// Builds the distinct opaque 0xFFRRGGBB colors of the global palette and caches the result
		/// weakly. If every frame that uses the global palette shares one transparent index, that
		/// entry is left out.
		/// </summary>
		public unsafe uint[] GetGlobalPalette()
		{
			if (_globalPalette == null)
			{
				return null;
			}
			if (_globalPaletteCache == null || !_globalPaletteCache.TryGetTarget(out var target))
			{
				// num ends as the shared transparent index, or as -1 when no frame uses the global
				// palette, one such frame lacks a transparent index, or two of them disagree.
				int num = -1;
				for (int i = 0; i < _frames.Count; i++)
				{
					GifFrame gifFrame = _frames[i];
					if (gifFrame.LocalPaletteSize == 0)
					{
						int transparentIndex = gifFrame.TransparentIndex;
						if (num < 0 && transparentIndex >= 0)
						{
							num = transparentIndex;
							continue;
						}
						if (transparentIndex < 0 || num != gifFrame.TransparentIndex)
						{
							num = -1;
							break;
						}
					}
				}
				// _globalPaletteSize is at most 256, so the stack buffer stays within 1 KB.
				int num2 = _globalPaletteSize;
				uint* ptr = stackalloc uint[num2];
				fixed (byte* value = _globalPalette)
				{
					byte* ptr2 = value;
					for (int j = 0; j < num2; j++)
					{
						// Packs each red, green, blue triple into one uint with full alpha.
						ptr[j] = (uint)(*ptr2 << 16 | ptr2[1] << 8 | ptr2[2]) | 0xFF000000u;
						ptr2 += 3;
					}
				}
				// Drops the transparent entry by moving the last entry into its slot: with 4
				// entries and index 1, entry 3 fills slot 1 and 3 entries remain.
				if (num >= 0 && num < num2)
				{
					num2--;
					if (num < num2)
					{
						ptr[num] = ptr[num2];
					}
				}
				if (num2 == 0)
				{
					target = new uint[0];
					_globalPaletteCache = new WeakReference<uint[]>(target);
					return target;
				}
				PixelOps.cp(ptr, num2);
				// After PixelOps.cp, this loop keeps the first value of each run of equal adjacent
				// values and compacts them to the front; num4 counts the values kept.
				uint* ptr3 = ptr + 1;
				uint num3 = *ptr;
				int num4 = 1;
				num2--;
				while (num2 != 0)
				{
					if (*ptr3 != num3)
					{
						ptr[num4] = num3 = *ptr3;
						num4++;
					}
					num2--;
					ptr3++;
				}
				target = new uint[num4];
				fixed (uint* value3 = target)
				{
					PixelOps.fx(ptr, value3, num4);
				}
				_globalPaletteCache = new WeakReference<uint[]>(target);
			}
			return target;
		}

		internal ReadBuffer2 ReadBuffer => _readBuffer;

		internal WeakReference<byte[]> CachedBytes
		{
			get
			{
				return _cachedBytes;
			}
			set
			{
				_cachedBytes = value;
			}
		}

		internal WeakReference<PaletteEntry[]> CachedPalette
		{
			get
			{
				return _cachedPalette;
			}
			set
			{
				_cachedPalette = value;
			}
		}

		internal int BlockOffset
		{
			get
			{
				return _blockOffset;
			}
			set
			{
				_blockOffset = value;
			}
		}

		internal int GlobalPaletteSize => _globalPaletteSize;

		internal byte[] GlobalPaletteData => _globalPalette;

		/// <summary>
		/// Parses everything except pixel data. It reads the 13-byte header, the optional global
		/// palette, then the block sequence: extensions update the pending frame or reader-wide
		/// data, block value 44 completes a frame, and 59 ends parsing. Any other block value is
		/// passed over one byte at a time.
		/// </summary>
		private unsafe void ReadStructure(int frameIndex)
		{
			ReadBuffer2 buffer = (_readBuffer = new ReadBuffer2());
			long length = _stream.Length;
			// ptr is taken once here. Reads in this method stay far below the initial 3072-byte
			// capacity, so the buffer is never replaced.
			buffer.FillFrom(_stream, 13);
			uint num = 0u;
			ushort num2 = 0;
			byte* ptr = buffer.Pointer;
			if (buffer.BytesRead == 13)
			{
				num = *(uint*)ptr;
				num2 = *(ushort*)(ptr + 4);
			}
			// The first six bytes must match the signature, which is four fixed bytes followed by
			// one of two version values. A short read leaves num at zero, so the check fails.
			if (num != 944130375 || (num2 != 24889 && num2 != 24887))
			{
				throw new Exception(Strings.UndeterminedGif);
			}
			// Width and height are little-endian 16-bit values at offsets 6 and 8.
			_screenWidth = *(ushort*)(ptr + 6);
			_screenHeight = *(ushort*)(ptr + 8);
			_pixelAspectRatio = 1f;
			_dpiX = 96f;
			_dpiY = 96f;
			// A nonzero aspect byte gives the ratio (value + 15) / 64, which scales one DPI axis:
			// 113 gives 2.0 and a DpiY of 192, while 17 gives 0.5 and a DpiX of 192.
			if (ptr[12] != 0)
			{
				float num3 = (ptr[12] + 15) / 64f;
				_pixelAspectRatio = num3;
				if (num3 >= 1f)
				{
					_dpiY *= num3;
				}
				else
				{
					_dpiX /= num3;
				}
			}
			int num4 = ptr[10];
			// The low three bits give 2^(bits+1) entries, so 7 gives 256. The size is stored even
			// when bit 0x80 says no global palette follows.
			_globalPaletteSize = 1 << (num4 & 7) + 1;
			if ((num4 & 0x80) != 0)
			{
				int num5 = _globalPaletteSize * 3;
				_globalPalette = BitFlags.bi(_stream, num5);
			}
			List<GifFrame> list = new List<GifFrame>();
			int index = 0;
			int baseFrame = -1;
			int blockType;
			// ReadRequiredByte throws at end of stream, so a file without its end block fails
			// rather than looping.
			while ((blockType = ReadRequiredByte()) != 59)
			{
				GifFrame frame = null;
				// Each extension starts with a label and its first sub-block size. Consecutive
				// extensions are handled here before the next image block.
				for (; blockType == 33; blockType = ReadRequiredByte())
				{
					ReadExact(2);
					// This extension carries disposal, user input, delay and transparency. It
					// creates the pending frame that the following image block fills in;
					// ReadExact(5) also consumes the terminator.
					if (*ptr == 249 && ptr[1] == 4)
					{
						if (frame == null)
						{
							frame = new GifFrame(this, index);
						}
						ReadExact(5);
						frame.DisposalMethod = (GifDisposalMethod)((*ptr >> 2) & 3);
						frame.UserInput = (*ptr & 2) != 0;
						frame.DelayTime = ptr[1] | (ptr[2] << 8);
						if ((*ptr & 1) != 0)
						{
							frame.TransparentIndex = ptr[3];
						}
					}
					else if (*ptr == 254)
					{
						// Walks the comment's sub-blocks only to total their sizes and record
						// where they start; ReadCommentBytes reads the text later. Each seek must
						// leave at least one byte before the end of the stream.
						int commentLength = 0;
						int subBlock = ptr[1];
						long position = _stream.Position;
						// ReadExact(2) already consumed the first size byte, so the comment starts
						// one position back.
						long commentStart = position - 1;
						while (subBlock != 0)
						{
							commentLength += subBlock;
							if (position + subBlock + 1 >= length)
							{
								throw new Exception(Strings.UnexpectedGifData);
							}
							position = _stream.Seek(subBlock, SeekOrigin.Current) + 1;
							subBlock = _stream.ReadByte();
						}
						if (_comments == null)
						{
							_comments = new List<CommentEntry>();
						}
						_comments.Add(new CommentEntry
						{
							dataOffset = commentStart,
							dataLength = commentLength
						});
					}
					else
					{
						int blockSize;
						if (*ptr == byte.MaxValue && ptr[1] == 11)
						{
							// Reads the 11 identifier bytes plus the next sub-block size and
							// compares them as three uints. One identifier yields the loop count,
							// another an ICC profile, and any other is skipped.
							ReadExact(12);
							uint num14 = *(uint*)ptr;
							uint num15 = *(uint*)(ptr + 4);
							uint num16 = *(uint*)(ptr + 8);
							if (num14 == 1398031694 && num15 == 1162887491 && num16 == 53489202)
							{
								ReadExact(4);
								// The 4-byte sub-block holds a leading byte, the 16-bit loop count
								// and the next sub-block size.
								_loopCount = ptr[1] | (ptr[2] << 8);
								blockSize = ptr[3];
							}
							else if (num14 == 1380139849 && num15 == 826753607 && (num16 & 0xFFFFFF) == 3289392)
							{
								blockSize = (byte)(num16 >> 24);
								MemoryStream memoryStream = new MemoryStream(500);
								// Each ReadExact reads a sub-block plus the following size byte,
								// so ptr[blockSize] is the next size, and 0 ends the profile.
								while (blockSize != 0)
								{
									ReadExact(blockSize + 1);
									ptr = buffer.Pointer;
									int num17 = (int)memoryStream.Length;
									memoryStream.SetLength(num17 + blockSize);
									fixed (byte* destination = memoryStream.GetBuffer())
									{
										PixelOps.fw(ptr, destination + num17, blockSize);
									}
									blockSize = ptr[blockSize];
								}
								// Profiles under 128 bytes, or of 50,000,000 bytes or more, are
								// discarded.
								if (memoryStream.Length >= 128 && memoryStream.Length < 50000000)
								{
									_iccProfile = memoryStream.ToArray();
								}
								memoryStream.Dispose();
							}
							else
							{
								blockSize = ptr[11];
							}
						}
						else
						{
							blockSize = ptr[1];
						}
						// Skips any remaining sub-blocks by seeking. blockSize is already 0 after
						// a profile, so nothing more is skipped in that case.
						if (blockSize > 0)
						{
							long position = _stream.Position;
							do
							{
								if (position + blockSize + 1 >= length)
								{
									throw new Exception(Strings.UnexpectedGifData);
								}
								position = _stream.Seek(blockSize, SeekOrigin.Current) + 1;
								blockSize = _stream.ReadByte();
							}
							while (blockSize != 0);
						}
					}
				}
				if (blockType == 59)
				{
					break;
				}
				// Only block value 44 starts an image; any other value is skipped.
				if (blockType != 44)
				{
					continue;
				}
				if (frame == null)
				{
					frame = new GifFrame(this, index);
				}
				// The 9-byte descriptor holds left, top, width and height as 16-bit values, plus a
				// flags byte: 0x40 marks interlacing and 0x80 a local palette, sized the same way
				// as the global one.
				ReadExact(9);
				frame.Left = *(ushort*)ptr;
				frame.Top = *(ushort*)(ptr + 2);
				frame.Width = *(ushort*)(ptr + 4);
				frame.Height = *(ushort*)(ptr + 6);
				num4 = ptr[8];
				frame.IsInterlaced = (num4 & 0x40) != 0;
				if ((num4 & 0x80) != 0)
				{
					frame.LocalPaletteSize = 1 << (num4 & 7) + 1;
					// DataLength keeps the offset of the local palette so ReadLocalPalette can
					// seek back to it; the palette bytes themselves are skipped here.
					frame.DataLength = _stream.Position;
					int num18 = frame.LocalPaletteSize * 3;
					if (frame.DataLength + num18 >= length)
					{
						throw new Exception(Strings.UnexpectedGifData);
					}
					_stream.Seek(num18, SeekOrigin.Current);
				}
				else if (_globalPalette == null)
				{
					throw new Exception(Strings.GlobalColorTableRequired);
				}
				// The first byte goes into ExtraFlags, which DecodeFrameIndices uses as the
				// minimum code size; the second is the first data sub-block size.
				ReadExact(2);
				frame.ExtraFlags = *ptr;
				int dataLength = 0;
				int num19 = ptr[1];
				long dataPosition = _stream.Position;
				// DataStart points at that size byte, which DecodeFrameIndices reads first after
				// seeking there.
				frame.DataStart = dataPosition - 1;
				while (num19 != 0)
				{
					dataLength += num19;
					if (dataPosition + num19 + 1 >= length)
					{
						throw new Exception(Strings.UnexpectedGifData);
					}
					dataPosition = _stream.Seek(num19, SeekOrigin.Current) + 1;
					num19 = _stream.ReadByte();
				}
				frame.PixelDataLength = dataLength;
				// BasedOnFrame names the earlier frame this one is drawn over. A frame with
				// transparency takes the current base as is. An opaque frame that leaves part of
				// the screen uncovered walks back through the base chain, skipping every frame it
				// fully covers. An opaque full-screen frame gets no assignment here.
				if (frame.TransparentIndex >= 0)
				{
					frame.BasedOnFrame = baseFrame;
				}
				else if (baseFrame >= 0)
				{
					int left = frame.Left;
					int num20 = frame.Right;
					int top = frame.Top;
					int num21 = frame.Bottom;
					if (left > 0 || top > 0 || num20 < _screenWidth || num21 < _screenHeight)
					{
						GifFrame gifFrame3 = list[baseFrame];
						while (gifFrame3.Left >= left && gifFrame3.Top >= top && gifFrame3.Right <= num20 && gifFrame3.Bottom <= num21)
						{
							baseFrame = gifFrame3.BasedOnFrame;
							if (baseFrame < 0)
							{
								break;
							}
							gifFrame3 = list[baseFrame];
						}
						frame.BasedOnFrame = baseFrame;
					}
				}
				list.Add(frame);
				// Stops after the requested frame, so later frames are never parsed.
				if (frameIndex == index)
				{
					break;
				}
				// The next frame builds on this one unless disposal says otherwise. Restoring the
				// background drops the base when this frame had none or covered the whole screen,
				// and restoring the previous state uses the frame before this one.
				baseFrame = index;
				switch (frame.DisposalMethod)
				{
				case GifDisposalMethod.RestoreToBackgroundColor:
					if (frame.BasedOnFrame < 0 || (frame.Left == 0 && frame.Top == 0 && frame.Width >= _screenWidth && frame.Height >= _screenHeight))
					{
						baseFrame = -1;
					}
					break;
				case GifDisposalMethod.RestoreToPrevious:
					baseFrame = index - 1;
					break;
				}
				index++;
			}
			_frames = list;
		}

		/// <summary>
		/// Fills the shared buffer with exactly count bytes or throws; callers must re-read Pointer
		/// afterwards.
		/// </summary>
		internal void ReadExact(int count)
		{
			_readBuffer.FillFrom(_stream, count);
			if (_readBuffer.BytesRead != count)
			{
				throw new Exception(Strings.UnexpectedGifData);
			}
		}

		internal int ReadRequiredByte()
		{
			int num = _stream.ReadByte();
			if (num < 0)
			{
				throw new Exception(Strings.UnexpectedGifData);
			}
			return num;
		}

		/// <summary>
		/// Seeks to the stored palette offset and returns the raw 3-byte entries, which moves the
		/// stream position.
		/// </summary>
		internal byte[] ReadLocalPalette(GifFrame frame)
		{
			_stream.Seek(frame.DataLength, SeekOrigin.Begin);
			int num = frame.LocalPaletteSize * 3;
			return BitFlags.bi(_stream, num);
		}

		/// <summary>
		/// Rebuilds the payload by copying each sub-block in turn. Each ReadExact also reads the
		/// next size byte, and a size of 0 ends the loop. length must equal the total recorded
		/// during parsing.
		/// </summary>
		internal unsafe byte[] ReadCommentBytes(long offset, int length)
		{
			_stream.Seek(offset, SeekOrigin.Begin);
			byte[] array = new byte[length];
			int num = 0;
			int num2;
			for (num2 = ReadRequiredByte(); num2 != 0; num2 = _readBuffer.Pointer[num2])
			{
				ReadExact(num2 + 1);
				PixelOps.fu(_readBuffer.Pointer, array, num, num2);
				num += num2;
			}
			return array;
		}

		/// <summary>
		/// Decodes the frame's LZW data into one palette index per pixel, in stream order. Codes
		/// are read least-significant bit first across sub-blocks. Output that would pass
		/// Width*Height ends decoding early; pixels never reached stay 0, and with no data the
		/// whole array stays 0.
		/// </summary>
		internal unsafe byte[] DecodeFrameIndices(GifFrame frame)
		{
			_stream.Seek(frame.DataStart, SeekOrigin.Begin);
			if (_codeTable == null || !_codeTable.TryGetTarget(out var target))
			{
				// The 4096-entry table is reused across decodes through a weak reference. Each
				// entry packs the prefix code in the high 16 bits and the appended byte in the low
				// bits.
				target = new int[4096];
				_codeTable = new WeakReference<int[]>(target);
			}
			byte[] array = new byte[frame.Width * frame.Height];
			int blockLeft = ReadRequiredByte();
			if (blockLeft == 0)
			{
				return array;
			}
			// Reads the block plus the next size byte, so when blockLeft drops to 0, *ptr holds
			// that next size.
			ReadExact(blockLeft + 1);
			byte* ptr = _readBuffer.Pointer;
			int minCodeSize = frame.ExtraFlags;
			// Rejects sizes above 11, whose first codes would already be wider than 12 bits.
			if (minCodeSize < 0 || minCodeSize > 11)
			{
				throw new Exception(Strings.UnexpectedGifData);
			}
			fixed (int* value = target)
			{
				fixed (byte* value2 = array)
				{
					int* ptr2 = value;
					byte* ptr3 = value2;
					byte* ptr6 = value2 + array.Length;
					// num is the clear code, num2 the end code, num3 the first table code, num4
					// the next free code, num5 the code width, num8 its mask, num6 and num7 the
					// bit count and bit buffer, and num9 the previous code (-1 after a clear).
					// With minimum size 2: clear 4, end 5, first free 6, width 3, mask 7.
					int num = 1 << minCodeSize;
					int num2 = num + 1;
					int num3 = num + 2;
					int num4 = num3;
					int num5 = minCodeSize + 1;
					int num6 = 0;
					int num7 = 0;
					int num8 = (1 << num5) - 1;
					int num9 = -1;
					while (true)
					{
						// At most two bytes are pulled per code, which always covers a width of 12
						// bits or less.
						if (num6 < num5)
						{
							if (blockLeft == 0)
							{
								blockLeft = *ptr;
								if (blockLeft == 0)
								{
									break;
								}
								ReadExact(blockLeft + 1);
								ptr = _readBuffer.Pointer;
							}
							num7 |= *ptr << num6;
							num6 += 8;
							ptr++;
							blockLeft--;
							if (num6 < num5)
							{
								if (blockLeft == 0)
								{
									blockLeft = *ptr;
									if (blockLeft == 0)
									{
										break;
									}
									ReadExact(blockLeft + 1);
									ptr = _readBuffer.Pointer;
								}
								num7 |= *ptr << num6;
								num6 += 8;
								ptr++;
								blockLeft--;
							}
						}
						int num10 = num7 & num8;
						num7 >>= num5;
						num6 -= num5;
						// Codes from num3 upward name table strings: below num4 they are known,
						// equal to num4 they are the string being defined now, and any higher code
						// throws.
						if (num10 >= num3)
						{
							if (num10 < num4)
							{
								// Follows prefix links writing bytes from last to first, stops at
								// a root, writes the final two bytes, then reverses the span in
								// place. num11 ends as the string's first byte, which completes
								// the new entry: previous code plus that byte.
								int code = num10;
								num10 = ptr2[num10];
								int num11 = num10 >> 16;
								byte* ptr4 = ptr3;
								while (num11 >= num3)
								{
									if (ptr3 >= ptr6)
									{
										return array;
									}
									*ptr3 = (byte)num10;
									ptr3++;
									num10 = ptr2[num11];
									num11 = num10 >> 16;
								}
								if (ptr6 - ptr3 < 2)
								{
									return array;
								}
								*ptr3 = (byte)num10;
								ptr3[1] = (byte)num11;
								byte* ptr5 = ptr3 + 1;
								ptr3 += 2;
								for (; ptr4 < ptr5; ptr4++, ptr5--)
								{
									byte b = *ptr4;
									*ptr4 = *ptr5;
									*ptr5 = b;
								}
								if (num4 < 4096)
								{
									ptr2[num4] = (num9 << 16) | num11;
									num4++;
									// When the next free code reaches 2^width, the width grows by
									// one, up to 12 bits: at width 3, adding code 7 makes num4 8
									// and the width 4.
									if (num4 == num8 + 1 && num4 != 4096)
									{
										num5++;
										num8 = (1 << num5) - 1;
									}
								}
								num9 = code;
								continue;
							}
							// The code being defined now decodes to the previous string followed
							// by its own first byte; for a single-byte previous code, that is the
							// byte twice.
							if (num10 == num4)
							{
								int num11 = 0;
								if (num9 < num)
								{
									if (ptr6 - ptr3 < 2)
									{
										return array;
									}
									*ptr3 = (byte)num9;
									ptr3[1] = (byte)num9;
									num11 = num9;
									ptr3 += 2;
								}
								else
								{
									num10 = ptr2[num9];
									num11 = num10 >> 16;
									byte* ptr4 = ptr3;
									while (num11 >= num3)
									{
										if (ptr3 >= ptr6)
										{
											return array;
										}
										*ptr3 = (byte)num10;
										ptr3++;
										num10 = ptr2[num11];
										num11 = num10 >> 16;
									}
									if (ptr6 - ptr3 < 3)
									{
										return array;
									}
									*ptr3 = (byte)num10;
									ptr3[1] = (byte)num11;
									ptr3[2] = (byte)num11;
									byte* ptr5 = ptr3 + 1;
									ptr3 += 3;
									for (; ptr4 < ptr5; ptr4++, ptr5--)
									{
										byte b = *ptr4;
										*ptr4 = *ptr5;
										*ptr5 = b;
									}
								}
								ptr2[num4] = (num9 << 16) | num11;
								num9 = num4;
								num4++;
								if (num4 == num8 + 1 && num4 != 4096)
								{
									num5++;
									num8 = (1 << num5) - 1;
								}
								continue;
							}
							throw new Exception(Strings.UnexpectedGifData);
						}
						// A root code stands for its own byte and also completes the entry
						// previous string plus this byte.
						if (num10 < num)
						{
							if (num9 >= 0 && num4 < 4096)
							{
								ptr2[num4] = (num9 << 16) | num10;
								num4++;
								if (num4 == num8 + 1 && num4 != 4096)
								{
									num5++;
									num8 = (1 << num5) - 1;
								}
							}
							num9 = num10;
							if (ptr3 >= ptr6)
							{
								return array;
							}
							*ptr3 = (byte)num10;
							ptr3++;
						}
						else if (num10 == num)
						{
							// A clear code resets the table and the width, so the next code adds
							// no entry.
							num9 = -1;
							num4 = num3;
							num5 = minCodeSize + 1;
							num8 = (1 << num5) - 1;
						}
						else if (num10 == num2)
						{
							// The end code stops decoding, as does a zero-size sub-block.
							break;
						}
					}
				}
			}
			return array;
		}
	}
}
