/*
 * Writes a record whose 8-byte payload is the double given at construction.
 */
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class DoubleRecordSerializer : RecordSerializer
	{
		double value;

		public DoubleRecordSerializer(RecordId id, double value) : base(id)
		{
			this.value = value;
		}


		#region RecordSerializer

		/// <summary>
		/// The context is ignored, and the output depends only on the constructor arguments.
		/// </summary>
		public override void Write(SerializationManager manager, Context context)
		{
			manager.BinaryWriter.Write(Id);
			manager.BinaryWriter.Write((short)8);
			manager.BinaryWriter.Write(value);
		}

		#endregion

	}
}
