/*
 * Serializes a record whose whole body is one 32-bit integer held in the serializer itself. The
 * constructor sets the value, Read replaces it with the value from the stream, and Write emits the
 * current value, so a value that was read carries into later writes on the same instance.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for IntRecordSerializer.
	/// </summary>
	internal class IntRecordSerializer : RecordSerializer
	{
		protected int value;
		protected const short size = 4;
		protected const short trueValue = 1;
		protected const short falseValue = 0;

		public IntRecordSerializer(RecordId id, int value) : base(id)
		{
			this.value = value;
		}

        public override void Read(SerializationManager manager, Context context)
        {
            var br = manager.BinaryReader;
            br.ReadInt16();
            value = br.ReadInt32();

        }

        public override void Write(SerializationManager manager, Context context)
        {
            System.IO.BinaryWriter bw = manager.BinaryWriter;
            bw.Write(Id);
            bw.Write((short)size);
            bw.Write((Int32)value);
        }

	}
}
