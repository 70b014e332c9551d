using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// WSBOOL: the worksheet's options: page breaks shown, dialog sheet, outline styles and
	/// summary places, fit to page, outline symbols and the other expression rules.
	/// </summary>
	internal class WSBoolRecordSerializer : RecordSerializer
	{
		private const ushort ShowAutoBreaks = 0x0001;
		private const ushort IsDialog = 0x0010;
		private const ushort ApplyAutoStyles = 0x0020;
		private const ushort RowSummaryBelow = 0x0040;
		private const ushort ColSummaryRight = 0x0080;
		private const ushort FitToPage = 0x0100;
		private const ushort DisplayGuts = 0x0C00;
		private const ushort AltExprEval = 0x4000;
		private const ushort AltFormEntry = 0x8000;

		public WSBoolRecordSerializer() : base(RecordId.WSBool)
		{
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WsBoolData data = ((WorksheetContext)context).Worksheet.WsBoolData;
			ushort flags = 0;
			if (data.ShowAutoBreaks) flags |= ShowAutoBreaks;
			if (data.IsDialog) flags |= IsDialog;
			if (data.ApplyAutoStyles) flags |= ApplyAutoStyles;
			if (data.RowSummaryBelow) flags |= RowSummaryBelow;
			if (data.ColSummaryRight) flags |= ColSummaryRight;
			if (data.FitToPage) flags |= FitToPage;
			if (data.DisplayGuts) flags |= DisplayGuts;
			if (data.AltExprEval) flags |= AltExprEval;
			if (data.AltFormEntry) flags |= AltFormEntry;
			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(Id);
			bw.Write((short)2);
			bw.Write(flags);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WsBoolData data = ((WorksheetContext)context).Worksheet.WsBoolData;
			BinaryReader br = manager.BinaryReader;
			br.ReadInt16();
			ushort flags = br.ReadUInt16();
			data.ShowAutoBreaks = (flags & ShowAutoBreaks) != 0;
			data.IsDialog = (flags & IsDialog) != 0;
			data.ApplyAutoStyles = (flags & ApplyAutoStyles) != 0;
			data.RowSummaryBelow = (flags & RowSummaryBelow) != 0;
			data.ColSummaryRight = (flags & ColSummaryRight) != 0;
			data.FitToPage = (flags & FitToPage) != 0;
			data.DisplayGuts = (flags & DisplayGuts) != 0;
			data.AltExprEval = (flags & AltExprEval) != 0;
			data.AltFormEntry = (flags & AltFormEntry) != 0;
		}
	}
}
