using System;
using System.IO;
using System.IO.Compression;

namespace C1.Zip
{
	// output stream for a new zip entry: compresses what is written into memory or a
	// temporary file; closing it appends the entry to the zip file and rewrites the
	// central directory.
	internal class EntryWriteStream : Stream
	{
		C1ZipFile _owner;
		C1ZipEntry _entry;
		Stream _compressed;				// deflate data, in memory or in a temporary file
		string _tempFile;
		DeflateStream _deflater;
		Crc32Checksum _crc = new Crc32Checksum();
		long _crcValue;
		long _length;
		bool _truncated;

		public EntryWriteStream(C1ZipFile owner, string fileNameZipFrom, string entryName, DateTime date, bool storeInMemory)
		{
			_owner = owner;
			_entry = new C1ZipEntry(owner);
			_entry._SetFileName(entryName);
			_entry.Date = date;
			_entry._method = 8;
			if (fileNameZipFrom != null && (File.Exists(fileNameZipFrom) || Directory.Exists(fileNameZipFrom)))
			{
				_entry._attr = (uint)File.GetAttributes(fileNameZipFrom);
			}
			if (storeInMemory)
			{
				_compressed = new MemoryStream();
			}
			else
			{
				_tempFile = owner.TempFileName ?? Path.GetTempFileName();
				_compressed = new FileStream(_tempFile, FileMode.Create, FileAccess.ReadWrite);
			}
			_deflater = new DeflateStream(_compressed, GetLevel(owner.CompressionLevel), true);
		}

		static CompressionLevel GetLevel(CompressionLevelEnum level)
		{
			if (level == CompressionLevelEnum.NoCompression)
			{
				return CompressionLevel.NoCompression;
			}
			if (level >= CompressionLevelEnum.BestSpeed && level <= (CompressionLevelEnum)3)
			{
				return CompressionLevel.Fastest;
			}
			return CompressionLevel.Optimal;
		}

		// discards what was written: closing then leaves the zip file unchanged.
		public void Truncate()
		{
			_truncated = true;
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { return _length; } }
		public override long Position
		{
			get { return _length; }
			set { throw new NotSupportedException(); }
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_crcValue = _crc.ComputeCrc(_crcValue, buffer, offset, count);
			_length += count;
			_deflater.Write(buffer, offset, count);
		}

		public override void Flush() { }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing && _deflater != null)
			{
				_deflater.Dispose();
				_deflater = null;
				try
				{
					if (!_truncated)
					{
						AppendEntry();
					}
				}
				finally
				{
					_compressed.Close();
					if (_tempFile != null)
					{
						File.Delete(_tempFile);
					}
				}
			}
			base.Dispose(disposing);
		}

		// writes local header and data where the central directory started, then the directory again.
		void AppendEntry()
		{
			_entry._crc32 = (uint)_crcValue;
			_entry._sizeUncompressed = _length;
			_entry._sizeCompressed = _compressed.Length;
			bool encrypt = !string.IsNullOrEmpty(_owner.PasswordText);
			if (encrypt)
			{
				_entry._flags |= 1;
				_entry._sizeCompressed += ZipEntryCryptoStream.HeaderSize;
			}

			Stream stream = null;
			try
			{
				stream = _owner.OpenForWrite(_owner.FileName);
				long start = _owner.OffsetAdjustment + _owner.CentralDirectoryOffset;
				stream.SetLength(start);
				stream.Position = start;
				_entry._offsetLocalHeader = _owner.CentralDirectoryOffset;
				_entry._SaveHeader(stream);

				_compressed.Position = 0;
				if (encrypt)
				{
					var crypto = new ZipEntryCryptoStream(_entry, stream);
					var header = new byte[ZipEntryCryptoStream.HeaderSize];
					crypto.WriteEncryptionHeader(_entry._crc32, header);
					stream.Write(header, 0, header.Length);
					C1ZipFile.CopyStream(crypto, _compressed, _compressed.Length);
				}
				else
				{
					C1ZipFile.CopyStream(stream, _compressed, _compressed.Length);
				}

				_owner.EntryList.Add(_entry);
				_owner.WriteArchiveTrailer(stream);
				stream.Flush();
			}
			finally
			{
				_owner.CloseStreamIfOwned(stream);
			}
		}
	}
}
