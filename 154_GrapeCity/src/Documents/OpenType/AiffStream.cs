/*
 * Parses an AIFF or AIFC header by walking its chunks. COMM supplies the sample format and SSND
 * supplies where the sample bytes start and how many there are, and both end up in one
 * AudioFormatInfo. At each failed check the parser throws when throwOnError is set and returns
 * null otherwise. The stream class takes such a format info through its base constructor, and its
 * Read only trims request sizes.
 */
using System;
using System.IO;
using System.Text;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
	class AiffStream : PcmStreamBase
	{
		public AiffStream(Stream aiffFile, AudioFormatInfo waveFormat, bool ownInputStream):base(aiffFile, waveFormat, ownInputStream)
		{
		}

		public static AudioFormatInfo ParseAiffHeader(Stream aiffFile, bool throwOnError)
		{
			using (var binaryReader = new BigEndianBinaryReader(aiffFile, true))
			{
				if (binaryReader.ReadInt32LE() != FORM_CHUNK) {
					if (throwOnError) { throw new FormatException("Not an AIFF file - no FORM header."); }
					return null;
				}

				var fileSize = binaryReader.ReadUInt32();

				var typeId = binaryReader.ReadInt32LE();
				if (typeId != ID_AIFF && typeId != ID_AIFC) {
					if (throwOnError) { throw new FormatException("Not an AIFF file - no AIFF/AIFC header."); }
					return null;
				}

				AudioFormatInfo aiffFormat = null;
				var ssndStart = -1L;
				var ssndLength = -1L;

				// The walk stops once fewer than 8 bytes remain, which is too few for another
				// chunk id and length.
				var finalPosition = aiffFile.Length - 8;
				while (aiffFile.Position < finalPosition)
				{
					var chunkId = binaryReader.ReadInt32LE();
					long chunkLength = binaryReader.ReadUInt32();
					// Chunk bodies are padded to an even length, so a declared length of 17
					// advances 18 bytes.
					chunkLength += chunkLength % 2;

					// This is where the chunk body starts; both the next-chunk seek and the SSND
					// data start are measured from it.
					var currentPos = aiffFile.Position;

					// A zero chunk id ends the walk early.
					if (chunkId == 0) {
						break;
					}
					else if (chunkId == COMM_CHUNK) {
						var numOfChannel = binaryReader.ReadInt16();
						var numOfFrames = binaryReader.ReadUInt32();
						var sampleSize = binaryReader.ReadInt16();
						var sampleRate = IeeeExtended.FromExtendedBytes(binaryReader.ReadBytes(10));

						var compressType = AudioEncoding.Pcm;
						// Only a COMM body longer than the 18 bytes read above (2+4+2+10) can hold
						// a compression code, and only AIFC files look at it. The code is matched
						// case-insensitively: alaw and ulaw are accepted and any other code
						// rejects the file.
						if (chunkLength > 18) {
							if (typeId == ID_AIFC) {
								var compressionTypeString = new ASCIIEncoding().GetString(binaryReader.ReadBytes(4)).ToLower();
								switch (compressionTypeString) {
									case "alaw":
										compressType = AudioEncoding.ALaw;
										break;
									case "ulaw":
										compressType = AudioEncoding.Mulaw;
										break;
									default:
										if (throwOnError) { throw new FormatException("Compressed AIFC is not supported."); }
										return null;
								}
							}
						}
					
						aiffFormat = new AudioFormatInfo();
						aiffFormat.encoding = compressType;
						aiffFormat.channels = numOfChannel;
						// The cast truncates toward zero, so 44100.0 becomes 44100.
						aiffFormat.sampleRate = (int)sampleRate;
						aiffFormat.averageBytesPerSecond = 0;
						// Integer division rounds odd sizes down, so 12-bit stereo gives 2 * 1 =
						// 2.
						aiffFormat.blockAlign = (short)(numOfChannel * (sampleSize/8)); // PCM_8bit:1, PCM_16bit:2.
						aiffFormat.bitsPerSample = sampleSize;
					}
					else if (chunkId == SSND_CHUNK) {
						// offset/blockSize includes in SSND chunk data.
						var offset = binaryReader.ReadUInt32();
						var blockSize = binaryReader.ReadUInt32();

						// The samples begin after the 4-byte offset and blockSize fields plus
						// offset, so a body at 1000 with offset 0 gives 1008.
						ssndStart = currentPos + 8 + offset;
						// The size is the padded chunk length minus those two 4-byte fields.
						ssndLength = (long)chunkLength - 8;
					}

					// Seeking from the body start skips any bytes of this chunk that were not
					// read.
					var seek = currentPos + chunkLength; // next chunk
					if (seek >= finalPosition) {
						break;
					}
					aiffFile.Position = seek;
				}

				if (aiffFormat == null) {
					if (throwOnError) { throw new FormatException("Invalid AIFF file - No COMM chunk found."); }
					return null;
				}
				// A COMM chunk alone is not enough; without SSND there is no sample data to point
				// at.
				if (ssndStart == -1 || ssndLength == -1) {
					if (throwOnError) { throw new FormatException("Invalid AIFF file - No SSND chunk found."); }
					return null;
				}

				aiffFormat.dataStart = ssndStart;
				aiffFormat.dataSize = ssndLength;

				return aiffFormat;
			}
		}

		/// <summary>
		/// Clamps to the bytes left, then rounds down to whole blocks when at least one block fits.
		/// With 4-byte blocks, 10 becomes 8 and 3 stays 3.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			count = Math.Min((int)(Length - Position), count);
			if (count <= 0) {
				return 0;
			}
			if (count >= blockSizeInByte) {
				count -= count % blockSizeInByte;
			}
			return readStream.Read(buffer, offset, count);
		}
	}
}
