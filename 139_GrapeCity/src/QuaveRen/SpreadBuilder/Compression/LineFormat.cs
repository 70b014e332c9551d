/*
 * Plain holder of line color, style, weight and related fields, with no validation or behavior.
 */
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class LineFormat
	{
		public byte icv;

		public byte lns;

		public byte lnw;

		public byte fAuto;

		public ushort es;

		public byte iqu;
	}
}
