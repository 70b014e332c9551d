
/*
 * Writes and reads the split or frozen pane settings of a sheet window. Writing picks the window
 * by the SheetIndexedItemContext index. Reading fills the last window in the sheet's list, so it
 * relies on the record that added that window having been read first and on the list being
 * non-empty.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class PaneRecordSerializer:RecordSerializer
	{
		public PaneRecordSerializer():base(RecordId.Pane)
		{}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter writer=manager.BinaryWriter;

			SheetIndexedItemContext ssContext=(SheetIndexedItemContext)context;

			writer.Write(Id);
			writer.Write((short)RecordSizes.Pane);
			Window2Data wData=ssContext.Sheet.Windows[ssContext.Index];
			PaneData pData=wData.PaneData;

			// For split panes the first two fields hold the split positions X and Y; for frozen
			// panes they hold the first visible column and row instead.
			if(!wData.FreezePanes)
			{
				writer.Write((ushort)pData.X);
				writer.Write((ushort)pData.Y);
			}
			else
			{
				writer.Write((ushort)pData.LeftVisibleColumnInRightPane);
				writer.Write((ushort)pData.TopVisibleRowInBottomPane);
			}
			writer.Write((ushort)pData.TopVisibleRowInBottomPane);
			writer.Write((ushort)pData.LeftVisibleColumnInRightPane);
			writer.Write((short)pData.ActivePane);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			BinaryReader reader=manager.BinaryReader;
			SheetContext sContext=(SheetContext)context;
			Window2Data wParams=sContext.Sheet.Windows[sContext.Sheet.Windows.Count-1];

			reader.ReadInt16();
			// Read stores these two fields as X and Y whatever the freeze state, so a frozen pane
			// comes back with X equal to the left column and Y equal to the top row.
			wParams.PaneData.X=reader.ReadUInt16();
			wParams.PaneData.Y=reader.ReadUInt16();
			wParams.PaneData.TopVisibleRowInBottomPane=reader.ReadUInt16();
			wParams.PaneData.LeftVisibleColumnInRightPane=reader.ReadUInt16();
			wParams.PaneData.ActivePane=(ActivePane)reader.ReadInt16();
		}
	}
}
