/*
 * Serializes a record whose body is one 16-bit value kept in the protected value field, which
 * subclasses can fill or read around these calls.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class ShortRecordSerializer : RecordSerializer
	{
		protected short value;

		protected const short size = 2;

		protected const short trueValue = 1;

		protected const short falseValue = 0;

		public ShortRecordSerializer(RecordId id, short value) : base(id)
		{
			this.value = value;
		}

		public override void Read(SerializationManager manager, Context context)
		{
			// Skips the length field; the 2-byte value follows it.
			manager.BinaryReader.ReadInt16();
			value = manager.BinaryReader.ReadInt16();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)2);
			manager.BinaryWriter.Write(value);
		}
	}
}
