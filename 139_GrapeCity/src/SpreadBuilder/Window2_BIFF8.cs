/*
 * Plain struct of Window2Flags grbit followed by six 16-bit fields, with no behaviour.
 */
using System;


namespace GrapeCity.SpreadBuilder
{
	internal struct Window2_BIFF8
	{
		internal Window2Flags grbit;
		internal UInt16 rwTop;
		internal UInt16 colLeft;
		internal Int16 icvHdr;
		internal UInt16 wScaleSLV;
		internal UInt16 wScaleNormal;
		internal Int16 reserved;
	}
}
