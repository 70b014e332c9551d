using System;
using System.IO;
using System.Text;

namespace C1.Zip
{
	// one entry of a C1ZipFile: its central directory record and local header.
	internal class C1ZipEntry
	{
		// *** fields

		internal C1ZipFile _owner;				// zip file that holds the entry
		internal string _fileName = String.Empty;
		internal string _comment = String.Empty;
		internal ushort _flags;					// general purpose bit flags
		internal ushort _method;				// 0 = stored, 8 = deflated
		internal ushort _dosTime;
		internal ushort _dosDate;
		internal uint _crc32;
		internal long _sizeCompressed;
		internal long _sizeUncompressed;
		internal uint _attr;					// external (DOS) attributes
		internal long _offsetLocalHeader;		// relative to C1ZipFile.OffsetAdjustment
		internal long _lenHeaderOfLocalFile;	// size of the local header, set by _ReadHeader

		const ushort FlagEncrypted = 0x0001;
		const ushort FlagDataDescriptor = 0x0008;
		const ushort FlagUtf8 = 0x0800;
		const int CentralHeaderSize = 46;
		const int LocalHeaderSize = 30;
		const ushort Zip64ExtraId = 0x0001;

		static readonly byte[] CentralHeaderSignature = { (byte)'P', (byte)'K', 0x01, 0x02 };
		static readonly byte[] LocalHeaderSignature = { (byte)'P', (byte)'K', 0x03, 0x04 };

		// *** constructor

		internal C1ZipEntry(C1ZipFile owner)
		{
			_owner = owner;
		}

		// *** properties

		public string FileName { get { return _fileName; } }
		public string Comment { get { return _comment; } }
		public long SizeCompressedLong { get { return _sizeCompressed; } }
		public long SizeUncompressedLong { get { return _sizeUncompressed; } }
		public bool IsEncrypted { get { return (_flags & FlagEncrypted) != 0; } }
		internal bool _hasDataDescriptor { get { return (_flags & FlagDataDescriptor) != 0; } }

		public FileAttributes Attributes
		{
			get
			{
				var attr = (FileAttributes)(_attr & 0xFFFF);
				return attr == 0 ? FileAttributes.Normal : attr;
			}
		}

		public DateTime Date
		{
			get
			{
				try
				{
					return new DateTime(1980 + (_dosDate >> 9), (_dosDate >> 5) & 0x0F, _dosDate & 0x1F,
						_dosTime >> 11, (_dosTime >> 5) & 0x3F, (_dosTime & 0x1F) * 2);
				}
				catch (ArgumentException)
				{
					return DateTime.MinValue;
				}
			}
			set
			{
				if (value.Year < 1980)
				{
					value = new DateTime(1980, 1, 1);
				}
				_dosDate = (ushort)(((value.Year - 1980) << 9) | (value.Month << 5) | value.Day);
				_dosTime = (ushort)((value.Hour << 11) | (value.Minute << 5) | (value.Second / 2));
			}
		}

		// opens a stream that reads the uncompressed data of the entry.
		public Stream OpenReader()
		{
			return _owner.OpenEntryStream(this);
		}

		// *** internal (used by C1ZipFile and EntryWriteStream)

		Encoding NameEncoding
		{
			get { return (_flags & FlagUtf8) != 0 ? Encoding.UTF8 : _owner.TextEncoding; }
		}

		internal void _SetFileName(string name)
		{
			_fileName = name.Replace('\\', C1ZipFile.DirectorySeparator);
			if (_owner.TextEncoding.CodePage == Encoding.UTF8.CodePage)
			{
				_flags |= FlagUtf8;
			}
		}

		internal bool _NeedsCentralDir64()
		{
			return _sizeCompressed >= 0xFFFFFFFF || _sizeUncompressed >= 0xFFFFFFFF || _offsetLocalHeader >= 0xFFFFFFFF;
		}

		// reads a central directory record; returns false at the end of the directory.
		internal bool _ReadCentralDir(Stream stream)
		{
			var br = new BinaryReader(stream);
			var sig = br.ReadBytes(CentralHeaderSignature.Length);
			if (sig.Length != CentralHeaderSignature.Length || !C1ZipFile.MatchesSignatureAt(sig, CentralHeaderSignature, 0))
			{
				return false;
			}
			br.ReadUInt16();						// version made by
			br.ReadUInt16();						// version needed
			_flags = br.ReadUInt16();
			_method = br.ReadUInt16();
			_dosTime = br.ReadUInt16();
			_dosDate = br.ReadUInt16();
			_crc32 = br.ReadUInt32();
			_sizeCompressed = br.ReadUInt32();
			_sizeUncompressed = br.ReadUInt32();
			int lenName = br.ReadUInt16();
			int lenExtra = br.ReadUInt16();
			int lenComment = br.ReadUInt16();
			br.ReadUInt16();						// disk number start
			br.ReadUInt16();						// internal attributes
			_attr = br.ReadUInt32();
			_offsetLocalHeader = br.ReadUInt32();

			var name = br.ReadBytes(lenName);
			var extra = br.ReadBytes(lenExtra);
			var comment = br.ReadBytes(lenComment);
			if (name.Length != lenName || extra.Length != lenExtra || comment.Length != lenComment)
			{
				throw new ZipFileException(Localizer.GetString("Zip file is corrupted (wrong header size)."), _owner.FileName);
			}
			_fileName = NameEncoding.GetString(name);
			_comment = NameEncoding.GetString(comment);
			_ReadZip64Extra(extra);
			return true;
		}

