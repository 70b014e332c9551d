/*
 * Serializes a record that has an identifier and no body: Write emits the id and a zero length,
 * and Read only consumes that length.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal sealed class SimpleRecordSerializer : RecordSerializer
	{
		public SimpleRecordSerializer(RecordId id) : base(id)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			manager.BinaryReader.ReadInt16();
		}

		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)0);
		}
	}
}
