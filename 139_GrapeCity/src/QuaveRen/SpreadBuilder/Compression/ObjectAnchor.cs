/*
 * Plain holder of a drawing object's anchor: left and right columns and top and bottom rows, each
 * with an offset, plus a type, an id and option flags created per instance.
 */
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class ObjectAnchor
	{
		public uint cObj;

		public ushort OT;

		public ushort id;

		public int colL;

		public short dxL;

		public int rwT;

		public short dyT;

		public int colR;

		public short dxR;

		public int rwB;

		public short dyB;

		public ushort cbMacro;

		public ObjectOptions grbit = new ObjectOptions();
	}
}