		// values that don't fit their 32-bit fields are in the Zip64 extra field, in this order.
		void _ReadZip64Extra(byte[] extra)
		{
			int p = 0;
			while (p + 4 <= extra.Length)
			{
				int id = BitConverter.ToUInt16(extra, p);
				int len = BitConverter.ToUInt16(extra, p + 2);
				p += 4;
				if (id == Zip64ExtraId)
				{
					int q = p;
					if (_sizeUncompressed == 0xFFFFFFFF && q + 8 <= extra.Length) { _sizeUncompressed = BitConverter.ToInt64(extra, q); q += 8; }
					if (_sizeCompressed == 0xFFFFFFFF && q + 8 <= extra.Length) { _sizeCompressed = BitConverter.ToInt64(extra, q); q += 8; }
					if (_offsetLocalHeader == 0xFFFFFFFF && q + 8 <= extra.Length) { _offsetLocalHeader = BitConverter.ToInt64(extra, q); }
				}
				p += len;
			}
		}

		byte[] _Zip64Extra()
		{
			if (!_NeedsCentralDir64())
			{
				return new byte[0];
			}
			var ms = new MemoryStream();
			var bw = new BinaryWriter(ms);
			bw.Write(Zip64ExtraId);
			bw.Write((ushort)24);
			bw.Write(_sizeUncompressed);
			bw.Write(_sizeCompressed);
			bw.Write(_offsetLocalHeader);
			return ms.ToArray();
		}

		static uint _Cap(long value)
		{
			return value >= 0xFFFFFFFF ? 0xFFFFFFFF : (uint)value;
		}

		// writes the central directory record; returns its size in bytes.
		internal uint _SaveCentralDir(Stream stream)
		{
			var name = NameEncoding.GetBytes(_fileName);
			var comment = NameEncoding.GetBytes(_comment);
			var extra = _Zip64Extra();
			ushort version = (ushort)(extra.Length > 0 ? 45 : 20);

			var bw = new BinaryWriter(stream);
			bw.Write(CentralHeaderSignature);
			bw.Write(version);						// version made by (DOS)
			bw.Write(version);						// version needed
			bw.Write(_flags);
			bw.Write(_method);
			bw.Write(_dosTime);
			bw.Write(_dosDate);
			bw.Write(_crc32);
			bw.Write(extra.Length > 0 ? 0xFFFFFFFF : (uint)_sizeCompressed);
			bw.Write(extra.Length > 0 ? 0xFFFFFFFF : (uint)_sizeUncompressed);
			bw.Write((ushort)name.Length);
			bw.Write((ushort)extra.Length);
			bw.Write((ushort)comment.Length);
			bw.Write((ushort)0);					// disk number start
			bw.Write((ushort)0);					// internal attributes
			bw.Write(_attr);
			bw.Write(extra.Length > 0 ? 0xFFFFFFFF : _Cap(_offsetLocalHeader));
			bw.Write(name);
			bw.Write(extra);
			bw.Write(comment);
			bw.Flush();
			return (uint)(CentralHeaderSize + name.Length + extra.Length + comment.Length);
		}

		// writes the local header that precedes the entry data.
		internal void _SaveHeader(Stream stream)
		{
			var name = NameEncoding.GetBytes(_fileName);
			var extra = _Zip64Extra();
			var bw = new BinaryWriter(stream);
			bw.Write(LocalHeaderSignature);
			bw.Write((ushort)(extra.Length > 0 ? 45 : 20));
			bw.Write(_flags);
			bw.Write(_method);
			bw.Write(_dosTime);
			bw.Write(_dosDate);
			bw.Write(_crc32);
			bw.Write(extra.Length > 0 ? 0xFFFFFFFF : (uint)_sizeCompressed);
			bw.Write(extra.Length > 0 ? 0xFFFFFFFF : (uint)_sizeUncompressed);
			bw.Write((ushort)name.Length);
			bw.Write((ushort)extra.Length);
			bw.Write(name);
			bw.Write(extra);
			bw.Flush();
			_lenHeaderOfLocalFile = LocalHeaderSize + name.Length + extra.Length;
		}

		// reads the local header and leaves the stream at the start of the entry data.
		internal void _ReadHeader(Stream stream)
		{
			stream.Position = _offsetLocalHeader + _owner.OffsetAdjustment;
			var br = new BinaryReader(stream);
			var sig = br.ReadBytes(LocalHeaderSignature.Length);
			if (sig.Length != LocalHeaderSignature.Length || !C1ZipFile.MatchesSignatureAt(sig, LocalHeaderSignature, 0))
			{
				throw new ZipFileException(Localizer.GetString("Zip file is corrupted (wrong local header)."), _fileName);
			}
			stream.Position += 22;					// version, flags, method, time, date, crc, sizes
			int lenName = br.ReadUInt16();
			int lenExtra = br.ReadUInt16();
			_lenHeaderOfLocalFile = LocalHeaderSize + lenName + lenExtra;
			stream.Position += lenName + lenExtra;
		}
	}
}
