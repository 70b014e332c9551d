/*
 * Supplies the ANSI string routines that FormatRecordSerializerBase uses for the number format
 * text.
 */
using GrapeCity.SharpCells.Implementation.Biff.Formulas;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for FormatRecordSerializer.
	/// </summary>
	internal class FormatRecordSerializer : FormatRecordSerializerBase
	{
		public FormatRecordSerializer()
		{
		}

		protected override void WriteFormatString(System.IO.BinaryWriter bw, string format)
		{
            Utility.WriteN1AnsiString(bw, format);
		}
		protected override string ReadFormatString(System.IO.BinaryReader br)
		{
			return Utility.ReadN1AnsiString(br);
		}
		/// <summary>
		/// The extra byte is counted together with the ANSI bytes in the record length that the
		/// base Write computes.
		/// </summary>
		protected override int GetFormatStringLength(string format)
		{
			return Utility.AnsiCountBytes(format) + 1;
		}
	}
}
