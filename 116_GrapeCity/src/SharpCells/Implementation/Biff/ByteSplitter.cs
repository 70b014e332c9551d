/*
 * Splits a large payload into a leading record plus Continue records of at most 8224 bytes, and
 * joins such chains back into one byte array on read. ReadStrings also drops the per-fragment
 * character-type byte from Continue records whose value is 0 or 1. Both readers rewind the stream
 * by two bytes, so the record id that ended the chain stays unread for the next reader.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class ByteSplitter
	{
		/// <summary>
		/// The largest payload written in any single record of a split chain.
		/// </summary>
		private const int MaxDataSize = 8224;

		protected byte[] data;

		public ByteSplitter(byte[] data)
		{
			this.data=data;
		}

		public ByteSplitter()
		{
		}

		public virtual void Write(BinaryWriter bw, RecordId id)
		{
			// The loop runs Length/8224 + 1 times. Example: 10000 bytes gives two records,
			// carrying 8224 and 1776 bytes. A length that is an exact multiple of 8224, such as
			// 8224, ends with a zero-length Continue record, and empty data gives one zero-length
			// record.
			for (int i=0; i< data.Length/MaxDataSize+1;i++)
			{
				if (i == 0)
				{
					// the first record identifier is the id parametr
					bw.Write((short)id);
				}
				else
				{
					bw.Write((short)RecordId.Continue);
				}
				// The chunk length is 8224 while more than 8224 bytes remain after this chunk, and
				// otherwise the remaining byte count.
				bw.Write((ushort)((data.Length - ((i+1) * MaxDataSize))> 0 ? MaxDataSize : data.Length - i*MaxDataSize));
				bw.Write(data, i*MaxDataSize, ((data.Length - ((i+1) * MaxDataSize)) > 0 ? MaxDataSize : (data.Length - i*MaxDataSize)));
			}
		}

		/// <summary>
		/// Expects the first record's id to be consumed already, and starts at its length field.
		/// Records whose id is Continue or constId are appended in order until another id appears.
		/// </summary>
		public byte[] Read(BinaryReader br, ushort constId)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(br.ReadBytes(br.ReadUInt16()));
	
			short nextRecordId;
			// Records with id constId are appended as well as Continue records, so repeated
			// records of the same type are merged into one buffer.
			while(((nextRecordId = br.ReadInt16()) == (short)RecordId.Continue) || (nextRecordId== constId))
			{
				bw.Write(br.ReadBytes(br.ReadUInt16()));
			}
			// Steps back over the id that ended the loop so the caller can read it again.
			br.BaseStream.Position -= sizeof(short);
			data = ms.ToArray();
			return data;
		}

		public byte[] ReadStrings(BinaryReader br, ushort constId)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(br.ReadBytes(br.ReadUInt16()));
	
			short nextRecordId;
			while(((nextRecordId = br.ReadInt16()) == (short)RecordId.Continue) || (nextRecordId== constId))
			{
				UInt16 recordSize=br.ReadUInt16();
				// Only Continue fragments carry a leading character-type byte. It is subtracted
				// from the length and kept in the output only when greater than 1.
				if(nextRecordId==(short)RecordId.Continue)
				{
					byte typeOfChars=br.ReadByte();
					recordSize--;
					if(typeOfChars>1)
						bw.Write(typeOfChars);
				}
				bw.Write(br.ReadBytes(recordSize));
			}
			br.BaseStream.Position -= sizeof(short);
			data = ms.ToArray();
			return data;
		}
	}
}
