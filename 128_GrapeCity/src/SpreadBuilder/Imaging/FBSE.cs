/*
 * Value type of public fields with no checks. SizeOf is a fixed constant and is not computed from
 * the fields. Copying the struct copies only the rgbUid reference, so the copies share one array.
 */
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{
	#region Struct : FBSE

	internal struct FBSE
	{
		public MSOBLIPTYPE      btWin32;
		public MSOBLIPTYPE      btMacOS;
		public byte[]      rgbUid;
		public short tag;
		public uint   size;
		public uint   cRef;
		public int   foDelay;
		public MSOBLIPUSAGE usage;
		public byte    cbName;
		public byte    unused2;
		public byte    unused3;
		public static readonly int SizeOf = 36;
	}

	#endregion
}
