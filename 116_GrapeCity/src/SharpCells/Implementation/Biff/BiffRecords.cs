/*
 * Keeps an ordered list of raw records. Read fills it from a stream as repeated id, length and
 * payload triples, and Write emits the records back in insertion order. The copy constructor, and
 * Clone through it, deep-copies every record.
 */
using System;
using System.Collections;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BiffRecords : ICloneable, IEnumerable
	{
		ArrayList records=new ArrayList();

		public BiffRecords()
		{
		}

		public BiffRecords(BiffRecords anotherRecords)
		{
			for (int i=0; i<anotherRecords.Count; i++)
			{
				// Each record is cloned, so the new collection shares no byte arrays with the
				// source.
				Add((BiffRecord)((ICloneable)anotherRecords.records[i]).Clone());
			}
		}

		public object Clone()
		{
			return new BiffRecords(this);
		}

		/// <summary>
		/// The key must be a boxed short and the value a byte array, because unboxing any other
		/// type throws InvalidCastException.
		/// </summary>
		public BiffRecord Add(object key, object value)
		{
			BiffRecord record = new BiffRecord((short)key, (byte[])value);
			records.Add(record);
			return record;
		}

		public BiffRecord Add(BiffRecord newRecord)
		{
			records.Add(newRecord);
			return newRecord;
		}

		public BiffRecord this[int index]
		{
			get
			{
				return records[index] as BiffRecord;
			}
		}
		
		/// <summary>
		/// The count is reported as a ushort.
		/// </summary>
		public ushort Count
		{
			get { return (ushort)records.Count; }
		}

		public void Write(BinaryWriter bw)
		{
            for (int i = 0; i < records.Count; i++)
			{
                ((BiffRecord)records[i]).Write(bw);
			}
		}

		/// <summary>
		/// Reads exactly count records. Each record is a signed 16-bit id, a signed 16-bit length,
		/// and that many bytes, and the collection has no end marker of its own.
		/// </summary>
		public void Read(ushort count, BinaryReader br)
		{
			for (int i=0; i<count ;i++)
			{
				short recordId = br.ReadInt16();
				short recordSize = br.ReadInt16();
				byte[] data = br.ReadBytes(recordSize);
				Add(recordId, data);
			}					
		}

		public IEnumerator GetEnumerator()
		{
			return records.GetEnumerator();
		}
	
	}
}
