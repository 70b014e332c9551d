/*
 * Supplies the read steps for a chart substream: the BOF record, an optional header record and the
 * chart body. ReadChart does nothing here.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	class ChartReader
	{
		public ChartReader()
		{
		}

		#region enforcing requirements methods

		public virtual void ReadBof(SerializationManager manager, ChartContext context)
		{
			manager.ReadRecord(RecordId.BofBiff8, context);
		}

		public virtual void ReadHeader(SerializationManager manager, ChartContext context)
		{
			// Peeks at the next id by reading it. The id is handed to a serializer only when it is
			// not Fbi and a serializer is registered.
			short executedRecordId = manager.BinaryReader.ReadInt16();
			RecordSerializer headerSerializer  = manager.GetSerializer(executedRecordId);

			if (executedRecordId != (short)RecordId.Fbi && headerSerializer != null)
			{
				headerSerializer.Read(manager, context);
			}
			else
			{
				// Rewinds the two id bytes so the following reader starts at this record.
				manager.BinaryReader.BaseStream.Seek(-2, System.IO.SeekOrigin.Current);
			}
		}

		#endregion
		
		public virtual void ReadChart(SerializationManager manager, ChartContext context)
		{
		}
	}
}
