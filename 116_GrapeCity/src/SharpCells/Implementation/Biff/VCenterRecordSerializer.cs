/*
 * Maps the sheet's CenterVertically page-setup flag to and from a record with a 2-byte body; the
 * context must be a SheetContext.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class VCenterRecordSerializer : RecordSerializer
	{
		public VCenterRecordSerializer() : base(RecordId.VCenter)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			SheetContext sheetContext = (SheetContext)context;
			BinaryReader binaryReader = manager.BinaryReader;
			PageSetupData pageSetup = sheetContext.Sheet.PageSetup;
			binaryReader.ReadInt16();
			// Any non-zero value counts as true, while Write emits only 1 or 0.
			if (binaryReader.ReadInt16() != 0)
			{
				pageSetup.CenterVertically = true;
			}
			else
			{
				pageSetup.CenterVertically = false;
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter binaryWriter = manager.BinaryWriter;
			PageSetupData pageSetup = ((SheetContext)context).Sheet.PageSetup;
			binaryWriter.Write(Id);
			binaryWriter.Write((short)2);
			binaryWriter.Write((short)(pageSetup.CenterVertically ? 1 : 0));
		}
	}
}
