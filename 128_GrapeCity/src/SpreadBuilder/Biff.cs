using System.Runtime.InteropServices;

using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Style;

#pragma warning disable 1591

namespace GrapeCity.SpreadBuilder
{
	#region BiffWindow2

	/// <summary>Extra information about display properties of specific area</summary>
	/// <remarks>
	/// Actual information defined in Window1
	/// <para><b>ANSI Name:</b> Window2</para></remarks>
	[StructLayout(LayoutKind.Sequential, Pack=2 )]
	internal struct Window2_BIFF8
	{
		/// <summary>
		/// Field order and Pack=2 fix the byte layout of the record, so reordering fields changes
		/// what is written.
		/// </summary>
		internal Window2Flags grbit;
		internal ushort rwTop;
		internal ushort colLeft;
		internal short icvHdr;
		internal ushort wScaleSLV;
		internal ushort wScaleNormal;
		internal short reserved;
	}
	#endregion

	#region BiffDimensions8

	/// <remarks>
	/// <para><b>ANSI Name:</b> Dimensions</para></remarks>
	[StructLayout(LayoutKind.Sequential, Pack=2 )]
	internal struct BiffDimensions8
	{
		/// <summary>
		/// With Pack=2 this struct is 14 bytes (4+4+2+2+2).
		/// </summary>
		internal uint firstRow;
		/// <summary>
		/// Exclusive upper bound: rows 0 through 9 give firstRow 0 and lastRowPlus1 10.
		/// </summary>
		internal uint lastRowPlus1;
		internal ushort firstCol;
		/// <summary>
		/// Same exclusive bound for columns: columns 0 through 3 give lastColPlus1 4.
		/// </summary>
		internal ushort lastColPlus1;
		internal ushort reserved;
	}
	#endregion

	#region Beta
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct BiffStyle
	{
		/// <summary>
		/// With Pack=2 this record is 4 bytes: a ushort and two bytes.
		/// </summary>
		public ushort indexXF;
		public byte builtInStyleNo;
		public byte level;
	}
	#endregion
}

namespace GrapeCity.SpreadBuilder.Style
{
	/// <summary>
	/// Font defined for Spreadsheet Cell
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct BiffFont
	{
		public ushort dyHeight;
		public ushort grbit;
		public ushort icv;
		public ushort bls;
		public BiffFont_ScriptStyles sss;
		public BiffFont_UnderlineStyles uls;
		public byte bFamily;
		public byte bCharSet;
		public byte reserved;
		public byte cch;
		public string rgch_FontName;
	}
}

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>Contains diagram-level information</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct FDGGcustom
	{
		/// <summary>
		/// The largest ID of any SP in the document.
		/// </summary>
		public FPSPLcustom spidMax;
		/// <summary>
		/// The total number of clusters of SPIDs (1024 per cluster).
		/// </summary>
		public uint cidcl;
		/// <summary>
		/// The total number of shapes saved, including deleted ones.
		/// </summary>
		public uint cspSaved;
		/// <summary>
		/// The total number of drawings saved.
		/// </summary>
		public uint cdgSaved;
	}

	/// <summary>
	/// With Pack=2, igroup starts at offset 2 rather than 4, making the struct 6 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct FPSPLcustom
	{
		/// <summary>
		/// number of the next piece off the file, shape group, or solid shape
		/// </summary>
		internal ushort ichild;
		/// <summary>
		/// number of shape group
		/// </summary>
		internal uint igroup;
	}

	/// <summary>
	/// With Pack=2 each int and short pair takes 6 bytes, for 24 bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	internal struct gridratio
	{
		/// <summary>
		/// Col of corner of diagram on left
		/// </summary>
		public int colL;
		/// <summary>
		/// distance from cell edge to left edge of diagram
		/// </summary>
		public short dxL;
		/// <summary>
		/// Row of corner of anchor on top
		/// </summary>
		public int rwT;
		/// <summary>
		/// distance from cell edge to top edge of diagram
		/// </summary>
		public short dyT;
		/// <summary>
		/// Col of corner of anchor on right after height reduced appropriately
		/// </summary>
		public int colR;
		/// <summary>
		/// distance from cell edge to right edge of diagram
		/// </summary>
		public short dxR;
		/// <summary>
		/// Row of corner of anchor on bottom after height reduced appropriately
		/// </summary>
		public int rwB;
		/// <summary>
		/// distance from cell edge to bottom edge of diagram
		/// </summary>
		public short dyB;
	}
}
