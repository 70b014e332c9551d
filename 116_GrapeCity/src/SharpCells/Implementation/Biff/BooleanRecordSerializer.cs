/*
 * Serializes a record whose payload is a single 16-bit flag, holding it in the value field.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class BooleanRecordSerializer : RecordSerializer
	{
		protected bool value;
		protected const short size = 2;
		protected const short trueValue= 1;
		protected const short falseValue = 0;

		public BooleanRecordSerializer(RecordId id) : this(id, false) {}
		public BooleanRecordSerializer(RecordId id, bool value) : base(id) 
		{
			this.value = value;
		}

		#region RecordSerializer

		public override void Read(SerializationManager manager, Context context)
		{
			// Discards the record length. The payload is assumed to be exactly one 16-bit word.
			manager.BinaryReader.ReadInt16();
			short reserved = manager.BinaryReader.ReadInt16();
			// Any non-zero word reads as true, while Write always stores 1 or 0.
			value = (reserved != falseValue);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(this.Id);
			manager.BinaryWriter.Write(size);
			manager.BinaryWriter.Write(value ? trueValue : falseValue );
		}
		#endregion

	}
}
