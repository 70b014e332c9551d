/*
 * Plain holder of shape fill and line settings. PictureObject's constructor fills in its colors,
 * line style and weight, and each instance creates its own ShapeFlags.
 */
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class ShapeStyle
	{
		public byte icvBack;

		public byte icvFore;

		public byte fls;

		public byte fAutofill;

		public byte icv;

		public byte lns;

		public byte lnw;

		public short cf;

		public int reserved;

		private ShapeFlags flags = new ShapeFlags();
	}
}
