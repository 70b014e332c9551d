
/*
 * Stores a window's zoom as a numerator and denominator. Reading turns the fraction into a
 * percentage on the sheet's last window; writing takes the window chosen by the context index.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class SclRecordSerializer : RecordSerializer
	{
		public SclRecordSerializer():base(RecordId.Scl)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			BinaryReader binaryReader=manager.BinaryReader;
			binaryReader.ReadInt16();
			ushort num1=binaryReader.ReadUInt16();
			ushort num2=binaryReader.ReadUInt16();
			SheetContext cs=(SheetContext)context;
			Window2Data wData=cs.Sheet.Windows[cs.Sheet.Windows.Count-1];
			if(wData.SavedInPageBreakPreview)
			{
				// The percentage is truncated: 3/4 gives 75. SavedInPageBreakPreview decides
				// whether the page-break-preview or the normal-view zoom receives it, on read and
				// on write alike.
				wData.ZoomInPageBreakPreview=(int)(((double)num1/(double)num2)*100);
			}
			else
			{
				wData.ZoomInNormalView=(int)(((double)num1/(double)num2)*100);
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter writer=manager.BinaryWriter;
			SheetIndexedItemContext ssContext=(SheetIndexedItemContext)context;

			Window2Data wData=ssContext.Sheet.Windows[ssContext.Index];

			writer.Write(Id);
			writer.Write((short)RecordSizes.Scl);
			// Writes the zoom as numerator over a fixed 100, so a zoom of 75 is stored as 75/100
			// and reads back as 75.
			writer.Write((short)(wData.SavedInPageBreakPreview ? wData.ZoomInPageBreakPreview : wData.ZoomInNormalView));
			writer.Write((short)100);
		}
	}
}
