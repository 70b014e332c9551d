/*
 * Holds one raw record as a typed id plus a payload byte array. It is written back in the same id,
 * length, payload layout, and Clone makes a deep copy.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BiffRecord : ICloneable
	{
		public RecordId id;
		public byte[] Data;

		public BiffRecord(ushort id, byte[] data)
		{
			// The ushort id is reinterpreted as a 16-bit signed value before the enum cast, so ids
			// above 32767 keep their bit pattern.
			this.id = (RecordId)(short)id;
			this.Data = data;
		}
		public BiffRecord(short id, byte[] data)
		{
			this.id=(RecordId)id;
			Data = data;
		}
		public BiffRecord(ushort id, BinaryReader br)
		{
			this.id = (RecordId)(short)id;
			// The caller has already consumed the record id. This constructor reads only the
			// 16-bit length and then exactly that many payload bytes.
			ushort dataSize = br.ReadUInt16();
			Data = br.ReadBytes(dataSize);
		}
		
		public virtual void Write(BinaryWriter bw)
		{
			bw.Write((short)id);
			bw.Write((short)Data.Length);
			bw.Write(Data);
		}

		public virtual object Clone()
		{
			// The payload array is cloned, so editing the copy's Data does not affect this record.
			return new BiffRecord((ushort)(short)id, (byte[])Data.Clone());
		}
	}
}
