/*
 * Plain set of boolean object flags, all false until set. PictureObject turns on fMove, fLocked,
 * fVisible and fPrint.
 */
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class ObjectOptions
	{
		public bool fSel;

		public bool fAutoSize;

		public bool fMove;

		public bool fLocked;

		public bool fGrouped;

		public bool fHidden;

		public bool fVisible;

		public bool fPrint;
	}
}
