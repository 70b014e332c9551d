/*
 * Parses a RIFF or RF64 WAVE header. For RF64 it takes 64-bit sizes from the ds64 chunk, then
 * walks the chunks to read the fmt fields and find where the data chunk begins. At each failed
 * check it throws when throwOnError is set and returns null otherwise. The stream's Read trims
 * requests to whole blocks and passes full-block reads to DocumentUtilities.ReverseByteBlocks.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
	class WaveStream : PcmStreamBase
	{
		public WaveStream(Stream waveFile, AudioFormatInfo waveFormat, bool ownInputStream):base(waveFile, waveFormat, ownInputStream)
		{
		}

		public static AudioFormatInfo ParseWaveHeader(Stream waveFile, bool throwOnError)
		{
			// The reader is never disposed, which leaves waveFile open.
			var br = new BinaryReader(waveFile, Encoding.Default);

			var riffId = br.ReadInt32();
			if (riffId != RIFF_CHUNK && riffId != RF64_CHUNK) {
				if (throwOnError) {
					throw new FormatException("Not a WAVE file - no RIFF header.");
				} else {
					return null;
				}
			}

			// The RIFF size excludes the 8-byte RIFF header; for RF64 it is replaced by the ds64
			// value below.
			var fileSize = (long)br.ReadUInt32();

			var wavId = br.ReadInt32();
			if (wavId != WAV_CHUNK) {
				if (throwOnError) {
					throw new FormatException("Not a WAVE file - no WAVE header.");
				} else {
					return null;
				}
			}

			long dataSize = -1;
			if (riffId == RF64_CHUNK) {
				var ds64chunk = br.ReadInt32();
				if (ds64chunk != DS64_CHUNK) {
					if (throwOnError) {
						throw new FormatException("Invalid RF64 WAV file - No ds64 chunk found.");
					} else {
						return null;
					}
				}

				// The ds64 body starts with a 64-bit RIFF size and a 64-bit data size. The skip
				// passes over the rest of the body, so a size of 28 skips 12 bytes.
				var size = br.ReadInt32();
				fileSize = br.ReadInt64();
				dataSize = br.ReadInt64();
				br.BaseStream.Seek(size - 16, SeekOrigin.Current);
			}

			AudioFormatInfo format = null;
			var dataStart = -1L;

			// limit the search to the end of the riff if the length is given.  Otherwise, go to the end of the file
			var finalPosition = Math.Min(fileSize + 8, waveFile.Length) - 8;
			while (waveFile.Position < finalPosition)
			{
				var chunkIdentifier = br.ReadInt32();
				var chunkLength = br.ReadUInt32();

				var position = waveFile.Position;

				if (chunkIdentifier == DATA_CHUNK) {
					dataStart = position;
					// For RF64 the 32-bit data length is ignored in favour of the ds64 data size.
					if (riffId != RF64_CHUNK) {
						dataSize = chunkLength;
					}
				}
				else if (chunkIdentifier == FMT_CHUNK) {
					// The chunk must hold at least the 16 bytes read below; any extra bytes are
					// skipped by the seek.
					if (chunkLength > int.MaxValue || chunkLength < 16) {
						if (throwOnError) {
							throw new InvalidDataException(string.Format("Format chunk length must be between {0} and {1}.", 16, int.MaxValue));
						} else {
							return null;
						}
					}

					format = new AudioFormatInfo();
					// The raw format tag is cast directly, without checking it against known
					// encodings.
					format.encoding = (AudioEncoding)br.ReadUInt16();
					format.channels = br.ReadInt16();
					format.sampleRate = br.ReadInt32();
					format.averageBytesPerSecond = br.ReadInt32();
					format.blockAlign = br.ReadInt16();
					format.bitsPerSample = br.ReadInt16();
				}

				// The two Position terms cancel the bytes already read from this chunk, so the
				// seek lands at position + chunkLength.
				var seek = waveFile.Position + chunkLength - (waveFile.Position - position);
				if (seek >= finalPosition) {
					break;
				}
				waveFile.Position = seek;
			}

			if (format == null) {
				if (throwOnError) { throw new FormatException("Invalid WAV file - No fmt chunk found"); }
				return null;
			}

			// For RF64, dataSize can already be set from ds64, but a data chunk must still be
			// found.
			if (dataStart == -1 || dataSize == -1)
			{
				if (throwOnError) { throw new FormatException("Invalid WAV file - No data chunk found"); }
				return null;
			}

			format.dataStart = dataStart;
			format.dataSize = dataSize;

			return format;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			count = Math.Min((int)(Length - Position), count);
			if (count <= 0) {
				return 0;
			}
			if (count >= blockSizeInByte) {
				count -= count % blockSizeInByte;
			}
			var read = readStream.Read(buffer, offset, count);

			// A read that is not a whole number of blocks, such as 6 bytes with 4-byte blocks, is
			// returned unchanged, and 1-byte blocks need no reversal.
			if (blockSizeInByte == 1 || read % blockSizeInByte != 0) {
				return read;
			}
			DocumentUtilities.ReverseByteBlocks(buffer, offset, read, blockSizeInByte);
			return read;
        }
	}
}
