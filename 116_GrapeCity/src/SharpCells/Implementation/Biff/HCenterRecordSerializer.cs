/*
 * Reads and writes whether the sheet's printout is centred horizontally, stored as a 16-bit flag.
 */
using GrapeCity.SharpCells.Implementation.Biff.Formulas;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for HCenterRecordSerializer.
	/// </summary>
	internal class HCenterRecordSerializer : RecordSerializer
	{
		public HCenterRecordSerializer() : base(RecordId.HCenter)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			SheetContext c = (SheetContext) context;
			System.IO.BinaryReader br = manager.BinaryReader;

			PageSetupData ps = c.Sheet.PageSetup;

			// Skips the record length; the flag follows it.
			br.ReadInt16();

			int centerh = br.ReadInt16();
			
			// Any nonzero value counts as centred; Write only ever emits 1 or 0.
			if(centerh == 0)

				ps.CenterHorizontally = false;
			else
				ps.CenterHorizontally = true;

		}

		public override void Write(SerializationManager manager, Context context)
		{
			System.IO.BinaryWriter bw = manager.BinaryWriter;
			PageSetupData ps = ((SheetContext) context).Sheet.PageSetup;

			bw.Write(Id);
			// A length of 2 covers the single flag word.
			bw.Write((ushort)2);
			bw.Write((ushort)(ps.CenterHorizontally ? 1 : 0));
		}
	}
}
