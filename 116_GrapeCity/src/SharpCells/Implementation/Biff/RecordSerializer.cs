/*
 * Base for every record handler: it holds the 16-bit record id and, unless overridden, skips a
 * record's body on read.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal abstract class RecordSerializer
	{
		protected const int RecordLimit = 8224;
		short id;

		public abstract void Write(SerializationManager manager, Context context);

		protected RecordSerializer(RecordId id)
		{
			this.id=(short)id;
		}

		protected RecordSerializer(short id)
		{
			this.id=id;
		}

		public virtual short Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Called with the stream just past the record id, so the next 16 bits are the payload
		/// length.
		/// </summary>
		public virtual void Read(SerializationManager manager, Context context)
		{
			EatRecord(manager);
		}

		public static void EatRecord(SerializationManager manager)
		{
			short num1=manager.BinaryReader.ReadInt16();
			// Seeks forward by that length from the current position, leaving the stream at the
			// next record's id.
			manager.BinaryReader.BaseStream.Seek(num1, SeekOrigin.Current);
		}
	}
}
