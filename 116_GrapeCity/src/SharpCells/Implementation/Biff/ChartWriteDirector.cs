/*
 * Writes a complete chart substream in a fixed record order.
 */
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	class ChartWriteDirector
	{
		public ChartWriteDirector()
		{
			
		}

		public virtual void Compose(SerializationManager manager, ChartContext context)
		{
			// BOF opens the substream and Eof closes it, so a reader like ChartReadDirector stops
			// at that final record. The page-setup records precede the chart block, and the
			// dimensions precede the index and window tables.
			manager.WriteRecord(RecordId.BofBiff8, context);
			manager.WriteRecord(RecordId.Header, context);
			manager.WriteRecord(RecordId.Footer, context);
			manager.WriteRecord(RecordId.HCenter, context);
			manager.WriteRecord(RecordId.VCenter, context);
			manager.WriteRecord(RecordId.Setup, context);
            manager.WriteRecord(RecordId.Unknown51, context);
			manager.WriteRecord(RecordId.Units, context);
			ChartBlock.Write(manager.BinaryWriter, context.Chart); 
			manager.WriteRecord(RecordId.Dimensions, context);
			SiIndexTable.Write(context.Chart, manager.BinaryWriter);
			Window2Table.Write(context.Chart.Windows, manager.BinaryWriter);
			manager.WriteRecord(RecordId.Eof, context);
		}
	}
}
